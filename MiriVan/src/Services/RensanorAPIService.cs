/*
 * Wraps the booking server's form-posting endpoints for the app. Each public method first checks
 * reachability with HasInternet, then builds a form holding the token from
 * APPServices.GetTokenID() and its own fields, sends it through Post, and turns the JSON reply
 * into a model. No public method lets an exception escape. Every failure, from no connection to an
 * unreadable reply, is caught and returned as a value: a message string, an empty string, an Error
 * field, or a BoolPlusString with Success false. Post builds a fresh HttpClient per call against
 * the base address from APPServices.GetURL(). It returns a local timeout and other send failures
 * as made-up status codes, which callers then read like server replies. The class holds no mutable
 * state, so the calls need no particular order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;
using MiriVan.Models;
using Newtonsoft.Json;

namespace MiriVan.Services
{
  /// <summary>
  /// Static, so callers reach every endpoint without an instance. The only member-level value is
  /// the probe host below, and each request builds its own client inside Post.
  /// </summary>
  public static class RensanorAPIService
  {
    /// <summary>
    /// Host that HasInternet probes on port 80 with a 3000 ms limit before any request. Only
    /// reachability is tested; nothing is posted to it.
    /// </summary>
    private static readonly string googleURL = "https://google.com";

    /// <summary>
    /// Returns the server's refresh date as a string. On any failure it returns the failure's
    /// message in the same place, so a caller gets one type for both outcomes and must tell them
    /// apart by content.
    /// </summary>
    public static async Task<string> API_GetLastUpdatedDate()
    {
      try
      {
        // Every method starts with this probe, so each call may wait up to three seconds before
        // the form is even built. When the probe reports false, the method ends with the message
        // "No Internet".
        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          // Only the session token is sent; this endpoint takes no other field.
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() }
          };
          // FormUrlEncodedContent URL-encodes each key and value into an
          // application/x-www-form-urlencoded body.
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          // Post resolves the endpoint name against the configured base address. A local timeout
          // comes back as a 408 reply and any other send failure as a 303 reply, so both land in
          // the status branches below rather than in the catch.
          HttpResponseMessage response = await Post("getLastUpdatedDate", content);
          if (response.IsSuccessStatusCode)
          {
            // The body is read as text by waiting on the task's Result, and then parsed on a
            // thread-pool thread through Task.Run.
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_GetLastUpdatedDate_Response apiRes = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetLastUpdatedDate_Response>(jsonResult); });
            // A reply without Data counts as a failure even when its status says success. The
            // error text is the server's Message if it has one, else "Request failed". If the body
            // parses to null, this access throws, and the caller receives that exception's own
            // text.
            if (apiRes.Data != null)
            {
              return apiRes.Data.RefreshedOn;
            }
            throw new Exception(!string.IsNullOrEmpty(apiRes.Message) ? apiRes.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            // A 408 reads the same here whether the server sent it or Post made it after a local
            // timeout.
            throw new Exception("Request timed out");
          }
          else { throw new Exception("Request failed"); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        // Turns every thrown failure into the returned string. For example, no connection yields
        // "No Internet" and a 500 reply yields "Request failed".
        return ex.Message;
      }
    }

    /// <summary>
    /// Asks the server to shorten dataString and returns the short value from the reply's Message.
    /// On any failure it returns an empty string, so callers test for emptiness rather than read an
    /// error text.
    /// </summary>
    public static async Task<string> API_GetShortLink(string dataString)
    {
      try
      {
        string endpoint = "CreateShortURL";
        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"data", dataString }
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post(endpoint, content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            // The base reply shape is enough here, because only Status and Message are read.
            BASE_API_Response apiRes = await Task.Run(() => { return JsonConvert.DeserializeObject<BASE_API_Response>(jsonResult); });
            // An error answer also carries a Message (the reason), which is no token.
            if (!apiRes.Status.ToLower().Contains("success")) { throw new Exception(); }
            // Success is judged by the Status text alone, ignoring case, so "Success" and
            // "SUCCESS" both pass.
            return apiRes.Message;
          }
          else { throw new Exception(); }
        }
        else { throw new Exception(); }
      }
      catch (Exception) { return ""; }
    }

    /// <summary>
    /// Fetches the services a team member offers at a salon. Success needs both Data and at least
    /// one service. An empty list is reported as a failure carrying the server's Message or
    /// "Request failed", and the returned object then holds only that Error.
    /// </summary>
    public static async Task<API_GetServices_Data> API_GetServicesForTeamMembers(string salonID, string teamMemberID)
    {
      try
      {
        // Placeholder that marks the result as unfinished. The success path replaces it with the
        // server's Data, and every failure returns a fresh object instead.
        API_GetServices_Data apiData = new API_GetServices_Data { Error = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"tmid", teamMemberID},
            {"salonid", salonID }
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          // The team member and salon IDs are sent as given; neither is checked for emptiness
          // before posting.
          HttpResponseMessage response = await Post("getServicesforTeamMember", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_GetServices_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetServices_Response>(jsonResult); });
            // A null Services list throws here, and the caller gets that exception's message in
            // Error.
            if (res.Data != null && res.Data.Services.Count > 0)
            {
              apiData = res.Data;
              // Error is cleared on the server's Data object, because an empty Error is the
              // success signal that callers read.
              apiData.Error = string.Empty;
              return apiData;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception("Request failed"); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        // The fresh object has only Error set; all its other members keep their defaults.
        return new API_GetServices_Data { Error = ex.Message };
      }
    }

    /// <summary>
    /// Loads a client's bookings. Unlike the methods above, a failed HTTP reply that is not a
    /// timeout reports the status code's enum name. So a 404 becomes "NotFound", and a send failure
    /// inside Post becomes "SeeOther".
    /// </summary>
    public static async Task<API_GetMyBookings_Data> API_GetMyBookings(string clientID)
    {
      try
      {
        API_GetMyBookings_Data apiData = new API_GetMyBookings_Data { Error = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          // The client ID is checked only after the connectivity probe. With no connection the
          // message is "No Internet" even when the ID is missing.
          if (string.IsNullOrEmpty(clientID))
          {
            throw new Exception("No client ID");
          }
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"clientid", clientID}
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("GetMyBookings", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_GetMyBookings_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetMyBookings_Response>(jsonResult); });
            // Success needs both Data and a Status containing "success" in any case. No count is
            // checked, so data holding no bookings still counts as success.
            if (res.Data != null && res.Status.ToLower().Contains("success"))
            {
              apiData = res.Data;
              apiData.Error = string.Empty;
              return apiData;
            }
            // A reply with a failure status is reported through its own Message when present, so
            // server-side reasons reach the caller's Error unchanged.
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new API_GetMyBookings_Data { Error = ex.Message };
      }
    }

    /// <summary>
    /// Cancels one booking and reports the outcome as a BoolPlusString. On success Message stays
    /// "not ready", so callers must read Success, not Message.
    /// </summary>
    public static async Task<BoolPlusString> API_CancelBooking(string bookingID)
    {
      try
      {
        BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          // An empty booking ID ends the call before anything is posted.
          if (string.IsNullOrEmpty(bookingID))
          {
            throw new Exception("No booking ID");
          }
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"bookingid", bookingID}
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("CancelBooking", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_Generic_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_Generic_Response>(jsonResult); });
            // Only Status decides the outcome here; the generic reply is not checked for Data.
            if (res.Status.ToLower().Contains("success"))
            {
              result.Success = true;
              return result;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new BoolPlusString { Success = false, Message = ex.Message };
      }
    }

    /// <summary>
    /// Posts the klarnaData payload string under its own form field. The reply is judged by Status
    /// only, and, as in API_CancelBooking, Message is left as "not ready" on success.
    /// </summary>
    public static async Task<BoolPlusString> API_ProcessKlarna(string klarnaData)
    {
      try
      {
        BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          if (string.IsNullOrEmpty(klarnaData))
          {
            throw new Exception("No booking ID");
          }
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"klarna", klarnaData}
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("ProcessKlarnaTransactions", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            // The generic reply shape is used because only Status and Message matter for this
            // call.
            API_Generic_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_Generic_Response>(jsonResult); });
            if (res.Status.ToLower().Contains("success"))
            {
              result.Success = true;
              return result;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new BoolPlusString { Success = false, Message = ex.Message };
      }
    }

    /// <summary>
    /// Sends a bought gift card to a recipient. Each request field is copied into the form one by
    /// one, with the card reference sent as "reference". Success is judged by Status alone, and
    /// Message stays "not ready" on success.
    /// </summary>
    public static async Task<BoolPlusString> API_SendEGiftCard(APIRequest_SendEGC request)
    {
      try
      {
        BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          // No field of request is checked before posting. A null request throws at this point and
          // is reported through the catch.
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"clientid", request.ClientID },
            {"reference", request.GCReference},
            {"emailaddress", request.ToEmail },
            {"FromName", request.Fromname },
            {"toname", request.ToName },
            {"message", request.Message }
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("SendMyGC", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_Generic_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_Generic_Response>(jsonResult); });
            // A Status such as "Success" or "success" passes, because the comparison lowercases it
            // and looks for the word inside.
            if (res.Status.ToLower().Contains("success"))
            {
              result.Success = true;
              return result;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new BoolPlusString { Success = false, Message = ex.Message };
      }
    }

    /// <summary>
    /// Checks a client in at a salon, sending the distance string exactly as the caller gives it.
    /// Success is judged by a non-empty OrderID in Data; Status is not read.
    /// </summary>
    public static async Task<API_CheckIn_Data> API_CheckIn(string clientID, string salonID, string Distance)
    {
      try
      {
        API_CheckIn_Data apiData = new API_CheckIn_Data { Error = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          // Only clientID is required. salonID and Distance are posted even when empty.
          if (string.IsNullOrEmpty(clientID))
          {
            throw new Exception("No client ID");
          }
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"clientid", clientID},
            {"salonid", salonID},
            {"distance", Distance}
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("CheckMeIn", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_CheckIn_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_CheckIn_Response>(jsonResult); });
            // A reply with Data but an empty OrderID falls through to the error path, the same as
            // a reply with no Data at all.
            if (res.Data != null && (!string.IsNullOrEmpty(res.Data.OrderID)))
            {
              apiData = res.Data;
              apiData.Error = "";
              return apiData;
            }
            // There is no fallback text here. A null Message makes Exception use the framework's
            // default message, and the caller receives that in Error.
            throw new Exception(res.Message);
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new API_CheckIn_Data { Error = ex.Message };
      }
    }

    /// <summary>
    /// Places a new sundries order. The reply is read with the check-in reply shape, and on success
    /// the new order ID is handed back in Message.
    /// </summary>
    public static async Task<BoolPlusString> API_MakeSundriesOrder(string salonID, string clientID, string data)
    {
      try
      {
        BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          // Only salonID and data are required; clientID may be empty and is sent as given.
          if (string.IsNullOrEmpty(salonID) || string.IsNullOrEmpty(data))
          {
            throw new Exception("bad request");
          }
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"salonid", salonID},
            {"clientid", clientID},
            {"data", data }
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("MakeNewSundriesOrder", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_CheckIn_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_CheckIn_Response>(jsonResult); });
            if (res.Data != null && !string.IsNullOrEmpty(res.Data.OrderID))
            {
              result.Success = true;
              // The order ID replaces "not ready", so on success Message holds a value the caller
              // can use in API_AddSundriesToOrder or API_PayForOrder.
              result.Message = res.Data.OrderID;
              return result;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new BoolPlusString { Success = false, Message = ex.Message };
      }
    }

    /// <summary>
    /// Adds items to an existing order. It needs orderID and data, while salonID and clientID are
    /// sent unchecked. On success Message holds the order ID the server returns.
    /// </summary>
    public static async Task<BoolPlusString> API_AddSundriesToOrder(string orderID, string salonID, string clientID, string data)
    {
      try
      {
        BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          if (string.IsNullOrEmpty(orderID) || string.IsNullOrEmpty(data))
          {
            throw new Exception("bad request");
          }
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"salonid", salonID},
            {"orderid", orderID},
            {"clientid", clientID},
            {"data", data }
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("AddsundriesToOrder", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_CheckIn_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_CheckIn_Response>(jsonResult); });
            // The check-in reply shape is reused: an order ID in Data is the only sign of success,
            // and Status is not read.
            if (res.Data != null && !string.IsNullOrEmpty(res.Data.OrderID))
            {
              result.Success = true;
              result.Message = res.Data.OrderID;
              return result;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new BoolPlusString { Success = false, Message = ex.Message };
      }
    }

    /// <summary>
    /// Lists the team members who can perform a service at a salon. Both IDs must be non-empty.
    /// Success needs Data plus a Status containing "success", with no count check.
    /// </summary>
    public static async Task<API_GetTMsForService_Data> GetTMsForService(string salonID, string serviceID)
    {
      try
      {
        API_GetTMsForService_Data apiData = new API_GetTMsForService_Data { Error = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          if (string.IsNullOrEmpty(salonID) || string.IsNullOrEmpty(serviceID))
          {
            throw new Exception("bad request");
          }
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"salonid", salonID},
            {"serviceid", serviceID}
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("GetTeamMembersForService", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_GetTMsForService_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetTMsForService_Response>(jsonResult); });
            if (res.Data != null && res.Status.ToLower().Contains("success"))
            {
              apiData = res.Data;
              apiData.Error = string.Empty;
              return apiData;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new API_GetTMsForService_Data { Error = ex.Message };
      }
    }

    /// <summary>
    /// Fetches the services of an earlier booking so that it can be booked again. The booking ID
    /// must be non-empty.
    /// </summary>
    public static async Task<API_Rebook_Data> API_GetRebookServices(string bookingID)
    {
      try
      {
        API_Rebook_Data apiData = new API_Rebook_Data { Error = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          if (string.IsNullOrEmpty(bookingID))
          {
            throw new Exception("bad request");
          }
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"bookingid", bookingID}
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("RebookBooking", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_Rebook_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_Rebook_Response>(jsonResult); });
            // A success Status alone is not enough; without Data the server's Message or "Request
            // failed" is returned.
            if (res.Data != null &&
              res.Status.ToLower().Contains("success"))
            {
              apiData = res.Data;
              // A successful reply with no services still returns the server's data, but with
              // Error set. Callers that test Error then treat it as a failure while the other
              // members stay filled. For example, 0 services gives "This appointment cannot be
              // rebooked", and 2 services give an empty Error.
              apiData.Error = res.Data.Services.Count > 0 ? string.Empty : "This appointment cannot be rebooked";
              return apiData;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new API_Rebook_Data { Error = ex.Message };
      }
    }

    /// <summary>
    /// Searches for open appointment slots. The whole request object is serialized to JSON and sent
    /// as one "items" field. nextAvailableDay travels as the text "True" or "False" from
    /// bool.ToString.
    /// </summary>
    public static async Task<API_FindAppointments_Data> API_FindAppointments(APIREQUEST_FindAppointments request, bool nextAvailableDay = false)
    {
      try
      {
        API_FindAppointments_Data apiData = new API_FindAppointments_Data { Error = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"items", JsonConvert.SerializeObject(request)},
            {"nextavailabledate", nextAvailableDay.ToString()}
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("FindAppointmentsSmallData", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_FindAppointments_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_FindAppointments_Response>(jsonResult); });
            // Status is not checked here. A reply counts as answered once Slots is present, and a
            // null Slots list goes to the error path.
            if (res.Data != null && res.Data.Slots != null)
            {
              apiData = res.Data;
              // As in rebooking, an empty slot list returns the data with an Error text, so a
              // caller can show the message while still holding the other reply values.
              apiData.Error = res.Data.Slots.Count > 0 ? string.Empty : "No appointments can be found";
              return apiData;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new API_FindAppointments_Data { Error = ex.Message };
      }
    }

    /// <summary>
    /// Asks the server for the deposit due on the selected options, client, salon and promo code.
    /// requestObj.Request is serialized to JSON and sent as "selectedoptions".
    /// </summary>
    public static async Task<DepositData> API_GetDepositAmount(APIRequest_GetDepositAmount_Obj requestObj)
    {
      try
      {
        DepositData apiData = new DepositData { Error = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"selectedoptions", JsonConvert.SerializeObject(requestObj.Request)},
            {"clientid", requestObj.ClientID},
            { "salonid", requestObj.SalonID},
            { "promocode", requestObj.PromoCode}
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("GetDepositAmount", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_GetDepositAmount_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetDepositAmount_Response>(jsonResult); });
            // Both Data and a Status containing "success" are required; the deposit figures
            // themselves are not checked.
            if (res.Data != null &&
              res.Status.ToLower().Contains("success"))
            {
              apiData = res.Data;
              apiData.Error = string.Empty;
              return apiData;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new DepositData { Error = ex.Message };
      }
    }

    /// <summary>
    /// Same flow as API_GetDepositAmount, but against the express endpoint, and the items list is
    /// sent as "items" instead of selected options. Both methods return DepositData, so callers can
    /// handle the two alike.
    /// </summary>
    public static async Task<DepositData> API_GetDepositAmountExpress(APIRequest_GetDepositAmountExpress_Obj requestObj)
    {
      try
      {
        DepositData apiData = new DepositData { Error = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"items", JsonConvert.SerializeObject(requestObj.Items)},
            {"clientid", requestObj.ClientID},
            { "salonid", requestObj.SalonID},
            { "promocode", requestObj.PromoCode}
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("GetDepositAmountExpress", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_GetDepositAmount_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetDepositAmount_Response>(jsonResult); });
            if (res.Data != null &&
              res.Status.ToLower().Contains("success"))
            {
              apiData = res.Data;
              apiData.Error = string.Empty;
              return apiData;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new DepositData { Error = ex.Message };
      }
    }

    /// <summary>
    /// Places a booking. Success needs Data, a Status containing "success" and a non-empty
    /// Data.Result. On success Message is cleared to empty, so a non-empty Message after this call
    /// always comes with Success false.
    /// </summary>
    public static async Task<BoolPlusString> API_MakeBooking(APIRequest_MakeBooking_Obj requestObj, string memo)
    {
      try
      {
        BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          // memo comes from the method's parameter, not from requestObj. RescheduleID is sent on
          // every booking, whatever its value.
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"selectedoptions", JsonConvert.SerializeObject(requestObj.Request)},
            {"clientid", requestObj.ClientID},
            { "salonid", requestObj.SalonID},
            { "promocode", requestObj.PromoCode},
            { "memo", memo},
            { "RescheduleID", requestObj.RescheduleID }
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("MakeBooking", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_MakeBookingResponse res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_MakeBookingResponse>(jsonResult); });
            if (res.Data != null && res.Status.ToLower().Contains("success") &&
              !string.IsNullOrEmpty(res.Data.Result))
            {
              result.Success = true;
              result.Message = "";
              return result;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new BoolPlusString { Success = false, Message = ex.Message };
      }
    }

    /// <summary>
    /// Lists the saved payment cards for a client at a salon. A reply with no cards is reported as
    /// a failure, with the server's Message or "Request failed" in Error, so an empty Error always
    /// means at least one card.
    /// </summary>
    public static async Task<API_SavedCards_Data> API_GetSavedCards(string clientID, string salonID)
    {
      try
      {
        API_SavedCards_Data apiData = new API_SavedCards_Data { Error = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"clientid", clientID},
            {"salonid", salonID}
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("GetStripeCards", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_GetSavedCards_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_GetSavedCards_Response>(jsonResult); });
            // A null Cards list throws on the count and ends in the catch with that exception's
            // message.
            if (res.Data != null && res.Status.ToLower().Contains("success") && res.Data.Cards.Count > 0)
            {
              apiData = res.Data;
              apiData.Error = string.Empty;
              return apiData;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new API_SavedCards_Data { Error = ex.Message };
      }
    }

    /// <summary>
    /// Asks the server to create a payment intent for the items, amount, shipping details and memo.
    /// Success needs only non-null Data; Status decides only what Message carries.
    /// </summary>
    public static async Task<BoolPlusString> API_CreatePaymentIntent(APIRequest_CreatePaymentIntent request)
    {
      try
      {
        BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          // Items is serialized to JSON, while every other value, Amount included, must already be
          // a string to fit this dictionary.
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"items", JsonConvert.SerializeObject(request.Items)},
            {"clientid", request.ClientID},
            { "salonid", request.SalonID},
            { "promocode", request.PromoCode},
            { "amount", request.Amount },
            { "ShippingAddress", request.ShippingAddress },
            { "ShippingNotes", request.ShippingNotes},
            { "bookingmemo", request.BookingMemo},
            { "clientemail", request.ClientEmail },
            { "type", request.Type }
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("CreatePaymentIntent", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_MakeBookingResponse res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_MakeBookingResponse>(jsonResult); });
            if (res.Data != null)
            {
              result.Success = true;
              // The match is case-sensitive. A Status containing "Action" passes the server's
              // Message back with Success true, and every other status gives Success true with an
              // empty Message. So after Success true, a caller checks Message to tell the two
              // cases apart.
              if (res.Status.Contains("Action"))
              {
                result.Message = res.Message;
              }
              else
              {
                result.Message = "";
              }
              return result;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new BoolPlusString { Success = false, Message = ex.Message };
      }
    }

    /// <summary>
    /// Charges the selected options with either a new card token or a saved card ID. NewCard and
    /// SaveCard are sent as "True" or "False" through bool.ToString, and Amount is sent as the
    /// caller's string.
    /// </summary>
    public static async Task<BoolPlusString> API_MakePayment(APIRequest_MakePayment request)
    {
      try
      {
        BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"selectedoptions", JsonConvert.SerializeObject(request.SelectedOptions)},
            {"clientid", request.ClientID},
            { "salonid", request.SalonID},
            { "promocode", request.PromoCode},
            { "memo", request.Memo},
            { "stripetokenid", request.StripeTokenID},
            { "newcard", request.NewCard.ToString() },
            { "amount", request.Amount },
            { "cardid", request.CardID },
            { "savecard", request.SaveCard.ToString() }
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("MakePayment", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_MakeBookingResponse res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_MakeBookingResponse>(jsonResult); });
            // Same outcome rule as API_CreatePaymentIntent: non-null Data means Success true, and
            // Message is non-empty only when Status contains "Action".
            if (res.Data != null)
            {
              result.Success = true;
              if (res.Status.Contains("Action"))
              {
                result.Message = res.Message;
              }
              else
              {
                result.Message = "";
              }
              return result;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new BoolPlusString { Success = false, Message = ex.Message };
      }
    }

    /// <summary>
    /// Buys a gift card of the chosen denomination. On success it returns a card reference in
    /// Message, unless Status contains "Action", in which case Message holds the server's text.
    /// </summary>
    public static async Task<BoolPlusString> API_BuyAGiftCard(APIRequest_BuyGiftCard request)
    {
      try
      {
        BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          // The address object is serialized to JSON into one field. The new-card token and the
          // saved card ID are both always posted, together with the "newcard" and "savecard"
          // flags.
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"denominationid", request.GiftCardID},
            {"clientid", request.ClientID},
            { "address", JsonConvert.SerializeObject(request.Address)},
            { "stripetokenid", request.StripeTokenID},
            { "newcard", request.NewCard.ToString() },
            { "cardid", request.CardID },
            { "savecard", request.SaveCard.ToString() }
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("BuyAGiftCard", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_MyGiftCards_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_MyGiftCards_Response>(jsonResult); });
            if (res.Data != null)
            {
              result.Success = true;
              if (res.Status.Contains("Action"))
              {
                result.Message = res.Message;
              }
              else
              {
                // When the reply holds exactly one card, its reference is used directly; otherwise
                // the loop below picks one.
                if (res.Data.GiftCards.Count == 1)
                {
                  result.Message = res.Data.GiftCards[0].Reference;
                }
                else
                {
                  // While the current pick has a ValidFromDate of 0, the next card replaces it
                  // outright; after that, only a strictly later ValidFromDate does. For example,
                  // if the fresh card's date is 0, dates 100, 300 and 200 select the 300 card, and
                  // a tie keeps the earlier card. With an empty list, the fresh card's Reference
                  // is returned.
                  API_MyGiftCard giftCard = new API_MyGiftCard();
                  foreach (API_MyGiftCard card in res.Data.GiftCards)
                  {
                    if (giftCard.ValidFromDate == 0)
                    {
                      giftCard = card;
                    }
                    else if (card.ValidFromDate > giftCard.ValidFromDate)
                    {
                      giftCard = card;
                    }
                  }
                  result.Message = giftCard.Reference;
                }
              }
              return result;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new BoolPlusString { Success = false, Message = ex.Message };
      }
    }

    /// <summary>
    /// Sends feedback and a rating for a client. Unlike most methods here, Status must equal
    /// "success" ignoring case rather than merely contain it. On success the server's Message is
    /// passed back.
    /// </summary>
    public static async Task<BoolPlusString> API_SendReview(string clientID, string feedback, string rating)
    {
      try
      {
        BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"feedback", feedback},
            {"clientid", clientID},
            {"rating", rating}
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("RateIt", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            BASE_API_Response res = await Task.Run(() => { return JsonConvert.DeserializeObject<BASE_API_Response>(jsonResult); });
            // For example, "Success" passes, but "success." does not, because the whole lowercased
            // text is compared.
            if (res.Status.ToLower() == "success")
            {
              result.Success = true;
              result.Message = res.Message;
              return result;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new BoolPlusString { Success = false, Message = ex.Message };
      }
    }

    /// <summary>
    /// Pays for an existing order. The form carries "orderid" where API_MakePayment sends the
    /// serialized selected options; the remaining fields are the same.
    /// </summary>
    public static async Task<BoolPlusString> API_PayForOrder(APIRequest_MakePayment request)
    {
      try
      {
        BoolPlusString result = new BoolPlusString { Success = false, Message = "not ready" };

        bool anyInternet = await HasInternet();
        if (anyInternet)
        {
          Dictionary<string, string> values = new Dictionary<string, string>
          {
            {"tokenid", APPServices.GetTokenID() },
            {"orderid", request.OrderID},
            {"clientid", request.ClientID},
            { "salonid", request.SalonID},
            { "promocode", request.PromoCode},
            { "memo", request.Memo},
            { "stripetokenid", request.StripeTokenID},
            { "newcard", request.NewCard.ToString() },
            { "amount", request.Amount },
            { "cardid", request.CardID },
            { "savecard", request.SaveCard.ToString() }
          };
          FormUrlEncodedContent content = new FormUrlEncodedContent(values);
          HttpResponseMessage response = await Post("PayforOrder", content);
          if (response.IsSuccessStatusCode)
          {
            string jsonResult = response.Content.ReadAsStringAsync().Result;
            API_MakeBookingResponse res = await Task.Run(() => { return JsonConvert.DeserializeObject<API_MakeBookingResponse>(jsonResult); });
            // Either condition is enough. For example, Status "Success" with null Data succeeds,
            // and so does any reply that carries Data. The "Action" check below then chooses
            // between the server's Message and an empty one.
            if (res.Data != null || res.Status.ToLower() == "success")
            {
              result.Success = true;
              if (res.Status.Contains("Action"))
              {
                result.Message = res.Message;
              }
              else
              {
                result.Message = "";
              }
              return result;
            }
            throw new Exception(!string.IsNullOrEmpty(res.Message) ? res.Message : "Request failed");
          }
          else if (response.StatusCode == System.Net.HttpStatusCode.RequestTimeout)
          {
            throw new Exception("Request timed out");
          }
          else { throw new Exception(response.StatusCode.ToString()); }
        }
        else { throw new Exception("No Internet"); }
      }
      catch (Exception ex)
      {
        return new BoolPlusString { Success = false, Message = ex.Message };
      }
    }
    
    /// <summary>
    /// Reports whether the probe host answers on port 80 within 3000 ms. Any exception from the
    /// connectivity plugin is swallowed and read as no connection, so this method does not throw
    /// and answers false when unsure.
    /// </summary>
    internal static async Task<bool> HasInternet()
    {
      bool hasInternet = false;
      try
      {
        hasInternet = await CrossConnectivity.Current.IsRemoteReachable(googleURL, 80, 3000);
      }
      catch (Exception) { }
      return hasInternet;
    }

    /// <summary>
    /// Sends one form POST to the endpoint named by requestUri, resolved against the base address
    /// from APPServices.GetURL(). Every call builds its own handler chain and client, so no client
    /// state is shared between requests. With the flag below false, each outcome comes back as a
    /// response: the server's own, 408 after a TimeoutException, or 303 after any other exception.
    /// </summary>
    internal static async Task<HttpResponseMessage> Post(string requestUri, HttpContent content)
    {
      // Waiting time of four minutes, handed to the request through SetTimeout.
      TimeSpan waitingTime = TimeSpan.FromSeconds(240);

      // The TimeoutHandler wraps the standard HttpClientHandler, which does the network work.
      var timeoutHandler = new TimeoutHandler
      {
        InnerHandler = new HttpClientHandler(),
      };

      // The client's own Timeout is disabled so the client never cancels the call by itself; the
      // per-request waiting time set below is the only limit given.
      var client = new HttpClient(timeoutHandler)
      {
        Timeout = System.Threading.Timeout.InfiniteTimeSpan,
        BaseAddress = new Uri(APPServices.GetURL())
      };

      // The endpoint name is relative. If the base address ends in a slash, the name is appended
      // to its path; if not, the name replaces the last path segment under standard URI
      // resolution.
      var request = new HttpRequestMessage(HttpMethod.Post, requestUri)
      {
        Content = content
      };
      HttpRequestExtensions.SetTimeout(request, waitingTime);

      // This flag is always false, so a timeout always takes the else branch
      // and returns RequestTimeout.
      bool isLive = false;
      try
      {
        // A reply with any status code, 4xx and 5xx included, is returned as it is. Only
        // exceptions lead to the handlers below.
        var response = await client.SendAsync(request);
        return response;
      }
      catch (TimeoutException)
      {
        if (isLive)
        {
          client.BaseAddress = new Uri("https://azure1hub.bookinghost.example/BookingApp/");
                    
          try
          {
            var request2 = new HttpRequestMessage(HttpMethod.Post, requestUri)
            {
              Content = content
            };
            HttpRequestExtensions.SetTimeout(request2, waitingTime);
                        
            var response2 = await client.SendAsync(request2);                        
            return response2;
          }
          catch (TimeoutException)
          {
            client.BaseAddress = new Uri("https://azure2hub.bookinghost.example/BookingApp/");
                        
            try
            {
              var request3 = new HttpRequestMessage(HttpMethod.Post, requestUri)
              {
                Content = content
              };
              HttpRequestExtensions.SetTimeout(request3, waitingTime);
                            
              var response3 = await client.SendAsync(request3);              
              return response3;
            }
            catch (TimeoutException)
            {
              client.BaseAddress = new Uri("https://azure3hub.bookinghost.example/BookingApp/");
                            
              try
              {
                var request4 = new HttpRequestMessage(HttpMethod.Post, requestUri)
                {
                  Content = content
                };
                HttpRequestExtensions.SetTimeout(request4, waitingTime);
                                
                var response4 = await client.SendAsync(request4);
                return response4;
              }
              catch (TimeoutException)
              {
                client.BaseAddress = new Uri("https://azure4hub.bookinghost.example/BookingApp/");
                                
                try
                {
                  var request5 = new HttpRequestMessage(HttpMethod.Post, requestUri)
                  {
                    Content = content
                  };
                  HttpRequestExtensions.SetTimeout(request5, waitingTime);
                                    
                  var response5 = await client.SendAsync(request5);
                  return response5;
                }
                catch (TimeoutException)
                {
                  throw new TimeoutException();
                }
                catch (Exception ex)
                {
                  throw new Exception(ex.Message);
                }
              }
              catch (Exception ex)
              {
                throw new Exception(ex.Message);
              }
            }
            catch (Exception ex)
            {
              throw new Exception(ex.Message);
            }
          }
          catch (Exception ex)
          {
            throw new Exception(ex.Message);
          }
        }
        else
        {
          return new HttpResponseMessage { StatusCode = System.Net.HttpStatusCode.RequestTimeout };
        }
      }
      catch (Exception)
      {
        // Any exception other than TimeoutException, such as a refused connection or a failed name
        // lookup, becomes a made-up 303 reply. Callers then see IsSuccessStatusCode false and
        // report "Request failed" or "SeeOther".
        return new HttpResponseMessage { StatusCode = System.Net.HttpStatusCode.SeeOther };
      }
    }
  }
}
