using Android.App;

namespace Color_Lines
{
    /// <summary>
    /// Plays the Android host's part on the desktop: it creates the launcher activity and runs
    /// its lifecycle. OnCreate runs the game until its window is closed; start and stop follow, so
    /// a game in progress is saved for the next start.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            var activity = new Activity1();
            var host = new Instrumentation();
            host.CallActivityOnCreate(activity, null);
            host.CallActivityOnStart(activity);
            host.CallActivityOnStop(activity);
        }
    }
}
