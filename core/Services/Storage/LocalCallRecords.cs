using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Zenvinex.Mobile.Fusion.Core.DataCapture.RelatedRecords;

namespace Zenvinex.Mobile.Fusion.Core.Services.Storage
{
    /// <summary>A related record kept in a call: one created in the call (IsNew) or a changed copy of the target's.</summary>
    public class CallRelatedRecord : RelatedRecord
    {
        /// <summary>Objective, Note or Contact.</summary>
        public string Type { get; set; }
        public bool IsNew { get; set; }
    }

    /// <summary>
    /// A call's related records, audits and observations, kept in its record of LocalStore.OpenCallsFile under
    /// "relatedRecords", "audits" and "observations", so that they go up with the call.
    /// </summary>
    public static class LocalCallRecords
    {
        public const string RelatedRecords = "relatedRecords";
        public const string Audits = "audits";
        public const string Observations = "observations";

        public static List<CallRelatedRecord> Records(LocalStore store, int callId, string type) =>
            Items(store, callId, RelatedRecords).Select(i => i.ToObject<CallRelatedRecord>()).Where(r => r.Type == type).ToList();

        /// <summary>Adds the record, or replaces the one of the same type and id.</summary>
        public static void Save(LocalStore store, int callId, CallRelatedRecord record)
        {
            Update(store, callId, RelatedRecords, items =>
            {
                Match(items, record.Type, record.Id).ForEach(i => i.Remove());
                items.Add(JObject.FromObject(record));
            });
        }

        /// <summary>Removes the call's record of that type and id; false when it holds none.</summary>
        public static bool Delete(LocalStore store, int callId, string type, int id)
        {
            var found = false;
            Update(store, callId, RelatedRecords, items =>
            {
                var matches = Match(items, type, id);
                matches.ForEach(i => i.Remove());
                found = matches.Count > 0;
            });
            return found;
        }

        /// <summary>The items kept under key in the call's record (none when the call has no record).</summary>
        public static List<JObject> Items(LocalStore store, int callId, string key) =>
            (Call(Open(store), callId)?[key] as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();

        public static void Add(LocalStore store, int callId, string key, JObject item) => Update(store, callId, key, items => items.Add(item));

        /// <summary>Changes the items under key, making the call's record (and the key) when missing.</summary>
        public static void Update(LocalStore store, int callId, string key, Action<JArray> change)
        {
            var calls = Open(store);
            var call = Call(calls, callId);
            if (call == null)
            {
                call = LocalCalls.NewRecord(callId);
                calls.Add(call);
            }
            if (call[key] is not JArray items)
                call[key] = items = new JArray();
            change(items);
            store.Write(LocalStore.OpenCallsFile, calls);
        }

        /// <summary>Whether the call was closed on the device (its work can no longer change).</summary>
        public static bool IsClosed(LocalStore store, int callId) => Call(LocalCalls.Array(store, LocalStore.ClosedCallsFile), callId) != null;

        private static List<JObject> Match(JArray items, string type, int id) =>
            items.OfType<JObject>().Where(i => (string)i["Type"] == type && (int?)i["Id"] == id).ToList();

        private static JArray Open(LocalStore store) => LocalCalls.Array(store, LocalStore.OpenCallsFile);

        private static JObject Call(JArray calls, int callId) => LocalCalls.Record(calls, callId) as JObject;
    }
}
