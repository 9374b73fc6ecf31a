// Stand-in for the SkiaSharp.Views.Forms package: a canvas view that paints for real, on a raster
// surface of its laid-out size in pixels, whenever it is invalidated or resized.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public SKCanvasView() => SizeChanged += (sender, e) => InvalidateSurface();

        public void InvalidateSurface()
        {
            var scale = Device.Info.ScalingFactor;
            var info = new SKImageInfo((int)Math.Round(Width * scale), (int)Math.Round(Height * scale));
            if (info.Width <= 0 || info.Height <= 0)
                return;
            using (var surface = SKSurface.Create(info))
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
        }
    }

    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color) => new SKColor(
            (byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
    }
}
