using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Zenvinex.Mobile.Fusion.Core.Services.Storage
{
    /// <summary>The user's work on calls kept in the app's folder: open calls and closed calls waiting for upload.</summary>
    public static class LocalCalls
    {
        /// <summary>Closed calls waiting for upload.</summary>
        public static int ToUploadCount(LocalStore store) => Array(store, LocalStore.ClosedCallsFile).Count;

        /// <summary>Whether a call started on the device is open and has not expired (a call the data set no longer holds counts).</summary>
        public static bool NonExpiredInProgress(LocalStore store, DateTime today)
        {
            var calls = store.ReadDataSet().Calls;
            return Array(store, LocalStore.OpenCallsFile).Any(record =>
            {
                var call = calls.FirstOrDefault(c => c.Id == CallId(record));
                return call?.LatestDate == null || call.LatestDate.Value.Date >= today.Date;
            });
        }

        /// <summary>Whether the device holds answers of the call, open or closed.</summary>
        public static bool HasAnswers(LocalStore store, int callId)
        {
            return Array(store, LocalStore.OpenCallsFile).Concat(Array(store, LocalStore.ClosedCallsFile))
                .Any(record => CallId(record) == callId && (record as JObject)?.GetValue("answers", StringComparison.OrdinalIgnoreCase) is JArray answers && answers.Count > 0);
        }

        /// <summary>Whether the call was started on the device and is not closed yet.</summary>
        public static bool IsOpen(LocalStore store, int callId) => Array(store, LocalStore.OpenCallsFile).Any(record => CallId(record) == callId);

        /// <summary>Starts the call on the device: its open record {"callId", "answers": []}, unless it has one already.</summary>
        public static void Open(LocalStore store, int callId)
        {
            var records = Array(store, LocalStore.OpenCallsFile);
            if (records.Any(record => CallId(record) == callId))
                return;
            records.Add(NewRecord(callId));
            store.Write(LocalStore.OpenCallsFile, records);
        }

        /// <summary>Leaves the call incomplete: it is retained, and can't be saved until an answer changes.</summary>
        public static void Retain(LocalStore store, int callId)
        {
            var records = Array(store, LocalStore.OpenCallsFile);
            if (Record(records, callId) is JObject record)
            {
                record["retained"] = Answers(record);
                store.Write(LocalStore.OpenCallsFile, records);
            }
        }

        /// <summary>Whether the call was left incomplete and no answer has changed since.</summary>
        public static bool IsRetained(LocalStore store, int callId) =>
            Record(Array(store, LocalStore.OpenCallsFile), callId) is JObject record && (string)record["retained"] == Answers(record);

        /// <summary>
        /// Closes the open call for upload: its record (answers, related records, audits, observations) goes to the
        /// closed calls with the day it was saved and the photos its answers, audits and observations name, each as
        /// {"file", "data" (base64)}.
        /// </summary>
        public static void Close(LocalStore store, int callId, DateTime saved)
        {
            var open = Array(store, LocalStore.OpenCallsFile);
            if (Record(open, callId) is not JObject record)
                return;
            record.Remove();
            record.Remove("retained");
            record["saved"] = saved.ToString("yyyy-MM-dd HH:mm");
            record["photos"] = new JArray(record.SelectTokens("answers[*].value").Concat(record.SelectTokens("$['audits','observations'][*].answers.*"))
                .Select(v => (v as JValue)?.Value as string)
                .Where(v => v != null && v.StartsWith(store.Folder) && System.IO.File.Exists(v))
                .Select(v => new JObject { ["file"] = System.IO.Path.GetFileName(v), ["data"] = Convert.ToBase64String(System.IO.File.ReadAllBytes(v)) }));
            var closed = Array(store, LocalStore.ClosedCallsFile);
            closed.Add(record);
            store.Write(LocalStore.OpenCallsFile, open);
            store.Write(LocalStore.ClosedCallsFile, closed);
        }

        /// <summary>Plans the call for that day in the data set (the rest of it is kept as it is); false when it holds no such call.</summary>
        public static bool SetPlannedStart(LocalStore store, int callId, DateTime day)
        {
            var dataSet = store.Read<JObject>(LocalStore.DataSetFile);
            var call = (dataSet?.GetValue("calls", StringComparison.OrdinalIgnoreCase) as JArray)?
                .OfType<JObject>().FirstOrDefault(c => (int?)c.GetValue("id", StringComparison.OrdinalIgnoreCase) == callId);
            if (call == null)
                return false;
            call["plannedStart"] = day.ToString("yyyy-MM-dd");
            store.Write(LocalStore.DataSetFile, dataSet);
            return true;
        }

        /// <summary>
        /// Removes the call from the device: its open or closed record and the data set's entry (the rest of
        /// the data set is kept as it is). False when the device holds no such call.
        /// </summary>
        public static bool Delete(LocalStore store, int callId)
        {
            var deleted = false;
            foreach (var file in new[] { LocalStore.OpenCallsFile, LocalStore.ClosedCallsFile })
            {
                var records = Array(store, file);
                var matches = records.Where(r => CallId(r) == callId).ToList();
                if (matches.Count == 0)
                    continue;
                matches.ForEach(r => r.Remove());
                store.Write(file, records);
                deleted = true;
            }

            var dataSet = store.Read<JObject>(LocalStore.DataSetFile);
            if (dataSet?.GetValue("calls", StringComparison.OrdinalIgnoreCase) is JArray calls)
            {
                var matches = calls.Where(c => (int?)(c as JObject)?.GetValue("id", StringComparison.OrdinalIgnoreCase) == callId).ToList();
                if (matches.Count > 0)
                {
                    matches.ForEach(c => c.Remove());
                    store.Write(LocalStore.DataSetFile, dataSet);
                    deleted = true;
                }
            }
            return deleted;
        }

        /// <summary>A started call's record, before any work is kept in it.</summary>
        internal static JObject NewRecord(int callId) => new JObject { ["callId"] = callId, ["answers"] = new JArray() };

        /// <summary>The records of the file (open or closed calls); none when it is missing or unreadable.</summary>
        internal static JArray Array(LocalStore store, string file)
        {
            try
            {
                return store.Read<JArray>(file) ?? new JArray();
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return new JArray();
            }
        }

        internal static JToken Record(JArray records, int callId) => records.FirstOrDefault(r => CallId(r) == callId);

        private static string Answers(JObject record) => record["answers"]?.ToString(Newtonsoft.Json.Formatting.None) ?? "";

        private static int? CallId(JToken record) => (int?)(record as JObject)?.GetValue("callId", StringComparison.OrdinalIgnoreCase);
    }
}
