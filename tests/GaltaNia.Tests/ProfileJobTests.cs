/*
 * Drives the You tab and its sub-pages end to end through the text-driven phone. Each test starts
 * a fresh backend process with Server and launches a Phone. It signs the seed customer in with
 * Platform.SignIn, then sends commands through Phone.Run and checks the text screen that each
 * command returns. Assertions match substrings, so they pin both the labels and the
 * newline-separated order in which a screen prints them. Server sets GALTANIA_SERVER_URL for the
 * whole process and the app state is shared, so the tests rely on running one at a time, as
 * Platform's assembly attribute forces.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using GaltaNia.Host;
using Xunit;

namespace GaltaNia.Tests
{
    /// <summary>
    /// The You tab, from the start against the server stand-in.
    /// </summary>
    public class ProfileJobTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one. It signs out
        /// whoever the previous test left signed in and sets connectivity back to online; the app
        /// itself starts only on the first call.
        /// </summary>
        public ProfileJobTests()
        {
            Platform.Start();
        }

        // Fills the add-address wizard (Lahore, Johar Town, no location) up to its finish page.
        static string AddAddress(Phone phone)
        {
            // The city picker lists its entries as id and name, so "pick CityPicker 1" selects the
            // first city, the same one EditingTheCitySavesIt shows as current. In "type" commands
            // the first word names the field and the rest of the line is the text typed.
            foreach (var command in new[] { "tap \"Add New Address\"", "pick CityPicker 1", "tap lblAreaSearch", "tap \"Johar Town\"",
                "type AddressEntry House 7, Street 3", "type LandmarkEntry Near Emporium Mall", "tap NextButton" })
                phone.Run(command);
            // The first NextButton leaves the address page and this second one skips the location
            // step, so the returned screen is the wizard's finish page, which callers assert on.
            return phone.Run("tap NextButton");
        }

        /// <summary>
        /// The photo URL, name, rating and review count all come from the backend's seed. The
        /// rating and the "(1) Reviews" line must follow the name directly, in that order.
        /// </summary>
        [Fact]
        public void TheYouTabShowsPhotoNameRatingAndReviewCount()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                var you = phone.Run("tab You");
                Assert.Contains("image ProfileImage: https://storage.example/profileimages-1/sara-ahmed.jpg\n", you);
                Assert.Contains("label NameLabel: Sara Ahmed\nrating SfRating: 5\nlabel TotalReviewsLabel: (1) Reviews\n", you);
            }
        }

        [Fact]
        public void APictureFromTheGalleryIsUploadedAndShown()
        {
            // A small temporary file plays the picture chosen from the gallery; its content is
            // never examined by the assertions.
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // The photo command sets the file that the picker will hand back. It is issued
                // before the gallery is opened, so the upload picks it up.
                phone.Run("photo " + file);
                phone.Run("tab You");
                Assert.Contains("dialog:  [Camera] [Open Gallery] [Cancel]", phone.Run("tap btnEditImage"));
                // The asserted URL does not contain the temp file's name, so the image shown is
                // the one named by the upload, not the local file.
                Assert.Contains("image ProfileImage: https://storage.example/profileimages-1/a0000000-0000-0000-0000-000000000001User.jpg\n",
                    phone.Run("answer \"Open Gallery\""));
            }
        }

        [Fact]
        public void EditingTheNameSavesIt()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                phone.Run("tab You");
                // The Name page's entries are addressed by the text they currently hold. The next
                // two commands replace the seeded first and last names.
                phone.Run("tap Name");
                phone.Run("type Sara Zara");
                phone.Run("type Ahmed Khan");
                var you = phone.Run("tap Save");
                // Saving must update both the header label and the Name tile on the You page.
                Assert.Contains("label NameLabel: Zara Khan\n", you);
                Assert.Contains("tile: Name | Zara Khan | >\n", you);
            }
        }

        [Fact]
        public void ANewMobileNumberIsSavedWithTheCodeSentToIt()
        {
            using (var server = new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                phone.Run("tab You");
                phone.Run("tap Mobile");
                phone.Run("type MobileNumber 03001112223");
                // Next leads to the validation page, whose screen starts with its "# " title line,
                // before any code is entered.
                Assert.StartsWith("# ProfileMobileNumberValidation", phone.Run("tap Next"));
                // The backend prints the SMS instead of sending it. The number appears in
                // international form: the leading 0 of 03001112223 becomes +92, giving
                // +923001112223. Group 1 captures the code's digits.
                var sms = new Regex(@"SMS to \+923001112223: Verification Code: (\d+)");
                // Output is collected by a background task in Server, so the test waits up to 5000
                // ms for the SMS line to show up.
                SpinWait.SpinUntil(() => sms.IsMatch(server.Output), 5000);
                // "0" is a deliberately wrong code, used to check the alert before the real code
                // is entered.
                phone.Run("type SmsVerificationCode 0");
                Assert.Contains("dialog: Alert: Please enter a valid code. [OK]", phone.Run("tap \"Verify and Save\""));
                phone.Run("answer OK");
                phone.Run("type SmsVerificationCode " + sms.Match(server.Output).Groups[1].Value);
                Assert.Contains("tile: Mobile | 03001112223 | >\n", phone.Run("tap \"Verify and Save\""));
            }
        }

        [Fact]
        public void EditingTheCitySavesIt()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                phone.Run("tab You");
                // The picker prints the current city first and then its options as "id name"
                // pairs, so id 2 in the next command is Karachi.
                Assert.Contains("picker CityPicker: Lahore {1 Lahore | 2 Karachi", phone.Run("tap City"));
                phone.Run("pick CityPicker 2");
                Assert.Contains("tile: City | Karachi | >\n", phone.Run("tap Save"));
            }
        }

        [Fact]
        public void ANewHomePhoneIsSavedAndKeptAfterSigningInAgain()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                phone.Run("tab You");
                phone.Run("tap \"Home Phone\"");
                // As with the name, the entry is addressed by its current text, the seeded home
                // number, and the second word replaces it.
                phone.Run("type 04235761234 04235769999");
                Assert.Contains("tile: Home Phone | 04235769999 | >\n", phone.Run("tap Save"));
                // Signing out and back in reloads the profile, so the tile can only show the new
                // number if the save outlasted the screen.
                phone.Run("tap Logout");
                Platform.SignIn(phone);
                Assert.Contains("tile: Home Phone | 04235769999 | >\n", phone.Run("tab You"));
            }
        }

        [Fact]
        public void AChangedPasswordSignsIn()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                phone.Run("tab You");
                phone.Run("tap \"Change Password\"");
                phone.Run("type Password Newpass1");
                phone.Run("type ConfirmPassword Newpass1");
                // Screens begin with a "# title" line, so landing back on You means the change was
                // accepted.
                Assert.StartsWith("# You", phone.Run("tap Change"));
                phone.Run("tap Logout");
                // A starred Explore tab shows that signing in with the new password reached the
                // main tabs.
                Assert.Contains("tabs: *Explore | Projects | Message | You", Platform.SignIn(phone, "Newpass1"));
            }
        }

        [Fact]
        public void AnAddedAddressIsListed()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                phone.Run("tab You");
                phone.Run("tap Addresses");
                // AddAddress returns the finish page, which carries the confirmation text.
                Assert.Contains("label: Your address has been saved successfully.", AddAddress(phone));
                phone.Run("tap Finish");
                // In the You list a tile joins the street address and the landmark with a space
                // and adds the city after a comma.
                Assert.Contains("tile: Johar Town | House 7, Street 3 Near Emporium Mall, Lahore\n", phone.Run("tap Addresses"));
            }
        }

        [Fact]
        public void AnAddressAddedInARequestWizardIsListedAndSelected()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // These steps open an electrician request wizard and reach its address step, where
                // the same add-address wizard is then launched.
                phone.Run("tap \"Electrician Services\"");
                phone.Run("tap ContactCrewTile");
                phone.Run("tap \"Switch or socket repair\"");
                phone.Run("tap NextButton");
                AddAddress(phone);
                // The new address becomes row 1 marked "on", meaning selected. In this list its
                // parts are separated by commas, unlike the You list's tile.
                Assert.Contains("  1. on | Johar Town | House 7, Street 3, Near Emporium Mall, Lahore", phone.Run("tap Finish"));
            }
        }

        [Fact]
        public void AnEditedAndADeletedAddressStaySoAfterSigningInAgain()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                phone.Run("tab You");
                phone.Run("tap Addresses");
                // Gulberg and DHA are seeded addresses, and tapping one by its area opens it for
                // editing.
                phone.Run("tap Gulberg");
                phone.Run("type LandmarkEntry Near Hafeez Centre");
                // The city is changed to Karachi (picker id 2) before the area search, and the
                // Clifton area is then chosen from that search.
                phone.Run("pick CityPicker 2");
                phone.Run("tap AreaSearchLabel");
                phone.Run("tap Clifton");
                Assert.Contains("tile: Clifton | 12 Main Boulevard Near Hafeez Centre, Karachi\n", phone.Run("tap Save"));
                phone.Run("tap DHA");
                // The delete control is addressed by its image file name.
                Assert.Contains("dialog: Confirmation: Are you sure you want to delete this address? [Yes] [No]", phone.Run("tap deleteblackicon.png"));
                Assert.DoesNotContain("DHA", phone.Run("answer Yes"));
                phone.Run("tap Logout");
                Platform.SignIn(phone);
                phone.Run("tab You");
                var addresses = phone.Run("tap Addresses");
                // After signing in again, the Clifton tile is followed directly by the Add New
                // Address button, so it is the last entry left and DHA stays deleted.
                Assert.Contains("tile: Clifton | 12 Main Boulevard Near Hafeez Centre, Karachi\nbutton: Add New Address", addresses);
                Assert.DoesNotContain("DHA", addresses);
            }
        }

        [Fact]
        public void MyReviewsListTheProsReviewOfMe()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                phone.Run("tab You");
                // The Reviews page lists reviews written about the customer: the job's title, the
                // stars and who paid.
                Assert.Contains("label: Deep Cleaning Service\nrating: 5\nlabel: Paid by Sara Ahmed\n", phone.Run("tap Reviews"));
                // The customer's own review of that job's pro is not one of them, and leaves the pro's date alone.
                foreach (var command in new[] { "tab Projects", "pick list 3", "tap ReviewProClicked", "pick Rating 4", "tap Submit", "back", "tab You" })
                    phone.Run(command);
                // After the customer reviews the pro on the done job (row 3), the count must still
                // read (1).
                var reviews = phone.Run("tap Reviews");
                Assert.Contains("label TotalReviewsLabel: (1) Reviews\n", reviews);
                // The seed dates the pro's review ten days before the day the tests run, shown as
                // dd/MM/yyyy. If the run is on day D, the label reads D minus 10 days.
                Assert.Contains("label: Deep Cleaning Service\nrating: 5\nlabel: Paid by Sara Ahmed\nlabel: Paid on "
                    + DateTime.Today.AddDays(-10).ToString("dd/MM/yyyy") + "\nlabel: Friendly customer with clear instructions.", reviews);
            }
        }

        [Fact]
        public void SupportSendsAMessageAndCallsUs()
        {
            // The dialler is printed to the console, so standard output is captured to see what
            // was dialled.
            var printed = new StringWriter();
            var console = Console.Out;
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                phone.Run("tab You");
                phone.Run("tap Support");
                phone.Run("type MessageEditor The plumber left a leak under the sink.");
                Assert.Contains("dialog: Request Successfully Sent", phone.Run("tap Send"));
                phone.Run("answer OK");
                // Redirection covers only the Call tap. The finally block restores the console
                // even if the tap throws, so later output still goes to the real console.
                Console.SetOut(printed);
                try { phone.Run("tap \"Call Us at: 0300-123-4567\""); }
                finally { Console.SetOut(console); }
                // The dashes in the shown number are dropped from the number passed to the
                // dialler.
                Assert.Contains("[phone] call 03001234567", printed.ToString());
            }
        }

        [Fact]
        public void AddressFormsAskForTheMissingAddress()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                phone.Run("tab You");
                phone.Run("tap Addresses");
                phone.Run("tap \"Add New Address\"");
                // Pressing Next with nothing entered raises the Missing Address dialog instead of
                // moving on.
                Assert.Contains("dialog: Hey, Missing Address!: Please tell us your address.", phone.Run("tap NextButton"));
                // This cancels the dialog, then cancels the wizard and confirms leaving it before
                // an existing address is opened.
                phone.Run("answer Cancel");
                phone.Run("tap Cancel");
                phone.Run("answer Yes");
                phone.Run("tap Addresses");
                phone.Run("tap Gulberg");
                // Typing "" clears the street entry of the seeded Gulberg address.
                phone.Run("type AddressEntry \"\"");
                // The edit form reports the empty field through a "Please correct the following"
                // list, not the wizard's dialog.
                Assert.Contains("dialog: Please correct the following: Address is required.", phone.Run("tap Save"));
            }
        }
    }
}
