using MiriVan.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiriVan.ViewModels
{
    /// <summary>
    /// Shows the home salon's sundries by category from the core data and keeps the chosen
    /// quantities in the basket.
    /// </summary>
    public class SundriesViewModel : BaseViewModel
    {
        public EventHandler<SundriesPageStateChangedArgs> StateChanged;
        public ICommand RefreshCommand { get; private set; }

        public SundriesViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
            // "Try again" reloads the core data from the server.
            RefreshCommand = new Command(async () => await GetData(true));
        }

        public async Task OnAppearing()
        {
            await GetData(false);
        }

        private async Task GetData(bool forceRefresh)
        {
            try
            {
                StateChanged?.Invoke(this, new SundriesPageStateChangedArgs { State = PageStateType.Loading });

                var init = await Base.Init(forceRefresh);
                if (!init.Success)
                {
                    throw new Exception(init.Message);
                }

                // Sundries are loaded with the core data only when the salon settings enable them.
                var sundries = CoreData.HomeSalon.Sundries;
                if (sundries == null || sundries.SundriesCategories == null || sundries.SundriesCategories.Count < 1)
                {
                    throw new Exception(sundries != null && !string.IsNullOrEmpty(sundries.Error) ? sundries.Error : "There are no products to order at the moment.");
                }

                StateChanged?.Invoke(this, new SundriesPageStateChangedArgs { State = PageStateType.Success, Data = sundries });
            }
            catch (Exception ex)
            {
                StateChanged?.Invoke(this, new SundriesPageStateChangedArgs { State = PageStateType.Error, Error = ex.Message });
            }
        }

        /// <summary>
        /// Sets the product's quantity in the basket; zero removes it.
        /// </summary>
        public void SundriesChanged(API_Sundry sundry, int quantity)
        {
            Basket.Add(sundry, quantity);
        }
    }
}
