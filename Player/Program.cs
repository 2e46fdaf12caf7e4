using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Engine.Platforms.Unity.NGUI;
using UnityEngine;
using UnityEngine.Headless;

namespace Player
{
    // The start: creates what the first scene holds (GameMain and the scene tree), or one test
    // scene's MonoBehaviour, runs the frame loop in real time, and turns lines of standard input
    // into taps (tap NAME), the back key (back), waits (wait SECONDS), a list of tappable
    // objects (list), the screen's texts (show) or the end (quit).
    public static class Program
    {
        static readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();

        public static int Main(string[] args)
        {
            string data = Path.GetFullPath("data"), scene = null, server = "http://127.0.0.1:18080/";
            bool verbose = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data") data = Path.GetFullPath(args[++i]);
                else if (args[i] == "--scene") scene = args[++i];
                else if (args[i] == "--verbose") verbose = true;
                else if (args[i] == "--server") server = args[++i].TrimEnd('/') + "/";
            }
            Setup(data, server, verbose);

            if (scene == null) StartGame(); else StartScene(scene);

            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) Lines.Enqueue(l); Lines.Enqueue("quit"); }) { IsBackground = true }.Start();
            double busyUntil = 0;
            while (!HeadlessPlayer.quitRequested)
            {
                var start = DateTime.UtcNow;
                if (Time.realtimeSinceStartup >= busyUntil && Lines.TryDequeue(out var line))
                {
                    var word = line.Trim().Split(' ', 2);
                    Console.WriteLine("> " + line.Trim());
                    switch (word[0])
                    {
                        case "quit": Application.Quit(); return 0;   // as the player quits: OnApplicationQuit (the game saves its prefs)
                        case "back": HeadlessInput.Press(KeyCode.Escape); break;
                        case "wait": busyUntil = Time.realtimeSinceStartup + float.Parse(word[1]); break;
                        case "tap": Tap(word.Length > 1 ? word[1] : ""); break;
                        case "type": Type(word.Length > 1 ? word[1] : ""); break;
                        case "list": List(); break;
                        case "show": Show(); break;
                        case "debug": DebugOption(word.Length > 1 ? word[1] : ""); break;
                        case "": break;
                        default: Console.WriteLine("player: say tap NAME (or PARENT/NAME, NAME@X), type NAME TEXT, debug OPTION [VALUE], back, wait SECONDS, list, show or quit"); break;
                    }
                    busyUntil = Math.Max(busyUntil, Time.realtimeSinceStartup + 0.5);
                }
                HeadlessPlayer.Step();
                var rest = HeadlessPlayer.frameStep - (DateTime.UtcNow - start).TotalSeconds;
                if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
            return 0;
        }

        static string Server;

        public static void Setup(string data, string server, bool verbose)
        {
            HeadlessPlayer.Initialize(data);
            // the device: a phone held upright, as the game lays out its UI (Constants.uiWidth x uiHeight, 9:16)
            Screen.width = Game.Constants.uiWidth; Screen.height = Game.Constants.uiHeight; Screen.orientation = ScreenOrientation.Portrait;
            HeadlessPlayer.AddResourcesRoot(Path.Combine(AppContext.BaseDirectory, "Resources"));
            UnityEngine.SceneManagement.SceneManager.sceneBuilder = BuildScene;
            // a dialog field of the base type holds the plainest dialog that answers: yes / no
            Placeholders.Concrete[typeof(Engine.Platforms.Unity.NGUI.Dialog.DialogView)] = typeof(Engine.Platforms.Unity.NGUI.Dialog.CommonConfirmDialogView);
            if (verbose) Debug.unityLogger.logEnabled = true;
            // the asset, web page and maintenance hosts are the server stand-in on this machine
            Server = server;
            Game.Constants.assetServerEndPoint = server;
            Game.Constants.contentsServerEndPoint = Game.Constants.maintServerEndPoint = server.TrimEnd('/');
        }

        public static void StartGame()
        {
            var tree = SceneTreeBuilder.Build();
            var processor = tree.AddComponent<SceneTree.SceneProcessor>();
            processor.onAfterProcess += () => Console.WriteLine("scene: " + processor.currentScenePath);
            processor.onAfterProcess += SceneTreeBuilder.Unloader(processor);
            tree.SetActive(true);
            tree.transform.SetParent(Views().transform, false); // scenes find their UI Root and camera above them
            var main = new GameObject("GameMain");
            main.SetActive(false);
            Placeholders.Fill(main.AddComponent<Game.GameMain>());
            main.SetActive(true);
            Game.Constants.gameServerURL = Server.TrimEnd('/'); // after GameMain read envData, which names the default port
        }

        // The game's views that a scene holds with their references (dialogs, fades, screen lock), under a UI Root.
        static GameObject Views()
        {
            var ui = SceneTreeBuilder.UIRoot();
            foreach (var view in SceneTreeBuilder.SceneSingletons().Where(t => t != typeof(Game.GameMain)))
            {
                var go = new GameObject(view.Name);
                go.SetActive(false);
                go.transform.SetParent(ui.transform, false);
                Placeholders.Fill(go.AddComponent(view));
                go.SetActive(true);
            }
            return ui;
        }

        // A test scene or viewer: the envData setting read as the first scene reads it, the game server
        // setting, the game's views, then the scene: a SceneObject at the scene tree's root, else its MonoBehaviour.
        public static void StartScene(string name)
        {
            Test.DebugConfig.ApplicationSettings.Initialize();
            Game.Constants.gameServerURL = Server.TrimEnd('/');
            var type = SceneType(name);
            if (type == null || !typeof(SceneTree.SceneObject).IsAssignableFrom(type)) { UnityEngine.SceneManagement.SceneManager.LoadScene(name); Views(); return; }
            var tree = SceneTreeBuilder.Build(type.FullName);
            tree.transform.SetParent(Views().transform, false);
            var processor = tree.AddComponent<SceneTree.SceneProcessor>();
            processor.onAfterProcess += () => Console.WriteLine("scene: " + processor.currentScenePath);
            tree.SetActive(true);
            processor.Goto("/");
        }

        static System.Type SceneType(string name) =>
            typeof(Game.GameMain).Assembly.GetTypes().FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(MonoBehaviour).IsAssignableFrom(t));

        // What a loaded scene holds: the MonoBehaviour of its name; "Debug" is the server picker's scene.
        static void BuildScene(string name)
        {
            var type = SceneType(name == "Debug" ? "Test.DebugConfig.ServerListScene" : name);
            if (type == null) { Console.WriteLine("player: no MonoBehaviour " + name); HeadlessPlayer.quitRequested = true; return; }
            var go = new GameObject(name);
            go.SetActive(false);
            Placeholders.Fill(go.AddComponent(type));
            go.SetActive(true);
            Console.WriteLine("scene: " + name);
        }

        static GameObject[] Active() =>
            UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToArray();

        // NAME, or the end of its path (Title/_buttonHome) where several share a name; the newest wins.
        // NAME#K (a handle that list prints): the K-th of that name among the objects that take a tap, in list's order
        static GameObject Find(string name)
        {
            var hash = name.LastIndexOf('#');
            var place = hash > 0 && int.TryParse(name.Substring(hash + 1), out var k) ? k : 0;
            if (place > 0) name = name.Substring(0, hash);
            bool Named(GameObject g) => ("/" + PathOf(g.transform)).EndsWith("/" + name);
            if (place > 0) return Active().Where(g => Named(g) && TakesTap(g)).ElementAtOrDefault(place - 1);
            return Active().LastOrDefault(g => Named(g) && TakesTap(g)) ?? Active().LastOrDefault(g => Named(g) && Tappable(g)) ?? Active().LastOrDefault(Named);
        }

        // NAME@X: the touch lands at X of the object's width (0 its left end, 1 its right end), else at its centre
        public static bool Tap(string name)
        {
            var at = name.LastIndexOf('@');
            var x = 0.5f;
            if (at > 0 && float.TryParse(name.Substring(at + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f)) { x = f; name = name.Substring(0, at); }
            var go = Find(name);
            if (go == null) { Console.WriteLine("player: nothing active named " + name); return false; }
            if (!Reaches(go, x)) { Console.WriteLine("player: " + name + " takes no tap"); return false; }
            // NGUI sends the touch with the camera that saw it current, Input.mousePosition its screen point
            UICamera.current = Aim(go, x, out _, out var screen);
            if (UICamera.current != null) HeadlessInput.mousePosition = screen; // none where a test plays no scene
            // what NGUI delivers for a tap on the touch screen: press, release, click
            UICamera.Notify(go, "OnPress", true);
            UICamera.Notify(go, "OnPress", false);
            UICamera.Notify(go, "OnClick", null);
            UICamera.current = null;
            return true;
        }

        // type NAME TEXT: what the soft keyboard delivers to a text field, then its submit
        public static bool Type(string nameAndText)
        {
            var parts = nameAndText.Split(' ', 2);
            var input = Find(parts[0])?.GetComponent<UIInput>();
            if (input == null) { Console.WriteLine("player: no text field named " + parts[0]); return false; }
            input.value = parts.Length > 1 ? parts[1] : "";
            input.Submit();
            return true;
        }

        // debug OPTION [VALUE]: what the debug panel (SRDebugger over SROptions) does: runs an action, sets a value, or shows it
        public static bool DebugOption(string nameAndValue)
        {
            var parts = nameAndValue.Split(' ', 2);
            var m = typeof(SROptions).GetMethod(parts[0], System.Type.EmptyTypes);
            var p = typeof(SROptions).GetProperty(parts[0]);
            try
            {
                if (m != null) m.Invoke(SROptions.Current, null);
                else if (p != null && parts.Length > 1 && p.CanWrite) p.SetValue(SROptions.Current, Convert.ChangeType(parts[1], p.PropertyType));
                else if (p != null) Console.WriteLine("  " + parts[0] + " = " + p.GetValue(SROptions.Current));
                else { Console.WriteLine("player: no debug option " + parts[0]); return false; }
            }
            catch (System.Reflection.TargetInvocationException e) { Console.WriteLine("player: " + e.InnerException); return false; }
            return true;
        }

        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        static bool Tappable(GameObject g) =>
            g.GetComponents<MonoBehaviour>().Any(c => c is InteractionView v ? Listened(v) : c is UIButton || c is UIEventListener || c is UIToggle
                || c.GetType().GetMethod("OnClick", Any) != null || c.GetType().GetMethod("OnPress", Any) != null);

        // the game's touch views (buttons, list cells) take a tap where the scene listens to their press or tap, or the view handles its own
        static bool Listened(InteractionView v) => new[] { "pressedAction", "tappedAction", "longTappedAction" }.Any(e => typeof(InteractionView).GetField(e, Any).GetValue(v) != null)
            || new[] { "OnTapped", "OnPressed", "OnLongTapped" }.Any(m => v.GetType().GetMethod(m, Any).DeclaringType != typeof(InteractionView));

        // NGUI's camera raycast finds only enabled colliders: an object with none, or with its collider off, takes no touch
        static bool Collided(GameObject g) => g.GetComponents<Collider>().Any(c => c.enabled);
        static bool TakesTap(GameObject g) => Tappable(g) && Reaches(g);

        // and that through an enabled UI camera (UICameraSet.EnableUI(false) turns it off), at a point on the screen and inside each
        // clipping panel above it, on a widget (else under a rect) whose final alpha, its own times its panels', is not ~0 (UICamera.Raycast)
        static bool Reaches(GameObject g, float x = 0.5f)
        {
            if (!Collided(g)) return false;
            var cam = Aim(g, x, out var spot, out var p);
            if (cam == null) return true;
            var w = g.GetComponents<UIWidget>().FirstOrDefault();
            var rect = g.GetComponentInParent<UIRect>();
            return cam.enabled && cam.gameObject.activeInHierarchy && (w != null ? w.isVisible : rect == null || rect.finalAlpha >= 0.001f)
                && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height && g.GetComponentsInParent<UIPanel>().All(panel => panel.IsVisible(spot));
        }

        // a touch at X of the object's width: the camera that draws it (its UI Root's, else the scene's) and the screen point where
        // it sees that place of its widget (halfway up), or of its collider
        static UICamera Aim(GameObject go, float x, out Vector3 spot, out Vector3 screen)
        {
            var w = go.GetComponents<UIWidget>().FirstOrDefault();
            var b = go.GetComponents<Collider>().First(c => c.enabled).bounds;
            spot = w == null ? new Vector3(Mathf.Lerp(b.min.x, b.max.x, x), b.center.y, b.center.z)
                : go.transform.TransformPoint(new Vector3((x - w.pivotOffset.x) * w.width, (0.5f - w.pivotOffset.y) * w.height, 0f));
            var cam = go.GetComponentInParent<UIRoot>()?.GetComponentInChildren<UICamera>() ?? SceneTreeBuilder.UiCamera;
            screen = cam != null ? cam.cachedCamera.WorldToScreenPoint(spot) : Vector3.zero;
            return cam;
        }

        const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

        // what the screen says: the texts of the open dialogs' active labels, the top one's first (where none is open, the screen's), one line each with the label's name
        public static string[] Show()
        {
            var dialogs = UnityEngine.Object.FindObjectsOfType<Engine.Platforms.Unity.NGUI.Dialog.DialogView>().Reverse().ToArray();
            var lines = (dialogs.Length > 0 ? dialogs.SelectMany(d => d.GetComponentsInChildren<UILabel>()).Distinct() : UnityEngine.Object.FindObjectsOfType<UILabel>())
                .Where(l => l.gameObject.activeInHierarchy && l.enabled && l.text != "").Select(l => l.name + ": " + l.text).ToArray();
            foreach (var l in lines) Console.WriteLine("  " + l);
            return lines;
        }

        // one line an object that takes a tap; where a plain NAME finds several, each is NAME#K, K its place among those listed here
        static void List()
        {
            var named = Active().Where(g => Tappable(g) && g.name != "_inputTransfer").ToArray();
            var listed = named.Where(g => Reaches(g)).ToArray();
            for (int i = 0; i < listed.Length; i++)
            {
                var n = listed[i].name;
                Console.WriteLine("  " + n + (named.Count(g => g.name == n) > 1 ? "#" + listed.Take(i + 1).Count(g => g.name == n) : ""));
            }
        }
    }
}
