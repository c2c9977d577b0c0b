/*
 * Plays an H.265 stream from a URL in a WinForms window through H265PrireRaDecoder and answers
 * custom play and stop window messages. OnInitingDevice stores the URL first, and WinForm_Load
 * then initializes the decoder on the form handle and opens the stream. Play and stop messages,
 * whether they come through the form's message override or through the WndProcHook event, reopen
 * or close the decoder with the same stored URL. For each decoded frame, only its buffer size is
 * reported on through RaiseGotStream.
 */
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PrireRa.ImageControl;
using static PrireRa.ImageControl.ProtocolContact;
using H265PlayerLib;

namespace RtmpRtspH265Player {
    // ReSharper disable once InconsistentNaming
    class Work : WorkerBase {
        private readonly H265DecoderBase _decoder;
        private readonly WndProcHook _procHook;
        private string _url;
        private IntPtr _hwnd;

        public Work()
            : base("rtmp rtsp h265 udp c ehctcp") {
            _decoder = new H265PrireRaDecoder();
            // The decoder events are wired here, before Init runs in WinForm_Load, so no early
            // frames or errors go unhandled.
            _decoder.GotRGBFrame += new EventHandler<GotFrameEventArgs>(Decoder_GotRGBFrame);
            _decoder.ErrorOccured += new Action<Exception>(Decoder_ErrorOccured);
            _decoder.SDLHWndCreated += new Action<IntPtr>(Decoder_SDLHWndCreated);

            _procHook = new WndProcHook();
            _procHook.MessageRecived += ProcHook_MessageRecived;
        }

        protected override bool OnInitingDevice(string url, ref bool bCreateWinForm)
        {
            // Only the URL is kept, for the Open calls in load and in the play messages;
            // bCreateWinForm is left as the caller set it.
            _url = url;
           
            return true;
        }
      
        protected override void WinForm_Load(object sender, EventArgs e) {
            _hwnd = context.WinForm.Handle;
            int winWidth = context.WinForm.Width;
            int winHeight = context.WinForm.Height;

            string title;
            // If the key is absent, title stays null and is passed to Init that way; if the key is
            // present with a null value, it becomes an empty string.
            if (context.ArgValues.TryGetValue("window_title", out title))
            {
                title = title ?? string.Empty;
            }
            var logPath = AppDomain.CurrentDomain.BaseDirectory;
            // The decoder draws at offset 0,0 using the form's outer width and height, and writes
            // its logs to the application's base directory.
            var OK = _decoder.Init(logPath, _hwnd, 0, 0, winWidth, winHeight, title, OutOfPositionWhenStartWindow);
            _decoder.Open(new Uri(_url),false);
        }

        protected override void WinForm_FormClosing(object sender, FormClosingEventArgs e) {
            base.WinForm_FormClosing(sender, e);
        }

        protected override void WinForm_ReceivedWndMsg(object sender, WnProcEventArgs e) {
            // Only message numbers up to _maxEnumValueOfWIN32_WndMessage are cast to the enum;
            // larger ones, and in-range values other than play and stop, are ignored.
            if (e.Message.Msg <= _maxEnumValueOfWIN32_WndMessage) {
                switch ((WIN32_WndMessage) e.Message.Msg) {
                    case WIN32_WndMessage.PlayVideo:
                        Console.WriteLine("ReplyPlayVideo");
                        // Playback restarts from the URL stored in OnInitingDevice.
                        _decoder.Open(new Uri(_url),false);
                        break;
                    case WIN32_WndMessage.StopVideo:
                        Console.WriteLine("ReplyStopVideo");
                        _decoder.Close();
                        break;
                }
            }
        }

        private void Decoder_ErrorOccured(Exception ex) {
            Console.WriteLine("ReplyErrorOccured " + ex.Message);
            Debug.WriteLine(ex.Message);
        }

        private void Decoder_GotRGBFrame(object sender, GotFrameEventArgs e) {
            // The frame buffer size is cast to uint and is the only frame data passed on.
            RaiseGotStream((uint) e.BufferSize);
        }

        private void Decoder_SDLHWndCreated(IntPtr hwnd) {
            Debug.WriteLine($"hWnd={hwnd.ToString("X2")}");
        }

        private void ProcHook_MessageRecived(object sender, WndProcEventArgs e) {
            if (e.Msg <= _maxEnumValueOfWIN32_WndMessage) {
                // This mirrors WinForm_ReceivedWndMsg for messages arriving through the hook,
                // except that the result of Open is printed after ReplyPlayVideo.
                switch ((WIN32_WndMessage) e.Msg) {
                    case WIN32_WndMessage.PlayVideo:
                        Console.WriteLine($"ReplyPlayVideo {_decoder.Open(new Uri(_url),false)}");
                        break;
                    case WIN32_WndMessage.StopVideo:
                        Console.WriteLine("ReplyStopVideo");
                        _decoder.Close();
                        break;
                }
            }
        }
    }
}
