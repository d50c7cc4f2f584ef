using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Authentication;
using Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.Services.Assessments
{
    /// <summary>
    /// The user's assessment work shared by the assessment screens: the assessment chosen on the landing page,
    /// the activity being worked through (kept in the app's folder until uploaded) and the uploads to the web API.
    /// </summary>
    public class AssessmentWork
    {
        public static string ActivityFile(int id) => "assessment-activity-" + id + ".json";
        /// <summary>The growth map's scores, 1 to 4 in this order.</summary>
        public static readonly List<string> GrowthMap = new List<string> { "1 Emerging", "2 Developing", "3 Established", "4 Leading" };
        private readonly LocalStore _store;
        private readonly FusionWebApiClient _webApi;

        public AssessmentWork(LocalStore store, FusionWebApiClient webApi)
        {
            _store = store;
            _webApi = webApi;
        }

        public PersonalAssessment Assessment { get; set; }

        public AssessmentInstance Instance { get; private set; }

        /// <summary>Raised when the activity was saved (the master list follows its objectives).</summary>
        public event Action Changed;

        /// <summary>The assessment screens open, so that leaving for home closes them all.</summary>
        public List<IMvxViewModel> Screens { get; } = new List<IMvxViewModel>();

        /// <summary>Resumes the chosen assessment's stored activity, else starts one from the assessment.</summary>
        public void StartActivity()
        {
            var stored = _store.Read<AssessmentInstance>(ActivityFile(Assessment.Id));
            Instance = stored?.AssessmentId == Assessment.Id ? stored : new AssessmentInstance
            {
                AssessmentId = Assessment.Id,
                PersonName = Assessment.PersonName,
                Title = Assessment.Title,
                IsAssessorAssessmentActivity = Assessment.IsAssessorAssessmentActivity,
                AssessmentStatus = Assessment.AssessmentStatus,
                Objectives = Assessment.Objectives.Select(Header).ToList()
            };
            Save();
        }

        public static AssessmentActivityHeader Header(AssessmentObjective objective)
            => new AssessmentActivityHeader { Title = objective.Title, Category = objective.Category, IsRestricted = objective.IsRestricted };

        public void Save()
        {
            _store.Write(ActivityFile(Instance.AssessmentId), Instance);
            Changed?.Invoke();
        }

        /// <summary>Closes the assessment screens, newest first, back to the dashboard.</summary>
        public void CloseScreens(IMvxNavigationService navigation)
        {
            for (var i = Screens.Count - 1; i >= 0; i--)
                _ = navigation.Close(Screens[i]);
            Screens.Clear();
        }

        /// <summary>
        /// Sends a confirmation or an activity of the chosen assessment (or of the item with the given id); a token the
        /// web API refuses marks the session for reauthentication.
        /// </summary>
        public async Task<SyncCode> Upload(string kind, object content, int? id = null)
        {
            var session = _store.Read<UserSession>(LocalStore.SessionFile);
            if (string.IsNullOrEmpty(session?.Token))
                return SyncCode.UNAUTHORISED;
            var code = await _webApi.UploadAssessment(session.Token, new { kind, assessmentId = id ?? Assessment.Id, content });
            if ((code == SyncCode.UNAUTHORISED || code == SyncCode.RefreshTokenNotFound) && !session.NeedsReauthentication)
            {
                session.NeedsReauthentication = true;
                _store.Write(LocalStore.SessionFile, session);
            }
            if (code == SyncCode.Success && kind == "activity")
            {
                _store.Delete(ActivityFile(Instance.AssessmentId));
                Instance = null;
            }
            return code;
        }

        /// <summary>Refusals the user answers by signing in again.</summary>
        public static bool NeedsSignIn(SyncCode code)
            => code == SyncCode.UNAUTHORISED || code == SyncCode.RefreshTokenNotFound || code == SyncCode.ExpiredLicense;

        /// <summary>The average of the given scores to one decimal, or "-" when none is scored.</summary>
        public static string Average(IEnumerable<int?> scores)
        {
            var scored = scores.Where(s => s.HasValue).Select(s => s.Value).ToList();
            return scored.Count == 0 ? "-" : scored.Average().ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
