/*
 * Defines units of work that a task executor accepts and runs. Each task exposes a sort priority
 * and an execute, pause or end status.
 */
namespace Engine.Common
{
    //TaskExecutorで実行するタスク
    public enum TaskStatus
    {
        Execute,
        Pause,
        End,
    }
    public interface ITask
    {
        //SortOrder
        int priority{ get; }
        //状態
        TaskStatus  status { get; }

        //実行
        void Execute();
    }

    public interface ITaskExecutor
    {
        //タスク追加
        void AddTask(ITask task);
    }
}
