/*
 * Runs a REST server in the test process and checks that App.SaveAsyncModels and SaveAsyncImage
 * send models to it, while a GridPhoto goes to the local data store instead.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using EvriDor.ArtistGrid.Models;
using EvriDor.ArtistGrid.Models.Api;
using EvriDor.ArtistGrid.Services;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace EvriDor.ArtistGrid.Tests
{
    public class SaveTests
    {
        /// <summary>Starts the REST stand-in on a free loopback port and points the app at it.</summary>
        static HttpClient StartRestServer()
        {
            // Port 0 lets the OS pick a free loopback port; it is read, then released so the
            // server can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            // Loads the RestServer assembly and runs its entry point with the chosen URL; as a
            // background thread it does not keep the test process alive.
            new Thread(() => Assembly.Load("RestServer").EntryPoint.Invoke(null, new object[] { new[] { "--urls", url } })) { IsBackground = true }.Start();
            // Set before any save, so the app's REST calls go to this server.
            RestService.BaseAddress = url + "/api/";
            var client = new HttpClient { BaseAddress = new System.Uri(RestService.BaseAddress) };
            TestApp.WaitFor(() =>
            {
                // Polls until the server answers; a 404 for an unknown id means it is up, and
                // connection failures surface from Result as AggregateException.
                try { return client.GetAsync("none/0").Result.StatusCode == HttpStatusCode.NotFound; }
                catch (System.AggregateException) { return false; }
            });
            return client;
        }

        [Fact]
        public void ModelsReachTheRemoteServiceAndGridPhotosTheLocalDatabase()
        {
            TestApp.Start();
            var client = StartRestServer();

            TestApp.Wait(() => App.SaveAsyncModels(new BaseModel { Id = "b1" }));
            TestApp.Wait(() => App.SaveAsyncImage(new ImageModel { Id = "i1" }, null));

            Assert.Equal("b1", (string)JObject.Parse(TestApp.Wait(() => client.GetStringAsync("BaseModel/b1")))["Id"]);
            Assert.Equal("i1", (string)JObject.Parse(TestApp.Wait(() => client.GetStringAsync("ImageModel/i1")))["Id"]);
            // A BaseModel without an Id is refused by the server, and the save throws.
            Assert.Throws<HttpRequestException>(() => TestApp.Wait(() => App.SaveAsyncModels(new BaseModel())));

            var photo = new GridPhoto { RowCount = 2 };
            // GridPhoto is saved locally; the second save of the same Id must update the row, not
            // add a second one, as Single checks.
            TestApp.Wait(() => App.SaveAsyncModels<GridPhoto>(photo));
            photo.RowCount = 3;
            TestApp.Wait(() => App.SaveAsyncModels<GridPhoto>(photo));

            var rows = TestApp.Wait(() => DependencyService.Get<IDataStore<GridPhoto>>().GetItemsAsync()).Where(item => item.Id == photo.Id);
            Assert.Equal(3, rows.Single().RowCount);
        }
    }
}
