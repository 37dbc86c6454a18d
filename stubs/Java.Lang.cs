// Stand-in for Java.Lang.Object, the base of every Java-bound type in Xamarin.Android. No Java VM
// runs here; the object only carries the Dispose call that views and listeners rely on.
using System;

namespace Java.Lang
{
    /// <summary>
    /// Base of views, ad callbacks and the consent listeners. Dispose does nothing here; derived
    /// types override it to release what they hold.
    /// </summary>
    public class Object : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}
