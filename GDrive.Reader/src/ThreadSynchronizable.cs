/*
 * Public holder of reset events, a thread count and a completed count.
 */
using System.Threading;

namespace GDrive.Reader
{
    public class ThreadSynchronizable
    {
        public ManualResetEvent[] doneEvent;
        public int threadCount;
        public int completedThreadProcess;
    }
}
