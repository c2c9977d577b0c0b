// Stand-in for the payload cameras on the drone, which this project can't have (devices): the PrireRa camera
// (0x52 MAVLink-in-UDP packets on port 5252 and its HTTP media API on the SD card), the SYLANEX Visca camera
// (UDP, main/sub command packets) and the infrared camera's HTTP control API (/control, /config ?action=).
// It keeps its own state (zoom, recording, palette, alarm, SD card = a folder of files) and answers from it:
// a photo writes a JPEG file into the folder, which the media API then lists and serves. Not a real camera:
// no video, no sensor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace CameraDevice
{
    public class Camera : IDisposable
    {
        const int PageSize = 10;
        static readonly byte[] ViscaOk = { 0x58, 0x20, 0x00, 0x01, 0x00, 0x00 };
        static readonly byte[] ViscaError = { 0x58, 0x20, 0x00, 0x41, 0x00, 0x00 };
        readonly UdpClient _prireRaUdp, _viscaUdp;
        readonly HttpListener _http = new HttpListener();
        readonly object _lock = new object();

        public int Zoom = 1, VideoKbps = 4000, Palette = 0, AlarmThreshold, Photos;
        public bool Recording, AlarmEnabled;
        public string SdFolder { get; }
        public int PrireRaPort => ((IPEndPoint)_prireRaUdp.Client.LocalEndPoint).Port;
        public int ViscaPort => ((IPEndPoint)_viscaUdp.Client.LocalEndPoint).Port;
        public string HttpAddress { get; }

        public Camera(int prireRaPort, int viscaPort, int httpPort, string sdFolder)
        {
            SdFolder = sdFolder;
            Directory.CreateDirectory(sdFolder);
            _prireRaUdp = new UdpClient(new IPEndPoint(IPAddress.Loopback, prireRaPort));
            _viscaUdp = new UdpClient(new IPEndPoint(IPAddress.Loopback, viscaPort));
            HttpAddress = "127.0.0.1:" + httpPort;
            _http.Prefixes.Add($"http://{HttpAddress}/");
        }

        public Camera Start()
        {
            _http.Start();
            _http.BeginGetContext(OnContext, null);
            new Thread(() => Serve(_prireRaUdp, OnPrireRaPacket)) { IsBackground = true }.Start();
            new Thread(() => Serve(_viscaUdp, OnViscaPacket)) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose()
        {
            _prireRaUdp.Close();
            _viscaUdp.Close();
            _http.Close();
        }

        static void Main(string[] args)
        {
            int Arg(int i, int d) => args.Length > i ? int.Parse(args[i]) : d;
            using var camera = new Camera(Arg(0, 5252), Arg(1, 8100), Arg(2, 8080), args.Length > 3 ? args[3] : Path.Combine(Path.GetTempPath(), "camera-sd")).Start();
            Console.WriteLine($"Camera stand-in: PrireRa UDP 127.0.0.1:{camera.PrireRaPort}, Visca UDP 127.0.0.1:{camera.ViscaPort}, HTTP {camera.HttpAddress}, SD card {camera.SdFolder}; Enter stops it.");
            Console.ReadLine();
        }

        void Serve(UdpClient udp, Func<byte[], byte[]> handle)
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] reply;
                try
                {
                    var packet = udp.Receive(ref from);
                    lock (_lock) reply = handle(packet);
                    if (reply != null) udp.Send(reply, reply.Length, from);
                }
                catch (ObjectDisposedException) { return; }
                catch (NullReferenceException) when (udp.Client == null) { return; } // Mono: closed before Receive began
                catch (SocketException) { if (udp.Client == null) return; }
            }
        }

        // PrireRa camera: head {0x19, len, seq, 0xFF, 0xBE, 0xBB}, {0x52, data[8], dataLen}, CRC[2]; data[0] is the command.
        byte[] OnPrireRaPacket(byte[] p)
        {
            if (p.Length != 18 || p[0] != 0x19 || p[6] != 0x52) return null;
            byte cmd = p[7], p1 = p[8], p2 = p[9], p3 = p[10];
            var d = new byte[8];
            d[0] = cmd;
            bool ok = true;
            switch (cmd)
            {
                case 2: TakePhoto(); break;                                        // capture
                case 4: Zoom = Math.Max(1, Math.Min(30, Zoom + (p1 == 2 ? 1 : -1))); d[2] = (byte)Zoom; break;
                case 5: ok = (p1 == 1) != Recording; if (ok) Recording = p1 == 1; break; // record 1 start, 2 stop
                case 6: foreach (var f in Directory.GetFiles(SdFolder)) File.Delete(f); break;
                case 8: d[2] = (byte)(VideoKbps / 1000); d[3] = (byte)(VideoKbps % 1000 / 100); break;
                case 9: PutInt(d, 1, 32 * 1024 * 1024 - (int)(UsedBytes() / 1024)); break; // free KB
                case 10: PutInt(d, 1, 32 * 1024 * 1024); break;                       // total KB
                case 16: VideoKbps = p2 * 1000 + p3 * 100; break;
            }
            if (cmd != 9 && cmd != 10) d[1] = (byte)(ok ? 0 : 1);
            d[6] = (byte)(Recording ? 1 : 0);
            d[7] = 2; // SD card in, not full
            var reply = new byte[18];
            Array.Copy(p, reply, 7);
            Array.Copy(d, 0, reply, 7, 8);
            reply[15] = p[15];
            return reply;
        }

        static void PutInt(byte[] d, int at, int v)
        {
            for (int i = 0; i < 4; i++) d[at + i] = (byte)(v >> (24 - 8 * i));
        }

        // Visca camera: bytes 6/7 main/sub command, 8-9 data length (big-endian), data from 10; the reply starts
        // with the ok or error head and repeats main/sub.
        byte[] OnViscaPacket(byte[] p)
        {
            if (p.Length < 10) return null;
            byte main = p[6], sub = p[7];
            bool ok = true;
            var data = new byte[4];
            if (main == 0x22 && sub == 0x31 && p[11] == 0) // lens control, begin
            {
                if (p[10] == 11) Zoom = Math.Min(30, Zoom + 1);
                else if (p[10] == 12) Zoom = Math.Max(1, Zoom - 1);
            }
            else if (main == 0x33 && sub == 0x81 && p[10] == 0x0a)
            {
                if (p[11] == 0x0c) TakePhoto();
                else { ok = (p[11] == 0x0b) != Recording; if (ok) Recording = p[11] == 0x0b; }
            }
            else if (main == 0x33 && sub == 0x59)
            {
                data[0] = 3; // inserted and loaded
                data[1] = (byte)(UsedBytes() * 100 / (32L << 30));
                BitConverter.GetBytes((ushort)32).CopyTo(data, 2);
            }
            var reply = new byte[14];
            (ok ? ViscaOk : ViscaError).CopyTo(reply, 0);
            reply[6] = main;
            reply[7] = sub;
            data.CopyTo(reply, 10);
            return reply;
        }

        void TakePhoto()
        {
            Photos++;
            var jpeg = new byte[2048];
            jpeg[0] = 0xFF; jpeg[1] = 0xD8; jpeg[2046] = 0xFF; jpeg[2047] = 0xD9;
            var random = new Random(Photos);
            for (int i = 2; i < 2046; i++) jpeg[i] = (byte)random.Next(0xD8);
            File.WriteAllBytes(Path.Combine(SdFolder, $"IMG_{DateTime.Now:yyyyMMdd_HHmmss}_{Photos:D4}.jpg"), jpeg);
        }

        long UsedBytes() => Directory.GetFiles(SdFolder).Sum(f => new FileInfo(f).Length);

        FileInfo[] Media() => new DirectoryInfo(SdFolder).GetFiles().OrderBy(f => f.Name).ToArray();

        void OnContext(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = _http.EndGetContext(ar);
                _http.BeginGetContext(OnContext, null);
            }
            catch (Exception) { return; }
            var req = ctx.Request;
            string body = new StreamReader(req.InputStream).ReadToEnd();
            int status = 200;
            byte[] reply;
            lock (_lock) reply = Handle(req, body, ref status, ctx.Response);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentLength64 = reply.Length;
            ctx.Response.OutputStream.Write(reply, 0, reply.Length);
            ctx.Response.Close();
        }

        static string Field(Dictionary<string, string> form, string key) => form.TryGetValue(key, out var value) ? value : null;

        byte[] Handle(HttpListenerRequest req, string body, ref int status, HttpListenerResponse resp)
        {
            var path = req.Url.AbsolutePath;
            var action = req.QueryString["action"];
            // the form's fields (not System.Web's parser: under Mono loading System.Web swaps the process's configuration system)
            var form = new Dictionary<string, string>();
            foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split(new[] { '=' }, 2);
                form[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
            }
            string text = null;
            if (path == "/api/media/start")
                text = JsonConvert.SerializeObject(new { Page = (Media().Length + PageSize - 1) / PageSize });
            else if (path == "/api/media")
                text = JsonConvert.SerializeObject(Media().Skip(int.Parse(req.QueryString["page"]) * PageSize).Take(PageSize)
                    .Select(f => new { f.Name, Size = f.Length, Timestamp = f.LastWriteTime.AddTicks(-(f.LastWriteTime.Ticks % TimeSpan.TicksPerSecond)), Duration = 0, Folder = "DCIM" })); // a card keeps whole seconds
            else if (path == "/api/media/download")
            {
                var file = Media().FirstOrDefault(f => f.Name == req.QueryString["name"]);
                if (file == null) { status = 404; return new byte[0]; }
                var bytes = File.ReadAllBytes(file.FullName);
                var range = req.Headers["Range"]?.Replace("bytes=", "").Split('-');
                if (range == null) return bytes;
                int from = int.Parse(range[0]), to = Math.Min(bytes.Length - 1, range[1] == "" ? int.MaxValue : int.Parse(range[1]));
                status = 206;
                resp.AddHeader("Content-Range", $"bytes {from}-{to}/{bytes.Length}");
                return bytes.Skip(from).Take(Math.Max(0, to - from + 1)).ToArray();
            }
            else if (path == "/control" && action == "getParameters")
            {
                if (Field(form, "COMMON") == "SETPALETTE") Palette = int.Parse(Field(form, "COMMONVALUE"));
                else if (Field(form, "COMMON") == "SetContinuouszoom") Zoom = (int)float.Parse(Field(form, "COMMONVALUE"));
                text = $"COMMON=GETPALETTE&COMMONVALUE={Palette}";
            }
            else if (path == "/control" && action == "getVideoState")
                text = "COMMON=GETVIDEOSTATE&COMMONVALUE=" + (Recording ? 1 : 0);
            else if (path == "/control" && action == "getCardbarState")
                text = $"SD card {32 * 1024 * 1024} {32 * 1024 * 1024 - UsedBytes() / 1024} 1 0";
            else if (path == "/control" && action == "startReocrd")
            {
                var common = Field(form, "COMMON");
                if (common == "STARTPHOTO") TakePhoto();
                else if (common == "VIDEO0") Recording = true;
                else if (common == "VIDEO1") Recording = false;
                text = "OK";
            }
            else if (path == "/config" && action == "autoalarmSetting")
            {
                if (Field(form, "COMMON") != null) AlarmEnabled = Field(form, "COMMON") == "1";
                if (Field(form, "TempThreshold") != null) AlarmThreshold = int.Parse(Field(form, "TempThreshold"));
                text = $"COMMON={(AlarmEnabled ? 1 : 0)}&TempThreshold={AlarmThreshold}";
            }
            else status = 404;
            return Encoding.UTF8.GetBytes(text ?? string.Empty);
        }
    }
}
