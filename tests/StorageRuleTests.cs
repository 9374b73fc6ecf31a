/*
 * Checks file and storage rules behind the pages: ImageFileManager.CopyFile downscales large
 * images, the GridPhoto data store orders and deletes records together with their files, and new
 * GridPhoto ids come from a counter kept in preferences.txt.
 */
using System.IO;
using System.Linq;
using EvriDor.ArtistGrid.Models;
using EvriDor.ArtistGrid.Services;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace EvriDor.ArtistGrid.Tests
{
    public class StorageRuleTests
    {
        /// <summary>
        /// The longer side is capped at 2000 and the other scaled by the same factor: 1500 by 3000
        /// scales by 2000/3000, giving 1000 by 2000.
        /// </summary>
        [Theory]
        [InlineData(1500, 3000, 1000, 2000)]  // taller than the cap: height capped
        [InlineData(4000, 3000, 2000, 1500)]  // landscape with both sides over: the longer side capped
        [InlineData(800, 600, 800, 600)]      // within the cap: copied as it is
        public void CopyFileCapsTheLongerSide(int width, int height, int copyWidth, int copyHeight)
        {
            TestApp.Start();
            var source = TestApp.Png($"source_{width}x{height}.png", width, height);
            // The copies folder is not created by the test, so CopyFile has to create it.
            var copy = Path.Combine(TestApp.Home, "copies", $"copy_{width}x{height}.png");

            Assert.True(TestApp.Wait(() => new ImageFileManager().CopyFile(source, copy)));

            Assert.Equal(new SKSizeI(copyWidth, copyHeight), TestApp.SizeOf(copy));
        }

        [Fact]
        public void CopyFileFailsForAMissingSource()
        {
            TestApp.Start();

            // A missing source gives false rather than an exception.
            Assert.False(TestApp.Wait(() => new ImageFileManager().CopyFile(Path.Combine(TestApp.Home, "none.png"), Path.Combine(TestApp.Home, "none_copy.png"))));
        }

        [Fact]
        public void DataStoreListsNewestFirstAndDeletesTheFiles()
        {
            TestApp.Start();
            var store = DependencyService.Get<IDataStore<GridPhoto>>();
            var files = new ImageFileManager();
            // LastModified is set two minutes and one minute back, so second is the newer record.
            var first = new GridPhoto { ImageFilePath = TestApp.Png("first.png", 10, 10), LastModified = System.DateTime.Now.AddMinutes(-2) };
            var second = new GridPhoto { ImageFilePath = TestApp.Png("second.png", 10, 10), LastModified = System.DateTime.Now.AddMinutes(-1) };
            TestApp.Wait(() => store.AddItemAsync(first));
            TestApp.Wait(() => store.AddItemAsync(second));
            int Place(GridPhoto photo) => TestApp.Wait(() => store.GetItemsAsync()).FindIndex(item => item.Id == photo.Id);
            Assert.True(Place(second) < Place(first));

            // The update must refresh first's LastModified, since first then lists ahead of
            // second.
            TestApp.Wait(() => store.UpdateItemAsync(first));
            Assert.True(Place(first) < Place(second));

            var export = files.GetOutputImageFileFullPath(first.Id);
            Directory.CreateDirectory(files.GetOutputImageFolderPath());
            File.WriteAllText(export, "png");
            // Deleting returns the number of rows removed: 1 here, then 0 for the same Id a second
            // time.
            Assert.Equal(1, TestApp.Wait(() => store.DeleteItemAsync(first.Id)));

            Assert.Null(TestApp.Wait(() => store.GetItemAsync(first.Id)));
            Assert.False(File.Exists(first.ImageFilePath));
            Assert.False(File.Exists(export));
            Assert.Equal(0, TestApp.Wait(() => store.DeleteItemAsync(first.Id)));
        }

        [Fact]
        public void GridPhotoIdsFollowOneAnotherThroughTheStoredCounter()
        {
            TestApp.Start();
            var first = new GridPhoto();
            var second = new GridPhoto();

            // Each new GridPhoto takes the next number, so two in a row differ by one.
            Assert.Equal(int.Parse(first.Id) + 1, int.Parse(second.Id));
            // The counter is saved at once, holding the id the next GridPhoto will get.
            Assert.Contains($"next_file_id={int.Parse(second.Id) + 1}",
                File.ReadAllLines(Path.Combine(TestApp.DataFolder, "preferences.txt")));
        }
    }
}
