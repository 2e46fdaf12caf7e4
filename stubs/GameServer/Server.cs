// Stands in for the game server: HTTP on 127.0.0.1, the client's cipher, packing and LZ4 framing, routes to the API handlers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using K4os.Compression.LZ4;
using Master.Entity;
using Network;
using Network.Api;
using Network.Util;
using Selsavio;
using ApiError = Network.Api.ApiError;

namespace GameServer
{
    public class ApiException : Exception
    {
        public readonly APIErrorType Type;

        public ApiException(APIErrorType type, string detail = null) : base(detail ?? type.ToString())
        {
            Type = type;
        }
    }

    public partial class Server
    {
        static readonly string[] Open = { "signup", "signin", "public_master_get", "device_change", "debug_signup", "debug_get_user_list", "debug_do_nothing" };
        static readonly UserDataType[] AllTypes = (UserDataType[])Enum.GetValues(typeof(UserDataType));
        // a blank zip archive (end of central directory only): the asset bundle stand-in
        static readonly byte[] EmptyZip = { 0x50, 0x4B, 5, 6, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
        public static readonly Dictionary<string, Type> Routes = GameTypes()
            .Where(t => t != null && !t.IsAbstract && !t.ContainsGenericParameters && typeof(IRequest).IsAssignableFrom(t))
            .Select(t => (t, n: ApiName(t))).Where(p => p.n != null)
            .GroupBy(p => p.n).ToDictionary(g => g.Key, g => g.First().t);

        public readonly State State = new State();
        public readonly int Port;
        readonly HttpListener listener = new HttpListener();
        ODF odf;

        public Server(int port)
        {
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            var p = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            var server = new Server(string.IsNullOrEmpty(p) ? 18080 : int.Parse(p));
            server.Start();
            Console.WriteLine("[GameServer] listening on http://127.0.0.1:" + server.Port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            var key = string.IsNullOrEmpty(Config.EncryptKey) ? Game.Constants.EncryptKey : Config.EncryptKey;
            odf = new ODF(new Igarashi(Encoding.ASCII.GetBytes(key), KEY_REQUEST.IGARASHI));
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "GameServer" }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        static Type[] GameTypes()
        {
            try
            {
                return typeof(UserData).Assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types;
            }
        }

        static string ApiName(Type t)
        {
            try
            {
                var url = ((IRequest)RuntimeHelpers.GetUninitializedObject(t)).GetUrl();
                int i = url.LastIndexOf("/api/");
                return i < 0 ? null : url.Substring(i + 5);
            }
            catch (Exception)
            {
                return null;
            }
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try
                {
                    c = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    lock (State)
                    {
                        Serve(c);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("[GameServer] " + c.Request.Url.AbsolutePath + " failed: " + e.Message);
                    try { c.Response.StatusCode = 500; c.Response.Close(); } catch (Exception) { }
                }
            }
        }

        void Serve(HttpListenerContext c)
        {
            var path = c.Request.Url.AbsolutePath;
            if (path.StartsWith("/api/"))
            {
                Api(c, path.Substring(5));
                return;
            }
            string type = "text/html; charset=utf-8";
            byte[] body;
            if (path.EndsWith("maintenance.json"))
            {
                type = "application/json";
                body = JsonSerializer.SerializeToUtf8Bytes(State.Maintenance ?? new MaintenanceSetting(), new JsonSerializerOptions { IncludeFields = true });
            }
            else if (path.EndsWith(".json"))
            {
                type = "application/json";
                body = Encoding.UTF8.GetBytes("{\"resources\":[]}");
            }
            else if (path.StartsWith("/assets/"))
            {
                type = "application/zip";
                body = Bundle(path.Substring(path.LastIndexOf('/') + 1));
            }
            else
            {
                body = Encoding.UTF8.GetBytes("<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(path) + "</title></head><body><h1>" + WebUtility.HtmlEncode(path) + "</h1><p>This page is served by the game server stand-in.</p></body></html>");
            }
            Send(c, type, body, null);
            Console.WriteLine("[GameServer] GET " + path + " " + body.Length + "B");
        }

        void Api(HttpListenerContext c, string name)
        {
            var ctype = c.Request.ContentType ?? string.Empty;
            var st = ctype.Contains("json") ? SerializeType.JsonUtility : ctype.Contains("map") ? SerializeType.MsgPackCliMap : SerializeType.MsgPackCliArray;
            var ms = new MemoryStream();
            c.Request.InputStream.CopyTo(ms);
            RequestHeader meta = new RequestHeader();
            ApiError error = null;
            Call call = null;
            byte[] body = null;
            try
            {
                var m = c.Request.Headers["X-Meta"];
                if (!string.IsNullOrEmpty(m))
                {
                    meta = Unpack(typeof(RequestHeader), Decrypt(Convert.FromBase64String(m)), SerializeType.MsgPackCliArray) as RequestHeader;
                }
                if (!Routes.TryGetValue(name, out var rt))
                {
                    throw new ApiException(APIErrorType.REQUEST_VALIDATION_ERROR, "unknown api " + name);
                }
                var raw = ms.ToArray();
                var plain = raw.Length == 0 ? raw : Decrypt(raw);
                var req = plain.Length == 0 ? Activator.CreateInstance(rt) : Unpack(rt, plain, st);
                call = Dispatch(name, rt, req, meta);
                body = Pack(call.Resp, st);
            }
            catch (ApiException e)
            {
                error = new ApiError("E" + (int)e.Type, (int)e.Type, e.Message, e.Type == APIErrorType.MAINTENANCE ? State.Maintenance : null);
            }
            catch (Exception e)
            {
                Console.WriteLine("[GameServer] /api/" + name + " " + e);
                error = new ApiError("E10", (int)APIErrorType.SYSTEM_ERROR, e.Message, null);
            }
            bool compressed = body != null && body.Length > 512;
            if (compressed)
            {
                body = Compress(body);
            }
            if (body != null)
            {
                body = odf.Encode(body, ENCODE.IGARASHI).Data;
            }
            var types = call != null && call.Acc != null ? AllTypes : null;
            var header = new ResponseHeader(State.MasterVersion, meta.client_version, State.AssetVersion, State.Now, compressed, error, types, types);
            var metaBytes = odf.Encode(SerializationUtil.Pack(header, SerializeType.MsgPackCliArray), ENCODE.IGARASHI).Data;
            Send(c, st == SerializeType.JsonUtility ? "application/json" : st == SerializeType.MsgPackCliMap ? "application/x-msgpack-map" : "application/x-msgpack-array", body ?? new byte[0], Convert.ToBase64String(metaBytes));
            State.Sessions.TryGetValue(meta.session_id ?? string.Empty, out var who);
            Console.WriteLine("[GameServer] POST /api/" + name + " user=" + (call?.Acc ?? who)?.Id + " " + (error == null ? "ok " + (body?.Length ?? 0) + "B" : "error " + (APIErrorType)error.type + " " + error.detail));
        }

        Call Dispatch(string name, Type rt, object req, RequestHeader meta)
        {
            Account acc = null;
            if (State.Maintenance != null && State.Maintenance.status != MaintenanceStatusType.NONE && !name.StartsWith("debug_"))
            {
                throw new ApiException(APIErrorType.MAINTENANCE);
            }
            if (meta.session_id != null)
            {
                State.Sessions.TryGetValue(meta.session_id, out acc);
            }
            if (acc == null && !Open.Contains(name))
            {
                throw new ApiException(APIErrorType.SESSION_DISABLED);
            }
            if (!string.IsNullOrEmpty(meta.master_version) && meta.master_version != State.MasterVersion && !name.EndsWith("master_get") && !Open.Contains(name))
            {
                throw new ApiException(APIErrorType.MASTER_VERSION_ERROR);
            }
            var bt = rt;
            while (!bt.IsGenericType || bt.GetGenericTypeDefinition() != typeof(RequestBase<,>))
            {
                bt = bt.BaseType;
            }
            var call = new Call(State, acc, meta, Activator.CreateInstance(bt.GetGenericArguments()[1]));
            if (acc != null)
            {
                State.Tick(acc);
            }
            if (Handlers.TryGetValue(name, out var h))
            {
                h(call, req);
            }
            var f = call.Resp.GetType().GetField("user_data");
            if (f != null && f.FieldType == typeof(UserData) && f.GetValue(call.Resp) == null && call.Acc != null)
            {
                f.SetValue(call.Resp, call.Acc.Data);
            }
            return call;
        }

        byte[] Decrypt(byte[] data)
        {
            var r = odf.Decode(data);
            // a client with RpcHttpClient.IsEncode off sends plain bytes
            return r.Code == ODF_RESULT.OK ? r.Data : data;
        }

        static object Unpack(Type t, byte[] data, SerializeType st)
        {
            return typeof(SerializationUtil).GetMethod("Unpack").MakeGenericMethod(t).Invoke(null, new object[] { data, st });
        }

        static byte[] Pack(object o, SerializeType st)
        {
            return (byte[])typeof(SerializationUtil).GetMethod("Pack").MakeGenericMethod(o.GetType()).Invoke(null, new object[] { o, st });
        }

        // 7-bit varint of the original length, then one LZ4 block (RpcHttpClient.getResponseBody)
        static byte[] Compress(byte[] data)
        {
            var ms = new MemoryStream();
            for (uint n = (uint)data.Length; ; n >>= 7)
            {
                ms.WriteByte((byte)(n < 0x80 ? n : (n & 0x7f) | 0x80));
                if (n < 0x80) break;
            }
            var block = new byte[LZ4Codec.MaximumOutputSize(data.Length)];
            int len = LZ4Codec.Encode(data, 0, data.Length, block, 0, block.Length);
            ms.Write(block, 0, len);
            return ms.ToArray();
        }

        static void Send(HttpListenerContext c, string type, byte[] body, string meta)
        {
            c.Response.StatusCode = 200;
            c.Response.ContentType = type;
            if (meta != null)
            {
                c.Response.AddHeader("X-Meta", meta);
            }
            c.Response.ContentLength64 = body.Length;
            c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.Close();
        }
    }
}
