/*
 * Turns client-related API responses into the app's own models and keeps the client's login and
 * loyalty state in local storage. Each public method catches its own exceptions (except Register)
 * and returns a result object whose Error or Message field carries the failure, so callers check
 * that field rather than catching. LogIn, LogOut and GetClient share the cached APIClientData
 * record. LogOut stores a record with a non-empty Error, and GetClient reads any non-empty Error
 * as "not logged in". GetLoyalty also writes per-card first-scan dates, popup schedules and local
 * notifications as a side effect of reading loyalty data.
 */
using MiriVan.Models;
using MiriVan.Services.SiQAPIService;
using Plugin.Connectivity;
using Plugin.LocalNotification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace MiriVan.Services
{
    public static class ClientDataService
    {
        /// <summary>
        /// Passes the data straight to the API wrapped in a request. There is no try/catch here, so
        /// any exception from the API call reaches the caller.
        /// </summary>
        public static async Task<BoolPlusString> Register(API_LogIn_Data data)
        {
            BoolPlusString register = await ClientDataAPIService.API_Register(new API_LogIn_Request { Register = data });
            return register;
        }



        /// <summary>
        /// Builds the loyalty view for one salon. Exceptions thrown inside, including the "no
        /// cards" case, become a SalonLoyalty with Success false and the exception text as Message.
        /// </summary>
        public static async Task<SalonLoyalty> GetLoyalty(string clientID, string salonID)
        {
            try
            {
                API_GetLoyalty_Data apiData = await ClientDataAPIService.API_GetLoyalty(clientID);
                // A non-empty Error from the API aborts the whole result; no partial card list is
                // returned.
                if (!String.IsNullOrEmpty(apiData.Error))
                {
                    throw new Exception(apiData.Error);
                }

                SalonLoyalty response = new SalonLoyalty
                {
                    Cards = new List<LoyaltyCard>(),
                    Success = true
                };

                foreach (API_LoyaltyCard apiLCard in apiData.LoyaltyCards)
                {
                    // Cards marked "ALL" apply to every salon, so they are kept whatever salonID
                    // was passed.
                    if (apiLCard.SalonID == salonID || apiLCard.SalonID == "ALL")
                    {
                        // Cards without a first promotion or with no stamp total are skipped
                        // entirely, so they never count toward the "no cards" check below.
                        if (apiLCard.PromotionStamp1 > 0 && apiLCard.TotalStampCount > 0)
                        {
                            // SalonID and SalonName come from the first card that passes the
                            // filters. For an "ALL" card that comes first, this makes the
                            // response's SalonID "ALL".
                            if (String.IsNullOrEmpty(response.SalonID))
                                response.SalonID = apiLCard.SalonID;
                            if (String.IsNullOrEmpty(response.SalonName))
                                response.SalonName = apiLCard.SalonName;
                            // The first promotion slot is always a reward, since the filter above
                            // requires its stamp count. Slots 2 to 4 are added only when their
                            // stamp count is positive, so a card has one to four rewards in slot
                            // order.
                            List<LoyaltyCardReward> rewards = new List<LoyaltyCardReward>
                            {
                                new LoyaltyCardReward
                                {
                                    Description = apiLCard.PromotionText1,
                                    StampRequired = apiLCard.PromotionStamp1
                                }
                            };
                            if (apiLCard.PromotionStamp2 > 0)
                            {
                                rewards.Add(new LoyaltyCardReward
                                {
                                    StampRequired = apiLCard.PromotionStamp2,
                                    Description = apiLCard.PromotionText2
                                });
                            }
                            if (apiLCard.PromotionStamp3 > 0)
                            {
                                rewards.Add(new LoyaltyCardReward
                                {
                                    StampRequired = apiLCard.PromotionStamp3,
                                    Description = apiLCard.PromotionText3
                                });
                            }
                            if (apiLCard.PromotionStamp4 > 0)
                            {
                                rewards.Add(new LoyaltyCardReward
                                {
                                    Description = apiLCard.PromotionText4,
                                    StampRequired = apiLCard.PromotionStamp4
                                });
                            }
                            // The validity window starts on the first day this device sees the
                            // card with at least one stamp. That day is kept locally per card ID,
                            // not taken from the API.
                            string firstScanDateStr = LocalStorageService.LoyaltyFirstScanDate.GetString(apiLCard.LoyaltyCardID);
                            string validuntil;
                            bool isValid;
                            if (String.IsNullOrEmpty(firstScanDateStr))
                            {
                                // No local start date and no stamps yet, so no window is started
                                // and the card is shown as valid with a booking prompt.
                                if (apiLCard.ClientStampsCollected < 1)
                                {
                                    validuntil = "Book now to start collecting stamps";
                                    isValid = true;
                                }
                                else
                                {
                                    // First sighting with stamps: today is stored as the start, so
                                    // later calls take the else branch and compute the same
                                    // expiry. For example, ValidityinDays 365 gives an expiry 365
                                    // days from today.
                                    LocalStorageService.LoyaltyFirstScanDate.Save(DateTime.Today, apiLCard.LoyaltyCardID);
                                    var expiry = DateTime.Today.AddDays(apiLCard.ValidityinDays);
                                    validuntil = "Valid until: " + expiry.ToString("d MMMM yyyy");
                                    isValid = true;
                                    // The reminder fires two months before expiry. Its ID comes
                                    // from digits in the card ID, so the same card maps to the
                                    // same ID on each run.
                                    var notification = new NotificationRequest
                                    {
                                        NotificationId = GetNumericID(apiLCard.LoyaltyCardID),
                                        Title = apiLCard.LoyaltyCardName + " expires in two months!",
                                        Description = "Click here to book now",
                                        ReturningData = "cheese", // Returning data when tapped on notification.
                                        Schedule = new Plugin.LocalNotification.NotificationRequestSchedule
                                        {
                                            NotifyTime = expiry.AddMonths(-2)
                                        }
                                    };
                                    // The notification is shown or scheduled only in this
                                    // first-sighting branch, because afterwards the stored start
                                    // date exists.
                                    await LocalNotificationCenter.Current.Show(notification);
                                    LocalStorageService.PopupScheduleStorage.Save(expiry, apiLCard.LoyaltyCardID, apiLCard.LoyaltyCardName);
                                }
                            }
                            else
                            {
                                if (apiLCard.ClientStampsCollected < 1)
                                {
                                    // Stamps have dropped back to zero, so the stored start date
                                    // is cleared. The next stamp then starts a fresh window
                                    // through the first branch.
                                    LocalStorageService.LoyaltyFirstScanDate.Save("", apiLCard.LoyaltyCardID);
                                    validuntil = "Book now to start collecting stamps";
                                    isValid = true;
                                }
                                else
                                {
                                    DateTime firstScanDate = LocalStorageService.LoyaltyFirstScanDate.Get(apiLCard.LoyaltyCardID);
                                    // A stored date not later than the cutoff in this comparison
                                    // is treated as unset, and the card shows the booking prompt
                                    // instead of an expiry.
                                    if (firstScanDate > new DateTime(1970, 1, 2))
                                    {
                                        validuntil = "Valid until: " + firstScanDate.AddDays(apiLCard.ValidityinDays).ToString("d MMMM yyyy");
                                        // Expiry must be strictly after today. With a start on day
                                        // D and 30 days of validity, the card counts as expired
                                        // from day D+30 itself.
                                        isValid = firstScanDate.AddDays(apiLCard.ValidityinDays) > DateTime.Today;
                                    }
                                    else
                                    {
                                        validuntil = "Book now to start collecting stamps";
                                        isValid = true;
                                    }
                                }
                            }
                            response.Cards.Add(new LoyaltyCard
                            {
                                ID = apiLCard.LoyaltyCardID,
                                Name = apiLCard.LoyaltyCardName,
                                ValidUntil = validuntil,
                                CollectedStamps = apiLCard.ClientStampsCollected,
                                TotalStamps = apiLCard.TotalStampCount,
                                Rewards = rewards,
                                ValidUntilDays = apiLCard.ValidityinDays,
                                IsExpired = !isValid
                            });
                        }
                    }
                }

                // An empty card list is reported through the catch below as a failure with this
                // message, not as a successful empty result.
                if (response.Cards.Count < 1)
                {
                    throw new Exception("There are no active loyalty cards available right now. Please check back later");
                }

                return response;
            }
            catch (Exception ex)
            {
                return new SalonLoyalty { Success = false, Message = ex.Message };
            }
        }


        /// <summary>
        /// Takes at most the first four digits found anywhere in id, skipping other characters, and
        /// reads them as a number. For example, "LC-12a345" collects 1, 2, 3 and stops at 4, giving
        /// 1234. Leading zeros drop out ("0007" gives 7). At most four digits are parsed, so
        /// int.Parse cannot overflow. An id with no digits gives -1.
        /// </summary>
        private static int GetNumericID(string id)
        {
            string numberStr = "";
            foreach (char c in id)
            {
                if ("0123456789".Contains(c))
                {
                    numberStr += c;
                }
                // The check runs after each character, so the loop stops as soon as the fourth
                // digit is appended.
                if (numberStr.Length > 3)
                {
                    break;
                }
            }

            if (String.IsNullOrEmpty(numberStr))
            {
                return -1;
            }
            return int.Parse(numberStr);
        }

        /// <summary>
        /// On any failure it returns an APIClient with IsLoggedIn false and the error text, rather
        /// than throwing.
        /// </summary>
        public static async Task<APIClient> LogIn(API_LogIn_Data data)
        {
            try
            {
                BoolPlusString loggedIn = await ClientDataAPIService.API_LogIn(new API_LogIn_Request { Register = data });
                if (!loggedIn.Success)
                {
                    throw new Exception(loggedIn.Message);
                }

                // The client ID comes from local storage, not from the login result. The details
                // fetched are for whatever ID APIClientData holds after API_LogIn returns.
                APIClient clientDetails = await ClientDataAPIService.API_GetClient(LocalStorageService.APIClientData.Get_ClientID());
                if (!String.IsNullOrEmpty(clientDetails.Error))
                {
                    throw new Exception(clientDetails.Error);
                }
                clientDetails.IsLoggedIn = true;

                // In the JALMETRA app the user ID is recorded per AccountCode instead of
                // overwriting the single cached client. GetClient reads it back from there in that
                // mode.
                if (App.IsJALMETRAApp)
                {
                    LocalStorageService.JALMETRA_UserIDs_Storage.Add(new JALMETRA_UserIDsRecord
                    {
                        UserID = clientDetails.Cid,
                        AccountCode = App.AccountCode
                    });
                }
                else
                {
                    LocalStorageService.APIClientData.Save(clientDetails);
                }

                return clientDetails;
            }
            catch (Exception ex)
            {
                return new APIClient
                {
                    Error = ex.Message,
                    IsLoggedIn = false
                };
            }
        }
        /// <summary>
        /// Instead of deleting the cached client, this stores a marker record whose Error is "#".
        /// GetClient treats any non-empty Error as logged out. The saved booking message is cleared
        /// too.
        /// </summary>
        public static void LogOut()
        {
            LocalStorageService.APIClientData.Save(new APIClient
            {
                IsLoggedIn = false,
                Error = "#"
            });
            LocalStorageService.BookingMessage.Save("");
        }

        /// <summary>
        /// Returns the current client, from the API or the local cache. Every failure, including
        /// "not logged in", yields an APIClient with IsLoggedIn false, the error text, and
        /// IsNewClient true.
        /// </summary>
        public static async Task<APIClient> GetClient(bool forceRefresh = false)
        {
            try
            {
                // JALMETRA mode always fetches from the API using the user ID stored for the
                // current AccountCode and never touches the local cache. A missing ID throws an
                // exception with an empty-constructor message and falls to the catch.
                if (App.IsJALMETRAApp)
                {
                    var client_ID = LocalStorageService.JALMETRA_UserIDs_Storage.GetUserIDForTenant(App.AccountCode);
                    if (String.IsNullOrEmpty(client_ID))
                    {
                        throw new Exception();
                    }
                    var clientData = await ClientDataAPIService.API_GetClient(client_ID);
                    if (!string.IsNullOrEmpty(clientData.Error))
                    {
                        throw new Exception(clientData.Error);
                    }
                    clientData.IsLoggedIn = true;
                    return clientData;
                }

                bool forceRefreshFromAPI = true;

                var localClient = LocalStorageService.APIClientData.Get();            
                // A cached record with an Error means logged out (see LogOut). The only recovery
                // is a stored OldClientID.
                if (!String.IsNullOrEmpty(localClient.Error))
                {
                    string oldClientID = LocalStorageService.OldClientID.Get();
                    if (String.IsNullOrEmpty(oldClientID))
                    {
                        throw new Exception("not logged in");
                    }

                    // The old ID is deleted before the fetch, so it is used at most once even when
                    // the fetch fails.
                    LocalStorageService.OldClientID.Delete();
                    localClient = await ClientDataAPIService.API_GetClient(oldClientID);
                    if (!String.IsNullOrEmpty(localClient.Error))
                    {
                        throw new Exception(localClient.Error);
                    }
                    localClient.IsLoggedIn = true;

                    // The client was just fetched, so both the "has the API refreshed" check and
                    // the second fetch below are skipped. The record is still saved locally.
                    forceRefresh = true;
                    forceRefreshFromAPI = false;
                }
                // Without a forced refresh, the decision to refetch depends on CoreDataService.
                // Its Message must parse as a bool, otherwise the call fails with that Message as
                // the error.
                if (!forceRefresh)
                {
                    BoolPlusString hasRefreshed = await CoreDataService.HasAPIRefreshed();
                    if (!hasRefreshed.Success)
                    {
                        throw new Exception(hasRefreshed.Message);
                    }
                    bool parsed = bool.TryParse(hasRefreshed.Message, out bool hasAPIRefreshed);
                    if (!parsed)
                    {
                        throw new Exception(hasRefreshed.Message);
                    }

                    forceRefreshFromAPI = hasAPIRefreshed;
                }

                // This is reached with forceRefreshFromAPI true either when the caller forced a
                // refresh on a valid cache or when the API reports it has refreshed. The cached
                // Cid is then refetched.
                if (forceRefreshFromAPI)
                {
                    localClient = await ClientDataAPIService.API_GetClient(localClient.Cid);
                    if (!String.IsNullOrEmpty(localClient.Error))
                    {
                        throw new Exception(localClient.Error);
                    }
                    localClient.IsLoggedIn = true;
                }

                // Whatever was fetched or read is written back, which also replaces the logged-out
                // marker after an OldClientID recovery.
                LocalStorageService.APIClientData.Save(localClient);

                return localClient;
            }
            catch (Exception ex)
            {
                return new APIClient
                {
                    IsLoggedIn = false,
                    Error = ex.Message,
                    IsNewClient = true
                };
            }
        }

        public static async Task<MyGiftCards> GetMyGiftCards(string clientID)
        {
            try
            {
                API_MyGiftCards_Data myGiftCards = await ClientDataAPIService.API_GetMyGiftCards(clientID);
                if (!string.IsNullOrEmpty(myGiftCards.Error))
                {
                    throw new Exception(myGiftCards.Error);
                }

                // A null or empty list throws with an empty message. The returned MyGiftCards then
                // has an empty Error and no list, which differs from an API error by its Error
                // text only.
                if (myGiftCards.GiftCards == null || myGiftCards.GiftCards.Count < 1)
                {
                    throw new Exception("");
                }

                MyGiftCards cards = new MyGiftCards
                {
                    MyGiftCardList = new List<MyGiftCard>()
                };

                foreach (API_MyGiftCard apiCard in myGiftCards.GiftCards)
                {
                    cards.MyGiftCardList.Add(new MyGiftCard
                    {
                        Reference = apiCard.Reference,
                        Notes = apiCard.Notes,
                        Balance = apiCard.Balance,
                        Value = apiCard.Value,
                        ValidFromDate = DataServices.GetDateTimeFromTimeStamp(apiCard.ValidFromDate),
                        ExpiryDate = DataServices.GetDateTimeFromTimeStamp(apiCard.ExpiryDate)
                    });
                }

                return cards;
            }
            catch (Exception ex)
            {
                return new MyGiftCards
                {
                    Error = ex.Message
                };
            }
        }



        /// <summary>
        /// Error starts as an empty string and Addresses as an empty list, so a successful result
        /// has Error "" and a failed one keeps any addresses added before the failure.
        /// </summary>
        public static async Task<AddressList> GetAddressList(string clientID, string postCode)
        {
            var result = new AddressList
            {
                Error = "",
                Addresses = new List<Address>()
            };

            try
            {
                API_PostCode_Response response = await ClientDataAPIService.API_GetAddressesForPostCode(clientID, postCode);
                if (!string.IsNullOrEmpty(response.Error))
                {
                    throw new Exception(response.Error);
                }

                result.Town = response.Town ?? "";
                result.PostCode = response.PostCode ?? "";
                // The postal county is preferred, and the traditional county is used when the
                // postal one is null or empty.
                result.County = !string.IsNullOrEmpty(response.PostalCounty) ? response.PostalCounty : response.TraditionalCounty;

                foreach (API_PostCode_AddressList apiAddress in response.AddressInfoList)
                {
                    // Address1 is the first non-null of Address1, Address2 and ShortAddress. For
                    // example, Address1 null, Address2 "Flat 2" and ShortAddress "Flat 2, High St"
                    // give Address1 "Flat 2".
                    var address = new Address
                    {
                        Address1 = apiAddress.Address1 ?? apiAddress.Address2 ?? apiAddress.ShortAddress ?? "",
                    };
                    // Address2 is blanked when it would repeat the line chosen as Address1, or
                    // when Address1 came from ShortAddress. In the example above Address2 becomes
                    // "" because it equals Address1.
                    address.Address2 = address.Address1 == apiAddress.Address2 ? "" :
                                    address.Address1 == apiAddress.ShortAddress ? "" : apiAddress.Address2 ?? "";
                    address.ShortAddress = apiAddress.ShortAddress ?? "";

                    // Only neighbouring entries with the same ShortAddress are collapsed. Equal
                    // short addresses separated by a different one are both kept.
                    if (result.Addresses.Count == 0 || result.Addresses.Last().ShortAddress != address.ShortAddress)
                    {
                        result.Addresses.Add(address);
                    }
                }

                // An empty result after filtering is reported through Error as "No address found".
                if (result.Addresses.Count < 1)
                {
                    throw new Exception("No address found");
                }
            }
            catch (Exception ex)
            {
                result.Error = ex.Message;
            }

            return result;
        }

    }
}
