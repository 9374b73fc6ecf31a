/*
 * Backs the grid editor for one GridPhoto, with commands for grid-size and color popups, delete,
 * save to gallery, print, share, image editing and store review. Drawing is left to subscribers.
 * When a settings popup closes, GridInfoChanged is raised and the record is saved. When an output
 * file is wanted, NewOutputImageRequested is raised and a fixed 2.5 seconds pass before
 * continuing, with no completion signal. Print and share then read the PNG at the export path the
 * image file manager computes for this Id.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using EvriDor.ArtistGrid.Models;
using EvriDor.ArtistGrid.Services;
using EvriDor.ArtistGrid.Views;
using Plugin.StoreReview;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvriDor.ArtistGrid.ViewModels
{
    public class PhotoGridEditorViewModel : BaseViewModel
    {
        public delegate void GridInfoChangedHandler();
        public delegate void NewOutputImageRequestedHandler();

        public event GridInfoChangedHandler GridInfoChanged;
        public event GridInfoChangedHandler NewOutputImageRequested;

        SKSizeI _ImageOriginalSize;
        SKRectI _ImageDisplayBounds;
        GridPhoto _GridPhotoInfo;
        public GridPhoto GridPhotoInfo { get => _GridPhotoInfo; set => _GridPhotoInfo = value; }
        public SKRectI ImageDisplayBounds { get => _ImageDisplayBounds; set => SetProperty(ref _ImageDisplayBounds, value); }
        public SKSizeI ImageOriginalSize { get => _ImageOriginalSize; set => SetProperty(ref _ImageOriginalSize, value); }

        public Command SetGridDimCmd { get; set; }
        public Command SetGridColorCmd { get; set; }
        public Command DeleteArtworkCmd { get; set; }
        public Command SaveArtworkCmd { get; set; }
        public Command PrintArtworkCmd { get; set; }
        public Command ShareArtworkCmd { get; set; }
        public Command OpenRatingsCommand { get; }
        public Command EditArtworkImageCmd { get; set; }

        public PhotoGridEditorViewModel(GridPhoto gridPhoto)
        {
            _GridPhotoInfo = gridPhoto;
            SetGridDimCmd = new Command(async () => await SetGridDim());
            SetGridColorCmd = new Command(async () => await SetGridColor());
            DeleteArtworkCmd = new Command(async () => await DeleteArtwork());
            PrintArtworkCmd = new Command(async () => await PrintArtwork());
            SaveArtworkCmd = new Command(async () => await SaveArtworkToGallery());
            ShareArtworkCmd = new Command(async () => await ShareArtwork());
            EditArtworkImageCmd = new Command(async () => await EditArtworkImage());

            OpenRatingsCommand = new Command(() => CrossStoreReview.Current.OpenStoreReviewPage(AppInfo.PackageName));

            // Records stored with a zero height or width get their size read from the image file.
            // If that file cannot be decoded, the size stays zero.
            if (_GridPhotoInfo.ImageHeight == 0 || _GridPhotoInfo.ImageWidth == 0)
            {
                var imageSizeInfo = ArtFileManager.GetImageDimensions(_GridPhotoInfo.ImageFilePath);
                _GridPhotoInfo.ImageHeight = imageSizeInfo.Height;
                _GridPhotoInfo.ImageWidth = imageSizeInfo.Width;
            }
            // Fractional sizes are truncated, not rounded; for example, 1500.7 wide becomes 1500.
            _ImageOriginalSize = new SKSizeI(
                (int)Math.Truncate(_GridPhotoInfo.ImageWidth),
                (int)Math.Truncate(_GridPhotoInfo.ImageHeight));
        }

        async Task EditArtworkImage()
        {
            await Shell.Current.GoToAsync("ImageEditorPage");
        }

        /// <summary>
        /// Subscribers run synchronously before the database write starts. UpdateItemAsync also
        /// refreshes LastModified and notifies the data store's own listeners.
        /// </summary>
        async Task NotifyGridInfoChanged()
        {
            if (GridInfoChanged != null)
            {
                GridInfoChanged();
            }
            await DataStore.UpdateItemAsync(_GridPhotoInfo);
        }

        void NotifyNewOutputImageRequested()
        {
            if(NewOutputImageRequested != null)
            {
                NewOutputImageRequested();
            }
        }

        /// <summary>
        /// The record and its image files are deleted only after the user answers Yes. The page
        /// then navigates back one level.
        /// </summary>
        async Task DeleteArtwork()
        {
            if (await Application.Current.MainPage.DisplayAlert("Confirm", "Are you sure you want to delete the image ?", "Yes", "No"))
            {
                await DataStore.DeleteItemAsync(_GridPhotoInfo.Id);
                await Shell.Current.GoToAsync("..");
            }
        }

        /// <summary>
        /// Attached to both settings popups, so closing either one redraws and saves the shared
        /// GridPhoto.
        /// </summary>
        async void SettingsPage_Disappearing(object sender, EventArgs e)
        {
            await NotifyGridInfoChanged();
        }

        async Task SetGridDim()
        {
            // The popup receives this same GridPhoto instance, and that instance is what gets
            // saved when the popup disappears.
            var gridSettingsPage = new GridSettingsPage(GridPhotoInfo);
            gridSettingsPage.Disappearing += SettingsPage_Disappearing;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(gridSettingsPage, true);
        }

        async Task SetGridColor()
        {
            var colorSettingsPage = new Views.ColorSettingsPage(GridPhotoInfo);
            colorSettingsPage.Disappearing += SettingsPage_Disappearing;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(colorSettingsPage, true);
        }

        async Task SaveArtworkToGallery()
        {
            IsBusy = true;

            NotifyNewOutputImageRequested();
            // The delay is the only wait for subscribers to produce the output file. Print and
            // share check afterwards that the file exists.
            await Task.Delay(2500);

            IsBusy = false;
        }

        async Task PrintArtwork()
        {              
            IsBusy = true;         
            await SaveArtworkToGallery();        
            if (PrintServiceRef != null)
            {
                // Landscape is used only when width is strictly greater than height, so square
                // images print in portrait.
                var printOrientation = _GridPhotoInfo.ImageWidth > _GridPhotoInfo.ImageHeight ? PrintOrientation.Landscape : PrintOrientation.Portrait;
                var artFilePath = DependencyService.Get<IImageFileManager>()
                    .GetOutputImageFileFullPath(_GridPhotoInfo.Id);
                if (File.Exists(artFilePath))
                {
                    // The stream is disposed as soon as PrintImage returns.
                    using(var fileStream = File.OpenRead(artFilePath))
                    {
                            // The job name is the export file name without its extension; for
                            // example, Id "3" gives AG_Art_3.
                            var printJobName = Path.GetFileNameWithoutExtension(GridPhoto.GenerateOutputFileName(_GridPhotoInfo.Id));
                            PrintServiceRef.PrintImage(fileStream, printOrientation, printJobName);                      
                    }              
                }
                else
                {
                    ToastServiceRef.ShowToastMessage(ToastMessageType.ERROR, "Image not found. Please retry !");
                }
            }
            else
            {
                ToastServiceRef.ShowToastMessage(ToastMessageType.ERROR, "Print Service not available !");
            }
            IsBusy = false;
        }

        async Task ShareArtwork()
        {
            IsBusy = true;
            await SaveArtworkToGallery();

            // This is the same export path SaveImageToPublicSpace writes. A missing file there
            // leads to the error toast instead of the share sheet.
            var artFilePath = ArtFileManager.GetOutputImageFileFullPath(GridPhotoInfo.Id);
            if (File.Exists(artFilePath))
            {
                var shareFileRequest = new ShareFileRequest
                {
                    Title = "Export Artwork",
                    File = new ShareFile(artFilePath)
                };
                await Share.RequestAsync(shareFileRequest);
            }
            else
            {
                ToastServiceRef.ShowToastMessage(ToastMessageType.ERROR, "File not found !");
            }
            IsBusy = false;
        }
    }
}
