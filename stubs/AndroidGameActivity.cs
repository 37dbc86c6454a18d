// Stand-in for MonoGame's Android layer: AndroidGameActivity and the static Game.Activity. No
// Android runs here; the activity only records itself as the game's activity when created.
using Android.App;
using Android.OS;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The activity that hosts a game. Once created it is the one Game.Activity returns.
    /// </summary>
    public class AndroidGameActivity : Activity
    {
        protected internal override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Game.Activity = this;
        }
    }
}

/// <summary>
/// Adds the static Game.Activity of MonoGame's Android build to the desktop Game class. It sits in
/// the global namespace so that Game.Activity is found without a using.
/// </summary>
public static class GameActivityExtension
{
    static Android.App.Activity activity;

    extension(Microsoft.Xna.Framework.Game)
    {
        public static Android.App.Activity Activity
        {
            get { return activity; }
            set { activity = value; }
        }
    }
}
