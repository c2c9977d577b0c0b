// Stand-in for the AMap (高德) web service's reverse geocoding (GET /v3/geocode/regeo), which
// AMapLocationHelper asks for the name of the place under a drone. It listens on 127.0.0.1 only and answers
// from its own small place table (or the places it is started with): the nearest place within the request's
// radius, by great-circle distance. A request without a key is refused as AMap does. Not the real service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace AMapServer
{
    public class Place
    {
        public string Name;
        public double Lat, Lng;
    }

    public class Server : IDisposable
    {
        public readonly List<Place> Places = new List<Place>
        {
            new Place { Name = "北京市东城区天安门广场", Lat = 39.9054, Lng = 116.3976 },
            new Place { Name = "上海市黄浦区外滩", Lat = 31.2400, Lng = 121.4900 },
            new Place { Name = "陕西省西安市雁塔区大雁塔", Lat = 34.2183, Lng = 108.9645 },
        };

        readonly TcpListener _listener;

        public Server(int port = 0) => _listener = new TcpListener(IPAddress.Loopback, port);

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public Server Start()
        {
            _listener.Start();
            Task.Run(AcceptLoop);
            return this;
        }

        static void Main(string[] args)
        {
            var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 8720);
            foreach (var arg in args.Skip(1))   // name:lat:lng
            {
                var p = arg.Split(':');
                server.Places.Add(new Place { Name = p[0], Lat = double.Parse(p[1], CultureInfo.InvariantCulture), Lng = double.Parse(p[2], CultureInfo.InvariantCulture) });
            }
            server.Start();
            Console.WriteLine($"AMapServer listening on http://127.0.0.1:{server.Port}/v3/geocode/regeo (Enter stops it)");
            Console.ReadLine();
            server.Dispose();
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var requestLine = reader.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }   // headers (Host names the real service)
                var parts = requestLine.Split(' ');
                int status = 200;
                string body = parts.Length > 1 ? Handle(parts[1], ref status).ToString() : "";
                var bytes = Encoding.UTF8.GetBytes(body);
                var head = $"HTTP/1.1 {status} {(status == 200 ? "OK" : "Not Found")}\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n";
                var headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        JObject Handle(string target, ref int status)
        {
            var q = target.Split(new[] { '?' }, 2);
            var query = (q.Length > 1 ? q[1] : "").Split('&').Select(kv => kv.Split(new[] { '=' }, 2))
                .ToDictionary(kv => Uri.UnescapeDataString(kv[0]), kv => kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "");
            if (q[0] != "/v3/geocode/regeo")
            {
                status = 404;
                return new JObject();
            }
            if (!query.TryGetValue("key", out var key) || key == "")
                return new JObject { ["status"] = "0", ["info"] = "INVALID_USER_KEY" };
            var location = (query.TryGetValue("location", out var l) ? l : "").Split(',');
            if (location.Length != 2 || !double.TryParse(location[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng)
                || !double.TryParse(location[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat))
                return new JObject { ["status"] = "0", ["info"] = "INVALID_PARAMS" };
            double radius = query.TryGetValue("radius", out var r) && double.TryParse(r, NumberStyles.Float, CultureInfo.InvariantCulture, out var rr) ? rr : 1000;
            var nearest = Places.Select(p => (Place: p, Distance: Distance(lat, lng, p.Lat, p.Lng)))
                .Where(p => p.Distance <= radius).OrderBy(p => p.Distance).FirstOrDefault().Place;
            return new JObject
            {
                ["status"] = "1",
                ["info"] = "OK",
                ["regeocode"] = new JObject { ["formatted_address"] = nearest != null ? (JToken)nearest.Name : new JArray() },
            };
        }

        /// <summary>Great-circle distance in metres.</summary>
        static double Distance(double lat1, double lng1, double lat2, double lng2)
        {
            const double R = 6371000, D = Math.PI / 180;
            var a = Math.Pow(Math.Sin((lat2 - lat1) * D / 2), 2) + Math.Cos(lat1 * D) * Math.Cos(lat2 * D) * Math.Pow(Math.Sin((lng2 - lng1) * D / 2), 2);
            return 2 * R * Math.Asin(Math.Sqrt(a));
        }

        public void Dispose() => _listener.Stop();
    }
}
