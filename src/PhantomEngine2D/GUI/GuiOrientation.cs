/*
 * Two GUI orientations: Vertical and Horizontal.
 */
namespace PhantomEngine2D.GUI
{
    public enum GuiOrientation
    {
        Vertical,
        Horizontal
    }


}
