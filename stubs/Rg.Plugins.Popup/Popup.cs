// Stand-in for the Rg.Plugins.Popup package: popup pages shown over the app on a stack.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Headless;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage { }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        readonly List<PopupPage> _PopupStack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => _PopupStack;

        /// <summary>
        /// Both PushAsync and PopAsync ignore animate in this stub, while Rg.Plugins.Popup animates
        /// the page when it is true.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            page.Parent = Application.Current;
            _PopupStack.Add(page);
            Platform.Show(page);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            var page = _PopupStack[_PopupStack.Count - 1];
            _PopupStack.RemoveAt(_PopupStack.Count - 1);
            page.SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }
    }
}
