/*
 * Loads the client's loyalty cards for the home salon and reports progress through the
 * StateChanged event, not through return values. RefreshCommand passes its string parameter to
 * GetData, which chooses Loading or Refreshing and the kind of reload. One account code gets a
 * fixed set of sample cards instead of an API call, and another is diverted straight to a fallback
 * state. SendQRCode forwards a scanned code to the API for the current client.
 */
using MiriVan.Models;
using MiriVan.Services;
using MiriVan.Services.SiQAPIService;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiriVan.ViewModels
{
    /// <summary>
    /// SalonLoyalty is populated by GetData. Views read it after a Success state.
    /// </summary>
    public class LoyaltyViewModel : BaseViewModel
    {
        public ICommand RefreshCommand { get; private set; }
        /// <summary>
        /// Replaced only after a successful load. A failed or "Points" refresh keeps the previous
        /// cards.
        /// </summary>
        public SalonLoyalty SalonLoyalty;

        /// <summary>
        /// Raised with a null sender: first Loading or Refreshing, then exactly one of Success,
        /// Error or HasFallback.
        /// </summary>
        public EventHandler<BaseStateChangedEventArgs> StateChanged;

        public LoyaltyViewModel(EXAppViewModel appViewModel)
            : base(appViewModel)
        {
            RefreshCommand = new Command<string>(async e => await GetData(e));
        }

        /// <summary>
        /// An empty fromRefresh means a first load. Any other value means a pull-to-refresh, and
        /// "Points" also limits the reload to the client record. All failures, including the
        /// account check, are caught and turned into a state event, so this method does not throw
        /// from inside its try block.
        /// </summary>
        public async Task GetData(string fromRefresh = "")
        {
            try
            {
                // The exception message is the account code itself. The catch block matches it
                // exactly to choose HasFallback, and in that case no Loading state is raised
                // first.
                if (App.AccountCode == "reg001")
                {
                    throw new Exception(App.AccountCode);
                }

                // For example, GetData("") reports Loading, while GetData("Points") or
                // GetData("Cards") reports Refreshing.
                StateChanged?.Invoke(null, new BaseStateChangedEventArgs { State = string.IsNullOrEmpty(fromRefresh) ? PageStateType.Loading : PageStateType.Refreshing });
                if (fromRefresh == "Points")
                {
                    await Base.GetClient(true);
                }
                else
                {


                    SalonLoyalty loyalty = new SalonLoyalty();
                    // The sample data holds three cards, uses the home salon's ID and name, and is
                    // marked Success so it passes the check below.
                    if (App.AccountCode == "dem001")
                    {
                        loyalty.SalonID = Base.CoreData.HomeSalon.Salon.SalonID;
                        loyalty.SalonName = Base.CoreData.HomeSalon.Salon.Name;
                        loyalty.Success = true;
                        loyalty.Cards = new List<LoyaltyCard>()
                        {
                            new LoyaltyCard
                            {
                                CollectedStamps = 3,
                                ID = "0",
                                TotalStamps = 8,
                                IsExpired = true,
                                Name = "HAIR",
                                ValidUntilDays = 90,
                                ValidUntil = "Valid until: 31 December 2022",
                                Rewards = new List<LoyaltyCardReward>
                                {
                                    new LoyaltyCardReward
                                    {
                                        StampRequired = 8,
                                        Description = "win"
                                    }
                                }
                            },
                            new LoyaltyCard
                            {
                                CollectedStamps = 6,
                                ID = "1",
                                TotalStamps = 8,
                                IsExpired = false,
                                Name = "FREE CUT",
                                ValidUntilDays = 90,
                                ValidUntil = "Valid until: 31 December 2030",
                                Rewards = new List<LoyaltyCardReward>
                                {
                                    new LoyaltyCardReward
                                    {
                                        StampRequired = 4,
                                        Description = "50% OFF ON YOUR NEXT CUTTING"
                                    },
                                    new LoyaltyCardReward
                                    {
                                        StampRequired = 8,
                                        Description = "FREE CUTTING"
                                    }
                                }
                            },
                            new LoyaltyCard
                            {
                                CollectedStamps = 6,
                                ID = "1",
                                TotalStamps = 12,
                                IsExpired = false,
                                Name = "FREE COLOUR",
                                ValidUntilDays = 90,
                                ValidUntil = "Valid until: 31 December 2030",
                                Rewards = new List<LoyaltyCardReward>
                                {
                                    new LoyaltyCardReward
                                    {
                                        StampRequired = 4,
                                        Description = "25% OFF ON YOUR NEXT COLORING"
                                    },
                                    new LoyaltyCardReward
                                    {
                                        StampRequired = 8,
                                        Description = "50% OFF ON YOUR NEXT COLORING"
                                    },
                                    new LoyaltyCardReward
                                    {
                                        StampRequired = 12,
                                        Description = "FREE COLORING"
                                    }
                                }
                            },
                        };
                    }
                    else
                    {
                        loyalty = await ClientDataService.GetLoyalty(Base.Client.Cid, Base.CoreData.HomeSalon.Salon.SalonID);
                    }
                    // An unsuccessful response is rethrown with the server message, which reaches
                    // the view as the Error text.
                    if (!loyalty.Success)
                    {
                        throw new Exception(loyalty.Message);
                    }

                    SalonLoyalty = loyalty;
                }

                StateChanged?.Invoke(null, new BaseStateChangedEventArgs { State = PageStateType.Success });
            }
            catch (Exception ex)
            {
                StateChanged?.Invoke(null, new BaseStateChangedEventArgs { State = ex.Message == "reg001" ? PageStateType.HasFallback : PageStateType.Error, Error = ex.Message });
            }
        }

        /// <summary>
        /// Returns the API result unchanged. Exceptions from the call are not caught here and reach
        /// the caller.
        /// </summary>
        public async Task<BoolPlusString> SendQRCode(string QR)
        {
            var results = await ClientDataAPIService.API_GetQRResponse(Base.Client.Cid, QR);
            return results;
        }
    }
}
