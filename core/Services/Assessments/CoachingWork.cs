using System;
using System.Threading.Tasks;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.Services.Assessments
{
    /// <summary>
    /// The coaching item chosen on the landing page and its activity, kept in the app's folder until its wrap-up is
    /// uploaded (through the assessment upload, under the same session rules).
    /// </summary>
    public class CoachingWork
    {
        public static string ActivityFile(int id) => "coaching-activity-" + id + ".json";
        private readonly LocalStore _store;
        private readonly AssessmentWork _assessments;

        public CoachingWork(LocalStore store, AssessmentWork assessments)
        {
            _store = store;
            _assessments = assessments;
        }

        public CoachingItem Item { get; set; }

        public CoachingActivity Activity { get; private set; }

        /// <summary>Raised when a save changed what the master lists: its topics, its session or the conversation's state.</summary>
        public event Action Changed;

        /// <summary>Resumes the chosen item's stored activity, else starts one on the item's topic and planned session.</summary>
        public void StartActivity()
        {
            var stored = _store.Read<CoachingActivity>(ActivityFile(Item.Id));
            Activity = stored?.CoachingId == Item.Id ? stored : new CoachingActivity
            {
                CoachingId = Item.Id,
                PersonName = Item.PersonName,
                SessionDate = Item.PlannedSession,
                Topics = { new CoachingTopic { Title = Item.Topic } }
            };
            Save();
        }

        public void Save(bool listChanged = false)
        {
            _store.Write(ActivityFile(Activity.CoachingId), Activity);
            if (listChanged)
                Changed?.Invoke();
        }

        /// <summary>Uploads the activity; once the web API has it, the stored activity is dropped.</summary>
        public async Task<SyncCode> Upload()
        {
            var code = await _assessments.Upload("coaching", Activity, Item.Id);
            if (code == SyncCode.Success)
            {
                _store.Delete(ActivityFile(Activity.CoachingId));
                Activity = null;
            }
            return code;
        }
    }
}
