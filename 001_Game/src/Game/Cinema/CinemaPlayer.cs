/*
 * Runs a cinema cutscene as an ITask made of several Lua cut scripts, driven by calls to Execute.
 * Initialize builds a Lua VM and exposes a CinemaLuaInterface whose accessor reaches back into
 * this player. A coroutine then loads the common scripts and each cut script, wrapping each cut in
 * a Lua function __main_N, and has CinemaResourceManifest preload what the cuts create; the status
 * becomes Ready when it finishes. StartScript runs __main_0 as a fiber, and each fiber's
 * completion callback OnNextFiber cleans up the cut and starts the next one until every cut has
 * played. Speech balloons sit in a front-first queue and at most one telop exists at a time. The
 * expected order is Initialize, then StartScript once on_complete has fired, then Execute every
 * frame, and Dispose at the end.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.CRI;
using Engine.Sound;
using NLua;
using Game.Scene.UI;
using Game.Studio;
using Game.Script;

namespace Game.Cinema
{
    /// <summary>
    /// Its task status stays Execute through loading, ready, playing and sleeping, and becomes End
    /// only once the status is Finished.
    /// </summary>
    public class CinemaPlayer : ITask
    {
        /// <summary>
        /// Position and rotation are kept only so the accessor can hand them to the Lua side. The
        /// two executors differ in lifetime: the first is cleared at every cut change, the second
        /// is not. The script list starts with one common script that is loaded ahead of every cut.
        /// </summary>
        public CinemaPlayer (Vector3 offset, float rotation, Action<string, float> on_message = null)
        {
            _offsetPosition = offset;
            _offsetRotation = rotation;
            _cinemaTaskExecutor = new TaskExecutor ();
            _cinemaPersistentTaskExecutor = new TaskExecutor ();
            
            // nullが来たとき用の空の関数呼び出しインスタンスを作る
            if (on_message == null) {
                // A no-op replaces a null callback so that the accessor's Message can call
                // _onMessage without checking it.
                _onMessage = (string arg1,float arg2)=>{return;};
            } else {
                _onMessage = on_message;
            }

            _scripts = new List<string> ();
            _scripts.Add ("cinema_default.lua");

            _proxyEntiryDict = new Dictionary<int, Entity> ();
            _balloon = new List<MessageBalloonProperty> ();

            _resourceManifest = new CinemaResourceManifest ();
        }

        /// <summary>
        /// Registering an index again replaces its entity. Each registered entity is hidden until
        /// Dispose shows it again, and Lua reaches it through the accessor's ProxyEntity.
        /// </summary>
        public void RegistProxyEntity (int index, Entity entity)
        {
            if (_proxyEntiryDict == null) {
                _proxyEntiryDict = new Dictionary<int, Entity> ();
            }
            if (_proxyEntiryDict.ContainsKey (index)) {
                _proxyEntiryDict.Remove (index);
            }
            _proxyEntiryDict.Add (index, entity);
            entity.Hide ();
        }

        /// <summary>
        /// Loading is spread over frames: the coroutine is queued on the cinema executor, and
        /// Execute only pumps that executor while the status is Loading or Play. Callers must wait
        /// for on_complete, after which the status is Ready, before calling StartScript.
        /// </summary>
        public void Initialize (List<string> script_path_list, Action on_complete)
        {
            _lua = new global::Game.Script.LuaInstance ();
            _luaInterface = new global::Game.Cinema.CinemaLuaInterface (new CinemaPlayerAccessor (this));
            // The interface is published as the Lua global c_sharp, which is how script code calls
            // back into C#.
            _lua._vm ["c_sharp"] = _luaInterface;
            _factory = new LuaCoroutineFactory (_lua._vm);
            _fiber = new LuaFiberConductor (_lua, _factory);
            ActorLuaInterface.DefineConstant (_lua);
            CameraLuaInterface.DefineConstant (_lua);

            _cinemaTaskExecutor.AddTask (new CoroutineTask (InitializeScripts (script_path_list, on_complete)));
            _status = ProcessStatus.Loading;
            
            SingletonBehaviour<global::Game.Scene.FgView>.instance.Show ();
        }

        public void Initialize (string script_path, Action on_complete)
        {
            var path_list = new List<string> ();
            path_list.Add (script_path);
            Initialize (path_list, on_complete);
        }

        public void EndFade ()
        {
            _endFade = true;
        }

        /// <summary>
        /// Only a fiber that is currently paused is killed; a running or missing fiber is left
        /// alone.
        /// </summary>
        public void NextCut ()
        {
            if (_currentFiber != null && _currentFiber.status == Engine.Common.TaskStatus.Pause) {
                _currentFiber.Kill ();
            }
        }

        /// <summary>
        /// Passed as the completion callback of every __main_N fiber, so each cut's end starts the
        /// next cut. With three scripts the iterator goes from -1 to 0, 1 and 2; when cut 2 ends, 2
        /// &lt; 2 fails and the player becomes Finished. At -1 nothing has played yet, so the
        /// cleanup block is skipped.
        /// </summary>
        void OnNextFiber ()
        {
            // シナリオごとの始末をする
            if (0 <= _scriptsIterator) {
                // Clearing here drops tasks that the finished cut left on the cut-scoped executor;
                // tasks on the persistent executor keep running.
                _cinemaTaskExecutor.Clear ();
                _luaInterface.ReleaseContents ();
                _resourceManifest.HideAfterPlay ();
            
                // 環境側のメッセージ始末
                if (_balloon != null) {
                    foreach (var balloon in _balloon) {
                        if (balloon != null) {
                            balloon.Close ();
                        }
                    }
                    _balloon.Clear ();
                }
            }

            // The balloon list was already emptied above whenever a cut had played, so this loop
            // only matters on the first call, when no cut has played.
            if (_scriptsIterator < _scriptsCount - 1) {
                // 次に進む前にメッセージを閉じる
                foreach (var balloon in _balloon) {
                    balloon.Close ();
                }

                // 環境を整える
                _resourceManifest.ShowBeforePlay ();
                // ShowBeforePlay consumes the manifest's front per-cut entry, so it must run
                // exactly once per cut and in cut order to stay aligned with _scriptsIterator.
                _scriptsIterator += 1;
                // The function name must match the __main_N wrappers that InitializeScripts
                // defined in the Lua chunk.
                _currentFiber = _fiber.AddFiber ("__main_" + _scriptsIterator, OnNextFiber);
                _currentFiber.Execute ();
            } else {
                _status = ProcessStatus.Finished;
                if (_onFinished != null) {
                    _onFinished ();
                }
            }
        }

        /// <summary>
        /// Calls are ignored unless loading has finished and playback has not started, so a second
        /// call after playback begins does nothing.
        /// </summary>
        public void StartScript (Action on_finished)
        {
            if (_status != ProcessStatus.Ready) {
                return;
            }
            _onFinished = on_finished;

            // Starting from -1 makes OnNextFiber skip cleanup and advance to cut 0.
            _scriptsIterator = -1;
            OnNextFiber ();
            _status = ProcessStatus.Play;
        }

        public void Complete ()
        {
            _fiber.Complete ();
        }

        public void Skip ()
        {
            // The Lua interface is told to skip first; then every queued balloon is killed.
            _luaInterface.Skip ();
            // 全部セット済み待機中のセリフを消去する
            foreach (var serif in _balloon) {
                // Killed balloons are not removed from the list, so they still count in hasSerif
                // until popped or cleared.
                serif.Kill ();
            }
        }

        /// <summary>
        /// Sleep stops Execute from pumping the fiber and both executors, so persistent tasks pause
        /// as well.
        /// </summary>
        public void Pause ()
        {
            if (_status == ProcessStatus.Play) {
                _status = ProcessStatus.Sleep;
            }
        }

        public void Resume ()
        {
            if (_status == ProcessStatus.Sleep) {
                _status = ProcessStatus.Play;
            }
        }

        /// <summary>
        /// The speed is applied to the Lua time scale and to the current telop; a telop created
        /// later reads the time scale in ShowTelop.
        /// </summary>
        public void FastForward (float speed)
        {
            // Negative speeds are clamped to 0.
            speed = Mathf.Max (0f, speed);
            _luaInterface.timeScale = speed;
            if (null != _telop) {
                _telop.speed = speed;
            }
        }

        /// <summary>
        /// Setting this affects balloons already queued; balloons created later read _fast in
        /// CreateBalloon to shorten their animation to 0.05.
        /// </summary>
        public bool fast {
            get {
                return _fast; 
            }
            set {
                _fast = value;
                foreach (var balloon in _balloon) {
                    balloon.SetAutoTap (_fast ? 0.05f : 0);
                }
            }
        }

        public bool isPlaying {
            get {
                return _status == ProcessStatus.Play;
            }
        }

        public bool isSleeping {
            get {
                return _status == ProcessStatus.Sleep;
            }
        }

        public bool isFinished {
            get {
                return _status == ProcessStatus.Finished;
            }
        }

        /// <summary>
        /// All scripts are concatenated into one Lua chunk. With cut scripts a and b, the chunk
        /// holds the common script text, then "function __main_0() &lt;a&gt; end" and "function
        /// __main_1() &lt;b&gt; end". Only cut scripts are stacked into the manifest, and only the
        /// last one is scanned for the ending wait length.
        /// </summary>
        IEnumerator InitializeScripts (List<string> script_path_list, Action on_complete)
        {
            StringBuilder builder = new StringBuilder ();
            // 共通で扱うスクリプトを順次読み込み処理に加えます
            foreach (var path in _scripts) {
                // The common scripts are appended outside any wrapper function, so they run when
                // the chunk is executed.
                yield return LoadScript (path, builder, false);
            }
            _scriptsCount = script_path_list.Count;
            // カットスクリプトを読み込み個々に関数としてラップしていきます
            for (int i = 0; i < script_path_list.Count; ++i) {
                builder.Append ("\nfunction __main_" + i + "()\n");
                if (i == script_path_list.Count - 1) {
                    yield return LoadScript (script_path_list [i], builder, true, true);
                } else {
                    yield return LoadScript (script_path_list [i], builder, true);
                }
                builder.Append ("\nend\n");
            }

            // 改行削除
            builder = builder.Replace ("\r", string.Empty);
            // Carriage returns have been stripped, so the chunk only contains LF line breaks.
            var src = builder.ToString ();
            // Executing the chunk only defines the __main_N functions; the cuts run later through
            // fibers started by OnNextFiber.
            _lua._vm.DoString (src, "cinema_chunk");

            // Maximizeの積み上げ、読み込みそのものはマニフェストに委譲する
            yield return _resourceManifest.LoadAsset ();
            // The status becomes Ready only after both the Lua chunk and the preloaded resources
            // are in place.
            _status = ProcessStatus.Ready;
            if (on_complete != null) {
                on_complete ();
            }
        }

        /// <summary>
        /// Looks the script up by path inside the asset named "cutscene" and waits one frame at a
        /// time until the fetch callback sets loaded. If the path is empty, or the script is
        /// missing or not a TextAsset, nothing is appended, so that cut's wrapper function is left
        /// empty.
        /// </summary>
        IEnumerator LoadScript (string script_path, StringBuilder builder, bool stacking, bool is_end = false)
        {
            if (string.IsNullOrEmpty (script_path)) {
                yield break;
            }

            // スクリプトの読み込み
            bool loaded = false;
            TextAsset asset = null;
            var asset_name = "cutscene";
            // The callback sets loaded on both the found and the not-found branch, so the wait
            // loop below always ends once the fetch calls back.
            AssetPool.instance.Fetch (asset_name, (IAsset obj) => {
                if (!obj.assets.ContainsKey (script_path)) {
                    Debug.LogError ("lua script " + script_path + " not found");
                    loaded = true;
                    return;
                }
                asset = obj.assets [script_path] as TextAsset;
                loaded = true;
            });
            while (!loaded) {
                yield return null;
            }
            if (null == asset) {
                Debug.LogError ("CinemaPlayer :: null script file loaded : " + script_path);
                yield break;
            }

            builder.Append (asset.text);

            // 本編で演出リソースとして扱うスクリプトにリソースの登録を依頼します
            if (stacking) {
                // The manifest scans the same text for the resources this cut creates; one stacked
                // entry per cut keeps it aligned with OnNextFiber.
                _resourceManifest.Stack (asset.text);
            }
            // 最終シナリオの場合を見て、終了処理のためのフェードアウトのタイミングを準備する
            if (is_end) {
                // Lines are compared after removing CR, so a Windows line ending does not leave a
                // trailing character before the closing paren.
                var srcs = asset.text.Replace ("\r", string.Empty).Split ('\n');
                var wait_count = 0f;
                foreach (var str in srcs) {
                    // Expects lines of the form wait(x) with nothing after the paren: Substring
                    // takes from index 5 and drops the last character, so "wait(1.5)" adds 1.5.
                    // Any other shape that starts with "wait" is skipped.
                    if (str.StartsWith ("wait", StringComparison.Ordinal) == true && str.Length > 5) {
                        float wait_value;
                        if (float.TryParse (str.Substring (5, str.Length - 5 - 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out wait_value)) {
                            wait_count += wait_value;
                        }
                    }
                }
                // The total of the cut's top-level waits, which Execute compares with waitProgress
                // to time the closing fade. For lines wait(1.5) and wait(2) this becomes 3.5.
                _endScriptLength = wait_count;
            }
        }

        /// <summary>
        /// Unlike the __main_N fibers, these are added without a completion callback.
        /// </summary>
        LuaFiber AddFiber (string func_name, params object[] args)
        {
            return _fiber.AddFiber (func_name, null, args);
        }

        /// <summary>
        /// Only one telop is kept at a time: an existing one is killed before the new one is
        /// created. The telop is shown on the cut-scoped executor, so it is dropped when the cut
        /// changes.
        /// </summary>
        void ShowTelop (string input, float height , int align, float fade_duration, float default_nextline_duration, bool bg)
        {
            if (null != _telop) {
                _telop.Kill ();
                _telop = null;
            }

            var component = MonologueTelopView.Create ();
            component.Show (_cinemaTaskExecutor, input, height, align, fade_duration, default_nextline_duration, bg);
            component.speed = _luaInterface.timeScale;
            // A tap skips the telop's display; once the display completes, the collider is
            // disabled so later taps no longer reach it.
            component.tappedAction += (InteractionView obj) => {
                component.Skip ();
            };
            component.onShowComplete += (MonologueTelopView obj) => {
                component.boxCollider.enabled = false;
            };
            _telop = component;
        }

        /// <summary>
        /// Requires a telop created earlier by ShowTelop.
        /// </summary>
        void TelopClose ()
        {
            _telop.Close ();
        }

        /// <summary>
        /// Only the front balloon is checked, so an auto-close balloon queued behind a manual one
        /// is not closed here.
        /// </summary>
        bool SolveBalloon ()
        {
            // 先頭に自動で閉じる吹き出しが積まれていれば、それを閉じる
            if (0 < _balloon.Count && _balloon [0].isAutoClose) {
                // PopBalloon may close every queued balloon instead of only the front one if any
                // of them is marked all-close.
                PopBalloon (null);
                return true;// 0秒wait
            }
            return false;// 積まれた吹き出しが無ければ何もせず即制御を返す
        }

        private MessageBalloonView CreateBalloon (string actor_name, string message, string parent_object_name, float height, Vector2 ui_offset, bool is_down, bool separate, int type)
        {
            // 追従オブジェクトは指定があればそちらにセットする
            var actor = _luaInterface.GetActor (parent_object_name);
            // The follow target is optional: an unknown parent_object_name only leaves
            // follow_object null, whereas a missing camera aborts creation entirely.
            var active_camera = _luaInterface.GetActiveCamera ();
            if (active_camera == null) {
                // With no active camera, null is returned, and PushBalloon then shows nothing.
                return null;
            }
            GameObject follow_object = null;
            if(actor != null){
                follow_object = actor.actor.gameObject;
            }
            float anime_duration = 0;
            // In fast mode new balloons animate in 0.05 seconds instead of the default 0.
            if (_fast){
                anime_duration = 0.05f;
            }
            var msgView = MessageBalloonView.Create (follow_object, active_camera.manipurator, new Vector3 (0f, height, 0f), actor_name, message, ui_offset, is_down, separate, anime_duration);
            msgView.SetType ((MessageBalloonView.BalloonType)type);
            return msgView;
        }

        /// <summary>
        /// New balloons go to the back of the queue. Tapping any balloon calls PopBalloon, which
        /// acts on the queue's front, not necessarily on the tapped balloon.
        /// </summary>
        void PushBalloon (string actor_name, string message, string parent_object_name, float height, bool auto_close, bool all_close, Vector2 offset, bool is_down, bool separate, int type)
        {
            var mv = CreateBalloon (actor_name, message, parent_object_name, height, offset, is_down, separate, type);
            if (mv == null) {
                return;
            }
            mv.tappedAction += PopBalloon;

            var mvp = new MessageBalloonProperty (mv, auto_close, all_close);
            _balloon.Add (mvp);
        }

        /// <summary>
        /// If any queued balloon is flagged all-close, every balloon is closed and the queue
        /// emptied; otherwise only the front is closed, first in first out. For a queue of [A, B
        /// with all-close], one tap closes both A and B.
        /// </summary>
        void PopBalloon (InteractionView view)
        {
            if (_balloon.Count == 0) {
                return;
            }
        
            var exist_all_close = false;
            foreach (var mbp in _balloon) {
                if (mbp.isAllClose) {
                    exist_all_close = true;
                    break;
                }
            }
            if (exist_all_close) {
                for (var i = 0; i < _balloon.Count; ++i) {
                    _balloon [i].Close ();
                }
                _balloon.Clear ();
            } else {
                _balloon [0].Close ();
                _balloon.RemoveAt (0);
            }
        }
    
        /// <summary>
        /// Seen transitions are Loading in Initialize, Ready after loading, Play in StartScript,
        /// Play and Sleep through Pause and Resume, and Finished at the last cut's end or in
        /// Dispose.
        /// </summary>
        private enum ProcessStatus
        {
            Null,
            Sleep,
            Ready,
            Play,
            Loading,
            Finished,
        }

        /// <summary>
        /// Handed to CinemaLuaInterface so that Lua-driven code can reach the player's private
        /// executors, fibers, balloons and proxies.
        /// </summary>
        protected class CinemaPlayerAccessor : ICinemaPlayerAccessor
        {
            public CinemaPlayerAccessor (CinemaPlayer _cp)
            {
                this._cp = _cp;
            }
            
            public void Complete ()
            {
                _cp.Complete ();
            }
        
            public LuaFiber AddFiber (string func_name, params object[] args)
            {
                return _cp.AddFiber (func_name, args);
            }
        
            /// <summary>
            /// Tasks added here are cleared at the next cut change.
            /// </summary>
            public void AddTask (ITask task)
            {
                _cp._cinemaTaskExecutor.AddTask (task);
            }
            
            /// <summary>
            /// Tasks added here keep running across cut changes.
            /// </summary>
            public void AddPersistentTask (ITask task)
            {
                _cp._cinemaPersistentTaskExecutor.AddTask (task);
            }
        
            /// <summary>
            /// Coroutines registered here run under the same LuaFiberConductor that Execute pumps.
            /// </summary>
            public void RegistCoroutineProcess (IEnumerator process)
            {
                _cp._fiber.RegistCoroutine (process);
            }
            
            public Vector3 offsetPosition {
                get{ 
                    return _cp._offsetPosition;
                }
            }
            
            public float offsetRotation {
                get{ 
                    return _cp._offsetRotation;
                }
            }

            public void ShowTelop (string input, float height, int align, float fade_duration, float default_nextline_duration, bool bg)
            {
                _cp.ShowTelop (input, height, align, fade_duration, default_nextline_duration, bg);
            }
            
            public void TelopClose ()
            {
                _cp.TelopClose ();
            }
            
            public void ShowSerif (string actor_name, string message, string parent_object_name, float height, bool auto_close, bool all_close, Vector2 offset, bool is_down, bool separate, int type)
            {
                _cp.PushBalloon (actor_name, message, parent_object_name, height, auto_close, all_close, offset, is_down, separate, type);
            }

            public bool SolveSerif ()
            {
                return _cp.SolveBalloon ();
            }

            /// <summary>
            /// This also counts balloons killed by Skip, because Skip does not remove them from the
            /// list.
            /// </summary>
            public bool hasSerif {
                get { 
                    return 0 < _cp._balloon.Count;
                }
            }

            public bool HasProxy (int index)
            {
                if (_cp._proxyEntiryDict.ContainsKey (index)) {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Returns null, after logging an error, for an index that RegistProxyEntity never
            /// registered.
            /// </summary>
            public global::Game.Studio.Entity ProxyEntity (int index)
            {
                if (!HasProxy (index)) {
                    // 未登録indexの参照に代表されるエラーを迅速に捕まえたい。
                    Debug.LogError ("指定されたProxyEntity " + index + " 番はシネマに登録されていません");
                    return null;
                }
                return _cp._proxyEntiryDict [index];
            }
        
            public void Message (string string_param, float float_param)
            {
                _cp._onMessage (string_param, float_param);
            }

            public bool fast {
                get {
                    return _cp.fast;
                }
                set {
                    _cp.fast = value;
                }
            }
            
            private CinemaPlayer _cp;
        }
    
        public int priority { get; private set; }
    
        /// <summary>
        /// The task reports End only for Finished, so a player that is Ready or Sleep still counts
        /// as executing.
        /// </summary>
        public TaskStatus status {
            get {
                if (_status == ProcessStatus.Finished) {
                    return TaskStatus.End;
                }
                return TaskStatus.Execute;
            }
        }
    
        /// <summary>
        /// Pumping must also happen while Loading, because InitializeScripts itself runs as a task
        /// on the cut-scoped executor.
        /// </summary>
        public void Execute ()
        {
            if (_status == ProcessStatus.Play || _status == ProcessStatus.Loading) {
                _fiber.Execute ();
                _cinemaTaskExecutor.Execute ();
                _cinemaPersistentTaskExecutor.Execute ();

                // 最終シネマの場合はインターバルをあけてフェードアウトを開始する
                if (_endFade && _scriptsIterator == _scriptsCount - 1 && _endScriptLength - Constants.screenTransitDuration < _luaInterface.waitProgress && 0 < _endScriptLength) {
                    // The fade is scheduled once, only after EndFade, during the last cut and when
                    // that cut has waits. With _endScriptLength 10 and a transit duration of 1, it
                    // starts once waitProgress exceeds 9. It is placed on the persistent executor
                    // so a cut change does not clear it.
                    _cinemaPersistentTaskExecutor.AddTask (new CoroutineTask (SingletonBehaviour<Scene.ScreenFade>.instance.StartFade (false, Constants.screenTransitDuration, null, 5100)));
                    _endFade = false;
                }
            }
        }
    
        /// <summary>
        /// Tears down in order: foreground, proxy entities, balloons, telop, then Lua, resources,
        /// sound and generated contents. Setting Finished makes status report End to whatever is
        /// running this task.
        /// </summary>
        public void Dispose ()
        {
            // 前景を解除
            SingletonBehaviour<global::Game.Scene.FgView>.instance.Hide ();

            // プロキシになったエンティティをひとまず元に戻す
            foreach (var e in _proxyEntiryDict.Values) {
                e.Show ();
            }

            //吹き出しテキストの管理
            if (_balloon != null) {
                foreach (var balloon in _balloon) {
                    if (balloon != null) {
                        balloon.Close ();
                    }
                }
                _balloon.Clear ();
            }

            if (null != _telop) {
                // The telop's GameObject is destroyed directly rather than closed.
                UnityEngine.Object.Destroy (_telop.gameObject);
            }

            // Setting Finished also stops Execute from pumping fibers or executors afterwards.
            _status = ProcessStatus.Finished;
            if (_factory != null) {
                _factory.Dispose ();
            }
            if (_luaInterface != null) {
                _luaInterface.ReleaseContents ();
            }
            if (_lua != null) {
                _lua.Dispose ();
            }

            // This runs after the Lua VM has been disposed and only touches actor motion state
            // held by the interface.
            _luaInterface.ReviseActorMotion ();// モーションを関数の途中で停止させると該当ボーンの位置は逆に依存する。とりあえず関数を抜けた先でゼロリセットさせる

            // シネマで利用したリソースを破棄する
            _resourceManifest.Dispose ();

            // SEを止める
            Singleton<SoundPlayer>.instance.StopSe (Constants.viewTransitDuration);

            // 生成したコンテンツを破棄
            ContentsManager.instance.Dispose ();
        }
    
        private Game.Script.LuaInstance _lua;
        List<string> _scripts;
        /// <summary>
        /// The index of the cut currently playing, starting at -1 before the first cut.
        /// </summary>
        int _scriptsIterator;
        /// <summary>
        /// The number of cut scripts, excluding the common scripts in _scripts.
        /// </summary>
        int _scriptsCount;
        Action _onFinished;
        ProcessStatus _status;
        TaskExecutor _cinemaTaskExecutor;// スクリプト記述は関数呼び出しシーケンスに都合のよいコルーチンで行う
        TaskExecutor _cinemaPersistentTaskExecutor;// スクリプト処理を止めても再生し続けるタスク
        CinemaLuaInterface _luaInterface;
        LuaFiberConductor _fiber;
        /// <summary>
        /// The fiber of the current cut, which NextCut kills when it is paused.
        /// </summary>
        LuaFiber _currentFiber;
        LuaCoroutineFactory _factory;
    
        float _offsetRotation;// シネマのフィールド上の回転指定
        Vector3 _offsetPosition;// シネマのフィールド上の位置指定
    
        // フキダシ関連
        List<MessageBalloonProperty> _balloon;

        // プロキシとするエンティティを登録したテーブル
        Dictionary<int, Entity> _proxyEntiryDict;
        /// <summary>
        /// This is never null after construction, because a null argument is replaced by a no-op.
        /// </summary>
        Action<string, float> _onMessage;

        CinemaResourceManifest _resourceManifest;

        /// <summary>
        /// Set by EndFade and cleared once the closing fade has been scheduled.
        /// </summary>
        bool _endFade;
        /// <summary>
        /// The sum of wait values in the last cut script, or 0 when it has none, which disables the
        /// closing fade.
        /// </summary>
        float  _endScriptLength;
    
        // 早送り
        bool _fast;

        // テロップ
        MonologueTelopView _telop;
    }
}
