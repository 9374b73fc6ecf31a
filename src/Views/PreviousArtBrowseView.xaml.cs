/*
 * Shows thumbnails of earlier photos from the data store and opens an editor page when one is
 * tapped. The constructor gets the store, wires one shared tap recognizer, builds the XAML
 * controls, subscribes to the store's update event and starts the first load. Each load clears the
 * container and fills it again: one image per item whose file exists, or a single label when the
 * store returns no items. A tap reads the GridPhoto from the image's binding context and pushes
 * the editor onto the navigation stack.
 */
using System;
using EvriDor.ArtistGrid.Models;
using EvriDor.ArtistGrid.Services;
using EvriDor.ArtistGrid.Views;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;

namespace EvriDor.ArtistGrid.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreviousArtBrowseView : ContentView
    {
        public ObservableCollection<GridPhoto> PreviousPhotos { get; set; }

        IDataStore<GridPhoto> _DataStore;

        public PreviousArtBrowseView()
        {
            _DataStore = DependencyService.Get<IDataStore<GridPhoto>>();

            // One recognizer instance is shared by every thumbnail, and the sender tells the
            // handler which image was tapped.
            _TapGestureRecognizer = new TapGestureRecognizer();
            _TapGestureRecognizer.Tapped += _TapGestureRecognizer_Tapped;

            // Must run before LoadImages, which fills the imagesContainer that the XAML creates.
            InitializeComponent();

            _DataStore.PreviousArtWorkCollectionUpdated += PreviousArtWorkCollectionUpdated;

            // Not awaited, so the constructor returns while the first load is still running.
            LoadImages();
        }

        public bool IsBusy { get; set; }

        private async Task PreviousArtWorkCollectionUpdated()
        {
            await LoadImages();
        }

        private async void _TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            IsBusy = true;

            if (sender is Image)
            {
                var _ImageControl = sender as Image;

                var _GridPhoto = _ImageControl.BindingContext as GridPhoto;

                var _PhotoGridEditorPage = new PhotoGridEditorPage(_GridPhoto);

                await Navigation.PushAsync(_PhotoGridEditorPage);
            }

            IsBusy = false;
        }

        TapGestureRecognizer _TapGestureRecognizer;
        const double PHOTO_THUMBNAIL_SIZE = 100;

        async Task LoadImages()
        {
            if (_DataStore != null)
            {
                var _Items = await _DataStore.GetItemsAsync(false);

                // Cleared after the wait, so that two loads that overlap don't both add their
                // thumbnails, and a reload stacks no duplicates or a second empty-state label.
                imagesContainer.Children.Clear();

                // A null result and an empty list both go to the else branch and show the label.
                if (_Items != null && _Items.Count > 0)
                {
                    foreach (var item in _Items)
                    {
                        // Items whose file is missing are skipped without notice, so a non-empty
                        // store can leave the container empty with no label.
                        if (File.Exists(item.ImageFilePath))
                        {
                            try
                            {
                                // BindingContext carries the item so that the tap handler can get
                                // it back.
                                var _Image = new Image
                                {
                                    Source = item.ImageFilePath,
                                    HeightRequest = PHOTO_THUMBNAIL_SIZE,
                                    WidthRequest = PHOTO_THUMBNAIL_SIZE,
                                    Aspect = Aspect.AspectFill,
                                    BackgroundColor = Color.LightGray,
                                    Margin = 10d,
                                    BindingContext = item
                                };

                                //Set the GestureRecognizer
                                _Image.GestureRecognizers.Add(_TapGestureRecognizer);

                                imagesContainer.Children.Add(_Image);
                            }
                            catch (Exception ex)
                            {
                                // A failure on one image shows a toast, and the loop goes on with
                                // the next item.
                                DependencyService.Get<IToastService>().ShowToastMessage(ToastMessageType.ERROR, "Could not load image file !");
                            }
                        }
                    }
                }
                else
                {
                    var _NoPreviousArt = new Label
                    {
                        Text = "No previous art work detected on this device !",
                        FontSize = 13,
                        FontAttributes = FontAttributes.Italic
                    };

                    imagesContainer.Children.Add(_NoPreviousArt);
                }
            }
        }
    }
}
