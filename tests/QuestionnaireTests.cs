/*
 * Fills call 5003's forms and checks each answer in the call's entry in open-calls.json, not only
 * on screen. Form starts the call through CallInstanceTests.Call and opens a form row. Answer
 * reads the stored answers back, so each step's effect can be checked as soon as it runs.
 * Signature and photo answers store a file path, which the tests open to check the image itself.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace Zenvinex.Mobile.Fusion.Tests
{
    /// <summary>Call 5003's forms (1: a plain form, 2: a grid), opened from its form list.</summary>
    public class QuestionnaireTests
    {
        /// <summary>Starts call 5003 and opens the form from its form list.</summary>
        private static AppSession Form(int formId, bool tablet = false)
        {
            var app = CallInstanceTests.Call(2, tablet);
            // Form ids count from 1 and list rows from 0, hence the minus one.
            app.Run("item form_list " + (formId - 1));
            return app;
        }

        /// <summary>
        /// Single throws unless exactly one call is open. The answer is matched on question and
        /// item id, and a null itemId matches only answers stored without an item, as plain form
        /// answers are. SingleOrDefault gives null when there is no answer yet and throws on
        /// duplicates.
        /// </summary>
        private static JObject Answer(AppSession app, int questionId, int? itemId = null) =>
            JArray.Parse(File.ReadAllText(app.StorePath("open-calls.json"))).Single()["answers"].OfType<JObject>()
                .SingleOrDefault(a => (int)a["questionId"] == questionId && (int?)a["itemId"] == itemId);

        [Fact]
        public void PlainFormKeepsEachTypedAnswerInTheCall()
        {
            using var app = Form(1);
            // Text that is not a number shows an error and stores nothing for question 2.
            var screen = app.Run("type control_text_answer Priya Shah", "type control_numeric_answer twelve", "screen");
            Assert.Contains("Enter a number", screen);
            Assert.Null(Answer(app, 2));
            // Choice answers store labels, not indices. The two multiple-choice picks are joined
            // with a comma and a space, in list order.
            app.Run("type control_numeric_answer 12", "check control_yesno_answer", "item control_singlechoice_options 1",
                "item control_multiplechoice_options 0", "item control_multiplechoice_options 2", "type control_date_answer 2025-02-03");
            Assert.Equal("Priya Shah", (string)Answer(app, 1)["value"]);
            Assert.Equal("12", (string)Answer(app, 2)["value"]);
            Assert.Equal("Yes", (string)Answer(app, 3)["value"]);
            Assert.Equal("Fair", (string)Answer(app, 4)["value"]);
            Assert.Equal("End bay, Counter", (string)Answer(app, 5)["value"]);
            Assert.Equal("2025-02-03", (string)Answer(app, 6)["value"]);
            Assert.Contains("[x] Fair", app.Screen());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GridIsAnsweredByQuestionAndByItem(bool tablet)
        {
            // Answering by question and answering by item both store under the same question and
            // item keys.
            using var app = Form(2, tablet);
            app.Run("tap landing_by_question", "item grid_questions 0", "type control_numeric_answer 4");
            Assert.Equal("4", (string)Answer(app, 21, 201)["value"]);
            // A tablet returns to the grid landing with one back. A phone needs two and must
            // reopen the grid from the form list.
            app.Run(tablet ? new[] { "back" } : new[] { "back", "back", "item form_list 1" });
            var item = app.Run("tap landing_by_item", "item grid_items 1", "screen");
            Assert.Contains("Orchard Cider 4x440ml", item);
            app.Run("check control_yesno_answer");
            Assert.Equal("Yes", (string)Answer(app, 22, 202)["value"]);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GridItemsAreFilteredScannedAndResetAndBackWarnsWhileFiltered(bool tablet)
        {
            using var app = Form(2, tablet);
            // The attribute filter hides items that do not match. Backing out while it is active
            // raises a warning, and HeaderCompleteBtn keeps the filtered list open for scanning.
            app.Run("tap landing_by_item", "tap btn_SearchCaption", "type filter_attribute Chilled", "tap filter_apply");
            var filtered = app.Screen();
            
            Assert.Contains("Orchard Cider", filtered);
            Assert.DoesNotContain("Table Wine", filtered);
            var warning = app.Run("back", "screen");
            Assert.Contains("WarningTitle TextView \"Filter active\"", warning);
            // The scanned code leaves one matching item at row 0, and only the tablet layout also
            // shows its name as a title.
            var scanned = app.Run("tap HeaderCompleteBtn", "scan 5000002", "tap item_scan", "screen");
            Assert.Contains("#0: Orchard Cider 4x440ml", scanned);
            Assert.Equal(tablet, scanned.Contains("\"Orchard Cider 4x440ml\""));
            // Confirming the warning clears the filter, and one more back leaves the by-item view.
            var reset = app.Run("back", "tap HeaderOkayButton", "screen");
            Assert.Contains("Table Wine", reset);
            Assert.DoesNotContain("ItemByQuestionView", app.Run("back", "screen"));
        }

        [Fact]
        public void DrawerOpensTheCallsNotesBesideTheGrid()
        {
            using var app = Form(2, tablet: true);
            // The tablet menu lists its entries, and choosing Notes opens them while the grid
            // stays on screen.
            var drawer = app.Run("tap landing_by_item", "tap zenvinex_fusion_fragment_tabletive_menubtn_active", "screen");
            Assert.Contains("#4: Prompts", drawer);
            var notes = app.Run("menu Notes", "screen");
            Assert.Contains("Current Notes", notes);
            Assert.Contains("grid_items", notes);
        }

        [Fact]
        public void AuditedAnswerOpensTheAuditBesideTheGrid()
        {
            using var app = Form(2, tablet: true);
            // Opening the audit stores no answer; saving the dialog stores one with its audited
            // flag set.
            var audit = app.Run("tap landing_by_question", "tap control_audit", "screen");
            Assert.Contains("Shelf clean", audit);
            Assert.Null(Answer(app, 21, 201));
            app.Run("type field_option Yes", "tap dialog_save");
            Assert.True((bool)Answer(app, 21, 201)["audited"]);
        }

        [Fact]
        public void SignatureIsKeptAsThePngOfThePad()
        {
            using var app = Form(1);
            // The stored value is a path to a PNG that holds the pad's strokes, so it must not be
            // empty.
            app.Run("tap control_signature_sign", "sign", "tap Submit");
            var signature = (string)Answer(app, 9)["value"];
            Assert.EndsWith(".png", signature);
            Assert.True(new FileInfo(signature).Length > 0);
        }

        [Fact]
        public void PhotoIsGeotaggedTurnedUprightAndResizedUnderTheSizeSettingKeepingItsExif()
        {
            using var app = Form(1);
            var camera = Path.Combine(app.DataDir, "camera.jpg");
            // The seeded Random fills the picture with the same noise on every run, and noise
            // keeps the JPEG large where a flat picture would not. EXIF orientation 6 is a quarter
            // turn, so the upright picture is portrait.
            using (var image = new Image<Rgb24>(2400, 1600))
            {
                var random = new Random(1);
                image.ProcessPixelRows(rows =>
                {
                    for (var y = 0; y < rows.Height; y++)
                        foreach (ref var pixel in rows.GetRowSpan(y))
                            pixel = new Rgb24((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));
                });
                image.Metadata.ExifProfile = new ExifProfile();
                image.Metadata.ExifProfile.SetValue(ExifTag.Orientation, (ushort)6);
                image.Metadata.ExifProfile.SetValue(ExifTag.Make, "FieldCam");
                image.SaveAsJpeg(camera);
            }
            // Caps kept photos at 60 KB. The check uses integer division by 1024, so any length
            // below 62464 bytes passes.
            File.WriteAllText(app.StorePath("photo_settings.json"), "{\"MaxImageFileSize\": 60}");
            app.Run("photo " + camera, "location 53.8 -1.55", "tap control_photo_take");
            var kept = (string)Answer(app, 10)["value"];
            Assert.True(new FileInfo(kept).Length / 1024 <= 60);
            using var photo = Image.Load(kept);
            // Upright, the picture is 1600 by 2400; 768 by 1152 is that scaled by 0.48, keeping
            // the 2:3 shape.
            Assert.Equal((768, 1152), (photo.Width, photo.Height));
            Assert.Equal("FieldCam", photo.Metadata.ExifProfile.GetValue(ExifTag.Make).Value);
            Assert.Equal("GEOTAGGING_SUCCESSFUL", photo.Metadata.ExifProfile.GetValue(ExifTag.UserComment).Value.Text);
            // Latitude 53.8 is stored as 53 degrees, 48 minutes (0.8 × 60) and 0 seconds, with a
            // seconds denominator of 1000.
            Assert.Equal("53/1 48/1 0/1000", string.Join(" ", photo.Metadata.ExifProfile.GetValue(ExifTag.GPSLatitude).Value.Select(r => r.Numerator + "/" + r.Denominator)));
            var first = File.ReadAllBytes(kept);
            // A second capture of the same camera file, with no new location step, leaves the
            // stored bytes unchanged.
            app.Run("photo " + camera, "tap control_photo_take");
            Assert.Equal(first, File.ReadAllBytes(kept));
        }
    }
}
