// Stand-in for ParallelExtensionsExtras (not served): a task scheduler that runs at most a given number of
// tasks at a time on the thread pool, in the order they were queued, as 023's DocumentSessionService uses it.
using System.Collections.Generic;
using System.Linq;

namespace System.Threading.Tasks.Schedulers
{
  public sealed class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
  {
    private readonly LinkedList<Task> tasks = new LinkedList<Task>();
    private readonly int maxDegreeOfParallelism;
    private int running;

    public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
    {
      this.maxDegreeOfParallelism = maxDegreeOfParallelism;
    }

    protected override void QueueTask(Task task)
    {
      lock (tasks)
      {
        tasks.AddLast(task);
        if (running >= maxDegreeOfParallelism)
          return;
        running++;
      }
      ThreadPool.UnsafeQueueUserWorkItem(_ => RunQueued(), null);
    }

    /// <summary>
    /// Runs queued tasks one after another until the queue is empty, then gives its slot back.
    /// </summary>
    private void RunQueued()
    {
      while (true)
      {
        Task next;
        lock (tasks)
        {
          if (tasks.Count == 0)
          {
            running--;
            return;
          }
          next = tasks.First.Value;
          tasks.RemoveFirst();
        }
        TryExecuteTask(next);
      }
    }

    /// <summary>
    /// Inline execution would break the order and the limit: tasks always run from the queue.
    /// </summary>
    protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;

    protected override IEnumerable<Task> GetScheduledTasks()
    {
      lock (tasks)
        return tasks.ToArray();
    }
  }
}
