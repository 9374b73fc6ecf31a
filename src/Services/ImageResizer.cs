/*
 * Decodes the encoded bytes, scales them to width by height rounded to whole pixels, and encodes
 * the result at quality 90 in the format the codec detected. Width and height are applied
 * separately, so the aspect ratio is not kept. For example, a JPEG resized to 200.4 by 99.6 comes
 * back as a 200 by 100 JPEG. The work runs synchronously, and the task is already complete when it
 * is returned.
 */
using System;
using System.Threading.Tasks;
using SkiaSharp;

namespace EvriDor.ArtistGrid.Services
{
    /// <summary>
    /// Resizes encoded image bytes with SkiaSharp and encodes the result in the input's format.
    /// </summary>
    public class ImageResizer : IImageResizer
    {
        public Task<byte[]> ResizeImage(byte[] imageData, float width, float height)
        {
            using (var data = SKData.CreateCopy(imageData))
            using (var codec = SKCodec.Create(data))
            using (var original = SKBitmap.Decode(codec))
            using (var resized = original.Resize(new SKImageInfo((int)Math.Round(width), (int)Math.Round(height)), SKFilterQuality.High))
            using (var image = SKImage.FromBitmap(resized))
            using (var encoded = image.Encode(codec.EncodedFormat, 90))
            {
                return Task.FromResult(encoded.ToArray());
            }
        }
    }
}
