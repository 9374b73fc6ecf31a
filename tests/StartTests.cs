/*
 * Checks the shell's first screen, its menu, the back-button rule and the About page, reading
 * results from the page tree and from the printed output lines.
 */
using System.Linq;
using System.Threading;
using EvriDor.ArtistGrid.Views;
using Xamarin.Forms;
using Xunit;

namespace EvriDor.ArtistGrid.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheShellAndTheHomeButtons()
        {
            TestApp.Start();

            // Flattens shell items, then sections, then contents, in order, so the titles compare
            // as one list.
            var contents = TestApp.Shell.Items.SelectMany(item => item.Items).SelectMany(section => section.Items);
            Assert.Equal(new[] { "Home", "Browse", "About" }, contents.Select(content => content.Title));
            Assert.IsType<MainPage>(TestApp.Page);
            Assert.Equal(new[] { "New Art", "Previous Art", "Rate Us" },
                TestApp.Descendants(TestApp.Page).OfType<Button>().Select(button => button.Text));
        }

        [Fact]
        public void BackButtonClosesTheFlyoutThenAsksForASecondPress()
        {
            TestApp.Start();
            bool handled = false;

            // With the flyout open, the first press only closes it and shows no toast.
            TestApp.Shell.FlyoutIsPresented = true;
            TestApp.Run(() => handled = TestApp.Shell.SendBackButtonPressed());
            Assert.True(handled);
            Assert.False(TestApp.Shell.FlyoutIsPresented);
            Assert.DoesNotContain("Press back button", TestApp.Output.ToString());

            // The next press is handled, but only to show the press-again toast.
            TestApp.Run(() => handled = TestApp.Shell.SendBackButtonPressed());
            Assert.True(handled);
            Assert.Contains("toast info: Press back button to close application !", TestApp.Output.ToString());

            // A third press soon after is not handled, which lets the app close.
            TestApp.Run(() => handled = TestApp.Shell.SendBackButtonPressed());
            Assert.False(handled);

            // Waiting 3.1 seconds lets the second-press window lapse, so the next press asks again
            // instead of closing.
            Thread.Sleep(3100);
            TestApp.Run(() => handled = TestApp.Shell.SendBackButtonPressed());
            Assert.True(handled);
        }

        [Fact]
        public void PreviousArtOpensBrowse()
        {
            TestApp.Start();

            TestApp.Tap("Previous Art");

            TestApp.WaitFor(() => TestApp.Page is BrowseArtPage);
        }

        [Fact]
        public void RateUsOpensTheStoreReviewPageFromHomeAndAbout()
        {
            TestApp.Start();
            var reviewLine = $"store: review page of {Xamarin.Essentials.AppInfo.PackageName} opened";

            TestApp.Tap("Rate Us");
            Assert.Contains(reviewLine, TestApp.Output.ToString());

            // Cleared so the About check cannot match the line written from Home.
            TestApp.Output.GetStringBuilder().Clear();
            TestApp.Menu("About");
            TestApp.Tap("Rate Us");
            Assert.Contains(reviewLine, TestApp.Output.ToString());
        }

        [Fact]
        public void AboutShowsTheVersionAndOpensTheWebsite()
        {
            TestApp.Start();

            TestApp.Menu("About");
            Assert.IsType<AboutPage>(TestApp.Page);
            // The version line is built from spans, so labels are read through FormattedText.
            var texts = TestApp.Descendants(TestApp.Page).OfType<Label>().Select(label => label.FormattedText?.ToString());
            Assert.Contains($"Artist's Grid (version {Xamarin.Essentials.VersionTracking.CurrentVersion})", texts);

            // The website button only prints a browser line on the headless platform.
            TestApp.Tap("Visit Website");
            Assert.Contains("browser: https://artistgrid.example", TestApp.Output.ToString());
        }
    }
}
