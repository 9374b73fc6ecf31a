using Xamarin.Forms;

namespace XamboColorPicker
{
    /// <summary>
    /// A colour given as a hex string, such as "#FF0000".
    /// </summary>
    public struct ColorStruct
    {
        readonly string _HexCode;

        ColorStruct(string hexCode)
        {
            _HexCode = hexCode;
        }

        public static explicit operator ColorStruct(string hexCode) => new ColorStruct(hexCode);

        public Color ToColor() => Color.FromHex(_HexCode);
    }
}
