// Stand-in for Xamarin.Essentials' device display. No device is queried here; the display is a
// plain phone-sized one: 1080 x 1920 pixels at density 2.75.
namespace Xamarin.Essentials
{
    /// <summary>
    /// Size of a display in pixels, and its density (pixels per density-independent pixel).
    /// </summary>
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    /// <summary>
    /// The device's displays.
    /// </summary>
    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get { return new DisplayInfo(1080, 1920, 2.75); }
        }
    }
}
