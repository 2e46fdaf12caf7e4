using System.IO;
using System.Linq;
using Engine.Platforms.Unity;
using SceneTree;
using UnityEngine.Headless;
using Xunit;

namespace Game.Tests
{
    // The game as Player starts it, against the server stand-in: boot, title, sign-up, then any scene.
    public static class GameFlow
    {
        public static GameServer.Server Server;

        public static string Scene => SingletonBehaviour<SceneProcessor>.instance.currentScenePath;

        // Boots to the title, signs up with the terms accepted, and waits for the tutorial's first scene.
        public static void SignUp()
        {
            Boot(Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N")));
            Tap("Title/_buttonHome");
            Tap("_SubmitButton");
            WaitScene("/Tutorial/");
        }

        // Signs up, then loads what the tutorial loads before it first leaves for other scenes (the masters, voices, icons):
        // a user comes to the other screens only after that (their first-view tutorials read the masters)
        public static void SignUpAndLoad()
        {
            SignUp();
            Run(Game.Scene.InitialLoadScene.LoadPersistentAsset());
        }

        // The game started on a device whose storage is the folder `data` (a new folder is a new install), to the title.
        public static void Boot(string data)
        {
            HeadlessPlayer.Reset();
            // the game's saved settings are read anew from the data folder
            typeof(Engine.Platforms.Unity.Prefs).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // and the rest of the last run's process goes: the game's plain singletons and scene overwrites
            foreach (var t in Singletons.Value) t.SetValue(null, null);
            // the input locks (UICameraSet.EnableUI(false)) that a last run left open: a new process has none
            typeof(UICameraSet).GetField("_uiStack", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
            SceneRequest.ClearOverwrite();
            Game.Scene.Home.HomeService.Reset();
            Server = Fresh.Server();
            var url = "http://127.0.0.1:" + Server.Port + "/";
            Player.Program.Setup(data, url, true);
            Player.Program.StartGame();
            WaitScene("/Title/");
        }

        static readonly System.Lazy<System.Reflection.FieldInfo[]> Singletons = new System.Lazy<System.Reflection.FieldInfo[]>(() =>
            typeof(Game.GameMain).Assembly.GetTypes().Where(t => t.IsClass && !t.ContainsGenericParameters)
                .Select(t => typeof(Engine.Common.Singleton<>).MakeGenericType(t).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)).ToArray());

        public static void WaitScene(string path, double seconds = 20) =>
            Fresh.RunUntil(() => Scene == path && !SingletonBehaviour<SceneProcessor>.instance.isProcessing, seconds);

        public static void Goto(string path)
        {
            SingletonBehaviour<SceneProcessor>.instance.Goto(path);
            WaitScene(path.EndsWith("/") ? path : path + "/");
        }

        // A tap as the touch screen delivers it, then a little time for what it starts.
        public static void Tap(string name, double seconds = 0.5)
        {
            Assert.True(Player.Program.Tap(name), "nothing to tap named " + name);
            Run(seconds);
        }

        // Taps on the result screen, as a user goes on through it (a tap while a view plays is not taken).
        public static void TapResultUntil(System.Func<bool> done)
        {
            for (int i = 0; i < 15 && !done(); i++) { Player.Program.Tap("_tapListener"); Run(1); }
            Assert.True(done());
        }

        // Runs one of the game's coroutines (a request through RequestProcessor, a load) on the frame loop to its end.
        public static void Run(System.Collections.IEnumerator e)
        {
            var done = false;
            SingletonBehaviour<SceneProcessor>.instance.StartCoroutine(Then(e, () => done = true));
            Fresh.RunUntil(() => done);
        }

        static System.Collections.IEnumerator Then(System.Collections.IEnumerator e, System.Action after)
        {
            yield return e;
            after();
        }

        public static void Run(double seconds)
        {
            var end = System.DateTime.UtcNow.AddSeconds(seconds);
            Fresh.RunUntil(() => System.DateTime.UtcNow >= end, seconds + 5);
        }
    }
}
