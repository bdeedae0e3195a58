/*
 * Each method checks connectivity through BaseAPIService, posts form-encoded fields that include
 * the shared token, and deserializes the JSON body on a thread-pool task. Every failure path is
 * raised as an exception inside the method's own try block: no connection, a timeout status,
 * another non-success status, or a body without the expected data. The method's catch block turns
 * that exception's message into the returned value. The methods share no state other than the
 * token, so they can be called in any order.
 */
using MiriVan.Models;
using MiriVan.Services;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace MiriVan.Services.SiQAPIService
{
    /// <summary>
    /// Client for the salon directory web service. Every call sends JALMETRATokenID as "bsgtokenid" and
    /// reports failure through its return value rather than throwing.
    /// </summary>
    public static class BSGAPIService
    {
        public static readonly string JALMETRATokenID = "YOUR_JALMETRA_TOKEN_ID";

        /// <summary>
        /// Returns the nearby-salon data only when it holds at least one salon. On any failure it
        /// returns a new data object with only Error set, so the result is never null. Search
        /// fields the caller omits are sent as empty strings.
        /// </summary>
        public static async Task<JALMETRA_FindSalonsNearby_APIData> API_GetSalonsNearby(string postCode = "", string longitude = "", string lattitude = "", string locality = "")
        {
            try
            {
                // Connectivity is checked before the request is built; without it the method fails
                // with "No Internet" and sends nothing.
                var hasInternet = await BaseAPIService.HasInternet();
                if (hasInternet)
                {
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new System.Collections.Generic.KeyValuePair<string, string>("bsgtokenid", JALMETRATokenID),
                        new System.Collections.Generic.KeyValuePair<string, string>("postcode", postCode),
                        new System.Collections.Generic.KeyValuePair<string, string>("longitude", longitude),
                        new System.Collections.Generic.KeyValuePair<string, string>("latitude", lattitude),
                        new System.Collections.Generic.KeyValuePair<string, string>("locality", locality),
                    });
                    var response = await BaseAPIService.Post("getSalonsNearby", formContent);
                    if (response.IsSuccessStatusCode)
                    {
                        var responseString = await response.Content.ReadAsStringAsync();
                        // The JSON parse runs inside Task.Run, off the caller's context.
                        JALMETRA_FindSalonsNearby_APIResponse responseObj = await Task.Run(() => 
                            JsonConvert.DeserializeObject<JALMETRA_FindSalonsNearby_APIResponse>(responseString));
                        // An empty salon list counts as a failure: the server's Message becomes
                        // the error, or "Request failed" when that Message is blank.
                        if (responseObj.Data != null && responseObj.Data.Salons != null && responseObj.Data.Salons.Count > 0)
                            return responseObj.Data;
                        throw new Exception(string.IsNullOrEmpty(responseObj.Message) ? "Request failed" : responseObj.Message);
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                    {
                        throw new Exception("Request timed out");
                    }

                    throw new Exception("Request failed");
                }
                throw new Exception("No Internet");
            }
            catch (Exception ex)
            {
                // Each exception thrown above ends here, and its text becomes the Error field.
                return new JALMETRA_FindSalonsNearby_APIData { Error = ex.Message };
            }
        }


        /// <summary>
        /// On success, the salon's token comes back in Message with Success set to true. HasApp is
        /// true when the response has a non-empty BA_AppName.
        /// </summary>
        public static async Task<JALMETRA_SalonTokenID> API_GetSalonTokenID(string salonID)
        {
            try
            {
                var hasInternet = await BaseAPIService.HasInternet();
                if (hasInternet)
                {
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new System.Collections.Generic.KeyValuePair<string, string>("bsgtokenid", JALMETRATokenID),
                        new System.Collections.Generic.KeyValuePair<string, string>("salonid", salonID),
                    });
                    var response = await BaseAPIService.Post("GettokenIDforSalon", formContent);
                    if (response.IsSuccessStatusCode)
                    {
                        var responseString = await response.Content.ReadAsStringAsync();

                        JALMETRA_SalonTokenID_APIResponse responseObj = await Task.Run(() => 
                            JsonConvert.DeserializeObject<JALMETRA_SalonTokenID_APIResponse>(responseString));

                        // Success needs a non-empty TokenID; a missing Data or a blank token falls
                        // through to the server's message.
                        if (responseObj.Data != null && !string.IsNullOrEmpty(responseObj.Data.TokenID))
                            return new JALMETRA_SalonTokenID
                            {
                                Success = true,
                                Message = responseObj.Data.TokenID,
                                HasApp = !string.IsNullOrEmpty(responseObj.Data.BA_AppName)
                            };
                        throw new Exception(string.IsNullOrEmpty(responseObj.Message) ? "Request failed" : responseObj.Message);
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                    {
                        throw new Exception("Request timed out");
                    }

                    throw new Exception("Request failed");
                }
                throw new Exception("No Internet");
            }
            catch (Exception ex)
            {
                // Failures set Success and HasApp to false and put the exception text in Message,
                // the same field that carries the token on success, so Success must be checked
                // before Message is used.
                return new JALMETRA_SalonTokenID
                {
                    Success = false,
                    Message = ex.Message,
                    HasApp = false
                };
            }
        }

        /// <summary>
        /// Posts the username and password and reads the result from the RefreshedOn field of
        /// API_GetLastUpdatedDate_Response. On failure the exception message is returned instead.
        /// </summary>
        public static async Task<string> API_GetTenantByLogin(string username, string password)
        {
            try
            {
                var hasInternet = await BaseAPIService.HasInternet();
                if (hasInternet)
                {
                    var formContent = new FormUrlEncodedContent(new[]
                    {
                        new System.Collections.Generic.KeyValuePair<string, string>("bsgtokenid", JALMETRATokenID),
                        new System.Collections.Generic.KeyValuePair<string, string>("username", username),
                        new System.Collections.Generic.KeyValuePair<string, string>("pass", password),
                    });
                    var response = await BaseAPIService.Post("GetTenantbyLogin", formContent);
                    if (response.IsSuccessStatusCode)
                    {
                        var responseString = await response.Content.ReadAsStringAsync();

                        API_GetLastUpdatedDate_Response responseObj = await Task.Run(() => 
                            JsonConvert.DeserializeObject<API_GetLastUpdatedDate_Response>(responseString));

                        // A null Data or a blank RefreshedOn counts as a failure and falls through
                        // to the server's message.
                        if (responseObj.Data != null && !string.IsNullOrEmpty(responseObj.Data.RefreshedOn))
                            return responseObj.Data.RefreshedOn;
                        throw new Exception(string.IsNullOrEmpty(responseObj.Message) ? "Request failed" : responseObj.Message);
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
                    {
                        throw new Exception("Request timed out");
                    }

                    throw new Exception("Request failed");
                }
                throw new Exception("No Internet");
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
