// The home page, home salon, My salon, log in, register, reset password, log out, My details,
// reminders, typed on the phone against the booking server stand-in, the app started through its MainActivity.
using Plugin.LocalNotification;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MiriVan.Tests
{
    /// <summary>
    /// Each test starts its own app and server through Harness.Start, with the Soho salon as home
    /// salon. It then drives the phone with text commands: "tap" takes a shown label or an element
    /// number, and "type N text" fills element N. Each command returns the rendered screen, and the
    /// asserts search that text.
    /// </summary>
    public class HomeAndAccountJobsTests
    {
        /// <summary>
        /// These are the seeded client's credentials. Tests that log in through Harness.LogIn and
        /// then read client c-1001 are reading this account.
        /// </summary>
        const string SeedEmail = "client@example.com", SeedPassword = "Passw0rd!";

        /// <summary>
        /// Asks the server directly, not through the app, for a client's stored details as raw
        /// JSON. Asserts use it to check what a save actually kept. For a deleted client the reply
        /// contains "Client not found".
        /// </summary>
        static Task<string> Details(string clientId) => Harness.Post("GetMyDetails", ("clientid", clientId));

        [Fact]
        public async Task HomeShowsTheSalonTilesAndItsHeaderOpensAccountMenuMySalonAndBasket()
        {
            var phone = await Harness.Start("Miri Van Soho");
            var screen = phone.Render();
            Assert.Contains("== MainPage2", screen);
            foreach (var tile in new[] { "MY SALON", "LOYALTY", "GIFT CARDS", "ONLINE SHOP", "COURSES", "REGISTER" })
                Assert.Contains($"Label \"{tile}\"", screen);

            // While logged out, element 1 in the header opens the account popup, which only offers
            // log in or register.
            screen = await phone.Run("tap 1");
            Assert.Contains("== popup AccountPopUp", screen);
            Assert.Contains("Please log in or register", screen);
            // Back closes the popup, so the next tap reaches the home page again.
            await phone.Run("back");

            // The logo opens the home salon popup, which shows the salon name in capitals.
            screen = await phone.Run("tap LOGO");
            Assert.Contains("== popup MySalonPopUp", screen);
            Assert.Contains("MIRI VAN SOHO", screen);
            await phone.Run("back");

            // Element 3 opens the basket, which is empty on a newly started app.
            screen = await phone.Run("tap 3");
            Assert.Contains("Your basket is empty", screen);
        }

        [Fact]
        public async Task ChangeMySalonFromTheAccountMenuReloadsHomeForIt()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await phone.Run("tap 1");
            var screen = await phone.Run("tap CHANGE MY SALON");
            Assert.Contains("== SelectSalonPage", screen);
            // Picking another salon rebuilds home, so MY SALON now shows the new salon's name and
            // hours.
            screen = await phone.Run("tap Miri Van Camden");
            Assert.Contains("== MainPage2", screen);
            screen = await phone.Run("tap MY SALON");
            Assert.Contains("MIRI VAN CAMDEN", screen);
            // Carriage returns are removed so the check holds whatever line endings Render uses.
            // The Closed label must come straight after the Monday label.
            Assert.Contains("Label \"Monday\"\n  Label \"Closed\"", screen.Replace("\r", ""));
        }

        [Fact]
        public async Task MySalonShowsHoursAndItsContactsAndLinksReachThePhoneLauncher()
        {
            var phone = await Harness.Start("Miri Van Soho");
            var screen = await phone.Run("tap MY SALON");
            Assert.Contains("Label \"Thursday\"", screen);
            Assert.Contains("9:00 - 20:00", screen);
            // The contact buttons do not navigate. The harness records the URI passed to the
            // launcher as an "Opened:" line.
            Assert.Contains("Opened: tel:02079460001", await phone.Run("tap CALL US"));
            Assert.Contains("Opened: mailto:soho@mirivan.example", await phone.Run("tap EMAIL US"));
            // The directions link joins the salon name and address lines with commas and
            // URL-encodes them: spaces become + and commas become %2C.
            Assert.Contains("destination=Miri+Van+Soho%2C12+Dean+Street%2CSoho%2CLondon%2CW1D+3QF", await phone.Run("tap GET DIRECTIONS"));
            Assert.Contains("Opened: https://www.facebook.com/mirivan.example", await phone.Run("tap facebook_sq"));
            Assert.Contains("Opened: https://www.mirivan.example/", await phone.Run("tap Book your next visit"));
        }

        [Fact]
        public async Task LogInShowsTheErrorForAWrongPasswordThenTheLoggedInTilesForTheRightOne()
        {
            var phone = await Harness.Start("Miri Van Soho");
            // LogIn takes the password to try. A wrong one leaves the login page showing an alert.
            var screen = await Harness.LogIn(phone, "wrong-password");
            Assert.Contains("== LoginPage", screen);
            Assert.Contains("The email address or password is incorrect", screen);
            // OK dismisses the alert and keeps the typed email, so only the password in element 5
            // is typed again.
            await phone.Run("tap OK");

            await phone.Run("type 5 " + SeedPassword);
            screen = await phone.Run("tap SUBMIT");
            Assert.Contains("== MainPage2", screen);
            Assert.Contains("Label \"MY ACCOUNT\"", screen);
            // Once logged in, the MY ACCOUNT tile replaces REGISTER.
            Assert.DoesNotContain("Label \"REGISTER\"", screen);
            Assert.Contains("Jane Doe", await phone.Run("tap 1"));
        }

        [Fact]
        public async Task RegisterSaysWhichFieldIsEmptyThenLogsTheNewClientIn()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await phone.Run("tap REGISTER");
            // Every field except the last name (element 5) is filled, so the first SUBMIT must
            // stop on that field.
            foreach (var c in new[] { "type 4 Sam", "type 6 sam@example.com", "type 8 7700900123", "type 9 Secret-12", "type 10 Secret-12" })
                await phone.Run(c);
            var screen = await phone.Run("tap SUBMIT");
            Assert.Contains("Please enter your last name", screen);
            await phone.Run("tap OK");

            await phone.Run("type 5 Jones");
            screen = await phone.Run("tap SUBMIT");
            Assert.Contains("== MainPage2", screen);
            Assert.Contains("Label \"MY ACCOUNT\"", screen);
            Assert.Contains("Sam Jones", await phone.Run("tap 1"));

            // Logging in through the server's LogmeIn call proves the account exists and gives its
            // new UserId.
            var login = await Harness.Post("LogmeIn", ("data", "{\"Register\":{\"Email\":\"sam@example.com\",\"Password\":\"Secret-12\"}}"));
            var cid = Newtonsoft.Json.Linq.JObject.Parse(login)["Data"]["UserId"].ToString();
            // The mobile was typed as 7700900123 and is stored as +447700900123.
            Assert.Contains("\"Mobile\":\"+447700900123\"", await Details(cid));
        }

        [Fact]
        public async Task RegisteringAnEmailAlreadyKnownOpensPasswordResetForIt()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await phone.Run("tap REGISTER");
            // The whole form is valid except that the email is the seeded client's, so the only
            // refusal left is the taken email.
            foreach (var c in new[] { "type 4 Jane", "type 5 Doe", "type 6 " + SeedEmail, "type 8 7700900123", "type 9 Secret-12", "type 10 Secret-12" })
                await phone.Run(c);
            var screen = await phone.Run("tap SUBMIT");
            Assert.Contains("== ForgotPasswordPage", screen);
            Assert.Contains("already registered", screen);
            // The reset page arrives with the email just typed already filled in.
            Assert.Contains($"text=\"{SeedEmail}\"", screen);
        }

        [Fact]
        public async Task RegisterRefusesPasswordsThatDoNotMatch()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await phone.Run("tap REGISTER");
            // Only the confirm field differs: Secret-12 against Secret-13.
            foreach (var c in new[] { "type 4 Sam", "type 5 Jones", "type 6 sam@example.com", "type 8 7700900123", "type 9 Secret-12", "type 10 Secret-13" })
                await phone.Run(c);
            var screen = await phone.Run("tap SUBMIT");
            Assert.Contains("== RegisterPage", screen);
            Assert.Contains("Passwords do not match", screen);
            // An error from LogmeIn for this email shows that no account was created on the
            // server.
            Assert.Contains("\"Status\":\"Error\"", await Harness.Post("LogmeIn", ("data", "{\"Register\":{\"Email\":\"sam@example.com\",\"Password\":\"Secret-12\"}}")));
        }

        [Fact]
        public async Task ResetPasswordRefusesAnUnknownEmailAndSendsTheLinkForAKnownOne()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await phone.Run("tap 1");
            await phone.Run("tap LOG IN");
            await phone.Run("tap FORGOT PASSWORD");
            // Submitting with the email field empty is refused with its own message.
            var screen = await phone.Run("tap SUBMIT");
            Assert.Contains("PLEASE ENTER YOUR EMAIL", screen);
            await phone.Run("type 4 nobody@example.com");
            screen = await phone.Run("tap SUBMIT");
            Assert.Contains("== ForgotPasswordPage", screen);
            Assert.Contains("NO ACCOUNT", screen);

            // Element 4, the email field, is typed over in place, replacing the unknown address.
            await phone.Run("type 4 " + SeedEmail);
            screen = await phone.Run("tap SUBMIT");
            // Success returns to the login page with the email already filled in and a
            // confirmation naming it.
            Assert.Contains("== LoginPage", screen);
            Assert.Contains($"We have emailed a link to reset your password to {SeedEmail}", screen);
            Assert.Contains($"text=\"{SeedEmail}\"", screen);
        }

        [Fact]
        public async Task LogOutFromTheAccountMenuOrTheHomeTileBringsBackTheLoggedOutTiles()
        {
            var phone = await Harness.Start("Miri Van Soho");
            // Called without a password, LogIn signs in as the seeded client.
            await Harness.LogIn(phone);
            await phone.Run("tap 1");
            var screen = await phone.Run("tap LOG OUT");
            Assert.Contains("== MainPage2", screen);
            Assert.Contains("Label \"REGISTER\"", screen);
            Assert.DoesNotContain("Label \"MY ACCOUNT\"", screen);
            Assert.Contains("Please log in or register", await phone.Run("tap 1"));
            await phone.Run("back");

            // The screen LogIn returns already shows the LOG OUT tile on home, the second way out
            // tested here.
            Assert.Contains("Label \"LOG OUT\"", await Harness.LogIn(phone));
            screen = await phone.Run("tap LOG OUT");
            Assert.Contains("Label \"REGISTER\"", screen);
            Assert.DoesNotContain("Label \"MY ACCOUNT\"", screen);
        }

        [Fact]
        public async Task MyDetailsSavesNameMobileAndTheAddressPickedByPostcode()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await Harness.LogIn(phone);
            await phone.Run("tap MY ACCOUNT");
            // Element 5 is the first name, element 8 the mobile and element 14 the postcode.
            await phone.Run("type 5 Janet");
            await phone.Run("type 8 07700900999");
            await phone.Run("type 14 NW1 7AH");
            // Find address looks up the postcode and lists the matches in a popup headed with that
            // postcode.
            var screen = await phone.Run("tap Find address");
            Assert.Contains("SELECT ADDRESS FOR NW1 7AH", screen);
            // Choosing an address fills the address line on the form.
            screen = await phone.Run("tap 24 Parkway");
            Assert.Contains("text=\"24 Parkway\"", screen);
            screen = await phone.Run("tap SAVE");
            Assert.Contains("Your details have been saved", screen);

            // The server record for c-1001 shows every edited field. The mobile is kept exactly as
            // typed, with its leading 0.
            var details = await Details("c-1001");
            foreach (var field in new[] { "\"FirstName\":\"Janet\"", "\"Mobile\":\"07700900999\"", "\"Address1\":\"24 Parkway\"", "\"Postcode\":\"NW1 7AH\"" })
                Assert.Contains(field, details);
        }

        [Fact]
        public async Task MyDetailsRefusesAnEmptyNameAndAnUnknownPostcode()
        {
            var phone = await Harness.Start("Miri Van Soho");
            await Harness.LogIn(phone);
            await phone.Run("tap MY ACCOUNT");
            await phone.Run("type 14 ZZ9 9ZZ");
            var screen = await phone.Run("tap Find address");
            Assert.Contains("No addresses found for ZZ9 9ZZ", screen);
            // An unknown postcode gives only an alert; no address popup opens.
            Assert.DoesNotContain("SelectAddressPopUp", screen);
            await phone.Run("tap OK");

            // A type command with no text empties the first name field.
            await phone.Run("type 5 ");
            screen = await phone.Run("tap SAVE");
            Assert.Contains("Please enter your first name", screen);
            // The refused save leaves the stored first name unchanged.
            Assert.Contains("\"FirstName\":\"Jane\"", await Details("c-1001"));
            await phone.Run("tap OK");

            await phone.Run("type 5 Jane");
            await phone.Run("type 8 12345");
            Assert.Contains("The mobile number is invalid", await phone.Run("tap SAVE"));
            // Dismissing the mobile alert leaves the user on the details form.
            Assert.Contains("== MyDetailsPage", await phone.Run("tap OK"));

            // A save the server refuses says so, keeps the form, and a second SAVE sends it again.
            await Harness.Post("Register", ("data", "{\"Email\":\"sam@example.com\",\"Password\":\"Secret-12\",\"FirstName\":\"Sam\",\"LastName\":\"Jones\"}"));
            // A valid mobile is typed first, so the email is the only fault left.
            await phone.Run("type 8 07700900123");
            await phone.Run("type 7 sam@example.com");
            Assert.Contains("This email address is already registered to another account", await phone.Run("tap SAVE"));
            Assert.Contains("== MyDetailsPage", await phone.Run("tap OK"));
            // A second SAVE brings the same refusal, which shows the form kept the failed values
            // and sent them again.
            Assert.Contains("This email address is already registered to another account", await phone.Run("tap SAVE"));
        }

        [Fact]
        public async Task MyDetailsUploadsAPhotoFromTheFileChooserThenDeletesTheAccount()
        {
            // A storage folder for this test, which the file chooser lists.
            var storage = Harness.NewStorage();
            // Writes the fixed bytes below into that folder as me.png.
            File.WriteAllBytes(Path.Combine(storage, "me.png"), Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            var phone = await Harness.Start("Miri Van Soho", storage);
            await Harness.LogIn(phone);
            await phone.Run("tap MY ACCOUNT");
            await phone.Run("tap Edit");
            var screen = await phone.Run("tap BROWSE PHOTOS");
            Assert.Contains("== file chooser", screen);
            // Answering the chooser with a file name picks that file and uploads it.
            screen = await phone.Run("me.png");
            // The photo is served back from the server on the loopback address under the client's
            // upload path, and the same URL is stored as Clientimage.
            Assert.Contains("CircleImage http://127.0.0.1:", screen);
            Assert.Contains("/media/uploads/c-1001", screen);
            Assert.Contains("\"Clientimage\":\"http://127.0.0.1:", await Details("c-1001"));

            await phone.Run("tap Delete my account");
            // Confirming deletes the client on the server and returns to home with a notice.
            screen = await phone.Run("tap YES, DELETE MY ACCOUNT");
            Assert.Contains("== MainPage2", screen);
            Assert.Contains("successfully delete all your data", screen);
            Assert.Contains("Client not found", await Details("c-1001"));
        }

        [Fact]
        public async Task ABookingSchedulesItsReminderAndTappingItOpensMyBookingsOnARebuiltHome()
        {
            var phone = await Harness.Start("Miri Van Soho");
            var day = DateTime.Today.AddDays(2);
            // Moves past Sundays and Mondays so the booking falls on another day. For example, if
            // two days ahead is a Sunday, the loop stops on Tuesday.
            while (day.DayOfWeek == DayOfWeek.Sunday || day.DayOfWeek == DayOfWeek.Monday)
                day = day.AddDays(1);
            // The booking starts at 10:00 on that day.
            var start = day.AddHours(10);
            // The booking is made directly on the server, for client c-1001, before the app logs
            // in.
            var made = await Harness.Post("MakeBooking", ("clientid", "c-1001"), ("salonid", "salon-soho"),
                ("selectedoptions", "{\"SelectedOptions\":{\"Options\":[{\"ServiceID\":\"svc-cut-blowdry\",\"TeamMemberID\":\"tm-anna\",\"StartDateTime\":\"" + start.ToString("dd/MM/yyyy HH:mm") + "\"}]}}"));
            // Data.Result holds the new booking id, which the reminder carries as its
            // ReturningData.
            var bookingId = Newtonsoft.Json.Linq.JObject.Parse(made)["Data"]["Result"].ToString();

            // Keeps a reference to the current home page to show later that tapping the reminder
            // built a new one.
            var home = phone.Application.MainPage;
            // The reminder is looked for only after logging in, because a booking already on the
            // server gets its reminder when the client logs in.
            await Harness.LogIn(phone);
            // Last takes the newest notification for this booking if several were shown.
            var reminder = LocalNotificationCenter.Current.Shown.Last(n => n.ReturningData == bookingId);
            // The reminder fires 30 minutes before the start, so a 10:00 booking notifies at 9:30.
            Assert.Equal(start.AddMinutes(-30), reminder.Schedule.NotifyTime);
            // Render lists the scheduled notifications, each as # and its id followed by its
            // title.
            Assert.Contains($"#{reminder.NotificationId} \"Your appointment starts soon\"", phone.Render());

            // The notify command acts as though the user tapped that reminder.
            var screen = await phone.Run("notify " + reminder.NotificationId);
            Assert.NotSame(home, phone.Application.MainPage);
            Assert.Contains("== MyBookingsPage", screen);
            // The bookings page writes the day with no leading zero and the month in full, as the
            // format string here does.
            Assert.Contains("On " + day.ToString("d MMMM yyyy"), screen);
            Assert.Contains("Cut & Blow Dry", screen);
            // Back from the bookings page lands on the rebuilt home.
            Assert.Contains("== MainPage2", await phone.Run("back"));
        }
    }
}
