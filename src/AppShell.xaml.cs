using EvriDor.ArtistGrid.Models;
using EvriDor.ArtistGrid.Services;
using EvriDor.ArtistGrid.Views;
using System;
using Xamarin.Forms;

namespace EvriDor.ArtistGrid
{
    /// <summary>
    /// App Shell for the application.
    /// </summary>
    public partial class AppShell : Shell
    {
        private DateTime _BackButtonPressedTime;
        private TimeSpan _BackButtonPressIntervalToCloseApp;
        
        /// <summary>
        /// Constructor for App Shell.
        /// Sets all of the variables relating back button press,
        /// then initalizes and registers all the view page(s).
        /// </summary>
        public AppShell()
        {
            // The double-press window is measured from this time; at start no press has been made,
            // so the first press on the root page always shows the toast.
            _BackButtonPressedTime = DateTime.MinValue;
            // Two back presses on the root page must fall within these three seconds to reach the
            // base handler.
            _BackButtonPressIntervalToCloseApp = new TimeSpan(0, 0, 3);
            InitializeComponent();
            Routing.RegisterRoute(nameof(ImageEditorPage), typeof(ImageEditorPage));
            Shell.SetTabBarIsVisible(this, false);
        }

        /// <summary>
        /// OnBackButtonPressed is called whenever back button is clicked.
        /// </summary>
        /// <returns>
        /// Value of whether back button has been handled.
        /// </returns>
        protected override bool OnBackButtonPressed()
        {
            // An open flyout takes the back press first. It closes and the press is consumed.
            if (Shell.Current.FlyoutIsPresented)
            {
                Shell.Current.FlyoutIsPresented = false;
                return true;
            } else if (global::Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Count == 1)
            {
                // Example: a press at 0s shows the toast, and a second press at 2s goes to the
                // base handler. A second press at 4s shows the toast again.
                if (DateTime.Now - _BackButtonPressedTime > _BackButtonPressIntervalToCloseApp)
                {
                    // Restarting the window here means the next press is timed from this toast.
                    _BackButtonPressedTime = DateTime.Now;
                    DependencyService.Get<IToastService>().ShowToastMessage(ToastMessageType.INFO,
                        "Press back button to close application !");
                    return true;
                }
                else
                    return base.OnBackButtonPressed();
            }
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Event handler for when menu item is clicked. Goes to Login Page.
        /// </summary>
        /// <param name="sender">Caller.</param>
        /// <param name="e">Argument.</param>
        async void OnMenuItemClicked(object sender, EventArgs e)
        {
            // The leading "//" makes this an absolute route.
            await Shell.Current.GoToAsync("//LoginPage");
        }
    }
}
