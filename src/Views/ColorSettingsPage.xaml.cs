using EvriDor.ArtistGrid.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvriDor.ArtistGrid.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColorSettingsPage : PopupPage
    {
        // The current Result
        public bool Result = false;

        // Holds the currently selected tab
        private View _SelectedTabRef = null;

        // Records the context for the current GridPhoto item
        private GridPhoto _ContextGridPhotoInfo = null;

        // We get the GridPhoto item from the parent page, but we just update it
        public ColorSettingsPage(GridPhoto gridPhotoInfo)
        {
            // Any exception during setup is swallowed, so a failed InitializeComponent or missing
            // resource leaves the popup open with IsBusy still true and no tab selected.
            try
            {
                // Display the busy indicator
                IsBusy = true;

                // The current GridPhoto object for editing
                _ContextGridPhotoInfo = gridPhotoInfo;

                // Bind the current GridPhoto info
                this.BindingContext = gridPhotoInfo;

                // Form init calls
                InitializeComponent();

                // Wrap the labels in a tap recognizer
                TapGestureRecognizer tapRecognizer = new TapGestureRecognizer();

                // Hook up the event
                tapRecognizer.Tapped += TapGestureRecognizer_Tapped;

                // Add the recognizer to the labels
                outerGridLinesLbl.GestureRecognizers.Add(tapRecognizer);
                // One recognizer instance is shared by all three labels; the sender passed to the
                // Tapped handler tells them apart.
                innerGridLinesLbl.GestureRecognizers.Add(tapRecognizer);
                // These three labels must match the names compared in SetSelectedTab, or a tap
                // restyles the tab but leaves the binding path empty.
                txtColorLbl.GestureRecognizers.Add(tapRecognizer);

                // Set the default tab
                SetSelectedTab(outerGridLinesLbl);

                // Don't show the busy indicator
                IsBusy = false;
            }
            catch (Exception)
            {
            }
        }

        // User has tapped a tab
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Set the new color tab
            SetSelectedTab(sender as View);
        }

        // Set the new color tab
        private void SetSelectedTab(View newSelectedTab)
        {
            // Make sure it's valid
            if (_SelectedTabRef != null)
            {
                // Set style to the unselected style
                _SelectedTabRef.Style = Resources["notSelectedTabStyle"] as Style;
            }

            // Save old tab reference
            _SelectedTabRef = newSelectedTab;

            // Now set the selected tab
            _SelectedTabRef.Style = Resources["selectedTabStyle"] as Style;

            // Create a new binding for the currently selected tab

            // Create a binding programmatically 
            Binding colorBinding = new Binding
            {
                // Add string to color converter
                Converter = Resources["StrToColorConv"] as IValueConverter,

                // Two way binding, members to ui and update members when ui
                // gets updated
                Mode = BindingMode.TwoWay
            };

            // Set the binding and binding path
            if (_SelectedTabRef == outerGridLinesLbl)
            {
                // Each tab replaces the picker's single SelectedColor binding, so only one
                // GridPhoto colour property is edited at a time, and switching tabs loads that
                // property's stored string through the converter.
                colorBinding.Path = "OuterGridColor";
            }
            else if (_SelectedTabRef == innerGridLinesLbl)
            {
                // With a two-way binding, picker changes are written straight into the GridPhoto
                // passed in, and Result does not roll them back.
                colorBinding.Path = "InnerGridColor";
            }
            else if (_SelectedTabRef == txtColorLbl)
            {
                // Path names are plain strings; renaming the GridPhoto property breaks this
                // binding silently at runtime.
                colorBinding.Path = "TextLabelColor";
            }

            // Now associate the color picker properties with it
            colorPicker.SetBinding(ColorPicker.BaseClasses.ColorPickerViewBase.SelectedColorProperty, colorBinding);
        }

        // Event handler for OkButton
        private void OkButton_Clicked(object sender, EventArgs e)
        {
            // We have been successful
            this.Result = true;

            // Close this modal page
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
