using MiriVan.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MiriVan.ViewModels
{
    /// <summary>
    /// Base of the page view models: holds the shared app view model as Base and raises
    /// PropertyChanged for the bindable properties of the page.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The app-wide state the page works on; pages bind their header to it.
        /// </summary>
        public EXAppViewModel Base;

        public event PropertyChangedEventHandler PropertyChanged;

        public BaseViewModel(EXAppViewModel basePageViewModel)
        {
            Base = basePageViewModel;
        }

        // Shortcuts to the shared state, read at each use so they follow Base's current values.
        public CoreDataModel CoreData => Base.CoreData;
        public Basket Basket => Base.Basket;
        public APIClient Client => Base.Client;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged only when it differs from the current one.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            {
                return false;
            }
            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
