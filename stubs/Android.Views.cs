// Stand-in for the Android view API and the two layouts the game uses. No Android runs here; the
// views draw nothing and only keep their children and settings.
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Views
{
    /// <summary>
    /// A view. It has no behaviour of its own on this host.
    /// </summary>
    public class View : Java.Lang.Object
    {
    }

    /// <summary>
    /// Gravity flags, with Android's values.
    /// </summary>
    [System.Flags]
    public enum GravityFlags
    {
        CenterHorizontal = 1,
        Bottom = 80
    }

    /// <summary>
    /// A view that holds child views. A null child is ignored, because the desktop game offers no
    /// view of its own to add.
    /// </summary>
    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public void AddView(View child)
        {
            if (child != null)
                children.Add(child);
        }

        public void RemoveView(View child)
        {
            children.Remove(child);
        }

        public override void Dispose()
        {
            children.Clear();
            base.Dispose();
        }
    }
}

namespace Android.Widget
{
    /// <summary>
    /// Layout that stacks its children on top of each other.
    /// </summary>
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context)
        {
        }
    }

    /// <summary>
    /// Layout that lines its children up in one direction, placed by its gravity.
    /// </summary>
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context)
        {
        }

        public Orientation Orientation { get; set; }

        public GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity)
        {
            Gravity = gravity;
        }
    }

    /// <summary>
    /// Direction of a LinearLayout.
    /// </summary>
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }
}
