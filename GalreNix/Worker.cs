/*
 * Runs a console program that opens a camera stream in a window and controls it through window
 * messages. Main supplies built-in arguments when none are given and passes them to Worker.Do.
 * Worker overrides WorkerBase hooks. OnInitingDevice gets the URL, creates the camera and resolves
 * the save folder. Form load opens the camera on the form, and closing detaches and closes it.
 * Incoming window messages map to zoom, play, stop and screenshot actions. Camera stream events
 * reach the base only as buffer sizes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PrireRa.ImageControl;

namespace GalreNix
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Records whether the built-in arguments are in use, so the window-position flag below
            // is set only when the caller supplied arguments.
            bool bDefaultSetting = false;
            if (args.Length == 0)
            {
                const string defaultVals = "-window_title Viewer.ProcessPlayer -x 500 -y 300 ehc://192.168.43.11:8100/2 -savepath c:\\bbc aa\\";
                args = defaultVals.Split(' ');
                bDefaultSetting = true;
            }
            var worker = new Worker()
            {
                OutOfPositionWhenStartWindow = !bDefaultSetting,
            };
            // Any exception from Do is printed to the console, and Main then returns normally.
            try
            {
                worker.Do(args);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
       
    }

    class Worker : WorkerBase
    {
        private string _savePath;
        private string _url;
        public CameraBase Camera { get; set; }

        /// <summary>
        /// Passes "ehc" to the base, which is the same scheme as the built-in URL.
        /// </summary>
        public Worker()
            : base("ehc")
        {
        }
        protected override bool OnInitingDevice(string url, ref bool bCreateWinForm)
        {
            // A new camera is created and subscribed on each call, and WinForm_FormClosing removes
            // the handler again.
            Camera = new RealCamera();
            Camera.GotStream += Camera_GotStream;
            
            string sPath;
            if (context.ArgValues.TryGetValue("savepath", out sPath))
            {
                _savePath = sPath;
            }

            // Falls back to the application folder when savepath is missing or empty, so
            // screenshot paths have a directory.
            if (string.IsNullOrEmpty(_savePath))
            {
                _savePath = AppDomain.CurrentDomain.BaseDirectory;
            }
            _url = url;
            return true;
        }

        protected override void WinForm_Load(object sender, EventArgs e)
        {
            var id = sender as Form;
            if (id != null)
            {
                var ret2 = Camera.Open(_url, id, "admin", "admin");
                Console.WriteLine(string.Format("ReplayOpenCamera {0}", ret2));
                // A failed open closes the form, which ends the session.
                if (!ret2)
                {
                    id.Close();
                }
            }
        }

        protected override void WinForm_FormClosing(object sender, FormClosingEventArgs e)
        {
             // Base handling runs before the camera is detached and closed.
             base.WinForm_FormClosing(sender, e);
            Camera.GotStream -= Camera_GotStream;
            Camera.Close();
        }

        protected override void WinForm_ReceivedWndMsg(object sender, WnProcEventArgs e)
        {
            // Values up to the largest library message value are matched against the library's
            // enum. Higher values, such as Screenshot at 0x408, are read as the local extension
            // enum. Values that match no case in either branch are ignored.
            if (e.Message.Msg <= _maxEnumValueOfWIN32_WndMessage)
            {
                switch (((uint)e.Message.Msg))
                {
                    case ((uint)PrireRa.ImageControl.ProtocolContact.WIN32_WndMessage.StartZoomIn):
                        Camera.ZoomIn();
                        break;
                    case ((uint)PrireRa.ImageControl.ProtocolContact.WIN32_WndMessage.StopZoomIn):
                        Camera.StopZoomIn();
                        break;
                    case ((uint)PrireRa.ImageControl.ProtocolContact.WIN32_WndMessage.StartZoomOut):
                        Camera.ZoomOut();
                        break;
                    case ((uint)PrireRa.ImageControl.ProtocolContact.WIN32_WndMessage.StopZoomOut):
                        Camera.StopZoomOut();
                        break;
                    case ((uint)PrireRa.ImageControl.ProtocolContact.WIN32_WndMessage.PlayVideo):                        
                        // Reopens on the context's form rather than the sender, using the URL
                        // stored in OnInitingDevice.
                        var ret2 = Camera.Open(_url, context.WinForm, "admin", "admin");
                        Console.WriteLine(string.Format("ReplayPlayVideo {0}", ret2));
                        break;
                    case ((uint)PrireRa.ImageControl.ProtocolContact.WIN32_WndMessage.StopVideo):                        
                        Console.WriteLine("ReplayStopVideo...");
                        Camera.Close();
                        Console.WriteLine("ReplayStopVideo.");
                        break;
                }
            }
            else
            {
                var ext = (WIN32_WndMessage_Ext)e.Message.Msg;
                switch (ext)
                {
                    case WIN32_WndMessage_Ext.Screenshot:
                        {
                            var now = DateTime.Now;
                            // The name is the local time formatted as yyyy_MM_dd_HHmmss plus a
                            // random number from 100 to 998, because Next excludes its upper
                            // bound. The random generator is seeded with the current millisecond.
                            var saveFileName = string.Format("{0}_{1}.jpg", now.ToString("yyyy_MM_dd_HHmmss")
                                , new Random(now.Millisecond).Next(100, 999));
                            var fullPath = Path.Combine(_savePath, saveFileName);
                            var err = Camera.CapturePic(fullPath);
                            Console.WriteLine(string.Format("ReplyScreenshot {0} {1}", err, fullPath));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Only the buffer size of each received chunk is passed on to the base.
        /// </summary>
        void Camera_GotStream(object sender, GotDataEventArgs e)
        {
            RaiseGotStream(e.BufferSize);
        }
    } 
}
