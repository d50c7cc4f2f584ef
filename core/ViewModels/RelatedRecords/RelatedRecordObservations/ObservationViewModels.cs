/*
 * Lists and adds one call's observations. ObservationsHolderViewModel reads the call's observation
 * entries from the local call records and rebuilds its text list whenever a
 * ReloadRelatedRecordsMessage is published. ObservationCreatorViewModel is a template capture
 * under the Observations key. After saving it publishes that message and opens the holder on the
 * same call.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordObservations
{
    /// <summary>The observations captured in a call; reloads when one is added.</summary>
    public class ObservationsHolderViewModel : MvxViewModel<int>
    {
        private readonly LocalStore _store;
        /// <summary>
        /// The token is kept in a field because MvvmCross messenger subscriptions are weak by
        /// default, and losing the token would end the reloads.
        /// </summary>
        private readonly MvxSubscriptionToken _reloadToken;
        private int _callId;

        public ObservationsHolderViewModel(LocalStore store, IMvxNavigationService navigation, IMvxMessenger messenger)
        {
            _store = store;
            AddCommand = new MvxCommand(() => navigation.Navigate<ObservationCreatorViewModel, int>(_callId));
            // Any reload message from any sender triggers Load, using the _callId that Prepare
            // last set.
            _reloadToken = messenger.Subscribe<ReloadRelatedRecordsMessage>(_ => Load());
        }

        public MvxObservableCollection<string> Observations { get; } = new MvxObservableCollection<string>();

        public IMvxCommand AddCommand { get; }

        public override void Prepare(int callId)
        {
            _callId = callId;
            Load();
        }

        /// <summary>
        /// Each row is the entry's date, a space, then its answer values joined by ", ". For
        /// example, date D with answers a and b gives "D a, b", and an empty answer leaves an empty
        /// slot between the commas.
        /// </summary>
        private void Load() => Observations.ReplaceWith(LocalCallRecords.Items(_store, _callId, LocalCallRecords.Observations)
            .Select(o => (string)o["date"] + " " + string.Join(", ", ((Newtonsoft.Json.Linq.JObject)o["answers"]).Properties().Select(p => (string)p.Value))));
    }

    /// <summary>Captures an observation from the "Observation" template.</summary>
    public class ObservationCreatorViewModel : TemplateCaptureViewModel
    {
        private readonly IMvxMessenger _messenger;

        public ObservationCreatorViewModel(LocalStore store, IMvxNavigationService navigation, IMvxMessenger messenger) : base(store, navigation, "Observation", LocalCallRecords.Observations)
        {
            _messenger = messenger;
        }

        protected override void Saved()
        {
            // Publishing first lets a holder that is already open reload; then a holder opens on
            // the same call.
            _messenger.Publish(new ReloadRelatedRecordsMessage(this));
            Navigation.Navigate<ObservationsHolderViewModel, int>(CallId);
        }
    }
}
