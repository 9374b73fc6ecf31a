/*
 * Shows a popup for a grid photo's settings, bound to that photo, with a note giving the
 * row-to-column ratio that suits its image size. The ratio is worked out once, when the popup is
 * built; pressing OK sets Result and closes the popup.
 */
using EvriDor.ArtistGrid.Models;
using EvriDor.ArtistGrid.Services;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvriDor.ArtistGrid.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GridSettingsPage : PopupPage
    {
        /// <summary>
        /// Stays false unless the OK button closes the popup.
        /// </summary>
        public bool Result = false;

        public GridSettingsPage(GridPhoto gridPhotoInfo)
        {
            try
            {
                IsBusy = true;

                //  Data Context
                this.BindingContext = gridPhotoInfo;

                InitializeComponent();

                // Must follow InitializeComponent, which creates the aspectRatioMsg label written
                // here.
                UpdateIdealAspectRatioMsg(gridPhotoInfo);

                IsBusy = false;
            }
            catch (Exception)
            {

            }
        }

        private void UpdateIdealAspectRatioMsg(GridPhoto gridPhotoInfo)
        {
            int newRow = 1, newCol = 1;

            // Now we need to calculate no. of rows and columns based on the Image Height and Width
            var utilityService = DependencyService.Get<IUtilityService>();
            // Height is passed before width, with the home view model's shared limit, and the
            // service fills newRow and newCol.
            utilityService.GetRowColForImageSize(gridPhotoInfo.ImageHeight, gridPhotoInfo.ImageWidth, ViewModels.HomeViewModel.DEFAULT_ROW_COL_COUNT_LIMIT, out newRow, out newCol);

            string msg = $"Note : As per image's aspect ratio, row count : column count must be {newRow} : {newCol}";

            aspectRatioMsg.Text = msg;
        }

        private void OkButton_Clicked(object sender, EventArgs e)
        {
            // Set before the pop so Result is already true once the popup closes.
            Result = true;
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
    }
}
