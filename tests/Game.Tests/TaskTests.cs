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
            // Higher priority runs first and equal priorities run newest first. The paused task is
            // skipped despite its priority of 9.
            Assert.Equal(new[] { "mid-new", "mid-old", "low" }, log);
            executor.Execute();
            // Ended tasks were removed, so the second pass runs nothing new.
            Assert.Equal(3, log.Count);
            // The one task left is the paused one.
            Assert.StartsWith("[TaskExecutor: task_count=1]", executor.ToString());
        }
    }
}
