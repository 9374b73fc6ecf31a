// Stand-in for the ColorPicker package: a view holding the picked colour, bound both ways.
using Xamarin.Forms;

namespace ColorPicker.BaseClasses
{
    public class ColorPickerViewBase : View
    {
        public static readonly BindableProperty SelectedColorProperty = BindableProperty.Create(
            nameof(SelectedColor), typeof(Color), typeof(ColorPickerViewBase), Color.Default, BindingMode.TwoWay);

        public Color SelectedColor
        {
            get => (Color)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }
    }
}

namespace ColorPicker
{
    public class ColorCircle : BaseClasses.ColorPickerViewBase { }
}
