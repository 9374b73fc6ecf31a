/*
 * Drives the home screen. One command navigates to the browse page, one opens the store review
 * page for this app's package, and one imports a new artwork. Import picks a photo and creates a
 * GridPhoto, which reserves a new Id. It copies the image into local storage under that Id, reads
 * its size, and fits rows and columns to its aspect ratio within a limit of 10. It then saves the
 * record and opens the grid editor on it.
 */
using System;
using System.Threading.Tasks;
using EvriDor.ArtistGrid.Models;
using EvriDor.ArtistGrid.Services;
using EvriDor.ArtistGrid.Views;
using Plugin.StoreReview;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvriDor.ArtistGrid.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        const double GRID_CELL_HEIGHT_WIDTH = 100;

        public Command LoadPreviousArtCmd { get; set; }
        public Command OpenRatingsCommand { get; }
        public Command NewArtCmd { get; set; }
        public object Navigation { get; private set; }

        public HomeViewModel()
        {
            LoadPreviousArtCmd = new Command(() => LoadPreviousArt());
            NewArtCmd = new Command(async () => await StartNewArtWork());

            var appId = AppInfo.PackageName;
            OpenRatingsCommand = new Command(() => CrossStoreReview.Current.OpenStoreReviewPage(appId));
        }

        async void LoadPreviousArt()
        {
            await Shell.Current.GoToAsync("//BrowseArtPage");
        }

        async Task StartNewArtWork()
        {
            var photo = await ArtFileManager.SelectPhoto();
            // The busy flag is set only after the picker returns, so no busy indicator shows while
            // the user is choosing.
            IsBusy = true;

            if (photo != null)
            {
                // The GridPhoto is created before the copy because its Id names the copied file.
                // If the copy fails, that Id is still consumed and no record is saved.
                var newArtWorkInfo = new GridPhoto();
                newArtWorkInfo.ImageFilePath = await SaveImage(photo.FullPath, newArtWorkInfo.Id);

                // SaveImage returns null when the copy failed or the path could not be built.
                if(newArtWorkInfo.ImageFilePath != null)
                {
                    // Dimensions are read from the copy, not the source, so they reflect any
                    // downscaling CopyFile applied.
                    var imgSize =  ArtFileManager.GetImageDimensions(newArtWorkInfo.ImageFilePath);
                    newArtWorkInfo.ImageHeight = imgSize.Height;
                    newArtWorkInfo.ImageWidth = imgSize.Width;

                    // This must run after the dimensions are set, since the row and column counts
                    // come from height and width.
                    UpdateRowColCountAsAspectRatio(newArtWorkInfo);
                    await DataStore.AddItemAsync(newArtWorkInfo);

                    ToastServiceRef.ShowToastMessage(ToastMessageType.SUCCESS, "Image imported !");
                    await Application.Current.MainPage.Navigation.PushAsync(
                        new PhotoGridEditorPage(newArtWorkInfo), true);
                }
                else
                {
                    ToastServiceRef.ShowToastMessage(ToastMessageType.ERROR, "Image import failed !");
                }
            }

            IsBusy = false;
        }

        void UpdateRowColCountAsAspectRatio(GridPhoto newArtWorkInfo)
        {
            int imgRowCount, imgColCount;
            UtilityServiceRef.GetRowColForImageSize(
                newArtWorkInfo.ImageHeight,
                newArtWorkInfo.ImageWidth,
                DEFAULT_ROW_COL_COUNT_LIMIT, out imgRowCount, out imgColCount);
            newArtWorkInfo.RowCount = imgRowCount;
            newArtWorkInfo.ColumnCount = imgColCount;
        }

        /// <summary>
        /// A 4000-high, 3000-wide image has a ratio of 1.3 after rounding, so it gets 10 rows and
        /// round(7.69) = 8 columns.
        /// </summary>
        internal const int DEFAULT_ROW_COL_COUNT_LIMIT = 10;

        /// <summary>
        /// Returns the destination path when the copy succeeds, and null when CopyFile reports
        /// failure or path building throws.
        /// </summary>
        public async Task<string> SaveImage(string imgSrcPath, string Id)
        {
            string newFilePath = null;
            try
            {
                
                newFilePath = ArtFileManager.GenerateOriginalImageFileCopyFullPath(imgSrcPath, Id);

                if (!await ArtFileManager.CopyFile(imgSrcPath, newFilePath))
                    newFilePath = null;
            }
            catch (Exception)
            {
            }
            return newFilePath;
        }
    }
}
