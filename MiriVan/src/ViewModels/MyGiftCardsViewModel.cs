using MiriVan.Models;
using MiriVan.Services;
using System;
using System.Threading.Tasks;

namespace MiriVan.ViewModels
{
    /// <summary>
    /// Loads the signed-in client's gift cards into MyGiftCards each time the page appears.
    /// </summary>
    public class MyGiftCardsViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised after every load with an empty string, or with the error text when the load
        /// could not be made. Errors from the service itself are in MyGiftCards.Error.
        /// </summary>
        public EventHandler<string> DataReady;

        public MyGiftCards MyGiftCards { get; private set; } = new MyGiftCards();

        public MyGiftCardsViewModel(EXAppViewModel basePageViewModel) : base(basePageViewModel)
        {
        }

        private bool _Loading;
        public bool Loading
        {
            get => _Loading;
            set => SetProperty(ref _Loading, value);
        }

        public async Task OnAppearing()
        {
            Loading = true;
            string error = "";
            try
            {
                if (!Client.IsLoggedIn)
                {
                    throw new Exception("Please log in to see your gift cards.");
                }
                MyGiftCards = await ClientDataService.GetMyGiftCards(Client.Cid);
            }
            catch (Exception ex)
            {
                MyGiftCards = new MyGiftCards();
                error = ex.Message;
            }
            finally
            {
                Loading = false;
            }
            DataReady?.Invoke(this, error);
        }
    }
}
