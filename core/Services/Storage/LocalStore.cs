using System;
using System.IO;
using Newtonsoft.Json;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;

namespace Zenvinex.Mobile.Fusion.Core.Services.Storage
{
    /// <summary>
    /// JSON files in the app's internal folder: MyDocuments, which LoginView records as
    /// ApplicationInfo.NativeInternalDirectory ($HOME/Documents on Linux; made on first write).
    /// </summary>
    public class LocalStore
    {
        /// <summary>The signed-in user's session (UserSession).</summary>
        public const string SessionFile = "session.json";
        /// <summary>Device and app info recorded at start (ApplicationInfo).</summary>
        public const string DeviceFile = "device.json";
        /// <summary>The synced data set, kept as the web API serves it (DataSet).</summary>
        public const string DataSetFile = "dataset.json";
        /// <summary>When the FieldView companion was last launched for its sync (FieldViewSyncStatus).</summary>
        public const string FieldViewFile = "fieldview.json";
        /// <summary>
        /// Closed calls waiting for upload, a JSON array sent to the web API as it is; each element holds
        /// the call's "callId" and its "answers" (an array).
        /// </summary>
        public const string ClosedCallsFile = "closed-calls.json";
        /// <summary>Calls started on the device and not closed yet, shaped as the closed ones.</summary>
        public const string OpenCallsFile = "open-calls.json";
        /// <summary>The audit answers of the user's recent calls, cleared at each first sync.</summary>
        public const string RecentAuditFile = "recent-audit.json";

        public string Folder => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify);

        public bool Exists(string name) => File.Exists(PathOf(name));

        public DateTime LastWriteTimeUtc(string name) => File.GetLastWriteTimeUtc(PathOf(name));

        /// <summary>The file's content, or null when there is no such file.</summary>
        public T Read<T>(string name) where T : class
        {
            var path = PathOf(name);
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : null;
        }

        public void Write<T>(string name, T value)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(PathOf(name), JsonConvert.SerializeObject(value, Formatting.Indented));
        }

        /// <summary>The synced data set; an empty one when none is synced or it cannot be read.</summary>
        public DataSet ReadDataSet()
        {
            try
            {
                return Read<DataSet>(DataSetFile) ?? new DataSet();
            }
            catch (JsonException)
            {
                return new DataSet();
            }
        }

        /// <summary>Keeps text as it is, e.g. the data set exactly as the web API served it.</summary>
        public void WriteText(string name, string text)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(PathOf(name), text);
        }

        /// <summary>Removes the file if there is one.</summary>
        public void Delete(string name)
        {
            if (Exists(name))
                File.Delete(PathOf(name));
        }

        private string PathOf(string name) => Path.Combine(Folder, name);
    }
}
