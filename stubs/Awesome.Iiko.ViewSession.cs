// Stand-in for Awesome.Iiko.ViewSession, which NuGet does not serve. The real library keeps the
// plugin's WPF views on a UI thread of its own; here that thread only waits until Shutdown.
using System.Threading;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        private static ManualResetEvent _stopped;
        private static Thread _thread;

        public static void Initialize()
        {
            _stopped = new ManualResetEvent(false);
            _thread = new Thread(() => _stopped.WaitOne()) { IsBackground = true, Name = "ViewSession" };
            _thread.Start();
        }

        public static void Shutdown()
        {
            _stopped.Set();
            _thread.Join();
        }
    }
}
