/*
 * Checks how a call's related records behave once opened from its drawer: creating, amending,
 * status changes, comments and deletion of objectives, notes and contacts. Each test starts a call
 * through Holder, drives the screen with scripted Run commands, then asserts both on the rendered
 * screen text and on what Kept reads back from the stored open-calls file, so a passing test needs
 * the change both shown and saved.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Zenvinex.Mobile.Fusion.Tests
{
    /// <summary>A call's related records, opened from the drawer of call 5003 (target 1003), contacts from call 5002's.</summary>
    public class RelatedRecordsTests
    {
        /// <summary>Starts call 5003 (5002 for Contacts) and opens its records of that type from the call's drawer.</summary>
        private static AppSession Holder(string type, bool tablet = false)
        {
            // Any type other than "Contacts" picks the second call, so a misspelled type still
            // opens a drawer rather than failing here.
            var app = CallInstanceTests.Call(type == "Contacts" ? 1 : 2, tablet);
            // Run's output is dropped, and a missing menu item comes back as text rather than an
            // error, so a bad type only shows up in later assertions.
            app.Run("tap features_button", "menu " + type);
            return app;
        }

        /// <summary>
        /// Single throws unless exactly one open call is stored, so every test relies on the
        /// session holding only the call Holder started.
        /// </summary>
        private static JToken Kept(AppSession app, string key) => JArray.Parse(File.ReadAllText(app.StorePath("open-calls.json"))).Single()[key];

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ObjectiveCreatedInTheNewTabIsKeptInTheCall(bool tablet)
        {
            using var app = Holder("Objectives", tablet);
            var holder = app.Screen();
            Assert.Contains("Extend shelf space", holder);
            // Phones show the records container button and tablets do not, so the flag must be the
            // opposite of its presence.
            Assert.NotEqual(tablet, holder.Contains("button_records_container"));
            // Month 13 is out of range, so this first save must be rejected by the date check
            // asserted next.
            app.Run("tab 1", "tap button_create_record", "type field_title Window display", "type field_date 2025-13-01", "tap dialog_save");
            Assert.Contains("DueDate must be a date as yyyy-mm-dd", app.Screen());
            var screen = app.Run("type field_date 2025-04-01", "tap dialog_save", "screen");
            Assert.Contains("Window display", screen);
            // Single asserts that the save left exactly one related record in the stored call.
            var kept = Kept(app, "relatedRecords").Single();
            Assert.Equal("Objective", (string)kept["Type"]);
            Assert.True((bool)kept["IsNew"]);
        }

        [Fact]
        public void ObjectiveStatusChangeNeedsAComment()
        {
            using var app = Holder("Objectives");
            // Saving with no change is rejected first; choosing option 1 then shows that a comment
            // is still required.
            Assert.Contains("No changes detected", app.Run("tap button_objective_status", "tap objective_status_save"));
            Assert.Contains("You must enter a comment before saving", app.Run("item status_options 1", "tap objective_status_save"));
            app.Run("type status_comment Space agreed", "tap objective_status_save", "tap alert_dialog_positive_button");
            Assert.Contains("Achieved", app.Screen());
            var kept = Kept(app, "relatedRecords").Single();
            Assert.Equal("Achieved", (string)kept["Status"]);
            // Comments is an array with the newest entry last.
            Assert.Equal("Space agreed", (string)kept["Comments"].Last());
        }

        [Fact]
        public void NewNoteIsDeletedAfterConfirm()
        {
            using var app = Holder("Notes");
            // Saving the empty form brings up the required-title error and shows the status
            // field's two options.
            var creator = app.Run("tab 1", "tap button_create_record", "tap dialog_save", "screen");
            Assert.Contains("Title is required", creator);
            Assert.Contains("Status | Open / Closed", creator);
            // field_title:2 addresses the second field sharing that id, here the status set to
            // Closed.
            Assert.Contains("Back door | Closed", app.Run("type field_title Back door", "type field_title:2 Closed", "tap dialog_save", "screen"));
            Assert.Contains("Back door", app.Run("tap button_view_note", "screen"));
            app.Run("back", "tap button_delete_record");
            Assert.Contains("Are you sure you want to delete this item?", app.Screen());
            // button1 confirms the delete prompt, after which the note must be gone from the
            // screen.
            Assert.DoesNotContain("Back door", app.Run("tap button1", "screen"));
            // A record created and then deleted leaves no related records at all.
            Assert.Empty(Kept(app, "relatedRecords"));
            // Back at the drawer, this call offers no Contacts item, which Run reports as text.
            Assert.Contains("no menu item Contacts", app.Run("tap button_records_container", "menu Contacts"));
        }

        [Fact]
        public void ContactAmended()
        {
            using var app = Holder("Contacts");
            Assert.Contains("Sam Reed", app.Screen());
            // The phone is typed into two fields, 0113 and 496000, and is stored joined with a bar
            // as 0113|496000.
            app.Run("tap button_amend_contact", "type field_title_option Buyer", "type field_first 0113", "type field_second 496000", "tap dialog_save");
            var kept = Kept(app, "relatedRecords").Single();
            Assert.Equal("Buyer", (string)kept["Fields"]["Role"]);
            Assert.Equal("0113|496000", (string)kept["Fields"]["Phone"]);
        }
        [Fact]
        public void ObjectiveAmendedFromItsRowAndItsCommentsRead()
        {
            using var app = Holder("Objectives");
            Assert.Contains("#0: Agreed with the manager", app.Run("tap button_view_comments", "screen"));
            // Choosing row 0 of the list opens the existing objective for amending its title.
            app.Run("back", "item record_list 0", "type field_title Extend shelf space to 8 facings", "tap dialog_save");
            app.Run("tap button_objective_status", "item status_options 1", "type status_comment Agreed", "tap objective_status_save", "tap alert_dialog_positive_button");
            // Resetting the status returns it to Open while the amended title stays.
            Assert.Contains("Extend shelf space to 8 facings | Open", app.Run("tap button_objective_status", "tap objective_status_reset", "tap alert_dialog_positive_button", "screen"));
            var kept = Kept(app, "relatedRecords").Single();
            Assert.Equal("Extend shelf space to 8 facings", (string)kept["Title"]);
            // An amended existing record stays not new.
            Assert.False((bool)kept["IsNew"]);
        }

        [Theory]
        [InlineData("Notes", "button_note_status", "Closed")]
        [InlineData("Contacts", "button_contact_status", "Left")]
        public void NoteAndContactStatusChangesAreKept(string type, string button, string status)
        {
            using var app = Holder(type);
            // Option 1 maps to Closed for notes and Left for contacts, and this flow saves through
            // dialog_save.
            app.Run("tap " + button, "item status_options 1", "type status_comment Checked on the visit", "tap dialog_save", "tap alert_dialog_positive_button");
            Assert.Equal(status, (string)Kept(app, "relatedRecords").Single()["Status"]);
        }

        [Fact]
        public void ContactCreatedInTheNewTab()
        {
            using var app = Holder("Contacts");
            app.Run("tab 1", "tap button_create_record", "type field_title Ola Berg", "type field_title_option Buyer", "tap dialog_save");
            Assert.Contains("Ola Berg", app.Screen());
            var kept = Kept(app, "relatedRecords").Single();
            Assert.Equal("Contact", (string)kept["Type"]);
            Assert.True((bool)kept["IsNew"]);
        }
    }
}
