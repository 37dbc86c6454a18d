// Stand-in for the Android OS API: the saved-state bundle and the process calls. No Android runs
// here; the process calls act on the current desktop process.
using System;

namespace Android.OS
{
    /// <summary>
    /// Saved instance state handed to Activity.OnCreate. It holds nothing on this host.
    /// </summary>
    public class Bundle
    {
    }

    /// <summary>
    /// Process identity and termination, mapped onto the desktop process.
    /// </summary>
    public static class Process
    {
        public static int MyPid()
        {
            return Environment.ProcessId;
        }

        /// <summary>
        /// Ends this process when given its own id. Other ids name no process here, so they are
        /// ignored.
        /// </summary>
        public static void KillProcess(int pid)
        {
            if (pid == Environment.ProcessId)
                Environment.Exit(0);
        }
    }
}
