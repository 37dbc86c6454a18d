/*
 * Four alignment choices for GUI layout: Near, Center, Far and Stretch.
 */
namespace PhantomEngine2D.GUI
{
    public enum GuiAlignment
    {
       Near,
       Center,
       Far,
       Stretch
    }


}
