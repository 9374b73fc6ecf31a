/*
 * Builds the grid editor page in code: command-bound toolbar items, a two-row layout with a
 * pinch-zoomable Skia canvas above a strip of labelled icon buttons, and a spinner bound to IsBusy
 * laid over everything. Colors come from application resources and switch with the light or dark
 * app theme, while commands bind by path to the page's binding context.
 */
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.PinchZoomImage;
using Xamarin.Forms.Xaml;

namespace EvriDor.ArtistGrid.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PhotoGridEditorPage : ContentPage
	{
		private Grid fullPage;
		private RowDefinition toolbarContainerRowDef;
		private StackLayout gridToolbar;
		private SKCanvasView imgContainerCanvas;

		/// <summary>
		/// The spinner is added to the outer grid after the page layout, so it draws on top of it.
		/// </summary>
		private void InitializeComponent()
		{
			this.SetAppThemeColor(BackgroundColorProperty, Resource("LightModeAccentColor"), Resource("DarkModeAccentColor"));
			Title = "Edit Grid";

			ToolbarItems.Add(CreateToolbarItem("Save", ToolbarItemOrder.Primary, "SaveArtworkCmd", "\uF0C7"));
			ToolbarItems.Add(CreateToolbarItem("Share", ToolbarItemOrder.Primary, "ShareArtworkCmd", "\uF1E0"));
			ToolbarItems.Add(CreateToolbarItem("Delete", ToolbarItemOrder.Secondary, "DeleteArtworkCmd", "\uF2ED"));
			ToolbarItems.Add(CreateToolbarItem("Rate App", ToolbarItemOrder.Secondary, "OpenRatingsCommand", "\uF5C0"));

			toolbarContainerRowDef = new RowDefinition { Height = 70 };

			fullPage = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Star },
					toolbarContainerRowDef
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star }
				}
			};
			fullPage.SetAppThemeColor(BackgroundColorProperty, Resource("LightModePrimary"), Resource("DarkModePrimary"));

			gridToolbar = new StackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					CreateToolbarButton("EditArtworkImageCmd", "\uF03E", "Image"),
					CreateToolbarButton("SetGridDimCmd", "\uF850", "Grid"),
					CreateToolbarButton("SetGridColorCmd", "\uF53F", "Color"),
					CreateToolbarButton("PrintArtworkCmd", "\uF02F", "Print")
				}
			};
			Grid.SetRow(gridToolbar, 1);
			fullPage.Children.Add(gridToolbar);

			imgContainerCanvas = new SKCanvasView
			{
				BackgroundColor = Color.FromHex("#222222"),
				Margin = new Thickness(0)
			};
			imgContainerCanvas.PaintSurface += SkiaCanvas_PaintSurface;

			var canvasContainer = new Grid
			{
				Padding = new Thickness(0),
				IsClippedToBounds = true,
				BackgroundColor = Color.FromHex("#222222"),
				Children =
				{
					new PinchZoom { Content = imgContainerCanvas }
				}
			};
			Grid.SetRow(canvasContainer, 0);
			Grid.SetColumn(canvasContainer, 0);
			fullPage.Children.Add(canvasContainer);

			var busyIndicator = new ActivityIndicator
			{
				IsRunning = true,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};
			busyIndicator.SetBinding(IsVisibleProperty, "IsBusy");
			busyIndicator.SetAppThemeColor(ActivityIndicator.ColorProperty, Resource("LightModePrimary"), Resource("DarkModePrimary"));

			Content = new Grid
			{
				Children =
				{
					fullPage,
					busyIndicator
				}
			};
		}

		private static Color Resource(string key)
		{
			// The key must exist in the application resources and hold a Color, or the lookup or
			// cast throws.
			return (Color)Application.Current.Resources[key];
		}

		private static FontImageSource CreateIcon(string glyph, NamedSize size)
		{
			var icon = new FontImageSource
			{
				FontFamily = (string)Application.Current.Resources["FontAwesomeSolid"],
				Glyph = glyph,
				Size = Device.GetNamedSize(size, typeof(Label))
			};
			icon.SetAppThemeColor(FontImageSource.ColorProperty, Resource("LightModeAccentColor"), Resource("DarkModeAccentColor"));
			return icon;
		}

		private static ToolbarItem CreateToolbarItem(string text, ToolbarItemOrder order, string commandPath, string glyph)
		{
			var item = new ToolbarItem
			{
				Order = order,
				Text = text,
				IconImageSource = CreateIcon(glyph, NamedSize.Medium)
			};
			item.SetBinding(MenuItem.CommandProperty, commandPath);
			return item;
		}

		private static StackLayout CreateToolbarButton(string commandPath, string glyph, string text)
		{
			var button = new Button
			{
				ImageSource = CreateIcon(glyph, NamedSize.Title)
			};
			// The command is found by path on the inherited binding context, and the button stays
			// inactive if nothing matches.
			button.SetBinding(Button.CommandProperty, commandPath);

			var label = new Label
			{
				Text = text,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				HorizontalTextAlignment = TextAlignment.Center
			};
			label.SetAppThemeColor(Label.TextColorProperty, Resource("LightModeAccentColor"), Resource("DarkModeAccentColor"));

			return new StackLayout
			{
				Spacing = 0,
				Children =
				{
					button,
					label
				}
			};
		}
	}
}
