// Stand-in for the Edge controller that FENREFEN/src/EdgeController/EdgeControllerClient.cs talks to
// (the EdgeController.General.Focuser profile). Not the device: a plain HTTP JSON server on 127.0.0.1 that checks
// the bearer token and keeps one focuser whose z position moves toward its target at a fixed rate.
// Usage: EdgeController.exe <port> [bearerToken]   (an empty token is what the program's default setting sends)
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Stubs.EdgeController
{
    class Program
    {
        const double RATE_MICRONS_PER_SEC = 500;

        static double _position, _target;
        static DateTime _lastUpdate = DateTime.UtcNow;

        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string token = args.Length > 1 ? args[1] : "";
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"Edge controller stand-in on http://127.0.0.1:{port}/");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    Handle(ctx, token);
                }
                catch (Exception ex)
                {
                    Reply(ctx, 400, ex.Message);
                }
            }
        }

        static void Handle(HttpListenerContext ctx, string token)
        {
            string auth = (ctx.Request.Headers["Authorization"] ?? "").Trim();
            if (auth != ("Bearer " + token).Trim())
            {
                Reply(ctx, 401, "bad bearer token");
                return;
            }
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            UpdateFocuser();
            switch (ctx.Request.Url.AbsolutePath.TrimEnd('/'))
            {
                case "/v1/status/components":
                    var status = new V1StatusComponentsResponse
                    {
                        FocuserStatus = new FocuserStatus
                        {
                            Connected = true,
                            Moving = _position != _target,
                            Position = new FocuserPosition { ZAxisMicrons = _position },
                        },
                    };
                    Reply(ctx, 200, Serialize(status));
                    break;
                case "/v1/focuser/move-to-position":
                    var move = Deserialize<V1FocuserMoveToPosition>(body);
                    if (move.Operation != "GOTO")
                    {
                        Reply(ctx, 400, "only GOTO moves the z axis of this focuser");
                        return;
                    }
                    _target = move.Position;
                    Reply(ctx, 204, null);
                    break;
                case "/v1/focuser/stop":
                    _target = _position;
                    Reply(ctx, 204, null);
                    break;
                default:
                    Reply(ctx, 404, "no such route");
                    break;
            }
        }

        static void UpdateFocuser()
        {
            DateTime now = DateTime.UtcNow;
            double step = RATE_MICRONS_PER_SEC * (now - _lastUpdate).TotalSeconds;
            _lastUpdate = now;
            _position = Math.Abs(_target - _position) <= step ? _target : _position + Math.Sign(_target - _position) * step;
        }

        static void Reply(HttpListenerContext ctx, int code, string text)
        {
            ctx.Response.StatusCode = code;
            if (text != null)
            {
                ctx.Response.ContentType = code == 200 ? "application/json" : "text/plain";
                byte[] data = Encoding.UTF8.GetBytes(text);
                ctx.Response.OutputStream.Write(data, 0, data.Length);
            }
            ctx.Response.Close();
        }

        static string Serialize<T>(T obj)
        {
            using (var ms = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(ms, obj);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        static T Deserialize<T>(string json)
        {
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(ms);
            }
        }
    }

    [DataContract]
    class V1FocuserMoveToPosition
    {
        [DataMember(Name = "operation")] public string Operation { get; set; }
        [DataMember(Name = "position")] public double Position { get; set; }
    }

    [DataContract]
    class V1StatusComponentsResponse
    {
        [DataMember(Name = "focuserStatus")] public FocuserStatus FocuserStatus { get; set; }
    }

    [DataContract]
    class FocuserStatus
    {
        [DataMember(Name = "connected")] public bool Connected { get; set; }
        [DataMember(Name = "moving")] public bool Moving { get; set; }
        [DataMember(Name = "position")] public FocuserPosition Position { get; set; }
    }

    [DataContract]
    class FocuserPosition
    {
        [DataMember(Name = "zaxisMicrons")] public double ZAxisMicrons { get; set; }
    }
}
