using System;
using System.Linq;
using System.Text.RegularExpressions;
using MiriVan.Interfaces;
using MiriVan.Models;
using Xamarin.Forms;

namespace MiriVan.Services
{
    /// <summary>
    /// Addresses of the booking server, the token sent with every call, and the checks the forms
    /// make on what the user types.
    /// </summary>
    public static class APPServices
    {
        /// <summary>
        /// Placeholder for the app's own token; a salon picked from the directory brings its own.
        /// </summary>
        public static readonly string TokenID = "YOUR_TOKEN_ID";

        /// <summary>
        /// The booking server's base address, ending in '/'. The setting MIRIVAN_API_URL points
        /// it at a server; without it the server on this machine is used.
        /// </summary>
        public static string GetURL()
        {
            string url = Environment.GetEnvironmentVariable("MIRIVAN_API_URL");
            if (string.IsNullOrEmpty(url))
            {
                url = "http://127.0.0.1:5080/";
            }
            return url.EndsWith("/") ? url : url + "/";
        }

        /// <summary>
        /// The token of the salon the directory app has chosen (stored when the salon is picked),
        /// otherwise the app's own token.
        /// </summary>
        public static string GetTokenID()
        {
            if (App.IsJALMETRAApp)
            {
                JALMETRA_SalonTokenID salonToken = LocalStorageService.JALMETRA_SalonTokenID_Storage.Get();
                if (salonToken.Success && !string.IsNullOrEmpty(salonToken.Message))
                {
                    return salonToken.Message;
                }
            }
            return TokenID;
        }

        /// <summary>
        /// Upload address for the client's photo, on the same server as the API.
        /// </summary>
        public static string GetImageUploadURL(string clientID)
        {
            return GetURL() + "UploadImage/" + Uri.EscapeDataString(clientID);
        }

        /// <summary>
        /// Web checkout page; the short-link token is appended to it.
        /// </summary>
        public static string GetCheckoutDomainURL()
        {
            return GetURL() + "checkout/";
        }

        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }
            return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// A number with an optional leading '+', spaces allowed, and 7 to 15 digits.
        /// </summary>
        public static bool IsMobileValid(string mobile)
        {
            if (string.IsNullOrWhiteSpace(mobile))
            {
                return false;
            }
            string number = mobile.Trim().Replace(" ", "");
            if (number.StartsWith("+"))
            {
                number = number.Substring(1);
            }
            return number.Length >= 7 && number.Length <= 15 && number.All(char.IsDigit);
        }

        /// <summary>
        /// "BOOK NOW" and "book now" both become "Book now".
        /// </summary>
        public static string StringToSentenceCase(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            string lower = text.ToLower();
            return char.ToUpper(lower[0]) + lower.Substring(1);
        }

        /// <summary>
        /// Forgets the checkout page state (a WebViewStateData) kept for the web view.
        /// </summary>
        public static void DeleteWebViewStateData()
        {
            DependencyService.Get<ILocalStorage>().Delete_String("webviewstatedata-storagekey");
        }
    }
}
