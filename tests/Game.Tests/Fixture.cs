using System.IO;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // A fresh headless player per test: the engine stand-in's state is global.
    public static class Fresh
    {
        public static string Player()
        {
            HeadlessPlayer.Reset();
            var data = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
            HeadlessPlayer.Initialize(data);
            return data;
        }

        // Runs frames in real time until done (network answers arrive on other threads).
        public static void RunUntil(System.Func<bool> done, double seconds = 20)
        {
            var end = System.DateTime.UtcNow.AddSeconds(seconds);
            while (!done() && System.DateTime.UtcNow < end)
            {
                var frame = System.DateTime.UtcNow;
                HeadlessPlayer.Step();
                var rest = HeadlessPlayer.frameStep - (System.DateTime.UtcNow - frame).TotalSeconds;
                if (rest > 0) System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(rest)); // frames in real time, as on a device
            }
            Assert.True(done(), "timed out");
        }

        // The server stand-in on a free port of this machine (one for the whole run), with the client pointed at it.
        static GameServer.Server server;
        public static GameServer.Server Server()
        {
            if (server != null)
            {
                global::Network.Config.ApiEndPoint = "http://127.0.0.1:" + server.Port;
                global::Network.Config.EncryptKey = Game.Constants.EncryptKey;
                return server;
            }
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            var port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new GameServer.Server(port);
            server.Start();
            global::Network.Config.ApiEndPoint = "http://127.0.0.1:" + port;
            global::Network.Config.EncryptKey = Game.Constants.EncryptKey;
            return server;
        }

        // Sends a request through its own Call (RpcHttpClient on the frame loop) and waits for the answer.
        public static global::Network.RequestBase<Q, S> Send<Q, S>(global::Network.RequestBase<Q, S> request)
        {
            var done = false;
            request.Call(_ => done = true);
            RunUntil(() => done);
            return request;
        }

        // A scene object as the first scene would hold it: its serialized references are blank placeholders.
        public static T SceneObject<T>() where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var c = go.AddComponent<T>();
            Placeholders.Fill(c);
            go.SetActive(true);
            return c;
        }
    }
}
