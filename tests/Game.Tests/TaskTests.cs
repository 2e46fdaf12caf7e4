using System.Collections.Generic;
using Engine.Common;
using Xunit;

namespace Game.Tests
{
    public class TaskTests
    {
        class Probe : ITask
        {
            public int priority { get; set; }
            public TaskStatus status { get; set; }
            public string id;
            public List<string> log;
            public void Execute() { log.Add(id); status = TaskStatus.End; }
        }

        [Fact]
        public void ExecutorRunsByPriorityNewestFirstAndDropsEnded()
        {
            var log = new List<string>();
            var executor = new TaskExecutor();
            executor.AddTask(new Probe { id = "low", priority = 1, log = log });
            executor.AddTask(new Probe { id = "mid-old", priority = 5, log = log });
            executor.AddTask(new Probe { id = "paused", priority = 9, status = TaskStatus.Pause, log = log });
            executor.AddTask(new Probe { id = "mid-new", priority = 5, log = log });
            executor.Execute();
            Assert.Equal(new[] { "mid-new", "mid-old", "low" }, log);
            executor.Execute();
            Assert.Equal(3, log.Count);
            Assert.StartsWith("[TaskExecutor: task_count=1]", executor.ToString());
        }

        // What a Lua script waits on: a CLR coroutine of one frame, handed to the running fiber.
        public class FrameWaiter
        {
            public Game.Script.LuaFiberConductor conductor;
            public void Wait() { conductor.RegistCoroutine(OneFrame()); }
            static System.Collections.IEnumerator OneFrame() { yield return null; }
        }

        [Fact]
        public void AFiberPausedInTheConductorWaitsUntilResumed()
        {
            using (var lua = new Game.Script.LuaInstance())
            {
                var conductor = new Game.Script.LuaFiberConductor(lua, new NLua.LuaCoroutineFactory(lua._vm));
                lua._vm["host"] = new FrameWaiter { conductor = conductor };
                lua.DoString("steps = 0\nfunction play()\n steps = 1\n host:Wait()\n coroutine.yield()\n steps = 2\nend");
                var fiber = conductor.AddFiber("play");
                conductor.Execute();
                Assert.Equal(1.0, System.Convert.ToDouble(lua._vm["steps"]));
                fiber.Pause();
                for (int i = 0; i < 3; i++) conductor.Execute();
                Assert.Equal(1.0, System.Convert.ToDouble(lua._vm["steps"])); // held where it was
                Assert.Equal(TaskStatus.Pause, fiber.status);
                fiber.Resume();
                for (int i = 0; i < 2; i++) conductor.Execute();
                Assert.Equal(2.0, System.Convert.ToDouble(lua._vm["steps"]));
                Assert.Equal(TaskStatus.End, fiber.status);
            }
        }
    }
}
