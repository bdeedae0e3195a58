/*
 * Holds the state shown by the account pop-up: whether a client is signed in, the name or sign-in
 * prompt to display, and two flags read from the shared base view model. The constructor computes
 * the flags once and subscribes GetData to the base's ClientChanged event. Unless isMainLoading is
 * set, it also loads the client fields right away. GetData copies the current client into the
 * bound properties and then raises Action, so the owning view can react after every refresh.
 */
using System;

namespace MiriVan.ViewModels
{
    public class AccountPopUpViewModel : BaseViewModel
    {
        public EventHandler Action;

        public AccountPopUpViewModel(EXAppViewModel basePageViewModel, bool isMainLoading = false) : base(basePageViewModel)
        {
            // Computed only in the constructor, so later changes to the home salon or settings are
            // not reflected here or in SellGiftCard.
            MultiSite = App.IsJALMETRAApp || Base.CoreData.HomeSalon.IsMultiSite;
            SellGiftCard = Base.CoreData.Settings.GiftCardType != Models.GiftCardType.DISABLED;

            Base.ClientChanged += GetData;

            // With isMainLoading set, the client fields stay unset until the base next raises
            // ClientChanged.
            if (!isMainLoading)
            {
                GetData(null, null);
            }
        }

        private void GetData(object sender, EventArgs e)
        {
            IsClientLoggedIn = Base.Client.IsLoggedIn;

            if (IsClientLoggedIn)
            {
                ClientName = $"{Base.Client.FirstName} {Base.Client.LastName}";
            }
            else
            {
                ClientName = "Please log in or register";
            }

            // Raised with null arguments after both properties are set, so a listener reads the
            // refreshed values.
            Action?.Invoke(this, null);
        }

        private bool _IsClientLoggedIn;
        public bool IsClientLoggedIn
        {
            get
            {
                return _IsClientLoggedIn;
            }
            set
            {
                _IsClientLoggedIn = value;
                OnPropertyChanged(nameof(IsClientLoggedIn));
            }
        }

        private string _ClientName;
        public string ClientName
        {
            get
            {
                return _ClientName;
            }
            set
            {
                if (_ClientName != value)
                {
                    _ClientName = value;
                    OnPropertyChanged(nameof(ClientName));
                }
            }
        }

        private bool _MultiSite;
        public bool MultiSite
        {
            get
            {
                return _MultiSite;
            }
            set
            {
                _MultiSite = value;
                OnPropertyChanged(nameof(MultiSite));
            }
        }

        private bool _SellGiftCard;
        public bool SellGiftCard
        {
            get
            {
                return _SellGiftCard;
            }
            set
            {
                _SellGiftCard = value;
                OnPropertyChanged(nameof(SellGiftCard));
            }
        }
    }
}
