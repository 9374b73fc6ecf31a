/*
 * Covers creating and reopening artwork: New Art reads the picked file's path from typed console
 * input, and Browse lists the stored GridPhotos. Each check goes through the data store and the
 * page the app lands on.
 */
using System.IO;
using System.Linq;
using EvriDor.ArtistGrid.Models;
using EvriDor.ArtistGrid.Services;
using EvriDor.ArtistGrid.ViewModels;
using EvriDor.ArtistGrid.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace EvriDor.ArtistGrid.Tests
{
    public class NewArtTests
    {
        static IDataStore<GridPhoto> Store => DependencyService.Get<IDataStore<GridPhoto>>();

        /// <summary>
        /// Casts the current page's binding context, so it is only valid while the editor page is
        /// showing.
        /// </summary>
        static GridPhoto EditedPhoto => ((PhotoGridEditorViewModel)TestApp.Page.BindingContext).GridPhotoInfo;

        /// <summary>
        /// Counts all stored records, so a refused pick can be shown to add nothing.
        /// </summary>
        static int RecordCount => TestApp.Wait(() => Store.GetItemsAsync()).Count;

        [Fact]
        public void NewArtImportsThePickedPhotoAndRefusesBadPicks()
        {
            TestApp.Start();
            // Counted before the picks, since earlier tests may have left records in the store.
            var before = RecordCount;

            // An empty line stands for a cancelled pick; New Art must then do nothing.
            TestApp.Type("\n");
            TestApp.Tap("New Art");
            var bigFile = Path.Combine(TestApp.Home, "big.png");
            // One byte over 15,000,000, so the size check refuses it before any decoding.
            File.WriteAllBytes(bigFile, new byte[15 * 1000 * 1000 + 1]);
            TestApp.Type(bigFile + "\n");
            TestApp.Tap("New Art");
            // A path to a file that does not exist gives the import-failed toast.
            TestApp.Type(Path.Combine(TestApp.Home, "missing.png") + "\n");
            TestApp.Tap("New Art");

            var output = TestApp.Output.ToString();
            Assert.DoesNotContain("Image imported !", output);
            Assert.Contains("toast error: Image is too big to load. Try importing after compressing it !", output);
            Assert.Contains("toast error: Image import failed !", output);
            Assert.Equal(before, RecordCount);
            Assert.IsType<MainPage>(TestApp.Page);

            // 3000 by 1500 is landscape, so the columns take the limit of 10 and the rows 5; the
            // copy's longer side is capped at 2000, giving 2000 by 1000.
            TestApp.Type(TestApp.Png("wide.png", 3000, 1500) + "\n");
            TestApp.Tap("New Art");

            TestApp.WaitFor(() => TestApp.Page is PhotoGridEditorPage);
            var record = TestApp.Wait(() => Store.GetItemAsync(EditedPhoto.Id));
            Assert.Equal((5, 10), (record.RowCount, record.ColumnCount));
            // The copy is stored in the app data folder under the record's Id.
            Assert.Equal(Path.Combine(TestApp.DataFolder, record.Id + ".png"), record.ImageFilePath);
            Assert.Equal(new SkiaSharp.SKSizeI(2000, 1000), TestApp.SizeOf(record.ImageFilePath));
            Assert.Contains("toast success: Image imported !", TestApp.Output.ToString());
        }

        [Fact]
        public void BrowseListsArtworkNewestFirstAndOpensTheTappedOne()
        {
            TestApp.Start();
            // The store is emptied first, so Browse shows its empty-state label.
            foreach (var item in TestApp.Wait(() => Store.GetItemsAsync()))
                TestApp.Wait(() => Store.DeleteItemAsync(item.Id));

            TestApp.Menu("Browse");
            var page = TestApp.Page;
            Assert.IsType<BrowseArtPage>(page);
            TestApp.WaitFor(() => TestApp.Descendants(page).OfType<Label>().Any(label => label.Text == "No previous art work detected on this device !"));

            // Stored without a change notice, then one change: each notice starts a reload.
            var older = new GridPhoto { ImageFilePath = TestApp.Png("older.png", 40, 30) };
            // Its image file is never written, so Browse must leave this record out.
            var gone = new GridPhoto { ImageFilePath = Path.Combine(TestApp.Home, "gone.png") };
            var newer = new GridPhoto { ImageFilePath = TestApp.Png("newer.png", 30, 40) };
            TestApp.Wait(() => App.SaveAsyncModels<GridPhoto>(older));
            TestApp.Wait(() => App.SaveAsyncModels<GridPhoto>(gone));
            TestApp.Wait(() => Store.AddItemAsync(newer));

            Image[] Thumbnails() => TestApp.Descendants(page).OfType<Image>().ToArray();
            // Two thumbnails, not three: the record whose file is missing is skipped.
            TestApp.WaitFor(() => Thumbnails().Length == 2);
            // Newest first: newer was stored last, so it comes before older.
            Assert.Equal(new[] { newer.Id, older.Id }, Thumbnails().Select(image => ((GridPhoto)image.BindingContext).Id));
            Assert.DoesNotContain(TestApp.Descendants(page).OfType<Label>(), label => label.Text?.StartsWith("No previous") == true);

            // Index 1 is the older record, so opening it proves the tap opens the tapped item and
            // not just the first one.
            var thumbnail = Thumbnails()[1];
            TestApp.TapView(thumbnail);

            TestApp.WaitFor(() => TestApp.Page is PhotoGridEditorPage);
            Assert.Equal(older.Id, EditedPhoto.Id);
        }

        [Fact]
        public void TakePhotoReturnsTheCameraShot()
        {
            // The typed line is the path the camera returns for the shot.
            TestApp.Start(TestApp.Png("shot.png", 10, 10) + "\n");

            var photo = TestApp.Wait(() => new ImageFileManager().TakePhoto());

            Assert.Equal(Path.Combine(TestApp.Home, "shot.png"), photo.FullPath);
            Assert.Contains("camera: Capture Image", TestApp.Output.ToString());
        }
    }
}
