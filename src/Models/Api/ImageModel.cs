/*
 * An image kept by the remote service, adding nothing to BaseModel's Id.
 */
namespace EvriDor.ArtistGrid.Models.Api
{
    public class ImageModel : BaseModel
    {
    }
}
