using System.IO;
using System.Linq;
using MvvmCross;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;

namespace Zenvinex.Mobile.Fusion.Tests
{
    /// <summary>Call 5002's forms (1: a plain form, 2: a grid), opened as the form list does until it has its screen.</summary>
    public class QuestionnaireTests
    {
        private static AppSession Form(int formId, bool tablet = false)
        {
            var app = new AppSession(tablet, syncedUser: "anna");
            app.SignIn("anna", "anna-pass-1");
            app.Host.Post(() =>
            {
                var forms = Mvx.IoCProvider.IoCConstruct<FormListViewModel>();
                forms.Prepare(5002);
                forms.EnterForm(formId);
            });
            app.Host.RunQueue();
            return app;
        }

        private static JObject Answer(AppSession app, int questionId, int? itemId = null) =>
            JArray.Parse(File.ReadAllText(app.StorePath("open-calls.json"))).Single()["answers"].OfType<JObject>()
                .SingleOrDefault(a => (int)a["questionId"] == questionId && (int?)a["itemId"] == itemId);

        [Fact]
        public void PlainFormKeepsEachTypedAnswerInTheCall()
        {
            using var app = Form(1);
            var screen = app.Run("type control_text_answer Priya Shah", "type control_numeric_answer twelve", "screen");
            Assert.Contains("Enter a number", screen);
            Assert.Null(Answer(app, 2));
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
    }
}
