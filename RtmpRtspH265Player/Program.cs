/*
 * Starts the player by passing the command-line arguments to a Work instance, then blocks on
 * Console.Read so the process stays alive while the window plays.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using static PrireRa.ImageControl.ProtocolContact;
using H265PlayerLib;

namespace RtmpRtspH265Player {
    class Program {
        static void Main(string[] args) {
            bool debug = false;            
            // With no arguments, a built-in set of window title, position and stream arguments is
            // used and debug is set, which clears OutOfPositionWhenStartWindow below.
            if (args.Length == 0)
            {
               args = "-window_title PRIRERA.ProcessPlayer -x 400 -y 300 rtmp://203.0.113.10:443/webcast/live".Split(' ');
               debug = true;
            }

            var work = new Work()
            {
                OutOfPositionWhenStartWindow = !debug
            };
            work.Do(args);                       
            Console.Read();
        }
    }
}
