using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using EvriDor.ArtistGrid.Models.Api;
using Newtonsoft.Json;

namespace EvriDor.ArtistGrid.Services
{
    /// <summary>
    /// Talks to the remote service that keeps the app's models.
    /// </summary>
    public static class RestService
    {
        static readonly HttpClient _Client = new HttpClient();

        /// <summary>
        /// Where the remote service listens; points at this machine unless set otherwise.
        /// </summary>
        public static string BaseAddress { get; set; } = "http://localhost:5080/api/";

        /// <summary>
        /// Sends the model as JSON with PUT to {BaseAddress}{type name}/{Id}; throws on a
        /// non-success status.
        /// </summary>
        public static async Task AddOrUpdateModelAsync<T>(T model) where T : BaseModel
        {
            var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
            var response = await _Client.PutAsync($"{BaseAddress}{typeof(T).Name}/{model.Id}", content);
            response.EnsureSuccessStatusCode();
        }
    }
}
