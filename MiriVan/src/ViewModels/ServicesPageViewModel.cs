/*
 * Supplies the services page with service categories and turns a chosen service and team member
 * into a basket item. The TeamMemberID fixed at construction decides what GetData reports: an
 * empty ID sends the whole salon catalogue, a non-empty one sends only the categories and services
 * that team member offers, matched against the salon catalogue. GetTMsForService builds the
 * team-member choices for one service, filtered by client status and sorted by booking order with
 * favourites first when enabled. All results reach the page through StateChanged as Loading or
 * Refreshing, then Success or Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiriVan.Models;
using static MiriVan.Services.LocalStorageService;
using MiriVan.Services;
using Xamarin.Forms;

namespace MiriVan.ViewModels
{
    public class ServicesPageViewModel : BaseViewModel
    {
        public EventHandler<ServicesPageStateChangedArgs> StateChanged;
        /// <summary>
        /// GetData runs only on the first OnAppearing; later appearances reuse the data already
        /// sent.
        /// </summary>
        private bool FirstAppearing = true;
        /// <summary>
        /// Empty means the page lists the full catalogue; any other value limits it to that team
        /// member's services and is the fallback team member in AddToBasket.
        /// </summary>
        public readonly string TeamMemberID = "";
        public bool AreOtherItemsInBasket()
        {
            return false;
        }

        public ServicesPageViewModel(EXAppViewModel basePageViewModel, string teamMemberID = "") : base(basePageViewModel)
        {
            TeamMemberID = teamMemberID;
        }

        public async Task OnAppearing()
        {
            if (FirstAppearing)
            {
                await GetData("", false);
                FirstAppearing = false;
            }
        }

        public async Task<List<TeamMember>> GetTMsForService(string serviceID)
        {
            // Seeded with the "any team member" entry so even a failed lookup returns one choice.
            List<TeamMember> result = new List<TeamMember>() { Base.AnyTeamMember };
            
            try
            {
                var data = await RensanorAPIService.GetTMsForService(Base.CoreData.HomeSalon.Salon.SalonID, serviceID);
                if (!string.IsNullOrEmpty(data.Error))
                {
                    // The catch below returns whatever the list holds at that point, unsorted:
                    // just the seed entry here, or a partial list if a later step throws.
                    throw new Exception();
                }

                foreach (var b in data.TeamMembers)
                {
                    bool include_tm = true;

                    if (b.Disablenewclientbookingonline)
                    {
                        // Team members closed to new online clients are hidden when the client is
                        // logged out or marked as new.
                        if (!Base.Client.IsLoggedIn || Base.Client.IsNewClient)
                        {
                            include_tm = false;
                        }
                    }

                    if (include_tm)
                    {
                        bool tmDoesntExist = true;
                        foreach (var t in Base.CoreData.HomeSalon.Salon.Team)
                        {
                            if (t.TeamMemberID == b.TeamMemberID)
                            {
                                tmDoesntExist = false;
                                // Updates the salon's own team member object with the
                                // service-specific values, e.g. a duration of 45 becomes "45
                                // mins".
                                t.Duration = b.Duration + " mins";
                                t.FormattedPrice = b.Price;
                                t.AppointmentBookOrder = b.Order;
                                result.Add(t);
                                break;
                            }
                        }
                        if (tmDoesntExist)
                        {
                            // Team members absent from the salon team are built from the API data,
                            // with favourite status looked up only when favourites are enabled.
                            result.Add(new TeamMember() { Duration = b.Duration + " mins", FirstName = b.TeamMember, Imageurl = b.ImageLink, TeamMemberID = b.TeamMemberID, FormattedPrice = b.Price, AppointmentBookOrder = b.Order, IsFavourite = (App.FavouritesEnabled) ? FavouriteStylistStorage.TmIsFav(b.TeamMemberID) : false });
                        }
                    }
                }

                if (!App.FavouritesEnabled)
                {
                    result = result.OrderBy(x => x.AppointmentBookOrder).ToList();
                }
                else
                {
                    // Ordering by !IsFavourite puts favourites first because false sorts before
                    // true; the seed entry is sorted by its own AppointmentBookOrder like any
                    // other.
                    result = result.OrderBy(x => !x.IsFavourite).ThenBy(x => x.AppointmentBookOrder).ToList();
                }

                return result;
            }
            catch
            {
                return result;
            }
        }

        private async Task<List<ServiceCategory>> GetServicesForTeamMember()
        {
            var data = await DataServices.GetServicesForTeamMember(Base.CoreData.HomeSalon.Salon.SalonID, TeamMemberID);
            // A first category with CategoryID "error" marks a failed call and is passed back
            // untouched so GetData can report its CategoryName as the message; an empty result
            // throws here instead.
            if (data[0].CategoryID == "error")
            {
                return data;
            }
            var list = new List<ServiceCategory>();
            foreach (var d in data)
            {
                ServiceCategory category = new ServiceCategory()
                {
                    CategoryName = d.CategoryName,
                    Image = d.Image,
                    Services = new List<APIService>()
                };
                ServiceCategory curCat = new ServiceCategory();
                foreach (var c in Base.CoreData.HomeSalon.CategorisedServices)
                {
                    if (c.CategoryName == d.CategoryName)
                    {
                        curCat = c;
                        break;
                    }
                }
                // No exact name match: take the first local category whose trimmed name contains
                // the API name, and use the local name for display.
                if(string.IsNullOrEmpty(curCat.CategoryName))
                {
                    // fall back to a partial category name match
                    foreach (var c in Base.CoreData.HomeSalon.CategorisedServices)
                    {
                        if (c.CategoryName.Trim().Contains(d.CategoryName.Trim()))
                        {
                            curCat = c;
                            break;
                        }
                    }
                    category.CategoryName = curCat.CategoryName;
                }
                // Any exception while matching services is swallowed, leaving the category with
                // whatever services were added before it.
                try
                {
                    foreach (var cService in d.Services)
                    {
                        foreach (var cCatService in curCat.Services)
                        {
                            if (cService.ServiceId == cCatService.ServiceId)
                            {
                                var item = cCatService;
                                // Each kept service carries the team member's price; API services
                                // with no match in the local category are skipped.
                                item.DefaultPrice = cService.DefaultPrice;
                                item.MandatoryServices = cCatService.MandatoryServices;
                                category.Services.Add(item);
                                break;
                            }
                        }
                    }
                }
                catch { }
                // Categories that end up with no matched services are dropped from the list.
                if (category != null && category.Services != null && category.Services.Count > 0)
                {
                    list.Add(category);
                }
            }
            return list;
        }

        private async Task GetData(string fromRefresh = "", bool forceRefresh = false)
        {
            try
            {
                var pageState = (!string.IsNullOrEmpty(fromRefresh) && forceRefresh) ? PageStateType.Refreshing : PageStateType.Loading;
                StateChanged?.Invoke(this, new ServicesPageStateChangedArgs() { State = pageState });

                // Init is called without forcing a refresh, so cached core data can be reused.
                var response = await Base.Init(false);

                if(!string.IsNullOrEmpty(TeamMemberID))
                {
                    var servs = await GetServicesForTeamMember();
                    if (servs[0].CategoryID == "error")
                    {
                        throw new Exception(servs[0].CategoryName);
                    }
                    StateChanged?.Invoke(this, new ServicesPageStateChangedArgs() { State = PageStateType.Success, Data = servs });
                } 
                else
                {
                    StateChanged?.Invoke(this, new ServicesPageStateChangedArgs() { State = PageStateType.Success, Data = Base.CoreData.HomeSalon.CategorisedServices });
                }
            }
            catch (Exception e)
            {
                StateChanged?.Invoke(this, new ServicesPageStateChangedArgs() { State = PageStateType.Error, Error = e.Message });
            }
        }
        internal void AddToBasket(TeamMember teamMember, APIService service, bool forced = false)
        {
            // Without a chosen team member, the page's own team member is used, priced at the
            // service's default price.
            if (teamMember == null)
            {
                teamMember = Base.GetTeamMemberForID(TeamMemberID);
                teamMember.FormattedPrice = service.DefaultPrice;
            }

            // A forced add always uses the service price; otherwise the "0" team member or a team
            // member price below 1 also falls back to it, e.g. 0.5 gives the service price while
            // 30 gives 30.
            var item = new Basket_AppoointmentItem()
            {
                Price = forced ? service.Price : (teamMember.TeamMemberID == "0" || teamMember.PriceDouble < 1) ? service.Price : teamMember.PriceDouble,
                ServiceID = service.ServiceId,
                TeamMemberID = teamMember.TeamMemberID,
                UpgradeServiceIDs = service.UpgradeServices
            };
            Base.Basket.Add(item);
        }
    }
}
