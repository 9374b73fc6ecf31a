// Stand-in for the Xamarin.Forms.PinchZoomImage package: a view that scales its content on a pinch.
namespace Xamarin.Forms.PinchZoomImage
{
    public class PinchZoom : ContentView
    {
        double _StartScale = 1;

        public PinchZoom()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
                _StartScale = Content.Scale;
            else if (e.Status == GestureStatus.Running)
                Content.Scale = System.Math.Max(1, _StartScale * e.Scale);
        }
    }
}
