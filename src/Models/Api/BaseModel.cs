namespace EvriDor.ArtistGrid.Models.Api
{
    /// <summary>
    /// A model kept by the remote service, under its Id.
    /// </summary>
    public class BaseModel
    {
        public string Id { get; set; }
    }
}
