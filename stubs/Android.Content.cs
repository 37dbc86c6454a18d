// Stand-in for the Android content API: Context, Intent, the activity manifest enums and
// Android.Net.Uri. No Android runs here; starting an activity only prints the intent.
using System;
using System.Reflection;

namespace Android.Content
{
    /// <summary>
    /// The app's context. The package id is the entry assembly's name, lower-cased.
    /// </summary>
    public class Context
    {
        public string PackageName
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                string name = entry != null ? entry.GetName().Name : AppDomain.CurrentDomain.FriendlyName;
                return name.ToLowerInvariant();
            }
        }

        /// <summary>
        /// No other activity can be started on this host, so the intent is printed instead.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Console.WriteLine("StartActivity " + intent.Action + " " + intent.Data);
        }
    }

    /// <summary>
    /// An action with optional data and launch flags.
    /// </summary>
    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; private set; }

        public Android.Net.Uri Data { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }
    }

    /// <summary>
    /// Intent launch flags, with Android's values.
    /// </summary>
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }
}

namespace Android.Content.PM
{
    /// <summary>
    /// Activity launch modes, with Android's values.
    /// </summary>
    public enum LaunchMode
    {
        SingleInstance = 3
    }

    /// <summary>
    /// Requested screen orientations, with Android's values.
    /// </summary>
    public enum ScreenOrientation
    {
        Portrait = 1
    }

    /// <summary>
    /// Configuration changes an activity handles itself, with Android's values.
    /// </summary>
    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}

namespace Android.Net
{
    /// <summary>
    /// A parsed URI. It keeps the text it was parsed from and gives it back from ToString.
    /// </summary>
    public class Uri
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return text;
        }
    }
}
