/*
 * Starts the player, supplying a default window title, size and camera address when no arguments
 * are given; a run with no arguments counts as standalone.
 */
using System;

namespace InfraredCameraPlayer
{
    internal class Program
    {
        /// <summary>
        /// Read by Work.WinForm_Load to place a standalone window at the screen origin.
        /// </summary>
        public static bool IsRunAlone { get; set; } = true;

        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                args = "-window_title PRIRERA.ProcessPlayer -x 1280 -y 720 ifc://127.0.0.1".Split(' ');
                IsRunAlone = true;
            }
            else
            {
                IsRunAlone = false;
            }


            var work = new Work()
            {
                OutOfPositionWhenStartWindow = !IsRunAlone
            };
            work.Do(args);
        }
    }


}
