/*
 * Base of the view models. Each service property asks DependencyService on every read, so it
 * returns whatever implementation is registered at that moment. Title and IsBusy raise
 * PropertyChanged through SetProperty only when their value really changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using EvriDor.ArtistGrid.Models;
using EvriDor.ArtistGrid.Services;
using Xamarin.Forms;

namespace EvriDor.ArtistGrid.ViewModels
{
    /// <summary>
    /// Shared state of the view models: title, busy flag, change notification and the services.
    /// The print service belongs to the platform and may be missing.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public IDataStore<GridPhoto> DataStore => DependencyService.Get<IDataStore<GridPhoto>>();
        public IImageFileManager ArtFileManager => DependencyService.Get<IImageFileManager>();
        public IToastService ToastServiceRef => DependencyService.Get<IToastService>();
        public IUtilityService UtilityServiceRef => DependencyService.Get<IUtilityService>();
        /// <summary>
        /// DependencyService.Get gives null when no IPrintService has been registered.
        /// </summary>
        public IPrintService PrintServiceRef => DependencyService.Get<IPrintService>();

        bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// Compares with the type's default equality and returns false with no event when the value
        /// is unchanged, so setting IsBusy to true twice raises one event. CallerMemberName fills
        /// in "IsBusy" when the call comes from that property's setter.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
