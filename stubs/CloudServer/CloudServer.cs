// Stand-in for the PrireRa drone cloud, which this project can't have: the sign-in service (OIDC discovery,
// jwks, password-grant token endpoint), the copter gateway (heartbeat, control), copter status, user
// management (control claims) and the version service. It answers from its own state: the clients, users,
// copters and software versions it is started with (or a small seeded set), the tokens it issued and the
// copters each user controls; and the copter firmware CDN: the files of a folder it is started with.
// Not the real service: no signed tokens, no real copters.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public class CopterState
    {
        public string Uuid;
        public double Latitude, Longitude, Altitude;
        public string User;
        public int Level = 0xFFFE; // OperationLevel.Idle
        public bool Heartbeat;
    }

    public class Server : IDisposable
    {
        const int Idle = 0xFFFE, NoError = 0, Unauthorized = 5001, NotFound = 5003, HeartbeatAlready = 5004, HigherOrEqual = 5040;
        static readonly string[] Scopes = { "user_management", "copter_gateway", "copter_sender", "copter_status", "user_heartbeat" };

        public readonly Dictionary<string, string> Clients = new Dictionary<string, string> { ["xgcs"] = "secret" };
        public readonly Dictionary<string, string> Users = new Dictionary<string, string> { ["pilot"] = "pilot123", ["observer"] = "observer123" };
        public readonly Dictionary<string, CopterState> Copters = new[]
        {
            new CopterState { Uuid = "copter-001", Latitude = 39.9042, Longitude = 116.4074, Altitude = 50 },
            new CopterState { Uuid = "copter-002", Latitude = 31.2304, Longitude = 121.4737, Altitude = 0 },
        }.ToDictionary(c => c.Uuid);
        public readonly Dictionary<string, string> Versions = new Dictionary<string, string> { ["DorreVia"] = "1.2.0.0" };
        public readonly Dictionary<string, byte[]> Packages = new Dictionary<string, byte[]>(); // software -> installer served at /version/download/NAME
        public DateTime PackagesModified = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public string CdnRoot; // folder served as the copter firmware CDN (HttpAddressConfig.CopterCdnServerDomain): GET /X is the file CdnRoot/X
        public string ExtranetServer = "127.0.0.1:14550"; // where copters' MAVLink is relayed (not by this stand-in)
        public string UCloudSecret = "YOUR_JWT_SECRET"; // HS256 key shared with the UCloud reporting client
        public readonly List<JObject> UCloudReports = new List<JObject>(); // msg_data of every accepted report
        readonly HashSet<string> _ucloudTokens = new HashSet<string>();
        public readonly ConcurrentDictionary<string, int> OnlineUsers = new ConcurrentDictionary<string, int>(); // user -> heartbeats received

        readonly Dictionary<string, (string User, string[] Scopes)> _tokens = new Dictionary<string, (string, string[])>();
        readonly HttpListener _listener = new HttpListener();
        readonly object _lock = new object();
        public string Root { get; }

        public Server(int port)
        {
            Root = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Root + "/");
        }

        public Server Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
            return this;
        }

        public void Dispose() => _listener.Close();

        static void Main(string[] args)
        {
            using var server = new Server(int.Parse(args[0]));
            foreach (var arg in args.Skip(1)) // user=name:password  client=id:secret  copter=uuid:lat:lng  soft=name:version  package=name:file  cdn=folder
            {
                var kv = arg.Split(new[] { '=' }, 2);
                var v = kv[1].Split(':');
                if (kv[0] == "user") server.Users[v[0]] = v[1];
                else if (kv[0] == "client") server.Clients[v[0]] = v[1];
                else if (kv[0] == "soft") server.Versions[v[0]] = v[1];
                else if (kv[0] == "cdn") server.CdnRoot = kv[1];
                else if (kv[0] == "package") server.Packages[v[0]] = File.ReadAllBytes(kv[1].Substring(v[0].Length + 1));
                else if (kv[0] == "copter") server.Copters[v[0]] = new CopterState { Uuid = v[0], Latitude = double.Parse(v[1]), Longitude = double.Parse(v[2]) };
            }
            server.Start();
            Console.WriteLine($"Cloud stand-in on {server.Root} (service list {server.Root}/servicelist, authority {server.Root}, gateway {server.Root}/gateway, status {server.Root}/status, users {server.Root}/user, user heartbeat {server.Root}/userheartbeat, versions {server.Root}/version/latest and {server.Root}/api/VersionControl/QueryNewVersionByToken/NAME, installers {server.Root}/version/download/NAME, firmware CDN {server.Root}/ from {server.CdnRoot}); Enter stops it.");
            Console.ReadLine();
        }

        void OnContext(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = _listener.EndGetContext(ar);
                _listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return; // listener closed
            }
            if (ctx.Request.Url.AbsolutePath.StartsWith("/version/download/"))
            {
                ServeDownload(ctx);
                return;
            }
            var cdnFile = CdnRoot == null ? null : Path.Combine(CdnRoot, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/'));
            if (cdnFile != null && File.Exists(cdnFile))
            {
                var bytes = File.ReadAllBytes(cdnFile);
                ctx.Response.KeepAlive = false;
                ctx.Response.ContentType = "application/octet-stream";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
                return;
            }
            int status = 200;
            object reply;
            try
            {
                lock (_lock) reply = Handle(ctx.Request, ref status);
            }
            catch (Exception e)
            {
                status = 400;
                reply = new { error = "invalid_request", error_description = e.Message };
            }
            var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
            ctx.Response.StatusCode = status;
            ctx.Response.KeepAlive = false; // one request per connection: a later stand-in on a reused port sees no stale client connection
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        object Handle(HttpListenerRequest req, ref int status)
        {
            var path = req.Url.AbsolutePath.TrimEnd('/');
            var body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            switch (path)
            {
                case "/.well-known/openid-configuration":
                    return new
                    {
                        issuer = Root,
                        jwks_uri = Root + "/.well-known/openid-configuration/jwks",
                        token_endpoint = Root + "/connect/token",
                        grant_types_supported = new[] { "password" },
                        scopes_supported = Scopes,
                    };
                case "/servicelist": // the service nodes a ground station may sign in to: this stand-in
                    return new
                    {
                        data = new[]
                        {
                            new
                            {
                                serverNo = "1", isForAAV = 0, isEnabled = 1, isNeedForLogin = 1,
                                authority = new
                                {
                                    authorityScope = string.Join(" ", Scopes), authorityUrl = Root, copterGateway = "/gateway", copterStatus = "/status",
                                    logout = "/logout", user = "/userheartbeat", userBind = "/user",
                                },
                                extranetServer = ExtranetServer, imageServerURLFormat = "", imageServerURLFormat2 = "", dataForwardingServerURL = "",
                                cultures = new[] { new { cultureName = "en-us", cultureValue = "Cloud stand-in" }, new { cultureName = "zh-cn", cultureValue = "云端替身" } },
                            },
                        },
                    };
                case "/.well-known/openid-configuration/jwks":
                    return new { keys = new object[0] };
                case "/connect/token":
                    return Token(req, body, ref status);
                case "/version/latest":
                case var query when query.StartsWith("/api/VersionControl/QueryNewVersionByToken/"):
                    var soft = req.QueryString["soft"] ?? path.Substring(path.LastIndexOf('/') + 1);
                    if (soft == null || !Versions.TryGetValue(soft, out var version))
                    {
                        status = 404;
                        return null;
                    }
                    return new { Name = soft, Version = version, Url = $"{Root}/version/download/{soft}", Description = $"{soft} {version}" };
            }

            if (path.StartsWith("/ucloud/"))
                return UCloud(path.Substring(8), body, ref status);

            var scope = path.StartsWith("/gateway/") ? "copter_gateway" : path.StartsWith("/status/") ? "copter_status" : path.StartsWith("/user/") ? "user_management"
                : path.StartsWith("/userheartbeat/") ? "user_heartbeat" : path == "/logout" ? "copter_gateway" : null;
            if (scope == null)
            {
                status = 404;
                return null;
            }
            var auth = req.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("Bearer ") || !_tokens.TryGetValue(auth.Substring(7), out var token) || !token.Scopes.Contains(scope))
            {
                status = 401;
                return null;
            }
            if (path == "/logout") // {"DataType":0,"DataContent":{"CopterList":[uuid]}}: the user leaves these copters
            {
                var left = JObject.Parse(body)["DataContent"]["CopterList"].Values<string>()
                    .Select(id => Copters.TryGetValue(id, out var c) && c.User == token.User ? c : null).ToList();
                left.ForEach(c => { if (c != null) { c.User = null; c.Level = Idle; c.Heartbeat = false; } });
                return new { Result = left.All(c => c != null), OperatorLevel = Idle };
            }
            var data = JObject.Parse(body)["data"] as JObject;
            var uuids = data?["copterUuids"]?.Values<string>().ToList() ?? new List<string>();
            switch (path)
            {
                case "/userheartbeat/heartbeat":
                    OnlineUsers[token.User] = OnlineUsers.TryGetValue(token.User, out var beats) ? beats + 1 : 1;
                    return Reply(NoError, null);
                case "/userheartbeat/stopheartbeat":
                    OnlineUsers.TryRemove(token.User, out _);
                    return Reply(NoError, null);
                case "/gateway/heartbeat":
                case "/gateway/stopheartbeat":
                case "/gateway/clearallmissions":
                    Copters.TryGetValue((string) data["copterUuid"], out var copter);
                    var code = copter == null ? NotFound : copter.User != token.User ? Unauthorized
                        : path == "/gateway/heartbeat" && copter.Heartbeat ? HeartbeatAlready : NoError;
                    if (code == NoError && path != "/gateway/clearallmissions")
                        copter.Heartbeat = path == "/gateway/heartbeat";
                    return Reply(code, null);
                case "/gateway/applycontrol":
                    var level = (int) data["operationLevel"];
                    return Reply(NoError, new
                    {
                        result = uuids.Select(id =>
                        {
                            if (!Copters.TryGetValue(id, out var c))
                                return Result(id, new { Item1 = NotFound, Item2 = 0 });
                            if (c.User != null && c.User != token.User && c.Level <= level)
                                return Result(id, new { Item1 = HigherOrEqual, Item2 = 0 });
                            c.User = token.User;
                            c.Level = level;
                            return Result(id, new { Item1 = NoError, Item2 = 1 });
                        }).ToList()
                    });
                case "/gateway/giveupcontrol":
                    return Reply(NoError, new
                    {
                        result = uuids.Select(id =>
                        {
                            if (!Copters.TryGetValue(id, out var c))
                                return Result(id, NotFound);
                            if (c.User != token.User)
                                return Result(id, Unauthorized);
                            c.User = null;
                            c.Level = Idle;
                            c.Heartbeat = false;
                            return Result(id, NoError);
                        }).ToList()
                    });
                case "/status/getstatus":
                    return Reply(NoError, new
                    {
                        copters = Copters.Values.Where(c => uuids.Count == 0 || uuids.Contains(c.Uuid)).Select(c => new
                        {
                            copterUuid = c.Uuid,
                            attitude = new { heading = 0, pitch = 0f, roll = 0f, yaw = 0f },
                            battery = new { batteryCurrent = 0, batteryRemaining = 100, batteryTemperature = 25, batteryVoltage = 50.4f },
                            connectionInfo = new { clientIpAddress = "127.0.0.1", clientPort = 0, isConnected = c.Heartbeat },
                            controlInformation = new { operationLevel = c.Level, userId = c.User, userName = c.User },
                            position = new { altitude = c.Altitude, elevation = 0.0, flightDistance2D = 0, latitude = c.Latitude, longitude = c.Longitude },
                        }).ToList()
                    });
                case "/user/getcoptercontrols":
                    return Reply(NoError, Copters.Values.Where(c => c.User == token.User).Select(c => new
                    {
                        type = "copter_control",
                        value = c.Uuid,
                        properties = new Dictionary<string, string> { ["uuid_of_device"] = c.Uuid, ["control_level"] = c.Level.ToString() },
                    }).ToList());
            }
            status = 404;
            return null;
        }

        // The UCloud flight-supervision platform: form field msg = JWT (HS256) of {"token", "msg_data": {"msg_id", ...}}.
        // uVerify (11) opens a flight and gives a token; uTakeOff (21), uLand (22), uTrack (23) need it; reply msg_id 12 (verify), else msg_id + 10.
        object UCloud(string site, string body, ref int status)
        {
            var jwt = Unescape(body.Split('&').Select(p => p.Split(new[] { '=' }, 2)).First(p => p[0] == "msg")[1]).Split('.');
            byte[] FromBase64Url(string x) => Convert.FromBase64String(x.Replace('-', '+').Replace('_', '/').PadRight((x.Length + 3) / 4 * 4, '='));
            var signature = new System.Security.Cryptography.HMACSHA256(Encoding.UTF8.GetBytes(UCloudSecret)).ComputeHash(Encoding.ASCII.GetBytes(jwt[0] + "." + jwt[1]));
            if (jwt.Length != 3 || !signature.SequenceEqual(FromBase64Url(jwt[2])))
            {
                status = 401;
                return null;
            }
            var payload = JObject.Parse(Encoding.UTF8.GetString(FromBase64Url(jwt[1])));
            var msg = (JObject) payload["msg_data"];
            var id = (int) msg["msg_id"];
            var expected = site == "uVerify" ? 11 : site == "uTakeOff" ? 21 : site == "uLand" ? 22 : site == "uTrack" ? 23 : 0;
            var known = payload["token"] != null && _ucloudTokens.Contains((string) payload["token"]);
            if (id != expected || (expected != 11 && !known))
            {
                if (expected == 23) status = 401;
                return new { msg_id = id == 11 ? 12 : id + 10, success = 1 };
            }
            UCloudReports.Add(msg);
            var token = Guid.NewGuid().ToString("N");
            _ucloudTokens.Add(token);
            return new { msg_id = id == 11 ? 12 : id + 10, success = 0, token };
        }

        // The installer of a software, whole or from "Range: bytes=N-" on (resumed download).
        void ServeDownload(HttpListenerContext ctx)
        {
            var res = ctx.Response;
            res.KeepAlive = false;
            byte[] package;
            lock (_lock) Packages.TryGetValue(ctx.Request.Url.AbsolutePath.Substring("/version/download/".Length), out package);
            if (package == null)
            {
                res.StatusCode = 404;
                res.Close();
                return;
            }
            var range = ctx.Request.Headers["Range"];
            var from = range != null && range.StartsWith("bytes=") ? long.Parse(range.Substring(6).TrimEnd('-')) : 0;
            if (from > 0)
            {
                res.StatusCode = 206;
                res.AddHeader("Content-Range", $"bytes {from}-{package.Length - 1}/{package.Length}");
            }
            res.AddHeader("Last-Modified", PackagesModified.ToString("R"));
            res.ContentType = "application/octet-stream";
            res.ContentLength64 = package.Length - from;
            try
            {
                res.OutputStream.Write(package, (int) from, (int) (package.Length - from));
                res.Close();
            }
            catch (Exception)
            {
                res.Abort(); // client went away (a cut download)
            }
        }

        object Token(HttpListenerRequest req, string body, ref int status)
        {
            var form = body.Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => Unescape(p[0]), p => p.Length > 1 ? Unescape(p[1]) : "");
            var basic = (req.Headers["Authorization"] ?? "").Split(' ');
            var client = basic.Length == 2 && basic[0] == "Basic"
                ? Encoding.UTF8.GetString(Convert.FromBase64String(basic[1])).Split(':').Select(Unescape).ToArray()
                : new[] { form.TryGetValue("client_id", out var id) ? id : "", form.TryGetValue("client_secret", out var s) ? s : "" };
            status = 400;
            if (!Clients.TryGetValue(client[0], out var secret) || secret != client[1])
            {
                status = 401;
                return new { error = "invalid_client" };
            }
            if (form["grant_type"] != "password")
                return new { error = "unsupported_grant_type" };
            if (!Users.TryGetValue(form["username"], out var password) || password != form["password"])
                return new { error = "invalid_grant" };
            var scopes = (form.TryGetValue("scope", out var sc) ? sc : "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (scopes.Any(x => !Scopes.Contains(x)))
                return new { error = "invalid_scope" };
            status = 200;
            var accessToken = Guid.NewGuid().ToString("N");
            _tokens[accessToken] = (form["username"], scopes);
            return new { access_token = accessToken, token_type = "Bearer", expires_in = 3600, scope = string.Join(" ", scopes) };
        }

        static string Unescape(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        static object Reply(int errorCode, object data) => new { errorCode, errorMessage = (string) null, data };

        static object Result(string copterUuid, object operationResult) => new { copterUuid, operationResult };
    }
}
