/*
 * Declares printing of image or PDF streams; only image printing takes an orientation and a target
 * file name.
 */
using System.IO;

namespace EvriDor.ArtistGrid.Services
{
    public enum PrintOrientation
    {
        Portrait,
        Landscape
    }
    public interface IPrintService
    {
        bool PrintImage(Stream img, PrintOrientation printOrientation, string targetFileName);
        bool PrintPdfFile(Stream file);
    }
}
