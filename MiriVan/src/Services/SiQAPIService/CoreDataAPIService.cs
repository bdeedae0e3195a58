/*
 * Wraps a set of form-posted calls to a remote booking API, each returning a result whose Error
 * string carries any failure instead of an exception. Every method builds a form with the token
 * from APPServices.GetTokenID plus any salon or version fields, posts it through
 * BaseAPIService.Post under an endpoint name, deserializes the JSON body with Json.NET on a
 * thread-pool task, and checks Data (and sometimes Status or a list count) before returning. Every
 * exception inside a method, including the ones it throws itself for timeouts or other non-success
 * statuses, is caught and its message put into the Error of a fresh result object. Callers
 * therefore test Error for empty to detect success. Only API_GetLastUpdatedDate checks
 * connectivity first, and it returns the error text as its own string result.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System.Linq;
using System.Net;
using Rg.Plugins.Popup.Services;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using MiriVan.Models;

namespace MiriVan.Services.SiQAPIService
{
    /// <summary>
    /// Holds no fields of its own; each call reads the token again when it builds its form, so a
    /// changed token is used from the next call on.
    /// </summary>
    public static class CoreDataAPIService
    {
        #region CachedInfo
        /// <summary>
        /// Returns RefreshedOn on success, but on any failure returns the exception message itself,
        /// such as "No Internet", "Request timed out", "Request failed" or the server's Message, so
        /// a caller must tell a date from an error by its content.
        /// </summary>
        public static async Task<string> API_GetLastUpdatedDate()
        {
            try
            {
                // When this is false the whole request is skipped and control drops to the "No
                // Internet" throw below.
                var deviceHasInternet = await BaseAPIService.HasInternet();
                if (deviceHasInternet)
                {
                    var formData = new Dictionary<string, string>
                    {
                        ["tokenid"] = APPServices.GetTokenID()
                    };

                    var content = new FormUrlEncodedContent(formData);
                    var response = await BaseAPIService.Post("getLastUpdatedDate", content);

                    if (response.IsSuccessStatusCode)
                    {
                        string json = await response.Content.ReadAsStringAsync();

                        // Deserialization runs inside Task.Run so parsing happens on a thread-pool
                        // thread; the same pattern is used by every method here.
                        API_GetLastUpdatedDate_Response result = await Task.Run(() => JsonConvert.DeserializeObject<API_GetLastUpdatedDate_Response>(json));

                        // Both a Data object and a non-empty RefreshedOn are needed; an empty date
                        // counts as failure, and the server's Message is preferred over the
                        // generic text when present.
                        if (result.Data != null && !string.IsNullOrEmpty(result.Data.RefreshedOn))
                        {
                            return result.Data.RefreshedOn;
                        }
                        else
                            throw new Exception(!string.IsNullOrEmpty(result.Message) ? result.Message : "Request failed");
                    }

                    // Only a 408 status gets its own text; any other non-success status falls
                    // through to the generic "Request failed".
                    if (response.StatusCode == HttpStatusCode.RequestTimeout)
                    {
                        throw new Exception("Request timed out");
                    }

                    throw new Exception("Request failed");

                }

                throw new Exception("No Internet");
            }
            catch (Exception ex)
            {
                // The caught message becomes the method's return value, which is why failures look
                // like ordinary strings to the caller.
                return ex.Message;
            }
        }
        #endregion


        #region SettingsAPI
        /// <summary>
        /// Unlike API_GetLastUpdatedDate this does not check connectivity before posting; failures
        /// come back as an APISettings whose Error holds the message.
        /// </summary>
        public static async Task<APISettings> API_GetSettings()
        {
            try
            {
                // This "not ready" object is replaced by result.Data before the only success
                // return, and every failure path builds a new object in the catch, so a caller
                // never receives it.
                APISettings settings = new APISettings
                {
                    Error = "not ready"
                };
                // Sends App.Version alongside the token, the only method here that posts a version
                // field.
                var formData = new Dictionary<string, string>
                {
                    ["tokenid"] = APPServices.GetTokenID(),
                    ["version"] = App.Version
                };

                var content = new FormUrlEncodedContent(formData);
                var response = await BaseAPIService.Post("GetSettings", content);

                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    API_GetSettings_Response result = await Task.Run(() => JsonConvert.DeserializeObject<API_GetSettings_Response>(json));

                    if (result.Data != null)
                    {
                        settings = result.Data;
                        // Clearing Error is the success signal callers check; it overwrites
                        // whatever Error value the JSON may have filled in on Data.
                        settings.Error = string.Empty;
                        return settings;
                    }
                    else
                        throw new Exception(!string.IsNullOrEmpty(result.Message) ? result.Message : "Request failed without message");
                }

                if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }

                throw new Exception("Request failed");

            }
            catch (Exception ex)
            {
                // For example, a 408 reply gives an APISettings whose Error is "Request timed out"
                // and whose other members keep their defaults.
                return new APISettings { Error = ex.Message };
            }
        }
        #endregion

        #region Team
        /// <summary>
        /// A null or empty homeSalonID leaves the salonid field out, so the form then carries only
        /// tokenid.
        /// </summary>
        public static async Task<APISalonList> API_GetSalonTeam(string homeSalonID)
        {
            try
            {
                APISalonList result = new APISalonList
                {
                    Error = "not ready"
                };

                var formData = new Dictionary<string, string>
                {
                    ["tokenid"] = APPServices.GetTokenID()
                };

                if (string.IsNullOrEmpty(homeSalonID) == false)
                {
                    formData.Add("salonid", homeSalonID);
                }

                var content = new FormUrlEncodedContent(formData);
                var response = await BaseAPIService.Post("GetSalonTeamForSalonID", content);

                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    API_GetSalonTeam_Response rawResult = await Task.Run(() => JsonConvert.DeserializeObject<API_GetSalonTeam_Response>(json));

                    // A Data with zero salons is treated as a failure, reported with the server's
                    // Message or the generic text.
                    if (rawResult.Data != null && rawResult.Data.Salons.Count > 0)
                    {
                        result.Error = string.Empty;
                        // Only the Salons list is copied into the fresh result; any other members
                        // of the response's Data are not passed on.
                        result.Salons = rawResult.Data.Salons;
                        return result;
                    }
                    else
                        throw new Exception(!string.IsNullOrEmpty(rawResult.Message) ? rawResult.Message : "Request failed without message");
                }

                if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }

                throw new Exception("Request failed");

            }
            catch (Exception ex)
            {
                return new APISalonList { Error = ex.Message };
            }
        }
        #endregion Team

        #region Salons
        /// <summary>
        /// Follows the same flow as API_GetSalonTeam without a salon id, but reports an empty salon
        /// list with its own user-facing message.
        /// </summary>
        public static async Task<APISalonLiteList> API_GetSalonListLite()
        {
            try
            {
                APISalonLiteList result = new APISalonLiteList
                {
                    Error = "not ready"
                };

                var formData = new Dictionary<string, string>
                {
                    ["tokenid"] = APPServices.GetTokenID()
                };

                var content = new FormUrlEncodedContent(formData);
                var response = await BaseAPIService.Post("GetSalonListLite", content);

                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    API_GetSalonListLite_Response rawResult = await Task.Run(() => JsonConvert.DeserializeObject<API_GetSalonListLite_Response>(json));

                    // Success needs Data and at least one salon; everything else goes to the
                    // branch that picks an error message.
                    if (rawResult.Data != null && rawResult.Data.Salons.Count > 0)
                    {
                        result.Error = string.Empty;
                        result.Salons = rawResult.Data.Salons;
                        return result;
                    }
                    else
                    {
                        string errmsg = "";
                        // Separates the two failure cases: Data present with an empty list gives
                        // the fixed online-bookings text, while a null Data gives the server's
                        // Message or "Request failed without message".
                        if (rawResult.Data != null && rawResult.Data.Salons.Count < 1)
                        {
                            errmsg = "The salon disabled online bookings, please try again later";
                        }
                        else
                        {
                            errmsg = !string.IsNullOrEmpty(rawResult.Message) ? rawResult.Message : "Request failed without message";
                        }
                        throw new Exception(errmsg);
                    }
                }

                if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }

                throw new Exception("Request failed");

            }
            catch (Exception ex)
            {
                return new APISalonLiteList { Error = ex.Message };
            }
        }
        #endregion salons

        #region GetServices and Courses and Sundries
        /// <summary>
        /// Unlike the salon methods, this returns the whole deserialized Data object rather than
        /// copying one list out of it.
        /// </summary>
        public static async Task<API_GetServices_Data> API_GetServices(string salonID)
        {
            try
            {
                API_GetServices_Data result = new API_GetServices_Data
                {
                    Error = "not ready"
                };

                var formData = new Dictionary<string, string>
                {
                    ["tokenid"] = APPServices.GetTokenID(),
                    ["salonid"] = salonID,
                };

                var content = new FormUrlEncodedContent(formData);
                var response = await BaseAPIService.Post("GetServices", content);

                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    API_GetServices_Response rawResult = await Task.Run(() => JsonConvert.DeserializeObject<API_GetServices_Response>(json));

                    // At least one service is required; an empty Services list is reported as an
                    // error, not as an empty result.
                    if (rawResult.Data != null && rawResult.Data.Services.Count > 0)
                    {
                        result = rawResult.Data;
                        result.Error = string.Empty;
                        return result;
                    }
                    else
                    {
                        // Reaching here with a non-empty Message means Data was null or Services
                        // was empty.
                        if (string.IsNullOrEmpty(rawResult.Message) == false)
                        {
                            // The ToLower comparison makes "Success" and "SUCCESS" match too; a
                            // success message paired with an empty list is rewritten into the
                            // user-facing no-services text before being thrown.
                            if (rawResult.Message.ToLower() == "success" && rawResult.Data.Services.Count == 0)
                            {
                                rawResult.Message = "There are no services available to book via the app. Please try again later.";
                            }
                            throw new Exception(rawResult.Message);
                        }
                        else
                            throw new Exception("Request failed without message");
                    }
                }

                if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }

                throw new Exception("Request failed");

            }
            catch (Exception ex)
            {
                return new API_GetServices_Data { Error = ex.Message };
            }
        }

        /// <summary>
        /// Unlike API_GetServices there is no count check, so a reply with Data and an empty course
        /// list is returned as a success.
        /// </summary>
        public static async Task<API_GetCourses_Data> API_GetCourses(string salonID)
        {
            try
            {
                API_GetCourses_Data result = new API_GetCourses_Data
                {
                    Error = "not ready"
                };

                var formData = new Dictionary<string, string>
                {
                    ["tokenid"] = APPServices.GetTokenID(),
                    ["salonid"] = salonID,
                };

                var content = new FormUrlEncodedContent(formData);
                var response = await BaseAPIService.Post("GetCourses", content);

                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    API_GetCourses_Response rawResult = await Task.Run(() => JsonConvert.DeserializeObject<API_GetCourses_Response>(json));

                    if (rawResult.Data != null)
                    {
                        result = rawResult.Data;
                        result.Error = string.Empty;
                        return result;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(rawResult.Message) == false)
                        {
                            throw new Exception(rawResult.Message);
                        }
                        else
                            throw new Exception("Request failed without message");
                    }
                }

                if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }

                throw new Exception("Request failed");

            }
            catch (Exception ex)
            {
                return new API_GetCourses_Data { Error = ex.Message };
            }
        }

        /// <summary>
        /// Success needs both a Data object and a Status containing "success" in any letter case.
        /// </summary>
        public static async Task<API_GetSundries_Data> API_GetSundries(string salonID)
        {
            try
            {
                API_GetSundries_Data result = new API_GetSundries_Data
                {
                    Error = "not ready"
                };

                var formData = new Dictionary<string, string>
                {
                    ["tokenid"] = APPServices.GetTokenID(),
                    ["salonid"] = salonID
                };

                var content = new FormUrlEncodedContent(formData);
                var response = await BaseAPIService.Post("GetSundriesforSalon", content);

                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    API_GetSundries_Response rawResult = await Task.Run(() => JsonConvert.DeserializeObject<API_GetSundries_Response>(json));

                    // Contains, not equality, is used, so any Status that includes "success" after
                    // lowercasing passes, for example "SUCCESS".
                    if (rawResult.Data != null && rawResult.Status.ToLower().Contains("success"))
                    {
                        result = rawResult.Data;
                        result.Error = string.Empty;
                        return result;
                    }
                    else
                        throw new Exception(!string.IsNullOrEmpty(rawResult.Message) ? rawResult.Message : "Request failed without message");
                }

                if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }

                // Non-success statuses other than 408 report the enum name, e.g. a 500 reply gives
                // Error "InternalServerError" rather than "Request failed".
                throw new Exception(response.StatusCode.ToString());

            }
            catch (Exception ex)
            {
                return new API_GetSundries_Data { Error = ex.Message };
            }
        }

        /// <summary>
        /// Posts only the token, with no salon id, and applies the same Status check as
        /// API_GetSundries.
        /// </summary>
        public static async Task<API_GetSundriesCategories_Data> API_GetSundriesCategories()
        {
            try
            {
                API_GetSundriesCategories_Data result = new API_GetSundriesCategories_Data
                {
                    Error = "not ready"
                };

                var formData = new Dictionary<string, string>
                {
                    ["tokenid"] = APPServices.GetTokenID()
                };

                var content = new FormUrlEncodedContent(formData);
                var response = await BaseAPIService.Post("GetSundriesCategories", content);

                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    API_GetSundriesCategories_Response rawResult = await Task.Run(() => JsonConvert.DeserializeObject<API_GetSundriesCategories_Response>(json));

                    // The fallback text here is "Request failed", where API_GetSundries uses
                    // "Request failed without message".
                    if (rawResult.Data != null && rawResult.Status.ToLower().Contains("success"))
                    {
                        result = rawResult.Data;
                        result.Error = string.Empty;
                        return result;
                    }
                    else
                        throw new Exception(!string.IsNullOrEmpty(rawResult.Message) ? rawResult.Message : "Request failed");
                }

                if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }

                // As in API_GetSundries, the Error text is the status enum name, such as
                // "NotFound" for a 404.
                throw new Exception(response.StatusCode.ToString());

            }
            catch (Exception ex)
            {
                return new API_GetSundriesCategories_Data { Error = ex.Message };
            }
        }

        #endregion

        #region GetGiftCards

        /// <summary>
        /// Posts only the token to the GetMyDenominations endpoint and returns the deserialized
        /// Data object with Error cleared on success.
        /// </summary>
        public static async Task<API_GetGiftCards_Data> API_GetGiftCards()
        {
            try
            {
                API_GetGiftCards_Data result = new API_GetGiftCards_Data
                {
                    Error = "not ready"
                };

                var formData = new Dictionary<string, string>
                {
                    ["tokenid"] = APPServices.GetTokenID()
                };

                var content = new FormUrlEncodedContent(formData);
                var response = await BaseAPIService.Post("GetMyDenominations", content);

                if (response.IsSuccessStatusCode)
                {
                    // Reads the body through .Result instead of await, so the calling thread waits
                    // synchronously for the content; the other methods await this call.
                    string json = response.Content.ReadAsStringAsync().Result;

                    API_GetGiftCards_Response rawResult = await Task.Run(() => JsonConvert.DeserializeObject<API_GetGiftCards_Response>(json));

                    // Compares with equality after lowercasing, so only a Status of "success" in
                    // some letter case passes; a longer status that contains the word fails here
                    // but would pass the sundries checks.
                    if (rawResult.Data != null && rawResult.Status.ToLower() == "success")
                    {
                        result = rawResult.Data;
                        result.Error = string.Empty;
                        return result;
                    }
                    else
                        throw new Exception(!string.IsNullOrEmpty(rawResult.Message) ? rawResult.Message : "Request failed");
                }

                if (response.StatusCode == HttpStatusCode.RequestTimeout)
                {
                    throw new Exception("Request timed out");
                }

                throw new Exception("Request failed");
            }
            catch (Exception ex)
            {
                // As in every method here, failure yields a new object whose only meaningful
                // member is Error.
                return new API_GetGiftCards_Data { Error = ex.Message };
            }
        }

        #endregion
    }
}
