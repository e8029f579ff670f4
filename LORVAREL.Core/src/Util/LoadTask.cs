/*
 * Pairs a message text with a Task, both fixed at construction and read-only.
 */
using System.Threading.Tasks;

namespace LORVAREL.Core.Util
{
    public class LoadTask
    {
        public LoadTask(string msg, Task task)
        {
            Message = msg;
            Task = task;
        }

        public string Message { get; }
        public Task Task { get; }
    }
}
