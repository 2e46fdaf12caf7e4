using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity.NGUI.Dialog;
using SceneTree;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

namespace Game.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// Static so every Scene instance can write to it; each test that reads it clears it first.
        /// </summary>
        static readonly List<string> Log = new List<string>();

        class Scene : SceneObject
        {
            /// <summary>
            /// Loading yields once, so it spans a frame; unloading and arriving finish at once.
            /// </summary>
            public override IEnumerator OnLoad(SceneRequest r) { Log.Add("load " + scenePath); yield return null; }
            public override IEnumerator OnUnload(SceneRequest r) { Log.Add("unload " + scenePath); yield break; }
            public override IEnumerator OnArrive(SceneRequest r) { Log.Add("arrive " + scenePath); yield break; }
        }

        /// <summary>
        /// Each path's parent must come earlier in the list, since it is found under the root by
        /// its path. The tree stays inactive while built and is switched on only once the processor
        /// is attached.
        /// </summary>
        static SceneProcessor Tree(params string[] paths)
        {
            var root = new GameObject("Tree");
            root.SetActive(false);
            root.AddComponent<Scene>();
            foreach (var path in paths)
            {
                var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                go.transform.SetParent(path.Contains("/") ? root.transform.Find(path.Substring(0, path.LastIndexOf('/'))) : root.transform, false);
                go.SetActive(false);
                go.AddComponent<Scene>();
            }
            var processor = root.AddComponent<SceneProcessor>();
            root.SetActive(true);
            return processor;
        }

        /// <summary>
        /// Waits up to 100 frames for the move to finish.
        /// </summary>
        static void Go(SceneProcessor p, string path) { p.Goto(path); HeadlessPlayer.RunUntil(() => !p.isProcessing, 100); }

        [Fact]
        public void GotoResolvesRelativePathsRunsStepsRootFirstAndGoesBackInHistory()
        {
            Fresh.Player();
            Log.Clear();
            var p = Tree("A", "A/B", "C");
            Go(p, "/A/B");
            // Every scene from the root down is loaded, but only the destination gets an arrive.
            Assert.Equal(new[] { "load /", "load /A/", "load /A/B/", "arrive /A/B/" }, Log);
            Go(p, "..");
            Assert.Equal("/A/", p.currentScenePath);
            Go(p, "./B");
            Assert.Equal("/A/B/", p.currentScenePath);
            Log.Clear();
            Go(p, "../../C");
            // Leaving unloads the deepest scene first, then loads the new branch.
            Assert.Equal(new[] { "unload /A/B/", "unload /A/", "load /C/", "arrive /C/" }, Log);
            Assert.False(p.transform.Find("A").gameObject.activeSelf); // a scene left is switched off
            Assert.True(p.CanHistoryBack());
            p.HistoryBack();
            HeadlessPlayer.RunUntil(() => !p.isProcessing, 100);
            Assert.Equal("/A/B/", p.currentScenePath);
            Go(p, "/Nowhere");
            Assert.Equal("/", p.currentScenePath); // the scenes left were unloaded; no scene for the path aborts there
        }

        [Fact]
        public void DialogPushedReturnsItsResultAndPops()
        {
            Fresh.Player();
            var stack = Fresh.SceneObject<DialogStack>();
            var view = Fresh.SceneObject<CommonConfirmDialogView>();
            DialogResult result = null;
            // The callback pops the dialog itself; the stack is only inactive afterwards because
            // of that Pop.
            stack.PushInstance(view, r => { result = r; stack.Pop(); });
            HeadlessPlayer.Run(2);
            Assert.True(stack.isActive);
            Assert.Same(view, stack.Peek());
            Assert.True(Player.Program.Tap("_SubmitButton"));
            HeadlessPlayer.Run(30);
            Assert.True(((ConfirmDialogResult)result).isYes);
            Assert.False(stack.isActive);
        }

        [Fact]
        public void SerialTasksRunInTurnAndParallelOnesTogether()
        {
            var log = new List<string>();
            // Each run logs the name; the task ends on its ticks-th run.
            Task Step(string name, int ticks) => new Task(() => { log.Add(name); return --ticks == 0; });
            var serial = new SerialExecutableTask();
            serial.AddTask(Step("a", 2));
            serial.AddTask(Step("b", 1));
            var parallel = new ParallelExecutableTask();
            parallel.AddTask(Step("x", 1));
            parallel.AddTask(Step("y", 2));
            var executor = new TaskExecutor();
            executor.AddTask(serial);
            executor.AddTask(parallel);
            for (int i = 0; i < 4; i++) executor.Execute();
            // a runs twice before b starts; x ends after one run, y after two. Four executions
            // cover all of it.
            Assert.Equal(new[] { "x", "y", "a", "y", "a", "b" }, log);
            Assert.Equal(TaskStatus.End, serial.status);
            Assert.Equal(TaskStatus.End, parallel.status);
        }
    }
}
