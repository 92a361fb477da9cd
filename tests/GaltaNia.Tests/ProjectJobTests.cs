/*
 * Checks the Projects tab against the seeded projects: the list with each project's state, the
 * detail tabs, estimates and hiring, notes, images, and each way a lead can be edited, including
 * its address, time slot and shared location. Each test starts a fresh backend and signs in. A
 * local Run helper chains commands and returns the final screen, which the test matches as text or
 * with a regular expression. One test also creates a lead directly through ILeadService from
 * Registry before opening it in the UI.
 */
using System;
using System.IO;
using System.Linq;
using GaltaNia.Host;
using GaltaNia.Leads;
using Plugin.Geolocator;
using Xunit;

namespace GaltaNia.Tests
{
    /// <summary>
    /// The Projects tab (list, detail tabs, estimates, notes, images, the edits of a lead, its location), from the
    /// start against the server stand-in. Row 1 is the seed lead in the marketplace, 2 the hired job, 3 the done one.
    /// </summary>
    public class ProjectJobTests
    {
        /// <summary>
        /// Runs before every test, so each starts signed out and online even after the offline
        /// test.
        /// </summary>
        public ProjectJobTests()
        {
            Platform.Start();
        }

        // Runs every command in order; returns the last screen.
        static string Run(Phone phone, params string[] commands) => commands.Select(phone.Run).ToList().Last();

        [Fact]
        public void TheProjectsTabListsEveryStateAndARowOpensItsTabs()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // The list shows each project's price and state in row order: In Market Place, In
                // Progress and Done.
                Assert.Matches(@"1\. .*AC Install and Repair Services .*Rs\.5,200 onwards .*In Market Place\n  2\. .*Plumbing Services .*In Progress\n"
                    + @"  3\. .*Deep Cleaning Service .*Done", phone.Run("tab Projects"));
                var lead = phone.Run("pick list 1");
                // A lead has an Estimate tab, while the done job below shows only Details, Notes
                // and Images.
                Assert.Contains("tabs: *Details | Notes | Images | Estimate\n", lead);
                Assert.Contains("label JobDetail: Two split ACs are not cooling well; please service both and check the gas.\n", lead);
                var done = Run(phone, "back", "pick list 3");
                Assert.Contains("tabs: *Details | Notes | Images\n", done);
                Assert.Contains("label JobDetail: Deep clean of the whole house before Eid, including the sofas.\n", done);
            }
        }

        [Fact]
        public void EachEstimateShowsItsProAndPriceAndOpensItsDetail()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // Estimates are listed with their pro's name and price. The regular expression
                // allows any lines between two estimates but fixes their order.
                Assert.Matches(@"label: CoolTech AC Services\n.*\nlabel: Estimated: +Rs\.6,100\.00\n(.*\n)+label: Arctic Air Solutions\n.*\n"
                    + @"label: Estimated: +Rs\.5,200\.00\n", Run(phone, "tab Projects", "pick list 1", "tab Estimate"));
                // Tapping a pro's name opens that estimate's labour and material lines.
                var detail = phone.Run("tap \"CoolTech AC Services\"");
                Assert.Contains("label: AC general service\nlabel: Estimated Labor\nlabel: 2,300.00\n", detail);
                Assert.Contains("label: Gas top-up (if needed)\nlabel: Estimated Material\nlabel: 1,500.00\n", detail);
                // Cancel goes back to the Estimate tab, whose title line is "# Estimate
                // (Estimate)".
                Assert.StartsWith("# Estimate (Estimate)", phone.Run("tap Cancel"));
            }
        }

        [Fact]
        public void HiringFromAnEstimateMakesTheLeadAJobOfThatPro()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                Run(phone, "tab Projects", "pick list 1", "tab Estimate");
                Assert.Contains("dialog: Confirm Action: They will receive a notification that you have selected them. [OK] [Cancel]", phone.Run("tap HireButton"));
                // Confirming the hire turns row 1 into In Progress at the first estimate's price,
                // Rs.6,100, stamped "just now".
                Assert.Matches(@"1\. .*AC Install and Repair Services .*\| Rs\.6,100 \| just now \| In Progress\n", phone.Run("answer OK"));
                // The opened job now shows the hired pro.
                Assert.Contains("label: CoolTech AC Services\n", phone.Run("pick list 1"));
            }
        }

        [Fact]
        public void AnAddedNoteIsListedFirst()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // Saving shows a dialog, and answering OK returns to the notes list.
                Run(phone, "tab Projects", "pick list 1", "tab Notes", "tap \"Add Note\"", "type NoteEntry Please call before coming.", "tap SaveButton");
                // The new note is row 1, above the pro's earlier note.
                Assert.Contains("  1. Sara Ahmed | just now | Please call before coming.\n  2. CoolTech AC Services |", phone.Run("answer OK"));
            }
        }

        [Fact]
        public void AnImageIsAddedFromTheGalleryAndImagesAreCaptionedAndRemoved()
        {
            // A small temporary file is handed to the gallery picker; only its name is checked
            // later.
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // The photo command comes before "Open Gallery", so the picker returns this file.
                // The caption is typed on the page that follows.
                Run(phone, "tab Projects", "pick list 1", "tab Images", "tap \"Add Image\"", "photo " + file, "tap \"Open Gallery\"", "type Description Indoor unit");
                // The image is listed by the temp file's name after a slash, followed by its
                // caption.
                Assert.Contains("/" + Path.GetFileName(file) + "\nlabel: Indoor unit\n", phone.Run("tap SaveButton"));
                // The caption is edited through the MaterialDescription field.
                Run(phone, "tap EditButton", "type MaterialDescription Outdoor unit, roof");
                Assert.Contains("label: Outdoor unit, roof\n", phone.Run("tap SaveButton"));
                Assert.Contains("dialog: Confirmation Required: Are you sure you want to remove this image? [Yes] [No]", phone.Run("tap RemoveButton"));
                // Removing is confirmed, after which only the first image's caption is left.
                var left = phone.Run("answer Yes");
                Assert.DoesNotContain("Outdoor unit", left);
                Assert.Contains("label: Indoor unit\n", left);
            }
        }

        [Fact]
        public void ANewLeadMovesToAnotherSavedAddress()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // A lead with no estimates yet, the only kind whose address can change (electrician services).
                var electrician = new Guid("70000000-0000-0000-0000-000000000001");
                // The lead is created through the service, and .Result waits for the call to
                // finish. The assertion checks that the save reported success before the UI opens
                // it as row 1.
                Assert.True(Registry.Get<ILeadService>().SaveLead(new SaveLeadModel { SubProgramId = electrician, LaborDescription = "Fix two sockets" }).Result);
                // "pick table 2" selects the second saved address.
                Run(phone, "tab Projects", "pick list 1", "tap EditAddress", "pick table 2");
                Assert.Contains("label Address: Plot 45, Phase 5 Commercial,Lahore, Pakistan\n", phone.Run("tap Save"));
            }
        }

        [Fact]
        public void ANewTimeSlotIsSaved()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // A date ten days ahead is entered as yyyy-MM-dd and shown back as dd/MM/yyyy.
                var day = DateTime.Today.AddDays(10);
                // "pick table 3" chooses the third time slot, which the detail shows as Afternoon
                // (12pm - 3pm).
                Run(phone, "tab Projects", "pick list 1", "tap EditSummary", "type ProjectStartDate " + day.ToString("yyyy-MM-dd"), "pick table 3");
                Assert.Contains("dialog: Save: Are you sure you would like to save your changes? [Yes] [No]", phone.Run("tap SaveButton"));
                // Back and reopening the lead show the date and slot read back after the save.
                Assert.Contains("label: " + day.ToString("dd/MM/yyyy") + "\nlabel: Date\nimage: timeframe.png\nlabel: Afternoon (12pm - 3pm)\nlabel: Time\n",
                    Run(phone, "answer Yes", "back", "pick list 1"));
            }
        }

        [Fact]
        public void AnEditedDescriptionIsSaved()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                Run(phone, "tab Projects", "pick list 1", "tap EditJobDetail", "type JobDetails One split AC also leaks water.");
                // NextButton saves the description and returns to the detail page showing the new
                // text.
                Assert.Contains("label JobDetail: One split AC also leaks water.\n", phone.Run("tap NextButton"));
            }
        }

        [Fact]
        public void AnAddedServiceAndAChangedQuantityAreSaved()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // AC gas refill is added, and the quantity 3 is then typed for the existing AC
                // general service. The result below shows 3 Each for it and 1 Each for the added
                // service.
                Run(phone, "tab Projects", "pick list 1", "tap EditLabour", "tap AddButton", "tap \"AC gas refill\"", "tap NextButton", "type Quantity 3");
                // The save asks for confirmation, then reports that the change request was sent.
                Assert.Contains("dialog: Modify: Do you want to modify? [Yes] [No]", phone.Run("tap SaveButton"));
                Assert.Contains("dialog: Success: Your request to modify has been sent successfully. [OK]", phone.Run("answer Yes"));
                Assert.Contains("label: AC general service\nlabel: 3 Each\nlabel: AC gas refill\nlabel: 1 Each\n", phone.Run("answer OK"));
            }
        }

        [Fact]
        public void AnEditedMaterialIsSaved()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // The field name MaterailDetail is used exactly as the page names it.
                Run(phone, "tab Projects", "pick list 1", "tap EditMaterial", "type MaterailDetail Copper pipe 2 m", "tap SaveButton");
                // The Yes answer confirms the save and returns to the details, where the new
                // material text follows its edit button.
                Assert.Contains("label: Material Details\nbutton EditMaterial\nlabel: Copper pipe 2 m\n", phone.Run("answer Yes"));
            }
        }

        [Fact]
        public void TheSharedLocationBecomesTheJobsMap()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // The location command sets the device position that MarkLoc shares with the job.
                try
                {
                    Run(phone, "location 31.5497 74.3436", "tab Projects", "pick list 1", "tap MarkLoc");
                    Assert.StartsWith("# Details (DetailPage)", phone.Run("tap SaveButton"));
                    // The job's map image is a static map centred on the shared coordinates.
                    Assert.Contains("staticmap?center=31.5497,74.3436&", Run(phone, "back", "pick list 1"));
                }
                finally
                {
                    // The position is cleared even when an assertion fails, so later tests see no
                    // location.
                    CrossGeolocator.Current.Position = null;
                }
            }
        }

        [Fact]
        public void AnEmptyNoteTheLastServiceAndAnOfflineRefreshAreRefused()
        {
            using (new Server())
            using (var phone = new Phone())
            {
                phone.Start();
                Platform.SignIn(phone);
                // Saving an empty note is refused with a prompt instead of adding it.
                Run(phone, "tab Projects", "pick list 1", "tab Notes", "tap \"Add Note\"");
                Assert.Contains("dialog: Please add your message below [OK]", phone.Run("tap SaveButton"));
                Run(phone, "answer OK", "back", "tab Details", "tap EditLabour");
                // Removing the only labour service is refused, because at least one must remain.
                Assert.Contains("Atleast one service is required. [OK]", phone.Run("tap RemoveButton"));
                // The offline command turns connectivity off, and Platform.Start turns it back on
                // before the next test.
                Run(phone, "answer OK", "back", "back", "offline");
                // Refreshing the list while offline shows the No Internet dialog.
                Assert.Contains("dialog: No Internet", phone.Run("tap refresh"));
                phone.Run("answer OK");
            }
        }
    }
}
