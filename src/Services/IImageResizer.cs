/*
 * Declares asynchronous resizing of an image byte array to a float width and height.
 */
using System.Threading.Tasks;

namespace EvriDor.ArtistGrid.Services
{
    public interface IImageResizer
    {
        Task<byte[]> ResizeImage(byte[] imageData, float width, float height);
    }
}
