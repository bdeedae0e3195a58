/*
 * Sets up the Xamarin.Forms application for one build. The constructor loads the XAML resources
 * and subscribes to local notification events. It then restyles the shared resource dictionary by
 * AccountCode and IsJALMETRAApp, and wraps a home page chosen by IsJALMETRAApp and mainPageType in
 * a NavigationPage. Font keys come from a single if/else-if chain, so exactly one font branch
 * runs; colour overrides are separate if blocks run in order, so a later block overwrites keys an
 * earlier one set. A tapped notification rebuilds the home page the same way, with true as its
 * second argument, and app links are handed to ProcessUniUri.
 */
using Plugin.LocalNotification.EventArgs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiriVan.ViewModels;
using MiriVan.Views;
using Plugin.LocalNotification;
using Device = Xamarin.Forms.Device;
using MiriVan.Services;

namespace MiriVan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// A mutable static, unlike the readonly flags below; nothing in this class reads it.
        /// </summary>
        public static string Version = "2.0";

        /// <summary>
        /// Selects which home page the constructor and the notification handler build; NONE matches
        /// no branch there, so the start page stays a blank Page.
        /// </summary>
        public enum MainPageType
        {
            NONE,
            ORIGINAL,
            TILES,
            BOTTOMMENU
        }

        /// <summary>
        /// Values for mySalonPopUpType; this class stores the chosen value but never branches on
        /// it.
        /// </summary>
        public enum MySalonPopUpType
        {
            NONE,
            ORIGINAL,
            ALT,
            LEO
        }

        /// <summary>
        /// When true, the JALMETRA home page replaces the layout chosen by mainPageType, and the JALMETRA
        /// colour set is applied.
        /// </summary>
        public static readonly bool IsJALMETRAApp = false;
        /// <summary>
        /// IsPromoApp, HasBgImage and FavouritesEnabled are static readonly with inline values, so
        /// they are fixed for a build; this class does not read any of them.
        /// </summary>
        public static readonly bool IsPromoApp = false;

        /// <summary>
        /// Drives every font and colour override in the constructor through exact, case-sensitive
        /// string comparison. An unknown code gets only the Futura fonts from the final else and
        /// keeps its existing colours. The field is not readonly, but it is only read while App is
        /// constructed, so changing it later restyles nothing.
        /// </summary>
        public static string AccountCode = "sak003";

        public static readonly bool HasBgImage = false;

        public static readonly bool FavouritesEnabled = false;

        /// <summary>
        /// With TILES the constructor starts on MainPage2, unless IsJALMETRAApp is true.
        /// </summary>
        public static readonly MainPageType mainPageType = MainPageType.TILES;

        public static readonly MySalonPopUpType mySalonPopUpType = MySalonPopUpType.ORIGINAL;


        /// <summary>
        /// Forwards the app-link URI to ProcessUniUri, with msg left at its default.
        /// </summary>
        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            ProcessUniUri(uri);
        }

        public App()
        {
            // Runs first so the overrides below are written into the resource dictionary the XAML
            // has already set up.
            InitializeComponent();

            // Both handlers are attached to the shared LocalNotificationCenter.Current instance,
            // once for each App constructed.
            Plugin.LocalNotification.LocalNotificationCenter.Current.NotificationActionTapped += OnLocalNotificationActionTapped;
            Plugin.LocalNotification.LocalNotificationCenter.Current.NotificationReceived += OnLocalNotificationReceived;

            // For ajh001, and for wkb001 just below, the stored selected salon ID is overwritten
            // with an empty string each time App is constructed.
            if (AccountCode == "ajh001")
            {
                LocalStorageService.SelectedSalonIDStorage.Save("");
                Application.Current.Resources["Primary"] = Color.FromHex("#ffffff");
                    Application.Current.Resources["Title"] = Color.FromHex("#ffffff");
                Application.Current.Resources["TextOnPrimary"] = Color.FromHex("#C1A459");
                Application.Current.Resources["TextOnBackground"] = Color.FromHex("#2a2a2a");
            }
            if (AccountCode == "wkb001")
            {
                LocalStorageService.SelectedSalonIDStorage.Save("");
            }
            // Font chain: only the first matching code's branch runs, and a branch sets only the
            // keys it names. For example, fow001 changes RegFont and BoldFont, while ItalicFont
            // and ButtonFont keep whatever value they already had.
            if (AccountCode == "fgs001")
            {
                Application.Current.Resources["RegFont"] = "HNReg";
                Application.Current.Resources["BoldFont"] = "HNBold";
                Application.Current.Resources["ItalicFont"] = "HNRegIt";
            }
            else if (AccountCode == "bec001" && Device.RuntimePlatform == "iOS")
            {
                // bec001 gets this bold font only on iOS. On other platforms bec001 fails every
                // remaining else-if test and lands in the final Futura else.
                Application.Current.Resources["BoldFont"] = "butter";
            }
            else if (AccountCode == "fow001")
            {
                Application.Current.Resources["RegFont"] = "GeoSans";
                Application.Current.Resources["BoldFont"] = "Mo20";
            }
            else if (AccountCode == "luk002")
            {
                Application.Current.Resources["RegFont"] = "sweetsans";
                Application.Current.Resources["BoldFont"] = "sweetsansM";
            }
            else if (AccountCode == "fdh001")
            {
                Application.Current.Resources["RegFont"] = "OpenSans";
                Application.Current.Resources["BoldFont"] = "Arkhip";
            }
            else if (AccountCode == "bts002")
            {
                Application.Current.Resources["RegFont"] = "Muli";
                Application.Current.Resources["BoldFont"] = "Floresans";
            }
           
            else if (AccountCode == "mci001")
            {
                Application.Current.Resources["RegFont"] = "Lato";
                Application.Current.Resources["BoldFont"] = "LatoB";
            }
            else if (AccountCode == "jac002")
            {
                Application.Current.Resources["RegFont"] = "Genos";
                Application.Current.Resources["BoldFont"] = "GenosBold";
                Application.Current.Resources["Primary"] = Color.FromHex("#FAC803");
                Application.Current.Resources["TextOnPrimary"] = Color.FromHex("#000000");
                Application.Current.Resources["Background"] = Color.FromHex("#000000");
                Application.Current.Resources["TextOnBackground"] = Color.FromHex("#FAC803");
            }
           else if(AccountCode == "zen004"){
                Application.Current.Resources["RegFont"] = "NmReg";
                Application.Current.Resources["BoldFont"] = "NmBold";
            }
            else if (AccountCode == "lps002"){
                Application.Current.Resources["RegFont"] = "Antonio";
                Application.Current.Resources["BoldFont"] = "AntonioBold";
            }
          else if (AccountCode == "ble001")
            {
                Application.Current.Resources["RegFont"] = "BMR";
                Application.Current.Resources["BoldFont"] = "BMB";
            }
            else if (AccountCode == "tva001" || AccountCode == "pch001")
            {
                // tva001 and pch001 share these fonts; tva001 also gets the black background block
                // further down.
                Application.Current.Resources["RegFont"] = "Mnt";
                Application.Current.Resources["BoldFont"] = "MntB";
            
            }
          else if (AccountCode == "bla003")
            {
                Application.Current.Resources["RegFont"] = "Roboto";
                Application.Current.Resources["BoldFont"] = "RobotoB";
            }

            else if (AccountCode == "sak003")
            {
                Application.Current.Resources["RegFont"] = "GillSansReg";
                Application.Current.Resources["BoldFont"] = "GillSansBold";
                Application.Current.Resources["ItalicFont"] = "GillSansItalic";
            }
            else if(AccountCode == "leo001" || AccountCode == "dem001"){
                // leo001 and dem001 map all three font keys to the same QSIta font.
                Application.Current.Resources["RegFont"] = "QSIta";
                Application.Current.Resources["BoldFont"] = "QSIta";
                Application.Current.Resources["ItalicFont"] = "QSIta";

            }
            else if(AccountCode == "sck001"){
                Application.Current.Resources["RegFont"] = "Varela";
                Application.Current.Resources["BoldFont"] = "Varela";
                Application.Current.Resources["ItalicFont"] = "Varela";
            }
            else if (AccountCode == "tay002"){
                Application.Current.Resources["RegFont"] = "HelLig";
                Application.Current.Resources["BoldFont"] = "Garamond";
                Application.Current.Resources["ItalicFont"] = "HelLig";
            }
            else if (AccountCode == "bar001")
            {
                Application.Current.Resources["RegFont"] = "Actor";
                Application.Current.Resources["BoldFont"] = "Ivymode";
            }
            else if (AccountCode == "noc001"){
                Application.Current.Resources["RegFont"] = "OSL";
                Application.Current.Resources["BoldFont"] = "OSBOLD";
            }
            else if(AccountCode == "agh001"){
                Application.Current.Resources["BoldFont"] = "AghReg";
                Application.Current.Resources["RegFont"] = "AghReg";
            }
            else {
                // The default for any code not matched above, and the only branch that sets
                // ButtonFont.
                Application.Current.Resources["RegFont"] = "Futura";
                Application.Current.Resources["BoldFont"] = "FuturaBold";
                Application.Current.Resources["ItalicFont"] = "FuturaItalic";
                Application.Current.Resources["ButtonFont"] = "FuturaButton";

            }
            // Colour overrides start here. Each block is an independent if, so one code can be
            // styled by several blocks in turn, and the later write to a key wins. tay002, for
            // instance, gets its fonts from the chain above and its colours from a block further
            // down.
            if (AccountCode == "hob004" || AccountCode == "tva001"){
                Application.Current.Resources["Background"] = Color.FromHex("#000000");
                Application.Current.Resources["TextOnBackground"] = Color.FromHex("#ffffff");
            }
            if(AccountCode == "rhb003"){
                Application.Current.Resources["Primary"] = Color.FromHex("#26211d");
                Application.Current.Resources["TextOnPrimary"] = Color.FromHex("#d0d0d0");
                Application.Current.Resources["Background"] = Color.FromHex("#26211d");
                Application.Current.Resources["TextOnBackground"] = Color.FromHex("#d0d0d0");

            }
            if (AccountCode == "cll001"){
               

                Application.Current.Resources["Primary"] = Color.FromHex("#375270");
                Application.Current.Resources["TextOnPrimary"] = Color.FromHex("#BAA89D");
                Application.Current.Resources["Title"]=Color.FromHex("#375270");
                Application.Current.Resources["Background"] = Color.FromHex("#537397");
                Application.Current.Resources["TextOnBackground"] = Color.FromHex("#ffffff");

            }
            if (AccountCode == "tri003"){
                Application.Current.Resources["Background"] = Color.FromHex("000000");
                Application.Current.Resources["TextOnBackground"] = Color.FromHex("#ffffff");
                Application.Current.Resources["Primary"] = Color.FromHex("#000000");
                Application.Current.Resources["TextOnPrimary"] = Color.FromHex("#ffffff");
            }
            if(AccountCode == "tbe002"){
                Application.Current.Resources["Primary"] = Color.White;
            }
            // The else branch applies the JALMETRA colours whenever IsJALMETRAApp is true, whatever the
            // account code.
            if (AccountCode == "dem001" && IsJALMETRAApp == false){
                // dem001 gets these colours only while IsJALMETRAApp is false; its fonts come from
                // the shared leo001/dem001 branch above.
                Application.Current.Resources["Background"] = Color.FromHex("000000");
                Application.Current.Resources["TextOnBackground"] = Color.FromHex("#ffffff");
                Application.Current.Resources["Primary"] = Color.FromHex("#000000");
                Application.Current.Resources["TextOnPrimary"] = Color.FromHex("#d9b155");

            } else if (MiriVan.App.IsJALMETRAApp){
                // Unlike the per-code blocks, this branch also sets the Button, Badge,
                // TextOnButton and TextOnBadge keys.
                Application.Current.Resources["Background"] = Color.FromHex("ffffff");
             Application.Current.Resources["TextOnBackground"] = Color.FromHex("#000000");
           Application.Current.Resources["Primary"] = Color.FromHex("#535456");
          Application.Current.Resources["Title"] = Color.FromHex("#535456");
          Application.Current.Resources["TextOnPrimary"] = Color.FromHex("#ffffff");
           Application.Current.Resources["Button"] = Color.FromHex("#f85c70");
          Application.Current.Resources["Badge"] = Color.FromHex("#f85c70");
          Application.Current.Resources["TextOnButton"] = Color.White;
          Application.Current.Resources["TextOnBadge"] = Color.White;
        }
            if(AccountCode =="paz001"){
                Application.Current.Resources["Primary"] = Color.FromHex("#fefefe");
            }
            if(AccountCode =="tay002"){
                Application.Current.Resources["Background"] = Color.FromHex("#ffffff");
                Application.Current.Resources["TextOnBackground"] = Color.FromHex("#0d0d0d");
                Application.Current.Resources["Primary"] = Color.FromHex("#ffffff");
                Application.Current.Resources["TextOnPrimary"] = Color.FromHex("#0d0d0d");
            }
            if(AccountCode =="kkh001"){
                Application.Current.Resources["Background"] = Color.FromHex("#4D5859");
                Application.Current.Resources["TextOnBackground"] = Color.FromHex("#FDCE02");
                Application.Current.Resources["Primary"] = Color.FromHex("#363D3D");
                Application.Current.Resources["TextOnPrimary"] = Color.FromHex("#ffffff");
            }

            // With AccountCode at its current sak003, this block and the GillSans font branch are
            // the only overrides that run.
            if (AccountCode == "sak003"){
                    Application.Current.Resources["TextOnBackground"] = Color.FromHex("#505050");
                    Application.Current.Resources["Primary"] = Color.FromHex("#FCB4BF");
            }
            if(AccountCode =="wst001"){
                    Application.Current.Resources["Primary"] = Color.FromHex("#9E8867");
            }
            if (AccountCode == "shb001"){
                    Application.Current.Resources["Primary"] = Color.FromHex("#8d907c");
            }
            if (AccountCode == "ftf001"){
                    Application.Current.Resources["Primary"] = Color.FromHex("#ffffff");
            }
            // leo001 changes only Primary and TextOnPrimary here; its fonts come from the shared
            // leo001/dem001 branch.
            if(AccountCode == "leo001"){
                Application.Current.Resources["Primary"] = Color.FromHex("#52586e");
                Application.Current.Resources["TextOnPrimary"] = Color.FromHex("#b2a88e");
            }
            if(AccountCode == "ajh001"){
                Application.Current.Resources["Primary"] = Color.FromHex("#ffffff");
            }
            if (AccountCode == "zap001"){
                Application.Current.Resources["Primary"] = Color.FromHex("#8c55a6");
                Application.Current.Resources["TextOnPrimary"] = Color.FromHex("#d0c3e0");
                Application.Current.Resources["Background"] = Color.FromHex("#d0c3e0");
                Application.Current.Resources["TextOnBackground"] = Color.FromHex("#8801C7");
            }
            if (AccountCode == "grm001"){
                Application.Current.Resources["Primary"] = Color.FromHex("#000000");
                Application.Current.Resources["TextOnPrimary"] = Color.FromHex("#ffffff");
                Application.Current.Resources["Background"] = Color.FromHex("#000000");
                Application.Current.Resources["TextOnBackground"] = Color.FromHex("#ffffff");
            }
            
            // Stays as the start page only if no branch below matches, which happens only for
            // MainPageType.NONE. With the readonly values above (IsJALMETRAApp false, mainPageType
            // TILES), MainPage2 is chosen.
            Page startPage = new Page();

            if (IsJALMETRAApp)
            {
                startPage = new JALMETRAHomePage();
            }
            else if(mainPageType == MainPageType.TILES)
            {
                // Each home page gets a fresh EXAppViewModel(false) and false as its second
                // argument; the notification handler builds the same pages with true instead.
                startPage = new MainPage2(new EXAppViewModel(false), false);
            }
            else if (mainPageType == MainPageType.ORIGINAL)
            {
                startPage = new MainPage(new EXAppViewModel(false), false);
            }
            else if (mainPageType == MainPageType.BOTTOMMENU){
                startPage = new MainPage3(new EXAppViewModel(false), false);
            }

            // Wrapping the start page in a NavigationPage gives it a navigation stack that further
            // pages can be pushed onto.
            MainPage = new NavigationPage(startPage);
        }

   

        protected override void OnStart()
        {
            // Logs only on Android; on other platforms OnStart does nothing.
            if(Device.RuntimePlatform == "Android"){
                Console.WriteLine("onstart");
            }
        }

        protected override void OnSleep()
        { }

        protected override void OnResume()
        {
            // As in OnStart, the log line is written only on Android.
            if (Device.RuntimePlatform == "Android"){
                Console.WriteLine("onresume");
            }

        }
       
        private void OnLocalNotificationReceived(NotificationEventArgs e)
        {

        }
    

        /// <summary>
        /// Replaces MainPage with a new NavigationPage, so any pages that had been pushed are
        /// discarded and the home page is built anew. The event args are not read, so every tapped
        /// action leads to the same page.
        /// </summary>
        private void OnLocalNotificationActionTapped(Plugin.LocalNotification.EventArgs.NotificationActionEventArgs e)
        {
            Page startPage = new Page();

            if (IsJALMETRAApp)
            {
                startPage = new JALMETRAHomePage();
            }
            else if (mainPageType == MainPageType.TILES)
            {
                // Passes true where the constructor passes false for the same page type; the
                // selection logic otherwise mirrors the constructor's.
                startPage = new MainPage2(new EXAppViewModel(false), true);
            }
            else if (mainPageType == MainPageType.ORIGINAL)
            {
                startPage = new MainPage(new EXAppViewModel(false), true);
            }
            else if (mainPageType == MainPageType.BOTTOMMENU)
            {
                startPage = new MainPage3(new EXAppViewModel(false), true);
            }

            MainPage = new NavigationPage(startPage);

        }

        public void ProcessUniUri(Uri uri, string msg = "")
        {
        }

    }

}
