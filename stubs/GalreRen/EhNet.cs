// Stand-in for the EhNet client library (assembly GalreRen), not served: the ground station's TCP link to the PrireRa
// data-relay server, on which PrireRaServerReportUploader logs in and sends the copter's position frames.
// Own plain protocol: "LOGIN user password\n", answered "OK nick\n" or "FAIL\n"; then frames of a 2-byte length
// (little endian) and the bytes. EhNetServer is the server end, for a run on this machine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GalreRen
{
    public class EhNet
    {
        public const int DefaultPort = 6600;

        public enum LoginState { Success, Failed }

        public class UserProperty
        {
            public string UserID { get; set; }
            public string Nick { get; set; }
        }

        public event Action<string, string> CommandArrival;
        public event Action<EhNet> Disconnect;
        public event Action<UserProperty> DiscoveredOneUser;
        public event Action<LoginState> Login;

        public string MyNick { get; private set; }

        private readonly AsyncOperation _operation;
        private TcpClient _client;
        private NetworkStream _stream;

        public EhNet(AsyncOperation operation)
        {
            _operation = operation;
        }

        /// <summary>Connects to server ("host" or "host:port") and logs in; Login reports the outcome.</summary>
        public void Start(string server, string userId, string password, object tag)
        {
            Task.Run(() =>
            {
                try
                {
                    var parts = server.Split(':');
                    _client = new TcpClient();
                    _client.Connect(parts[0], parts.Length > 1 ? int.Parse(parts[1]) : DefaultPort);
                    _stream = _client.GetStream();
                    WriteLine(_stream, $"LOGIN {userId} {password}");
                    var reply = ReadLine(_stream);
                    if (reply != null && reply.StartsWith("OK "))
                    {
                        MyNick = reply.Substring(3);
                        Raise(() => Login?.Invoke(LoginState.Success));
                        WatchForClose(_stream);
                        return;
                    }
                    _client.Close();
                }
                catch (Exception)
                {
                }
                Raise(() => Login?.Invoke(LoginState.Failed));
            });
        }

        public void SendBuffer(byte[] data)
        {
            var frame = new byte[data.Length + 2];
            frame[0] = (byte) data.Length;
            frame[1] = (byte) (data.Length >> 8);
            Buffer.BlockCopy(data, 0, frame, 2, data.Length);
            _stream.Write(frame, 0, frame.Length);
        }

        private void WatchForClose(NetworkStream stream)
        {
            Task.Run(() =>
            {
                try
                {
                    while (stream.ReadByte() >= 0)
                    {
                    }
                }
                catch (Exception)
                {
                }
                Raise(() => Disconnect?.Invoke(this));
            });
        }

        private void Raise(Action action) => _operation.Post(_ => action(), null);

        internal static void WriteLine(Stream stream, string line)
        {
            var bytes = Encoding.UTF8.GetBytes(line + "\n");
            stream.Write(bytes, 0, bytes.Length);
        }

        internal static string ReadLine(Stream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                bytes.Add((byte) b);
            }
            return b < 0 ? null : Encoding.UTF8.GetString(bytes.ToArray());
        }
    }

    /// <summary>The relay server's end: known users, and every frame received with its sender.</summary>
    public class EhNetServer : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

        public readonly ConcurrentDictionary<string, string> Users = new ConcurrentDictionary<string, string>();
        public readonly ConcurrentQueue<Tuple<string, byte[]>> Frames = new ConcurrentQueue<Tuple<string, byte[]>>();

        public int Port => ((IPEndPoint) _listener.LocalEndpoint).Port;

        public EhNetServer Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = await _listener.AcceptTcpClientAsync();
                    }
                    catch (Exception)
                    {
                        return; // stopped
                    }
                    _ = Task.Run(() => Serve(client));
                }
            });
            return this;
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var login = EhNet.ReadLine(stream)?.Split(' ');
                if (login == null || login.Length != 3 || login[0] != "LOGIN" || !Users.TryGetValue(login[1], out var password) || password != login[2])
                {
                    EhNet.WriteLine(stream, "FAIL");
                    return;
                }
                EhNet.WriteLine(stream, "OK " + login[1]);
                var head = new byte[2];
                while (ReadAll(stream, head))
                {
                    var data = new byte[head[0] | head[1] << 8];
                    if (!ReadAll(stream, data))
                    {
                        break;
                    }
                    Frames.Enqueue(Tuple.Create(login[1], data));
                }
            }
        }

        private static bool ReadAll(Stream stream, byte[] buffer)
        {
            for (int n = 0, r; n < buffer.Length; n += r)
            {
                try
                {
                    if ((r = stream.Read(buffer, n, buffer.Length - n)) <= 0) return false;
                }
                catch (IOException)
                {
                    return false;
                }
            }
            return true;
        }

        public void Dispose() => _listener.Stop();
    }
}
