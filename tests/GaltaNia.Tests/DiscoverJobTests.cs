/*
 * Drives a simulated phone through scripted text commands and checks the text of each screen it
 * shows, covering browsing, search, the quick-hire and estimate flows, and contacting or hiring a
 * pro from a profile. Each test opens a new Server and Phone in using blocks, so both are disposed
 * even when an assertion fails. Each test then calls phone.Start and Platform.SignIn before any
 * other command. Screens come back as plain strings, so checks use substrings, prefixes or regular
 * expressions. Every command acts on the screen the previous one left, so the order of steps
 * within a test matters.
 */
using System;
using System.IO;
using System.Linq;
using GaltaNia.Host;
using Xunit;

namespace GaltaNia.Tests
{
    /// <summary>
    /// The home screen, a category, search, the quick hire and lead wizards, a pro's profile, hiring and contacting
    /// that pro, from the start against the server stand-in.
    /// </summary>
    public class DiscoverJobTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test method, so Platform.Start runs again before
        /// every test.
        /// </summary>
        public DiscoverJobTests()
        {
            Platform.Start();
        }

        // Runs every command in order; returns the last screen.
        static string Run(Phone phone, params string[] commands) => commands.Select(phone.Run).ToList().Last();

        // Explore's Plumbing Services tile, then quick or estimate mode.
        static string Choose(Phone phone, string tile) => Run(phone, "tap \"Plumbing Services\"", "tap " + tile);

        [Fact]
        public void ExploreShowsTheCatalogueAndACategoryOrASearchLeadsToTheChoiceOfMode()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                var explore = Platform.SignIn(phone);
                // The four category tiles must appear in this order, directly followed by the
                // Popular Services label.
                Assert.Contains("tile: Home Repair\ntile: Cleaning\ntile: Appliances\ntile: Outdoor\nlabel: Popular Services\n", explore);
                Assert.Contains("label: Emergency Services\n", explore);
                var category = phone.Run("tap Cleaning");
                Assert.Contains("label WelcomeLabel: Cleaning services in your area\n", category);
                Assert.Contains("label TextLabel: Deep Cleaning Service\n", category);
                // back returns to Explore first, and the search screen already lists entries
                // before anything is typed.
                Assert.Contains("  1. Electrician Services\n", Run(phone, "back", "tap SearchGrid"));
                // Typing "pl" narrows the list to exactly these two matches, in this order.
                Assert.Contains("list ResultsListView\n  1. Plumbing Services\n  2. Geyser Install or Repair\n", phone.Run("type SearchEntry pl"));
                // Picking a search result opens the same ContactDecision modal that the Choose
                // helper reaches through the tile.
                Assert.StartsWith("# Select Option (ContactDecision) (modal)", phone.Run("pick list 1"));
            }
        }

        [Fact]
        public void QuickHireWithAProPutsTheOrderInProjects()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // ContactCrewTile selects the quick-hire mode, which ends with choosing a pro
                // rather than waiting for estimates.
                Choose(phone, "ContactCrewTile");
                // The second quantity entry is found by its text, "1".
                Assert.Contains("1. https://storage.example/profileimages-1/crew-3.jpg | Usman Tariq |",
                    Run(phone, "tap \"Pipe leakage fix\"", "tap \"Tap or mixer installation\"", "tap NextButton", "pick table 1", "tap Next",
                        "type Quantity 3", "type 1 2", "tap NextButton", "tap NextButton"));
                // Picking the first pro opens a profile step that shows the pro's unit rate.
                Assert.Contains("label: Rs.750.00\n", phone.Run("pick CrewsList 1"));
                // The summary multiplies each quantity by its rate: 3 x 750.00 = 2,250.00 and 2 x
                // 560.00 = 1,120.00, giving a total of 3,370.00.
                Assert.Contains("label: 3 Pipe leakage fix x Rs.750.00\nlabel: 2,250.00\nlabel: 2 Tap or mixer installation x Rs.560.00\n"
                    + "label: 1,120.00\nlabel: Total\nlabel: Rs.3,370.00\n", phone.Run("tap NextButton"));
                var finish = Run(phone, "tap NextButton", "type \"Type Here..\" Kitchen sink leaks", "tap Next", "tap NextButton");
                Assert.Contains("label: Your job invitation has been sent successfully to the pro.\n", finish);
                // The Projects row repeats that total without decimals, as Rs.3,370, and marks the
                // order In Progress.
                Assert.Matches(@"1\. .*Plumbing Services \| .* \| Rs\.3,370 \| just now \| In Progress\n",
                    Run(phone, "tap Finish", "tap Cancel", "tab Projects"));
            }
        }

        [Fact]
        public void QuickHireStepsAskForWhatIsMissingAndKeepTheirOrderAfterBack()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                phone.Run("offline");
                // With the phone offline, the first network step fails with a connection dialog
                // instead of moving on.
                Assert.Contains("dialog: Connection Problem:", Choose(phone, "ContactCrewTile"));
                var stays = phone.Run("answer Cancel");
                Assert.StartsWith("# Select Option", stays);
                // "\n! " marks an error line on a screen, so cancelling the dialog must leave
                // Select Option with no error shown.
                Assert.DoesNotContain("\n! ", stays);
                Assert.Contains("dialog: Please correct the following: Please select at least one service.",
                    Run(phone, "online", "tap ContactCrewTile", "tap NextButton"));
                // Going back from the next step keeps the earlier selection, so the tile still
                // reads "on".
                var services = Run(phone, "answer OK", "tap \"Pipe leakage fix\"", "tap NextButton", "back");
                Assert.Contains("tile: Pipe leakage fix | Starting from  Rs: 800 | on\n", services);
                Assert.DoesNotContain("\n! ", services);
                // The address step refuses Next until a row in its table has been picked.
                Assert.Contains("dialog: Alert: Please select the address first.", Run(phone, "tap NextButton", "tap Next"));
                // A quantity of zero fails validation with a message naming the service.
                Assert.Contains("Pipe leakage fix value must be greater than 0.",
                    Run(phone, "answer OK", "pick table 1", "tap Next", "type Quantity 0", "tap NextButton"));
                // A free estimate skips the pro's profile and the summary; back on the list, a pro leads to the profile again.
                Assert.StartsWith("# ProjectDescription",
                    Run(phone, "answer OK", "type Quantity 1", "tap NextButton", "tap NextButton", "tap GetFreeEstimate"));
                // back from the description step returns to the pro list, and picking a pro leads
                // into that pro's profile step.
                Assert.StartsWith("# CrewProfileStepPage", Run(phone, "back", "pick CrewsList 1"));
            }
        }

        [Fact]
        public void PostingALeadForEstimatesPutsItInTheMarketplace()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                Choose(phone, "ContactCustomerTile");
                // In estimate mode, going back and then forward again lands on ServicesQuantity,
                // so the step order holds after back.
                Assert.StartsWith("# ServicesQuantity", Run(phone, "tap \"Tap or mixer installation\"", "tap NextButton", "back", "tap NextButton"));
                var finish = Run(phone, "tap NextButton",
                    "type \"Type Here..\" Replace the bathroom mixer", "tap Next", "pick table 1", "tap Next", "tap NextButton",
                    "pick table 2", "tap NextButton", "tap NextButton");
                Assert.Contains("label: Thank You!\n", finish);
                // A marketplace lead shows the chosen time slot in place of a price, with the
                // status In Market Place.
                Assert.Matches(@"1\. .*Plumbing Services \| .*Morning \(9am - 12pm\) \| just now \| In Market Place\n",
                    Run(phone, "tap Finish", "tap Cancel", "tab Projects"));
            }
        }

        [Fact]
        public void AProsProfileCallsTextsAndMailsThePro()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // Opens the first project's Estimate tab, then the profile of the pro who gave
                // that estimate.
                var profile = Run(phone, "tab Projects", "pick list 1", "tab Estimate", "tap ViewProfileButton");
                Assert.Contains("label: CoolTech AC Services\n", profile);
                Assert.Contains("label: AC gas refill\n", profile);
                Assert.Contains("tile: https://storage.example/image/crew-2-work-1.jpg\n", profile);
                var printed = new StringWriter();
                var console = Console.Out;
                // Console.Out is swapped so the contact buttons' output can be captured. The
                // finally block restores it even if a tap throws, so later tests still write to
                // the real console.
                Console.SetOut(printed);
                try { Run(phone, "tap phone.png", "tap sms.png", "tap email.png", "tap Website"); }
                finally { Console.SetOut(console); }
                // Removing "\r" strips Windows line endings, so the expected text only has to use
                // "\n".
                Assert.Equal("[phone] call 03214561202\n[sms] to 03214561202\n[open] mailto:cooltechacserv@galtania.test\n[open] http://cooltech.example/\n",
                    printed.ToString().Replace("\r", ""));
            }
        }

        [Fact]
        public void HiringAProFromItsProfilePutsTheJobInProjects()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                Run(phone, "tab Projects", "pick list 1", "tab Estimate", "tap ViewProfileButton", "tap \"AC technician\"");
                // Answering the dialog with a service category and moving on without filling
                // OtherDescription triggers the required-field check.
                Assert.Contains("dialog: Please correct the following: Other description is required.",
                    Run(phone, "answer \"AC Install and Repair Services\"", "tap NextButton"));
                // LaborAmount is 5000 and MaterialAmount gets the non-numeric "x", yet the flow
                // still reaches the success page.
                var finish = Run(phone, "answer OK", "type OtherDescription Service both split ACs", "tap NextButton",
                    "pick PickerPaymentType 1", "tap NextButton", "type LaborAmount 5000", "tap NextButton", "type MaterialAmount x", "tap NextButton", "tap NextButton");
                Assert.Contains("label: Thank you! The crew has been hired successfully.\n", finish);
                // The Projects row shows Rs.5,000, which equals the labour amount. Two backs from
                // the finish page return to the Projects list.
                Assert.Matches(@"1\. .*AC Install and Repair Services \| .* \| Rs\.5,000 \| just now \| In Progress\n",
                    Run(phone, "tap Finish", "back", "back"));
            }
        }
    }
}
