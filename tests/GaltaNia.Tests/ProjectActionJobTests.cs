/*
 * Covers what the customer can do with a project once it is listed: cancel it, complete it, review
 * the pro, report a problem, and send messages. Each test signs the seed customer in against a
 * fresh backend. A local Run helper chains several Phone.Run commands and returns only the last
 * screen; single commands whose screen is checked go through phone.Run directly. Results are read
 * back from the Projects list rows or the detail pages.
 */
using System.Linq;
using GaltaNia.Host;
using Xunit;

namespace GaltaNia.Tests
{
    /// <summary>
    /// The project actions (cancel a lead, cancel a hired job, complete a job, review the pro, report a problem,
    /// messages), from the start against the server stand-in. Projects row 1 is the seed lead in the marketplace, 2 the
    /// hired job, 3 the done one.
    /// </summary>
    public class ProjectActionJobTests
    {
        /// <summary>
        /// A new instance is made per test, so each test starts signed out and online.
        /// </summary>
        public ProjectActionJobTests()
        {
            Platform.Start();
        }

        // Runs every command in order; returns the last screen.
        static string Run(Phone phone, params string[] commands) => commands.Select(phone.Run).ToList().Last();

        [Fact]
        public void CancellingALeadNeedsAReasonAndMarksItCancelled()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                Run(phone, "tab Projects", "pick list 1", "tap CancelButton");
                // Next before a reason is picked shows an Info dialog and stays on the question.
                Assert.Contains("dialog: Info: Please answer the question first. [OK]", phone.Run("tap Next"));
                // "pick table 2" chooses the second cancel reason. A free-text step follows, and
                // the second Next leads to the finish page.
                Run(phone, "answer OK", "pick table 2", "tap Next", "type editor Posted it twice", "tap Next");
                // Finish returns to the Projects list, where row 1 now ends in "| Cancel".
                Assert.Matches(@"1\. .*AC Install and Repair Services .*\| Cancel\n", phone.Run("tap Finish"));
            }
        }

        [Fact]
        public void CancellingAHiredJobMarksItCancelled()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                Run(phone, "tab Projects", "pick list 2", "tap Cancel", "pick table 4", "tap Next", "type editor Found someone cheaper",
                    "tap Next", "tap Finish");
                // Back leaves the finished wizard for the Projects list.
                Assert.Matches(@"2\. .*Plumbing Services .*\| Cancel\n", phone.Run("back"));
            }
        }

        [Fact]
        public void AReviewWithoutStarsIsRefusedAndOneWithStarsCountsForThePro()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                Run(phone, "tab Projects", "pick list 3", "tap ReviewProClicked");
                // Submitting without stars is refused with the generic error dialog.
                Assert.Contains("dialog: Error: An error occurred. Please try again. [OK]", phone.Run("tap Submit"));
                Run(phone, "answer OK", "pick Rating 4", "type Review Quick and tidy", "tap Submit", "back");
                // The pro shows 4 over 2 reviews, so the earlier review and the new 4-star one
                // average to 4.
                Assert.Contains("label: 4( 2 Reviews )\n", phone.Run("pick list 3"));
            }
        }

        [Fact]
        public void CompletingAJobMarksItDoneWithItsCostsAndCountsTheStars()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                Run(phone, "tab Projects", "pick list 2", "tap Complete", "type LaborCostEntry 1200", "tap Next", "type MaterialCostEntry 300",
                    "tap Next", "pick Rating 5", "tap Next", "type editor Great work", "tap Next", "tap Finish");
                // The row shows the total cost: labour 1200 plus material 300 gives Rs.1,500.
                Assert.Matches(@"2\. .*Plumbing Services .*\| Rs\.1,500 \| .* \| Done\n", phone.Run("back"));
                // The pro now has 3 reviews averaging 4.67. The new 5 stars plus two earlier
                // ratings summing to 9 give 14 / 3 ≈ 4.67.
                Assert.Contains("label: 4.67( 3 Reviews )\n", phone.Run("pick list 2"));
            }
        }

        [Fact]
        public void AReportedProblemIsThanked()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                Run(phone, "tab Projects", "pick list 3", "tap Report", "tap \"( ) Poor quality work\"", "tap Next",
                    "type editor The sofas still have stains.");
                // The thanks page must show the confirmation text and no dialog of any kind.
                var thanks = phone.Run("tap Next");
                Assert.Contains("label: Your problem has been reported.\n", thanks);
                Assert.DoesNotContain("dialog:", thanks);
            }
        }

        [Fact]
        public void AMessageSentInAThreadTopsTheInbox()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // Row 2 of the Message tab is a thread with the hired job's pro.
                Run(phone, "tab Message", "pick list 2", "type EntryMessage Can you come at 2pm instead?");
                // The sent message appears in the thread with the relative time "just now".
                Assert.Contains("label: Can you come at 2pm instead?\nlabel: just now\n", phone.Run("tap Send"));
                // Cancel leaves the thread for the inbox, where that thread has moved to row 1 and
                // shows the new message as its latest text.
                Assert.Matches(@"1\. FlowFix Plumbers  #500001 \| Can you come at 2pm instead\? \| just now", phone.Run("tap Cancel"));
            }
        }
    }
}
