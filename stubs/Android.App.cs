// Stand-in for the Android activity API: Activity, its manifest attribute, the application
// context and Instrumentation. No Android runs here; Instrumentation drives the lifecycle calls
// that the system would make.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// An activity. The lifecycle methods do nothing in the base; the content view is kept, and
    /// work posted to the UI thread runs at once, because the game loop is the UI thread here.
    /// </summary>
    public class Activity : Context
    {
        public View ContentView { get; private set; }

        public Context ApplicationContext
        {
            get { return Application.Context; }
        }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        public void SetContentView(View view)
        {
            ContentView = view;
        }

        public void RunOnUiThread(Action action)
        {
            action();
        }
    }

    /// <summary>
    /// Manifest entry for an activity. The values are only recorded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }

        public string Icon { get; set; }

        public bool AlwaysRetainTaskState { get; set; }

        public LaunchMode LaunchMode { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }

    /// <summary>
    /// The application, reduced to its one shared context.
    /// </summary>
    public static class Application
    {
        public static Context Context { get; } = new Context();
    }

    /// <summary>
    /// Calls an activity's lifecycle methods, as the system does on a device.
    /// </summary>
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle)
        {
            activity.OnCreate(icicle);
        }

        public void CallActivityOnStart(Activity activity)
        {
            activity.OnStart();
        }

        public void CallActivityOnStop(Activity activity)
        {
            activity.OnStop();
        }
    }
}
