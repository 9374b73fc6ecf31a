/*
 * Declares computing grid row and column counts from image dimensions through out parameters.
 */
namespace EvriDor.ArtistGrid.Services
{
    public interface IUtilityService
    {
        void GetRowColForImageSize(double imageHeight, double imageWidth, int rowColMaxLimit, out int rowCount, out int colCount);
    }
}
