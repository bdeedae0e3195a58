/*
 * Holds static helpers shared across the app. A debug writer, for API request messages,
 * URL-decodes the text, splits it at '&', and breaks any brace-holding part into tab-indented
 * lines. A prefix builder stamps the current local time and adds a label for each error type. A
 * set of accessor classes reads theme colours, font families and currency from
 * Application.Current.Resources, and label sizes from the platform, on every property read.
 * Because nothing is cached, a change to the resource dictionary shows up on the next read through
 * any accessor instance, old or new.
 */
using System;
using System.Net;
using MiriVan.Models;
using Xamarin.Forms;

namespace MiriVan.Services
{
    public static class Constants
    {
        public static class DEBUG
        {
            public static void WriteLine(DebugMessage message)
            {
                // Exception-type messages are not processed at all; every other type goes through
                // the branches below.
                if (message.Type != DebugMessageType.Exception)
                {
                    if (message.Type == DebugMessageType.None)
                    {
                        if (!string.IsNullOrEmpty(message.Location))
                        {
                            return;
                        }
                    }
                    else
                    {
                        try
                        {
                            if (message.Type == DebugMessageType.API_Request)
                            {
                                // Decoding comes first so that encoded braces, '=' and ',' are
                                // visible to the splits that follow.
                                string str = WebUtility.UrlDecode(message.Message);
                                var sl = str.Split('&');
                                var strNew = new System.Collections.Generic.List<string>();

                                for (int i=0; i<sl.Length; i++)
                                {
                                    string strX = sl[i];
                                    // Parts with no brace are kept unchanged. As an example,
                                    // "a=1&b={x=1,y=2}" keeps "a=1" whole and only formats the
                                    // second part.
                                    if(strX.Contains('{'))
                                    {
                                        int tabCounter = 0;

                                        // Splitting on both '=' and ',' separates keys from
                                        // values. "b={x=1,y=2}" becomes "b", "{x", "1", "y", "2}",
                                        // so each key and each value lands on its own line.
                                        string[] arr = strX.Split(new char[] { '=', ',' }, StringSplitOptions.RemoveEmptyEntries);

                                        foreach(var e in arr)
                                        {
                                            // This compares by text, not position, so any later
                                            // element equal to the first is also emitted as a
                                            // "key=" line.
                                            if(e==arr[0])
                                            {
                                                strNew.Add(e+"=");
                                            }
                                            else
                                            {
                                                // Tracing "{x" at depth 0 gives "{" with no tabs,
                                                // then depth 1 and "\tx". An element such as "{x}"
                                                // only takes this branch, so its closing brace stays
                                                // in the text and the depth is not lowered.
                                                if(e.StartsWith("{"))
                                                {
                                                    string a = e.Remove(0, 1);
                                                    strNew.Add(GetTabs(tabCounter)+"{");
                                                    tabCounter++;
                                                    strNew.Add(GetTabs(tabCounter) + a);
                                                }
                                                else if(e.EndsWith("}"))
                                                {
                                                    string a = e.Remove(e.Length-1, 1);
                                                    strNew.Add(GetTabs(tabCounter) + a);
                                                    // Depth can drop below zero when closing braces
                                                    // outnumber opening ones; GetTabs then returns no
                                                    // tabs.
                                                    tabCounter--;
                                                    strNew.Add(GetTabs(tabCounter) + "}");
                                                }
                                                else
                                                {
                                                    strNew.Add(GetTabs(tabCounter) + e);
                                                }
                                            }
                                               
                                        }
                                    }
                                    else
                                    {
                                        strNew.Add(strX);
                                    }
                                }

                                foreach(var s in strNew)
                                {
                                }

                                return;
                            }
                             // Messages of other types are split at commas only, with no decoding.
                             var arr1 = message.Message.Split(',');
                            foreach (var str in arr1)
                            {
                            }

                        }
                        catch(Exception)
                        {
                            
                        }
                    }
                }
            }

            /// <summary>
            /// Builds the indent by appending one tab per level: 3 gives three tabs, and 0 or a
            /// negative count gives an empty string.
            /// </summary>
            private static string GetTabs(int counter)
            {
                string retVal = "";
                for(int i=0; i<counter; i++)
                {
                    retVal += "\t";
                }
                return retVal;
            }

            private static void Log(string msg, ErrorType type = ErrorType.NONE)
            {

            }

            /// <summary>
            /// Produces "[time] - label". For example, APIRequest gives "[&lt;local time&gt;] - API
            /// REQUEST - ". The time uses the current culture's default format.
            /// </summary>
            public static string Prefix(ErrorType type)
            {
                // NONE, and any value not matched below, keeps this label, which has no trailing "
                // - ".
                string str = "PROGRESS";
                if (type == ErrorType.ExceptionApp)
                {
                    str = "Exception caught in APP - ";
                }
                else if (type == ErrorType.ExceptionIOS)
                {
                    str = "Exception caught in IOS - ";
                }
                else if (type == ErrorType.ExceprionDRD)
                {
                    str = "Exception caught in Android - ";
                }
                else if (type == ErrorType.ExceptionAPI)
                {
                    str = "API exception caught - ";
                }
                else if (type == ErrorType.APIRequest)
                {
                    str = "API REQUEST - ";
                }
                else if (type == ErrorType.APIResponse)
                {
                    str = "API RESPONSE - ";
                }
                return "[" + DateTime.Now.ToString() + "] - " + str;
            }

            //Diff Error Types
            public enum ErrorType
            {
                NONE,
                ExceptionApp,
                ExceptionIOS,
                /// <summary>
                /// Prefix maps this value to the Android label.
                /// </summary>
                ExceprionDRD,
                ExceptionAPI,
                APIRequest,
                APIResponse
            }
        }

        //local constants

        public static class AppConstants
        {
            /// <summary>
            /// Each call returns a new, stateless instance; its properties read the resources at
            /// the moment they are accessed.
            /// </summary>
            public static AppColors GetColors()
            {
                return new AppColors();
            }
            public static AppFonts GetFonts()
            {
                return new AppFonts();
            }
            public static LabelFontSizes GetLabelFontSizes()
            {
                return new LabelFontSizes();
            }

            public static string GetCurrency()
            {
                // The resource must hold a string, or the cast fails.
                return (string)Application.Current.Resources["Currency"];
            }
        }

        /// <summary>
        /// The theme colours from the application resources (App.xaml, overridden per account by
        /// App() and by the settings load), read when asked for.
        /// </summary>
        public class AppColors
        {
            /// <summary>
            /// Each getter unboxes the resource, so the entry must be a Color.
            /// </summary>
            public Color Primary => (Color)Application.Current.Resources["Primary"];
            public Color TextOnPrimary => (Color)Application.Current.Resources["TextOnPrimary"];
            public Color Background => (Color)Application.Current.Resources["Background"];
            public Color TextOnBackground => (Color)Application.Current.Resources["TextOnBackground"];
            public Color Button => (Color)Application.Current.Resources["Button"];
            public Color TextOnButton => (Color)Application.Current.Resources["TextOnButton"];
            public Color Title => (Color)Application.Current.Resources["Title"];
            public Color Badge => (Color)Application.Current.Resources["Badge"];
        }

        /// <summary>
        /// The font families from the application resources.
        /// </summary>
        public class AppFonts
        {
            public string Regular => (string)Application.Current.Resources["RegFont"];
            public string Bold => (string)Application.Current.Resources["BoldFont"];
            public string Italic => (string)Application.Current.Resources["ItalicFont"];
        }

        /// <summary>
        /// The platform's named label sizes.
        /// </summary>
        public class LabelFontSizes
        {
            /// <summary>
            /// Sizes are asked of the platform on every read, for the Label type.
            /// </summary>
            public double Small => Device.GetNamedSize(NamedSize.Small, typeof(Label));
            public double Medium => Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            public double Large => Device.GetNamedSize(NamedSize.Large, typeof(Label));
        }
      
    }
}
