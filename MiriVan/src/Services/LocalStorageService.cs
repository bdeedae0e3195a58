/*
 * Persists app state as strings through an ILocalStorage implementation, giving each stored item
 * its own nested static class with either a fixed key or a key prefix joined to an ID. Objects and
 * lists pass through Newtonsoft JSON on the way in and out. Flags are stored as "true" or as empty
 * text, and dates as formatted text. Most readers catch every exception and return a fallback:
 * models carry the exception message in an Error or Message field, lists come back empty, and
 * dates fall back to the first of January 1970. A few classes keep an index under a base key plus
 * separate entries under the base key followed by an ID, and their methods update both together.
 */
using MiriVan.Interfaces;
using MiriVan.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MiriVan.Services
{
    public static class LocalStorageService
	{
		/// <summary>
		/// Resolved once, when LocalStorageService is first initialized, and shared by every nested
		/// class. The ILocalStorage implementation must therefore be registered with
		/// DependencyService before any member here is first touched.
		/// </summary>
		static ILocalStorage service = DependencyService.Get<ILocalStorage>();

		/// <summary>
		/// Stores plain text under a fixed key with no parsing, so Get hands back exactly what
		/// Get_String returns, including for a key that was never saved.
		/// </summary>
		public static class APIRefreshedOnStorage
        {
			static string key = "apirefreshedon-storagekey";

            public static string Get()
            {
				return service.Get_String(key);
            }


            public static void Save(string value)
            {
                service.Save_String(key, value);
            }
        }

        public static class AppVersionStorage
        {
            static string key = "appversion-storagekey";

            public static void Save(string version)
            {
                service.Save_String(key, version);
            }

            public static string Get()
            {
                return service.Get_String(key);
            }
        }

        public static class CoreDataStorage
		{
			static string key = "coredata-storagekey";

            /// <summary>
            /// On success the model comes back with Error empty. When nothing is stored, the thrown
            /// "empty" message ends up in Error. Malformed JSON, or a stored JSON null that
            /// deserializes to null and then fails at the Error assignment, puts that exception's
            /// message there instead. Callers should test Error rather than null.
            /// </summary>
            public static CoreDataModel Get()
			{
                try
                {
                    var data = service.Get_String(key);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception("empty");

                    var clt = JsonConvert.DeserializeObject<CoreDataModel>(data);
					// Overwrites whatever Error the JSON carried, so on this path an empty Error
					// always means the read succeeded.
					clt.Error = string.Empty;

                    return clt;
                }
                catch (Exception e)
                {
                    return new CoreDataModel { Error = e.Message };
                }
            }

            public static void Save(CoreDataModel value)
            {
                var data = JsonConvert.SerializeObject(value);
                service.Save_String(key, data);
            }
        }

        /// <summary>
        /// Keeps an index list under the base key, with each entry written as "id,name". A date
        /// string for each id is stored under the base key followed by that id. Save, Get and
        /// Delete keep the index and the per-id dates in step.
        /// </summary>
        public static class PopupScheduleStorage
        {
            static readonly string key = "popupschedule-storagekey";

            /// <summary>
            /// Missing, empty or unparsable data yields a new empty list instead of an exception.
            /// </summary>
            public static List<string> GetIdList()
            {
                try
                {
                    var data = service.Get_String(key);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception();

                    var idlist = JsonConvert.DeserializeObject<List<string>>(data);

                    return idlist;
                }
                catch
                {
                    return new List<string>();
                }
            }

            public static void AddToIdList(string id, string name)
            {
                var idlist = GetIdList();

                // An id counts as present when the text before the first comma of any entry equals
                // it. For example, the entry "42,Offer" matches id "42". In that case nothing is
                // written, so a later call with a new name never changes the stored name.
                foreach(string item in idlist)
                {
                    string[] str = item.Split(",");

                    if (str[0] == id)
                        return;
                }

                idlist.Add(id + "," + name);

                var data = JsonConvert.SerializeObject(idlist);
                service.Save_String(key, data);

            }

            /// <summary>
            /// AddToIdList runs first, so the index gains the id before the date is written. For an
            /// id that is already listed, the original name stays but the date is overwritten.
            /// </summary>
            public static void Save(DateTime date, string ID, string name)
            {
                AddToIdList(ID, name);
                // The date is written with a full month name in the current culture, and Get reads
                // it back with DateTime.TryParse, also under the current culture.
                service.Save_String(key + ID, date.ToString("dd MMMM yyyy"));
            }

            /// <summary>
            /// A missing, blank or unparsable value returns the first of January 1970 as a "no
            /// date" marker, and a deleted id yields the same result.
            /// </summary>
            public static DateTime Get(string ID)
            {
                try
                {
                    var data = service.Get_String(key + ID);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception();

                    bool success = DateTime.TryParse(data, out DateTime result);

                    if (!success)
                        throw new Exception();

                    return result;
                }
                catch
                {
                    return new DateTime(1970, 1, 1);
                }
            }

            /// <summary>
            /// Rebuilds the index without entries whose first comma-separated part equals ID and
            /// keeps all other entries in their order. It then blanks the per-id date rather than
            /// removing its key, and Get treats that blank as no date.
            /// </summary>
            public static void Delete(string ID)
            {
                var idlist = GetIdList();

                List<string> newidlist = new List<string>();

                foreach (string item in idlist)
                {
                    string[] str = item.Split(",");

                    if (str[0] != ID)
                        newidlist.Add(item);
                }

                var data = JsonConvert.SerializeObject(newidlist);
                service.Save_String(key, data);

                service.Save_String(key + ID, "");
            }
        }

		/// <summary>
		/// Both Save overloads write under the base key followed by loyaltyID. The DateTime
		/// overload uses the "dd MM yyyy" pattern that Get parses, while the string overload stores
		/// its text unchanged, so Get only recognises that text if it matches the pattern.
		/// </summary>
		public static class LoyaltyFirstScanDate
        {
			static string key = "loyalty-storagekey";

            public static void Save(string dateString, string loyaltyID)
            {
                service.Save_String(key + loyaltyID, dateString);
            }
            public static void Save(DateTime date, string loyaltyID)
            {
                service.Save_String(key + loyaltyID, date.ToString("dd MM yyyy"));
            }

            /// <summary>
            /// Returns the raw stored text, so a value saved through the string overload is
            /// readable even when Get cannot parse it.
            /// </summary>
            public static string GetString(string loyaltyID)
            {
                return service.Get_String(key + loyaltyID);
            }

            public static DateTime Get(string loyaltyID)
            {
                try
                {
                    var data = service.Get_String(key + loyaltyID);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception();

                    // Parsing is exact and uses the invariant culture. Day and month need two
                    // digits, so text without leading zeros or with slashes instead of spaces
                    // fails and falls through to the catch.
                    bool success = DateTime.TryParseExact(data, "dd MM yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime result);

                    if (!success)
                        throw new Exception();

                    return result;
                }
                catch
                {
                    return new DateTime(1970, 1, 1);
                }
            }
        }

        public static class APISalonsLiteData
        {
			static string key = "apisalonlitedata-storagekey";

            /// <summary>
            /// Follows the same contract as CoreDataStorage.Get: a failed read returns a new object
            /// whose Error holds the exception message, and a successful one has Error cleared.
            /// </summary>
            public static APISalonLiteList Get()
            {
                try
                {
                    var data = service.Get_String(key);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception("empty");

                    var clt = JsonConvert.DeserializeObject<APISalonLiteList>(data);
					clt.Error = string.Empty;

                    return clt;
                }
                catch (Exception e)
                {
                    return new APISalonLiteList { Error = e.Message };
                }
            }

            public static void Save(APISalonLiteList value)
            {
                var data = JsonConvert.SerializeObject(value);
                service.Save_String(key, data);
            }
        }

        public static class APISettingsData
		{
			static string key = "apisettingsdata-storagekey";

			/// <summary>
			/// Follows the same contract: an empty store reports "empty" in Error, other failures
			/// report their own message, and success leaves Error empty.
			/// </summary>
			public static APISettings Get()
			{
                try
                {
                    var data = service.Get_String(key);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception("empty");

                    var clt = JsonConvert.DeserializeObject<APISettings>(data);
					clt.Error = string.Empty;

                    return clt;
                }
                catch(Exception e)
                {
                    return new APISettings { Error = e.Message};
                }
			}

			public static void Save(APISettings value)
			{
				var data = JsonConvert.SerializeObject(value);
				service.Save_String(key, data);
			}
		}

        /// <summary>
        /// Works on the literal key "UserID", which is separate from the JSON client record that
        /// APIClientData keeps under its own key. Delete here is the only member in this file that
        /// removes a key through Delete_String instead of writing a value.
        /// </summary>
        public static class OldClientID
        {
            public static string Get()
            {
                return service.Get_String("UserID");
            }

            public static void Delete()
            {
                service.Delete_String("UserID");
            }
        }

        public static class APIClientData
        {
            static readonly string key = "client-storagekey";

            /// <summary>
            /// Returns an empty string for missing, blank or unreadable data, so an empty result
            /// does not tell "never saved" apart from a failed read.
            /// </summary>
            public static string Get_ClientID()
            {
                try
                {
                    var data = service.Get_String(key);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception("empty");

                    var clt = JsonConvert.DeserializeObject<APIClient>(data);
                    clt.Error = string.Empty;

                    return clt.Cid;
                }
                catch
                {

                    return "";
                }
            }

            /// <summary>
            /// Writes a fresh APIClient that holds only Cid and replaces the whole stored record,
            /// so any other fields saved earlier through Save are not kept.
            /// </summary>
            public static void Save_ClientID(string value)
            {
                Save(new APIClient { Cid = value });
            }

            /// <summary>
            /// A failed read returns a new APIClient carrying the exception message in Error, and a
            /// successful read clears Error.
            /// </summary>
            public static APIClient Get()
            {
                try
                {
                    var data = service.Get_String(key);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception("empty");

                    var clt = JsonConvert.DeserializeObject<APIClient>(data);
                    clt.Error = string.Empty;

                    return clt;
                }
                catch (Exception e)
                {
                    return new APIClient { Error = e.Message };
                }
            }

            public static void Save(APIClient value)
            {
                var data = JsonConvert.SerializeObject(value);
                service.Save_String(key, data);
            }
        }

        public static class BookingMessage
        {
            static readonly string key = "bookingmessage-storagekey";

            public static void Save(string value)
            {
                service.Save_String(key, value);
            }

            public static string Get()
            {
                return service.Get_String(key);
            }
        }

        /// <summary>
        /// Uses the same key text as BasketDataStorage, so a save through either class replaces
        /// what the other reads. Each Get falls back to its own default when the stored JSON does
        /// not fit its type.
        /// </summary>
        public static class BasketData
        {
            static readonly string key = "basketdata-storagekey";

            public static void Save(List<APIService> data)
            {
                var v = JsonConvert.SerializeObject(data);
                service.Save_String(key, v);
            }

            /// <summary>
            /// Missing, blank or unreadable data yields a new empty list.
            /// </summary>
            public static List<APIService> Get()
            {
                try
                {
                    var data = service.Get_String(key);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception();

                    return JsonConvert.DeserializeObject<List<APIService>>(data);
                }
                catch
                {
					return new List<APIService>();
                }
            }
        }

        /// <summary>
        /// Two kinds of entry share the base key: the popup flag sits under the key plus "-u", and
        /// one flag per stylist sits under the key plus tMiD.
        /// </summary>
        public static class FavouriteStylistStorage
        {
            static readonly string key = "favstylist-storagekey";

            public static void SavePopupDisplayed()
            {
                service.Save_String(key + "-u", "true");
            }

            /// <summary>
            /// Any non-empty stored text counts as displayed. This class only ever writes "true" to
            /// that entry.
            /// </summary>
            public static bool HasPopupDisplayed()
            {
                var data = service.Get_String(key + "-u");

                if (string.IsNullOrEmpty(data))
                    return false;

                return true;
            }

            public static void SaveTm(bool isFav, string tMiD)
            {
                service.Save_String(key + tMiD, isFav ? "true" : "false");
            }

            /// <summary>
            /// Only the exact text "true" counts as a favourite. The text "false", a missing key or
            /// any other value gives false.
            /// </summary>
            public static bool TmIsFav(string tMiD)
            {
                string data = service.Get_String(key + tMiD);

                if (!string.IsNullOrEmpty(data) && data == "true")
                    return true;
                return false;
            }
        }
    
        /// <summary>
        /// Stores unparsed text per ID under the base key followed by that ID. A later save for the
        /// same ID overwrites the earlier one.
        /// </summary>
        public static class DaldavanLoyaltyValidUntil
        {
            static readonly string key = "saksloyalty-storagekey";

            public static void Save(string value, string ID)
            {
                service.Save_String(key + ID, value);
            }

            public static string Get(string ID)
            {
                return service.Get_String(key + ID);
            }
        }

        public static class BasketDataStorage
        {
            static readonly string key = "basketdata-storagekey";

            public static void Save(Models.BasketData basket)
            {
                var v = JsonConvert.SerializeObject(basket);
                service.Save_String(key, v);
            }

            /// <summary>
            /// On any failure, including an empty store, returns a BasketData built with the
            /// constructor argument "error" rather than null.
            /// </summary>
            public static Models.BasketData Get()
            {
                try
                {
                    var data = service.Get_String(key);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception();

                    return JsonConvert.DeserializeObject<Models.BasketData>(data);
                }
                catch (Exception)
                {
                    return new Models.BasketData("error");
                }
            }
        }

        public static class SelectedSalonIDStorage
        {
            static readonly string key = "selectedsalonid-storage";

            public static void Save(string value)
            {
                service.Save_String(key, value);
            }

            public static string Get()
            {
                return service.Get_String(key);
            }
        }

        /// <summary>
        /// Maps each gcReference to a recipient string under the prefix followed by the reference.
        /// Saving the same reference again overwrites the recipient.
        /// </summary>
        public static class GCTransferStorage
        {
            static readonly string key = "gctrasnsfer_";

            public static void Save(string gcReference,string reciepent)
            {
                service.Save_String(key + gcReference, reciepent);
            }

            public static string Get(string gcReference)
            {
                return service.Get_String(key + gcReference);
            }

        }

        public static class JALMETRA_SalonTokenID_Storage
        {
            static readonly string key = "bsgsalontokenidkey";

            public static void Save(JALMETRA_SalonTokenID value)
            {
                var data = JsonConvert.SerializeObject(value);
                service.Save_String(key, data);
            }

            /// <summary>
            /// Any failure returns an object with Success false and the exception message. A
            /// missing record therefore reads back as Success false with Message "empty", the same
            /// values that Delete stores.
            /// </summary>
            public static JALMETRA_SalonTokenID Get()
            {
                try
                {
                    var data = service.Get_String(key);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception("empty");

                    return JsonConvert.DeserializeObject<JALMETRA_SalonTokenID>(data);
                }
                catch (Exception e)
                {
                    return new JALMETRA_SalonTokenID { Success = false, Message = e.Message };
                }
            }

            /// <summary>
            /// Sets Success to false and Message to "empty"
            /// </summary>
            public static void Delete()
            {
                Save(new JALMETRA_SalonTokenID { Success = false, Message = "empty" });
            }
        }

        /// <summary>
        /// Keeps one JSON list of records told apart by AccountCode. Neither method catches
        /// exceptions, so stored text that does not deserialize as that list reaches the caller.
        /// </summary>
        public static class JALMETRA_UserIDs_Storage
        {
            public static readonly string key = "bsguseridskey";

            public static void Add(JALMETRA_UserIDsRecord newRecord)
            {
                var data = service.Get_String(key);

                // First record: starts a new list containing only this record instead of
                // deserializing.
                if (string.IsNullOrEmpty(data))
                {
                    List<JALMETRA_UserIDsRecord> tmp = new List<JALMETRA_UserIDsRecord>();
                    tmp.Add(newRecord);
                    var datastring = JsonConvert.SerializeObject(tmp);
                    service.Save_String(key, datastring);
                    return;
                }

                var userids = JsonConvert.DeserializeObject<List<JALMETRA_UserIDsRecord>>(data);

                foreach (var id in userids)
                {
                    // Account codes are compared with exact, case-sensitive equality. The first
                    // record saved for a code wins, and later records with the same code, even
                    // with a different UserID, are dropped.
                    if (id.AccountCode == newRecord.AccountCode)
                    {
                        return;
                    }
                }

                userids.Add(newRecord);
                var str = JsonConvert.SerializeObject(userids);

                service.Save_String(key, str);
            }

            /// <summary>
            /// Returns UserID as string. Return empty if not found.
            /// </summary>
            public static string GetUserIDForTenant(string accountcode)
            {
                // Returns the UserID of the first record whose AccountCode matches exactly. It
                // returns an empty string when nothing is stored or no record matches.
                var data = service.Get_String(key);

                if (string.IsNullOrEmpty(data))
                {
                    return "";
                }

                var userids = JsonConvert.DeserializeObject<List<JALMETRA_UserIDsRecord>>(data);

                foreach(var id in userids)
                {
                    if(id.AccountCode == accountcode)
                    {
                        return id.UserID;
                    }
                }


                return "";
            }

        }

        public static class JALMETRA_SalonHistory_Storage
        {
            private static readonly string key = "bsgsalonhistorykey";

            /// <summary>
            /// Keeps the history unique by SalonID and ordered newest LastVisited first, and never
            /// lets it grow past five entries through this method.
            /// </summary>
            public static void Add(JALMETRA_VisitedSalon visitedSalon)
            {
                var data = service.Get_String(key);

                if (string.IsNullOrEmpty(data))
                {
                    // First visit: the history starts with just this salon.
                    JALMETRA_SalonHistory tmp = new JALMETRA_SalonHistory { VisitedSalons = new List<JALMETRA_VisitedSalon> { visitedSalon } };

                    var datastring = JsonConvert.SerializeObject(tmp);
                    service.Save_String(key, datastring);
                    return;
                }

                JALMETRA_SalonHistory hist = JsonConvert.DeserializeObject<JALMETRA_SalonHistory>(data);

                int index = -1;

                // check for duplicate salon id
                for(int i=0;i<hist.VisitedSalons.Count;i++)
                {
                    if(hist.VisitedSalons[i].SalonID == visitedSalon.SalonID)
                    {
                        // we have a duplicate
                        index = i;
                        break;
                    }
                }

                // update existing salon last visited date
                if (index >= 0)
                {
                    // On a repeat visit, the stored LastVisited takes the new value even if it is
                    // earlier, and the list is re-sorted. No other field of the existing entry
                    // changes.
                    hist.VisitedSalons[index].LastVisited = visitedSalon.LastVisited;
                    hist.VisitedSalons = hist.VisitedSalons.OrderByDescending(x => x.LastVisited).ToList();
                    var dat = JsonConvert.SerializeObject(hist);
                    service.Save_String(key, dat);
                    return;
                }

                // new salon and we have less than 5

                if (hist.VisitedSalons.Count < 5)
                {
                    // With fewer than five entries, the salon is added and the list re-sorted, so
                    // the count grows by one.
                    hist.VisitedSalons.Add(visitedSalon);
                    hist.VisitedSalons = hist.VisitedSalons.OrderByDescending(x => x.LastVisited).ToList();
                    var datastring = JsonConvert.SerializeObject(hist);
                    service.Save_String(key, datastring);
                    return;
                }

                // new salon and we have 5 already. oldest visited salon needs removed
                hist.VisitedSalons.Add(visitedSalon);
                // The list is full: adding the new salon makes six, sorting puts the oldest last,
                // and that entry is removed to return to five. If the new salon's LastVisited is
                // older than all five stored ones, the new salon itself is the one dropped.
                hist.VisitedSalons = hist.VisitedSalons.OrderByDescending(x => x.LastVisited).ToList();
                JALMETRA_VisitedSalon oldestSalon = hist.VisitedSalons.Last();
                hist.VisitedSalons.Remove(oldestSalon);

                var json = JsonConvert.SerializeObject(hist);
                service.Save_String(key, json);

            }

            public static JALMETRA_SalonHistory Get()
            {
                try
                {
                    var data = service.Get_String(key);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception();


                    JALMETRA_SalonHistory hist = JsonConvert.DeserializeObject<JALMETRA_SalonHistory>(data);

                    // HasHistory is recomputed on every read from the list's presence and count,
                    // not taken from storage.
                    hist.HasHistory = (hist.VisitedSalons != null && hist.VisitedSalons.Count > 0);

                    return hist;
                }
                catch (Exception)
                {
                    // Any failure, including an empty store, returns a history with HasHistory
                    // false and no list assigned here.
                    return new JALMETRA_SalonHistory { HasHistory = false };
                }
            }
        }


        public static class HOBWelcomePopUpStorage
        {
            private static readonly string key = "hobwelcome-storage";

            /// <summary>
            /// Save(false) writes an empty string, which HasShown reads as not shown, so passing
            /// false resets the flag.
            /// </summary>
            public static void Save(bool value)
            {
                var v = value ? "true" : "";
                service.Save_String(key, v);
            }


            public static bool HasShown()
            {
                var data = service.Get_String(key);

                if (string.IsNullOrEmpty(data))
                    return false;

                return true;
            }
        }

        public static class HOBSubNotiStorage
        {
            private static readonly string key = "hobsubnot-storage";

            /// <summary>
            /// Same flag scheme as HOBWelcomePopUpStorage: true writes "true", and false writes
            /// empty text so HasShown reports false again.
            /// </summary>
            public static void Save(bool value)
            {
                var v = value ? "true" : "";
                service.Save_String(key, v);
            }


            public static bool HasShown()
            {
                var data = service.Get_String(key);

                if (string.IsNullOrEmpty(data))
                    return false;

                return true;
            }
        }


        public static class HOBSubPopStorage
        {
            private static readonly string key = "hobsubpop-storage";

            /// <summary>
            /// Same flag scheme again under its own key, so resetting one of these three popup
            /// flags does not affect the others.
            /// </summary>
            public static void Save(bool value)
            {
                var v = value ? "true" : "";
                service.Save_String(key, v);
            }


            public static bool HasShown()
            {
                var data = service.Get_String(key);

                if (string.IsNullOrEmpty(data))
                    return false;

                return true;
            }
        }

        public static class NotificationStorage
        {
            static readonly string key = "notification-storage";

            /// <summary>
            /// Replaces the whole stored list, so callers add an ID by reading with Get, appending
            /// and saving the result.
            /// </summary>
            public static void Save(List<string> data)
            {
                var datastring = JsonConvert.SerializeObject(data);
                service.Save_String(key, datastring);
            }

            public static List<string> Get()
            {
                try
                {
                    var data = service.Get_String(key);

                    if (string.IsNullOrEmpty(data))
                        throw new Exception();

                    return JsonConvert.DeserializeObject<List<string>>(data);
                }
                catch
                {
                    return new List<string>();
                }
            }

            /// <summary>
            /// Looks for an exact, case-sensitive match in the stored list. An empty or unreadable
            /// store gives false because Get returns an empty list then.
            /// </summary>
            public static bool Check(string ID)
            {
                bool b = false;
                var tmp = Get();

                if (tmp.Count < 1)
                    return b;

                foreach (var item in tmp)
                {
                    if (item == ID)
                    {
                        b = true;
                        break;
                    }
                }


                return b;
            }
        }
    }
}
