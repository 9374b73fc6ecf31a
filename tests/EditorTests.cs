/*
 * Drives the photo grid editor end to end: each test stores a white PNG as a GridPhoto, pushes its
 * editor page, then taps toolbar items and popup controls. Results are checked in three places:
 * the stored record, the exported PNG decoded with SkiaSharp, and the lines the headless platform
 * prints for toasts, alerts, shares, printing and the store. Alert answers are fed beforehand as
 * typed console lines, and page actions run on the platform's main thread through TestApp.
 */
using System;
using System.IO;
using System.Linq;
using EvriDor.ArtistGrid.Models;
using EvriDor.ArtistGrid.Services;
using EvriDor.ArtistGrid.Views;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;

namespace EvriDor.ArtistGrid.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Resolved on each use, so it follows the store registered by the App that TestApp.Start
        /// created last.
        /// </summary>
        static IDataStore<GridPhoto> Store => DependencyService.Get<IDataStore<GridPhoto>>();

        /// <summary>
        /// The export file is keyed only by the photo's Id, so the tests can find what Save, Share
        /// and Print wrote.
        /// </summary>
        static string ExportPath(GridPhoto photo) => new ImageFileManager().GetOutputImageFileFullPath(photo.Id);

        /// <summary>Stores a record of a white photo and opens its editor, as Browse does.</summary>
        static GridPhoto OpenEditor(int width, int height, Action<GridPhoto> setup = null)
        {
            // A fresh App for each editor, so earlier output and pages do not leak into the
            // checks.
            TestApp.Start();
            var photo = new GridPhoto();
            photo.ImageFilePath = TestApp.Png($"photo_{photo.Id}.png", width, height);
            // The setup runs before the record is stored, so the stored record already holds the
            // test's grid settings.
            setup?.Invoke(photo);
            TestApp.Wait(() => Store.AddItemAsync(photo));
            // The push is asynchronous, so the next line waits until the editor is really the
            // current page.
            TestApp.Run(() => TestApp.Shell.Navigation.PushAsync(new PhotoGridEditorPage(photo)));
            TestApp.WaitFor(() => TestApp.Page is PhotoGridEditorPage);
            return photo;
        }

        /// <summary>Counts the editor canvas's paints from now on.</summary>
        static Func<int> CountPaints()
        {
            var paints = 0;
            // Single fails unless the editor holds exactly one canvas view; the handler is
            // attached only now, so paints made while opening are not counted.
            TestApp.Descendants(TestApp.Page).OfType<SKCanvasView>().Single().PaintSurface += (sender, e) => paints++;
            return () => paints;
        }

        [Fact]
        public void SaveExportsThePhotoWithItsGridOnTheCellBorders()
        {
            // One row of 50 columns, with only the outer grid in blue, so the only coloured pixels
            // on the middle row are the column borders.
            var photo = OpenEditor(500, 500, p =>
            {
                (p.RowCount, p.ColumnCount) = (1, 50);
                p.OuterGridColor = "#0000FF";
                (p.ShowInnerGrid, p.ShowTextLabels) = (false, false);
            });

            TestApp.Tap("Save");

            using (var export = SKBitmap.Decode(ExportPath(photo)))
            {
                // The canvas is 1080 px wide: 50 columns of 21.6 px, the last border at 1058.4.
                Assert.Equal(1080, export.Width);
                // A 500 by 500 photo fills the square export, so y = 540 is its middle row and x =
                // 1058 falls on the last border.
                Assert.Equal(new SKColor(0, 0, 255), export.GetPixel(1058, 540));
                // x = 1029 lies inside the cell from 1015.2 to 1036.8, and 1069 inside the last
                // cell from 1058.4 to 1080, so both must stay white.
                Assert.Equal(SKColors.White, export.GetPixel(1029, 540));
                Assert.Equal(SKColors.White, export.GetPixel(1069, 540));
            }
        }

        [Fact]
        public void DiagonalsAndLabelsArePaintedAsSet()
        {
            // Two by two cells of 540 px each, with red diagonals and green labels.
            var photo = OpenEditor(500, 500, p =>
            {
                (p.RowCount, p.ColumnCount) = (2, 2);
                (p.ShowInnerGrid, p.ShowTextLabels) = (true, true);
                (p.InnerGridLineThickness, p.InnerGridColor, p.TextLabelColor) = (3, "#FF0000", "#00FF00");
            });

            TestApp.Tap("Save");

            using (var export = SKBitmap.Decode(ExportPath(photo)))
            {
                // 270, 270 is the centre of the top-left cell, where its two diagonals cross; 810,
                // 270 is the same point in the top-right cell.
                Assert.Equal(new SKColor(255, 0, 0), export.GetPixel(270, 270));
                Assert.Equal(new SKColor(255, 0, 0), export.GetPixel(810, 270));
                // Scans a 60 by 60 square at the left edge, from y 260 to 319, level with the
                // middle of the top row, for at least one green label pixel.
                var labelPixels = Enumerable.Range(0, 60).SelectMany(x => Enumerable.Range(0, 60).Select(y => export.GetPixel(x, y + 260)));
                Assert.Contains(new SKColor(0, 255, 0), labelPixels);
            }
        }

        [Fact]
        public void GridSettingsBindTheRecordAndOkRepaintsAndSaves()
        {
            // A 400 by 200 photo gives the 5 : 10 ratio quoted in the popup's note.
            var photo = OpenEditor(400, 200);
            var paints = CountPaints();

            TestApp.Tap("Grid");
            var popup = Assert.IsType<GridSettingsPage>(TestApp.Top);
            Assert.Contains(TestApp.Descendants(popup).OfType<Label>(),
                label => label.Text == "Note : As per image's aspect ratio, row count : column count must be 5 : 10");
            // The first entry binds the row count and the second the column count, as the stored
            // values checked below show.
            var entries = TestApp.Descendants(popup).OfType<Entry>().ToArray();
            entries[0].Text = "4";
            entries[1].Text = "3";
            // The first stepper sets the outer line thickness and the first switch turns on the
            // inner grid.
            TestApp.Descendants(popup).OfType<Stepper>().First().Value = 5;
            TestApp.Descendants(popup).OfType<Switch>().First().IsToggled = true;
            TestApp.Tap("OK");

            // OK must both close the popup and repaint the canvas before the record is read back.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.True(paints() > 0);
            // Read back from the store, not from the page, so the check proves that OK saved the
            // settings.
            var stored = TestApp.Wait(() => Store.GetItemAsync(photo.Id));
            Assert.Equal((4, 3, 5, true), (stored.RowCount, stored.ColumnCount, stored.OuterGridLineThickness, stored.ShowInnerGrid));
        }

        [Fact]
        public void ColourTabsEachBindTheirColourAndOkSaves()
        {
            var photo = OpenEditor(400, 200);
            var paints = CountPaints();

            TestApp.Tap("Color");
            var popup = Assert.IsType<ColorSettingsPage>(TestApp.Top);
            // One colour circle serves all three tabs; tapping a tab loads that tab's colour into
            // it.
            var picker = TestApp.Descendants(popup).OfType<ColorPicker.ColorCircle>().Single();
            Label Tab(string text) => TestApp.Descendants(popup).OfType<Label>().Single(label => label.Text == text);
            void TapTab(string text) => TestApp.TapView(Tab(text));

            // The first tab shows the outer grid colour, which a new record holds as light green.
            Assert.Equal(Color.LightGreen, picker.SelectedColor);
            TapTab("2. Diagonal Gridlines");
            Assert.Equal(Color.Yellow, picker.SelectedColor);
            // Only the diagonal colour changes; the other two must be saved unchanged.
            picker.SelectedColor = Color.FromHex("#0000FF");
            TapTab("3. Text Label");
            Assert.Equal(Color.Red, picker.SelectedColor);
            TestApp.Tap("Ok");

            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.True(paints() > 0);
            var stored = TestApp.Wait(() => Store.GetItemAsync(photo.Id));
            // The chosen blue is stored as eight hex digits with the alpha first, while the
            // untouched colours keep their defaults.
            Assert.Equal(("#FF0000FF", Color.LightGreen.ToHex(), Color.Red.ToHex()), (stored.InnerGridColor, stored.OuterGridColor, stored.TextLabelColor));
        }

        [Fact]
        public void ShareExportsThenSharesTheFile()
        {
            var photo = OpenEditor(400, 200);

            // Share must write the export first, since the shared path is that file.
            TestApp.Tap("Share");

            Assert.True(File.Exists(ExportPath(photo)));
            Assert.Contains($"share: Export Artwork: {ExportPath(photo)}", TestApp.Output.ToString());
        }

        [Fact]
        public void PrintNeedsAPrinterThenPrintsTheExportInItsOrientation()
        {
            var photo = OpenEditor(400, 200);

            // No print service is registered yet, so the tap only shows an error toast.
            TestApp.Tap("Print");
            Assert.Contains("toast error: Print Service not available !", TestApp.Output.ToString());

            DependencyService.Register<IPrintService, Printer.PrintService>();
            TestApp.Tap("Print");

            // The print job is named after the record's Id.
            var job = $"AG_Art_{photo.Id}";
            Assert.Contains($"printer: {job} (Landscape)", TestApp.Output.ToString());
            // The printer copy must match the export byte for byte.
            Assert.Equal(File.ReadAllBytes(ExportPath(photo)), File.ReadAllBytes(Path.Combine(Printer.PrintService.PrintedFolderPath, job + ".png")));

            // A photo taller than wide prints in portrait, while the wider 400 by 200 one printed
            // in landscape.
            var tall = OpenEditor(200, 400);
            TestApp.Tap("Print");
            Assert.Contains($"printer: AG_Art_{tall.Id} (Portrait)", TestApp.Output.ToString());
        }

        [Fact]
        public void DeleteAsksThenRemovesTheRecordAndItsFiles()
        {
            var photo = OpenEditor(400, 200);
            // Going to Browse first and pushing the editor again puts Browse under it, so a
            // completed delete lands back on Browse.
            TestApp.Menu("Browse");
            TestApp.Run(() => TestApp.Shell.Navigation.PushAsync(new PhotoGridEditorPage(photo)));
            // Saving first creates the export, so the delete can be checked to remove both files.
            TestApp.Tap("Save");

            // The alert reads its answer from typed input; No must leave the record, both files
            // and the editor page in place.
            TestApp.Type("No\n");
            TestApp.Tap("Delete");
            Assert.Contains("alert: Confirm: Are you sure you want to delete the image ? [Yes/No]", TestApp.Output.ToString());
            Assert.NotNull(TestApp.Wait(() => Store.GetItemAsync(photo.Id)));
            Assert.True(File.Exists(photo.ImageFilePath) && File.Exists(ExportPath(photo)));
            Assert.IsType<PhotoGridEditorPage>(TestApp.Page);

            TestApp.Type("Yes\n");
            TestApp.Tap("Delete");
            Assert.Null(TestApp.Wait(() => Store.GetItemAsync(photo.Id)));
            Assert.False(File.Exists(photo.ImageFilePath) || File.Exists(ExportPath(photo)));
            Assert.IsType<BrowseArtPage>(TestApp.Page);
        }

        [Fact]
        public void RateAppAndImageOpenTheStoreAndTheImageEditor()
        {
            OpenEditor(400, 200);

            TestApp.Tap("Rate App");
            Assert.Contains($"store: review page of {Xamarin.Essentials.AppInfo.PackageName} opened", TestApp.Output.ToString());

            // The Image toolbar item opens the image editor, whose title is checked once it is
            // shown.
            TestApp.Tap("Image");
            TestApp.WaitFor(() => TestApp.Page is ImageEditorPage);
            Assert.Equal("Setup Image", TestApp.Page.Title);
        }
    }
}
