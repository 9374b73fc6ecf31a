using EvriDor.ArtistGrid.Models;
using EvriDor.ArtistGrid.Models.Api;
using EvriDor.ArtistGrid.Services;
using EvriDor.ArtistGrid.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvriDor.ArtistGrid
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // InitializeComponent runs first so that the application resources are loaded before
            // the shell is built. The shell's styles look up colors such as LightModePrimary as
            // StaticResource.
            DependencyService.Register<MasterDataStore>();
            DependencyService.Register<ImageFileManager>();
            DependencyService.Register<ToastService>();
            DependencyService.Register<UtilityService>();
            DependencyService.Register<ImageResizer>();
            MainPage = new AppShell();
        }
        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        /// <summary>
        /// Saves a specified model asynchrously.
        /// </summary>
        /// <param name="model">Model to save.</param>
        /// <typeparam name="T">Type of model.</typeparam>
        /// <returns>Awaitable same as asynchronous version.</returns>
        public static async Task SaveAsyncModels<T>(T model) where T : BaseModel
        {
            // Sends the model to the remote service.
            await RestService.AddOrUpdateModelAsync(model);
        }

        /// <summary>
        /// Saves a specifc model (base) locally.
        /// </summary>
        /// <param name="modelLocal">Model to save.</param>
        /// <typeparam name="T">Type of model. Model must implement BaseModelSQLite.</typeparam>
        public static async Task SaveAsyncModels<T>(BaseModelSQLite modelLocal) where T : BaseModelSQLite
        {
            // T appears only in the constraint, so it cannot be inferred, and callers must name
            // it. This overload saves the record locally through DataService.
            await DataService.AddOrUpdateRecordAsync(modelLocal);
        }

        /// <summary>
        /// Saves given model to remote database.
        /// </summary>
        /// <param name="imageModel">Model to save.</param>
        /// <param name="imageSource">
        /// ImageSource of given model.
        /// </param>
        public static async Task SaveAsyncImage(ImageModel imageModel, ImageSource imageSource)
        {
            // Saves the image model through the same remote call as SaveAsyncModels.
            await RestService.AddOrUpdateModelAsync(imageModel);
        }
    }
}
