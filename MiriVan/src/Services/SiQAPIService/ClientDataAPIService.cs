/*
 * Wraps the remote client-data API for logging in, registering, reading and saving the client's
 * profile, removing the client, loyalty cards, QR codes, gift cards, password reset, profile image
 * upload, shop link and postcode address lookup. Each method checks connectivity through
 * BaseAPIService.HasInternet, builds a form body that always starts with the token ID from
 * APPServices, posts it to a named endpoint through BaseAPIService.Post, and deserializes the JSON
 * reply with Newtonsoft. Every failure is thrown inside a method-wide try and caught at its end,
 * so callers get a result object carrying the message instead of an exception. Login is the one
 * method here that writes local storage, saving the client ID. The loyalty call reads the selected
 * salon ID from local storage. The image upload skips BaseAPIService and uses its own HttpClient.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.Generic;
using Newtonsoft.Json;
using MiriVan.Models;
using System.Net.Http.Headers;
using System.Net;
using System.Linq;

namespace MiriVan.Services.SiQAPIService
{
    /// <summary>
    /// Stateless set of calls; each method stands alone and shares only the error-to-result pattern
    /// and the storage services it touches.
    /// </summary>
    public static class ClientDataAPIService
    {
		/// <summary>
		/// Sends the login request and, when the server returns a user ID, stores it as the client
		/// ID; the result reports whether that happened.
		/// </summary>
		public async static Task<BoolPlusString> API_LogIn(API_LogIn_Request request)
        {
			try
			{
				// On success only Success is changed, so Message still reads "not ready"; callers
				// should test Success rather than Message.
				var result = new BoolPlusString { Success = false, Message = "not ready" };
				// Connectivity is checked before any body is built, so an offline device returns
				// "No Internet" without calling the server.
				var internet = await BaseAPIService.HasInternet();
				if (internet)
				{
					var content = new Dictionary<string, string>();
					content.Add("tokenid", APPServices.GetTokenID());
					// The whole request object travels as one JSON string in the "data" form
					// field, next to the token ID.
					content.Add("data", JsonConvert.SerializeObject(request));
					var formcontent = new FormUrlEncodedContent(content);
					var response = await BaseAPIService.Post("LogmeIn", formcontent);
					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();
						var t = await Task.Run(() => JsonConvert.DeserializeObject<API_LogIn_Response>(json));
						// Success is decided by a non-empty Data.UserId, not by the Status field
						// the other methods check.
						if (t.Data != null && !string.IsNullOrEmpty(t.Data.UserId))
						{
							result.Success = true;
							// Persists the ID through LocalStorageService.APIClientData.
							LocalStorageService.APIClientData.Save_ClientID(t.Data.UserId);
							return result;
						}
						else
						{
							// The server's Message becomes the failure text; an empty or missing
							// one falls back to a fixed text.
							throw new Exception(!string.IsNullOrEmpty(t.Message) ? t.Message : "Request failed without message");
						}
					}
					else
					{
						// Status 408 becomes "Request timed out"; any other non-success code
						// becomes its enum name, for example 404 gives "NotFound", and a code with
						// no named member gives its number, such as "599".
						switch (response.StatusCode)
						{
							case System.Net.HttpStatusCode.RequestTimeout:
								throw new Exception("Request timed out");
							default:
								throw new Exception((response.StatusCode.ToString()));
						}
					}
				}
				else
				{
					throw new Exception("No Internet");
				}
			}
			catch (Exception ex)
			{
				// Every throw above, plus any error from the network, from reading the body or
				// from deserializing, ends here as a failed result carrying the exception's
				// message.
				return new BoolPlusString { Success = false, Message = ex.Message };
			}
        }

		/// <summary>
		/// Posts the same request type as login to the Register endpoint; success passes the
		/// server's message back to the caller.
		/// </summary>
		public async static Task<BoolPlusString> API_Register(API_LogIn_Request request)
        {
			try
			{
				var result = new BoolPlusString { Success = false, Message = "not ready" };
				var internet = await BaseAPIService.HasInternet();
				if (internet)
				{
					var content = new Dictionary<string, string>();
					content.Add("tokenid", APPServices.GetTokenID());
					content.Add("data", JsonConvert.SerializeObject(request));
					var formcontent = new FormUrlEncodedContent(content);
					var response = await BaseAPIService.Post("Register", formcontent);
					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();
						var t = await Task.Run(() => JsonConvert.DeserializeObject<API_LogIn_Response>(json));
						// The status is lowercased and searched for "success", so "Success" and
						// "SUCCESS" both pass; other methods here need an exact match instead.
						if (t.Status.ToLower().Contains("success"))
						{
							result.Success = true;
							result.Message = t.Message;
							return result;
						}
						else
						{
							throw new Exception(!string.IsNullOrEmpty(t.Message) ? t.Message : "Request failed");
						}
					}
					else
					{
						switch (response.StatusCode)
						{
							case System.Net.HttpStatusCode.RequestTimeout:
								throw new Exception("Request timed out");
							default:
								throw new Exception((response.StatusCode.ToString()));
						}
					}
				}
				else
				{
					throw new Exception("No Internet");
				}
			}
			catch (Exception ex)
			{
				return new BoolPlusString { Success = false, Message = ex.Message };
			}
        }

		/// <summary>
		/// Fetches the client's profile; the returned APIClient signals success with an empty Error
		/// and failure with the message in Error.
		/// </summary>
		public async static Task<APIClient> API_GetClient(string clientID)
		{
			try
			{
				var result = new APIClient { Error = "not ready" };
				var internet = await BaseAPIService.HasInternet();
				if (internet)
				{
					// This check runs after the connectivity check, so an offline call with an
					// empty ID reports "No Internet" rather than "No client ID".
					if (string.IsNullOrEmpty(clientID))
						throw new Exception("No client ID");
					var content = new Dictionary<string, string>();
					content.Add("tokenid", APPServices.GetTokenID());
					content.Add("clientid", clientID);
					// The app version is sent with the client ID on this call only.
					content.Add("version", App.Version);
					var formcontent = new FormUrlEncodedContent(content);
					var response = await BaseAPIService.Post("GetMyDetails", formcontent);
					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();
						var t = await Task.Run(() => JsonConvert.DeserializeObject<API_GetClientResponse>(json));
						// Only the first client in the list is used; an empty list falls through
						// to the server message.
						if (t.Data != null && t.Data.Clients.Count > 0)
						{
							// The placeholder is replaced by the server's object, so its "not
							// ready" Error is cleared next.
							result = t.Data.Clients[0];
							result.Error = string.Empty;
							return result;
						}
						else
						{
							throw new Exception(!string.IsNullOrEmpty(t.Message) ? t.Message : "Request failed");
						}
					}
					else
					{
						switch (response.StatusCode)
						{
							case System.Net.HttpStatusCode.RequestTimeout:
								throw new Exception("Request timed out");
							default:
								throw new Exception((response.StatusCode.ToString()));
						}
					}
				}
				else
				{
					throw new Exception("No Internet");
				}
			}
			catch (Exception ex)
			{
				return new APIClient { Error = ex.Message };
			}
		}

        /// <summary>
        /// Asks the server to forget the given client and reports the outcome as a bool plus
        /// message.
        /// </summary>
        public async static Task<BoolPlusString> API_ForgetME(string clientID)
        {
			try
			{
				var result = new BoolPlusString { Message = "not ready", Success = false };
				var internet = await BaseAPIService.HasInternet();
				if (internet)
				{
					if (string.IsNullOrEmpty(clientID))
						throw new Exception("No client ID");
					var content = new Dictionary<string, string>();
					content.Add("tokenid", APPServices.GetTokenID());
					content.Add("clientid", clientID);
					var formcontent = new FormUrlEncodedContent(content);
					var response = await BaseAPIService.Post("forgetme", formcontent);

					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();
						var t = await Task.Run(() => JsonConvert.DeserializeObject<BASE_API_Response>(json));
						// The lowercased status must equal "success" exactly: "Success" passes,
						// but "success!" does not.
						if (t.Status.ToLower() == "success")
						{
							result.Success = true;
							result.Message = string.Empty;
							return result;
						}
						else
						{
							throw new Exception(!string.IsNullOrEmpty(t.Message) ? t.Message : "Request failed");
						}
					}
					else
					{
						switch (response.StatusCode)
						{
							case System.Net.HttpStatusCode.RequestTimeout:
								throw new Exception("Request timed out");
							default:
								throw new Exception((response.StatusCode.ToString()));
						}
					}
				}
				else
				{
					throw new Exception("No Internet");
				}
			}
			catch (Exception ex)
			{
				return new BoolPlusString { Success = false, Message = ex.Message };
			}
        }

		/// <summary>
		/// Saves the edited profile; the client ID is taken from client.Cid.
		/// </summary>
		public async static Task<BoolPlusString> API_UpdateClient(APIClient client)
        {
			try
			{
				// Unlike the other methods, no "not ready" placeholder is set; the result is
				// returned only after Success and the server message are filled.
				var result = new BoolPlusString { Success = false };
				var internet = await BaseAPIService.HasInternet();
				if (internet)
				{
					var content = new Dictionary<string, string>();
					content.Add("tokenid", APPServices.GetTokenID());
					// The ID is sent twice, as the "clientid" field and as ClientID inside the
					// JSON sent in "Data", which is capitalized here unlike "data" in login and
					// register.
					content.Add("clientid", client.Cid);
                    content.Add("Data", JsonConvert.SerializeObject(new APIRequest_UpdateClient
                    {
                        ClientID = client.Cid,
                        Register = client
                    }));
					var formcontent = new FormUrlEncodedContent(content);
					var response = await BaseAPIService.Post("SaveMyDetails", formcontent);
					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();
                        var t = await Task.Run(() => JsonConvert.DeserializeObject<API_Generic_Response>(json));
						if (t.Status.ToLower() == "success")
						{
							result.Success = true;
							result.Message = t.Message;
							return result;
						}
						else
						{
							throw new Exception(!string.IsNullOrEmpty(t.Message) ? t.Message : "Request failed");
						}
					}
					else
					{
						switch (response.StatusCode)
						{
							case System.Net.HttpStatusCode.RequestTimeout:
								throw new Exception("Request timed out");
							default:
								throw new Exception((response.StatusCode.ToString()));
						}
					}
				}
				else
				{
					throw new Exception("No Internet");
				}
			}
			catch (Exception ex)
			{
				return new BoolPlusString { Success = false, Message = ex.Message };
			}
        }

		/// <summary>
		/// Fetches loyalty cards for the client at the salon currently held in local storage; an
		/// empty Error on the result means success.
		/// </summary>
		public async static Task<API_GetLoyalty_Data> API_GetLoyalty(string clientID)
        {
			try
			{
				var result = new API_GetLoyalty_Data { Error = "not ready",  };
				var internet = await BaseAPIService.HasInternet();
				if (internet)
				{
					if (string.IsNullOrEmpty(clientID))
						throw new Exception("No client ID");
					var content = new Dictionary<string, string>();
					content.Add("tokenid", APPServices.GetTokenID());
					content.Add("clientid", clientID);
                    // The salon ID is read from SelectedSalonIDStorage at call time, so the result
                    // depends on whichever salon was stored last.
                    content.Add("salonid", LocalStorageService.SelectedSalonIDStorage.Get());
                    var formcontent = new FormUrlEncodedContent(content);
					var response = await BaseAPIService.Post("GetMyLCards", formcontent);
					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();
						var t = await Task.Run(() => JsonConvert.DeserializeObject<API_GetLoyalty_Response>(json));
						// A non-null Data is enough for success here; Status is not checked.
						if (t.Data != null)
						{
							if (t.Data.LoyaltyCards.Count < 0)
								throw new Exception("There are no active promotion right now. Please check back later.");
							// The server's data object is returned itself, with Error cleared to
							// mark success.
							result = t.Data;
							result.Error = string.Empty;
							return result;
						}
						else
						{
							throw new Exception(!string.IsNullOrEmpty(t.Message) ? t.Message : "Request failed");
						}
					}
					else
					{
						switch (response.StatusCode)
						{
							case System.Net.HttpStatusCode.RequestTimeout:
								throw new Exception("Request timed out");
							default:
								throw new Exception((response.StatusCode.ToString()));
						}
					}
				}
				else
				{
					throw new Exception("No Internet");
				}
			}
			catch (Exception ex)
			{
				return new API_GetLoyalty_Data { Error = ex.Message };
			}
        }

		/// <summary>
		/// Submits a scanned QR code for the client; success returns an empty message.
		/// </summary>
		public async static Task<BoolPlusString> API_GetQRResponse(string clientID, string QRCode)
        {
			try
			{
				var result = new BoolPlusString { Success = false };
				var internet = await BaseAPIService.HasInternet();
				if (internet)
				{
					if (string.IsNullOrEmpty(clientID))
						throw new Exception("No client ID");
					var content = new Dictionary<string, string>();
					content.Add("tokenid", APPServices.GetTokenID());
					content.Add("clientid", clientID);
					// Only the client ID is checked for emptiness; the QR code is sent as given,
					// even when empty.
					content.Add("qrcode", QRCode);
					var formcontent = new FormUrlEncodedContent(content);
					var response = await BaseAPIService.Post("SendQRCode", formcontent);
					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();
						var t = await Task.Run(() => JsonConvert.DeserializeObject<BASE_API_Response>(json));
						if (t.Status.ToLower() == "success")
						{
							result.Success = true;
							result.Message = "";
							return result;
						}
						else
						{
							throw new Exception(!string.IsNullOrEmpty(t.Message) ? t.Message : "Request failed");
						}
					}
					else
					{
						switch (response.StatusCode)
						{
							case System.Net.HttpStatusCode.RequestTimeout:
								throw new Exception("Request timed out");
							default:
								throw new Exception((response.StatusCode.ToString()));
						}
					}
				}
				else
				{
					throw new Exception("No Internet");
				}
			}
			catch (Exception ex)
			{
				return new BoolPlusString { Message = ex.Message, Success = false };
			}
        }

		/// <summary>
		/// Fetches the client's gift cards; an empty Error on the returned data marks success.
		/// </summary>
		public async static Task<API_MyGiftCards_Data> API_GetMyGiftCards(string clientID)
		{
			try
			{
				var result = new API_MyGiftCards_Data { Error = "not ready", };
				var internet = await BaseAPIService.HasInternet();
				if (internet)
				{
					// No emptiness check is made on the client ID here, so an empty ID is sent to
					// the server as is.
					var content = new Dictionary<string, string>();
					content.Add("tokenid", APPServices.GetTokenID());
					content.Add("clientid", clientID);
					var formcontent = new FormUrlEncodedContent(content);
					var response = await BaseAPIService.Post("GetMyGiftCards", formcontent);
					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();
						var t = await Task.Run(() => JsonConvert.DeserializeObject<API_MyGiftCards_Response>(json));
						if (t.Status.ToLower() == "success")
						{
							result = t.Data;
							result.Error = "";
							return result;
						}
						else
						{
							// Only a null Message falls back to "Request failed"; an empty one
							// becomes an empty error text.
							throw new Exception(t.Message ?? "Request failed");
						}
					}
					else
					{
						switch (response.StatusCode)
						{
							case System.Net.HttpStatusCode.RequestTimeout:
								throw new Exception("Request timed out");
							default:
								throw new Exception((response.StatusCode.ToString()));
						}
					}
				}
				else
				{
					throw new Exception("No Internet");
				}
			}
			catch (Exception ex)
			{
				return new API_MyGiftCards_Data { Error = ex.Message };
			}
		}

		/// <summary>
		/// Requests a password reset for the given email address.
		/// </summary>
		public async static Task<BoolPlusString> API_ForgotPassword(string email)
		{
			try
			{
				var result = new BoolPlusString { Message = "not ready" };
				var internet = await BaseAPIService.HasInternet();
				if (internet)
				{
					if (string.IsNullOrEmpty(email))
						throw new Exception("No client email");
					var content = new Dictionary<string, string>();
					content.Add("tokenid", APPServices.GetTokenID());
					content.Add("emailaddress", email);
					var formcontent = new FormUrlEncodedContent(content);
					var response = await BaseAPIService.Post("ForgotPassword", formcontent);
					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();
						var t = await Task.Run(() => JsonConvert.DeserializeObject<API_Generic_Response>(json));
						// Needs both a Data object and an exact "success" status; the message
						// shown to the user comes from Data.Message, not the top-level Message.
						if (t.Data != null && t.Status.ToLower() == "success")
						{
							result.Success = true;
							result.Message = t.Data.Message;
							return result;
						}
						else
						{
							throw new Exception(!string.IsNullOrEmpty(t.Message) ? t.Message : "Request failed");
						}
					}
					else
					{
						switch (response.StatusCode)
						{
							case System.Net.HttpStatusCode.RequestTimeout:
								throw new Exception("Request timed out");
							default:
								throw new Exception((response.StatusCode.ToString()));
						}
					}
				}
				else
				{
					throw new Exception("No Internet");
				}
			}
			catch (Exception ex)
			{
				return new BoolPlusString { Success = false, Message = ex.Message };
			}
		}

        /// <summary>
        /// Uploads profile image bytes for the client as multipart form data; on success the
        /// result's Message holds the image link returned by the server.
        /// </summary>
        public async static Task<BoolPlusString> API_UploadClientImage(string clientID, string filename, byte[] image = null)
        {
            try
            {
                var result = new BoolPlusString { Message = "not ready" };
                var internet = await BaseAPIService.HasInternet();
                if (internet)
                {
                    if (string.IsNullOrEmpty(clientID))
                        throw new Exception("No clientID");


                    var formcontent = new MultipartFormDataContent();
                    // A null image becomes an empty byte array, so the request is still sent with
                    // an empty part.
                    var bytescontent = new ByteArrayContent(image ?? new byte[0]);                   

                    // A dedicated HttpClient is created and disposed per call, because the upload
                    // URL is built per client by APPServices.GetImageUploadURL.
                    using (var client = new HttpClient())
                    {
                        bytescontent.Headers.ContentType = MediaTypeHeaderValue.Parse("text/csv");
                        bytescontent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
                        // The file name is used both as the disposition file name and as the form
                        // field name.
                        bytescontent.Headers.ContentDisposition.FileName = filename;
                        bytescontent.Headers.ContentDisposition.DispositionType = "attachment";
                        bytescontent.Headers.ContentDisposition.Name = filename;
                        client.BaseAddress = new Uri(APPServices.GetImageUploadURL(clientID));
                        formcontent.Add(bytescontent);
                        // Posting to an empty relative URI sends the request to the BaseAddress
                        // itself.
                        var response = await client.PostAsync("", formcontent);
                        if (response.IsSuccessStatusCode)
                        {
                            string json = await response.Content.ReadAsStringAsync();
                            var t = await Task.Run(() => JsonConvert.DeserializeObject<API_UploadImage_Response>(json));
                            if (t.Data != null && !string.IsNullOrEmpty(t.Data.ImageLink))
                            {
                                return new BoolPlusString { Success = true, Message = t.Data.ImageLink };
                            }
                            else
                            {
                                // Same rule as the gift-card call: only a null Message falls back,
                                // an empty one passes through.
                                throw new Exception(t.Message ?? "Request failed");
                            }
                        }
                        else
                        {
                            // Without the timeout case used elsewhere, a 408 reports
                            // "RequestTimeout".
                            throw new Exception((response.StatusCode.ToString()));
                        }
                    }
                }
                else
                {
                    throw new Exception("No Internet");
                }
            }
            catch (Exception ex)
            {
                return new BoolPlusString { Success = false, Message = ex.Message };
            }
        }

		/// <summary>
		/// Gets the shop link for the client; success returns the URL in Message.
		/// </summary>
		public async static Task<BoolPlusString> API_GetShopLinkForClient(string clientID)
		{
			try
			{
				var result = new BoolPlusString { Message = "not ready" };
				var internet = await BaseAPIService.HasInternet();
				if (internet)
				{
					if (string.IsNullOrEmpty(clientID))
						throw new Exception("No clientID");
					var content = new Dictionary<string, string>();
					content.Add("tokenid", APPServices.GetTokenID());
					content.Add("clientid", clientID);
					var formcontent = new FormUrlEncodedContent(content);
					var response = await BaseAPIService.Post("GetProductsLink", formcontent);
					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();
						var t = await Task.Run(() => JsonConvert.DeserializeObject<API_GetShopLink_Response>(json));
						// Data must be present, Status must equal "success" exactly after
						// lowercasing, and ShopUrl must be non-empty; failing any one uses the
						// server's message.
						if (t.Data != null && t.Status.ToLower() == "success" && !string.IsNullOrEmpty(t.Data.ShopUrl))
						{
							result.Success = true;
							result.Message = t.Data.ShopUrl;
							return result;
						}
						else
						{
							throw new Exception(!string.IsNullOrEmpty(t.Message) ? t.Message : "Request failed");
						}
					}
					else
					{
						switch (response.StatusCode)
						{
							case System.Net.HttpStatusCode.RequestTimeout:
								throw new Exception("Request timed out");
							default:
								throw new Exception((response.StatusCode.ToString()));
						}
					}
				}
				else
				{
					throw new Exception("No Internet");
				}
			}
			catch (Exception ex)
			{
				return new BoolPlusString { Success = false, Message = ex.Message };
			}
		}

		/// <summary>
		/// Looks up addresses for a postcode; the response object is returned directly, with an
		/// empty Error on success.
		/// </summary>
		public async static Task<API_PostCode_Response> API_GetAddressesForPostCode(string clientID, string postCode)
        { 
			try
			{
				var result = new BoolPlusString { Message = "not ready" };
				var internet = await BaseAPIService.HasInternet();
				if (internet)
				{
					if (string.IsNullOrEmpty(clientID))
						throw new Exception("No clientID");
					var content = new Dictionary<string, string>();
					content.Add("tokenid", APPServices.GetTokenID());
					content.Add("clientid", clientID);
					content.Add("postcode", postCode);
					var formcontent = new FormUrlEncodedContent(content);
					var response = await BaseAPIService.Post("GetAddressesForPostcode", formcontent);					
					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();

						// An error reply is told apart from an address list by this exact text
						// prefix, including the two spaces after the brace; a reply formatted any
						// other way goes to the address branch.
						if (json.StartsWith("{  \"Status\":"))
						{
							var k = await Task.Run(() => JsonConvert.DeserializeObject<BASE_API_Response>(json));
							// The error envelope's Message becomes the failure text.
							throw new Exception(k.Message);
						}
						else
						{
							var t = await Task.Run(() => JsonConvert.DeserializeObject<API_PostCode_Response>(json));
							// An address list that is present, even empty, counts as success.
							if (t.AddressInfoList != null)
							{
								t.Error = "";
								return t;
							}
							else
							{
								// When no list is found, the raw JSON body itself becomes the
								// error text.
								throw new Exception(json);
							}
						}
					}
					else
					{
						switch (response.StatusCode)
						{
							case System.Net.HttpStatusCode.RequestTimeout:
								throw new Exception("Request timed out");
							default:
								throw new Exception((response.StatusCode.ToString()));
						}
					}
				}
				else
				{
					throw new Exception("No Internet");
				}
			}
			catch (Exception ex)
			{
				// Failures return a fresh response with only Error set, so AddressInfoList stays
				// at its default.
				return new API_PostCode_Response { Error = ex.Message };
			}
        }
    }
}
