// Stand-in for the app's web API server: its users, settings, the sessions it has issued, the data sets it serves, the uploads it keeps and the devices' diagnostic sessions.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;

namespace FusionServer
{
    public class ServerState
    {
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        private readonly string _dataDir;
        private readonly List<User> _users;
        private readonly Settings _settings;
        private readonly ConcurrentDictionary<string, Session> _sessions = new ConcurrentDictionary<string, Session>();
        private readonly ConcurrentDictionary<string, DiagnosticSession> _diagnosticSessions = new ConcurrentDictionary<string, DiagnosticSession>();

        /// <param name="uploadsDir">Where uploads are stored; by default a folder under the system's temp folder.</param>
        public ServerState(string dataDir, string uploadsDir = null)
        {
            _dataDir = dataDir;
            UploadsDir = string.IsNullOrEmpty(uploadsDir) ? Path.Combine(Path.GetTempPath(), "FusionServer-uploads") : uploadsDir;
            _users = Read<List<User>>(Path.Combine(dataDir, "users.json"));
            _settings = Read<Settings>(Path.Combine(dataDir, "server.json"));
        }

        /// <summary>
        /// The server holds no licence, so the upgrade check answers ExpiredLicense. Only a test
        /// that hosts the server in-process may set this.
        /// </summary>
        public bool LicenceValid { get; set; }

        public string UploadsDir { get; }

        /// <summary>A new session for a known user with the right password, else null.</summary>
        public Session SignIn(string userName, string password, string deviceId)
        {
            var user = _users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
            if (user == null || password == null || user.Password != password)
                return null;
            var session = new Session(user.UserName, NewToken(), NewToken(), deviceId ?? "");
            _sessions[session.Token] = session;
            return session;
        }

        /// <summary>The answer code to an upgrade check, named as the app's SyncCode values.</summary>
        public string UpgradeCheck(string token, string appVersion, string deviceId)
        {
            var refusal = CheckToken(token, out var session);
            if (refusal != null)
                return refusal;
            if (session.DeviceId != (deviceId ?? ""))
                return "UNAUTHORISED";
            if (!Version.TryParse(appVersion, out var version) || version < Version.Parse(_settings.CurrentAppVersion))
                return "FUSION_UPGRADE_AVAILABLE";
            return LicenceValid ? "Success" : "ExpiredLicense";
        }

        /// <summary>
        /// Null when the token's user may sync (download or upload), else the refusal code: the token's
        /// (UNAUTHORISED, RefreshTokenNotFound), then ExpiredLicense, as the server holds no licence.
        /// </summary>
        public string SyncRefusal(string token, out Session session)
        {
            return CheckToken(token, out session) ?? (LicenceValid ? null : "ExpiredLicense");
        }

        /// <summary>A target report of data/reports (a PDF); null when there is none of that name.</summary>
        public byte[] Report(string file)
        {
            var path = Path.Combine(_dataDir, "reports", Path.GetFileName(file));
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        /// <summary>The user's data set, the text of data/dataset-USER.json as it is; null when there is none.</summary>
        public string DataSet(Session session)
        {
            var path = Path.Combine(_dataDir, "dataset-" + session.UserName.ToLowerInvariant() + ".json");
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        /// <summary>Keeps an upload as UploadsDir/USER/KIND-TIME-ID.json.</summary>
        public void StoreUpload(Session session, string kind, string json)
        {
            var folder = Path.Combine(UploadsDir, session.UserName.ToLowerInvariant());
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, kind + "-" + DateTime.UtcNow.ToString("yyyyMMddTHHmmssfff") + "-" + NewToken().Substring(0, 6) + ".json");
            File.WriteAllText(path, json);
        }

        /// <summary>
        /// The audits of the user's uploaded calls, newest upload first: each with how many of the data set's
        /// audit questions it answered, and its report (the call's target and the answers).
        /// </summary>
        public List<(AuditSummary Summary, string Report)> RecentAudits(Session session)
        {
            var dataSet = JsonDocument.Parse(DataSet(session) ?? "{}").RootElement;
            var questions = Array(dataSet, "templates").Where(t => Text(t, "type") == "Audit").SelectMany(t => Array(t, "fields")).Count();
            var folder = Path.Combine(UploadsDir, session.UserName.ToLowerInvariant());
            var uploads = Directory.Exists(folder) ? Directory.GetFiles(folder, "calls-*.json").OrderByDescending(f => f) : Enumerable.Empty<string>();
            var audits = new List<(AuditSummary, string)>();
            foreach (var call in uploads.SelectMany(f => JsonDocument.Parse(File.ReadAllText(f)).RootElement.EnumerateArray()))
            {
                var callId = call.GetProperty("callId").GetInt32();
                var targetId = Array(dataSet, "calls").Where(c => c.GetProperty("id").GetInt32() == callId).Select(c => Text(c, "targetId")).FirstOrDefault() ?? "unknown";
                var index = 0;
                foreach (var audit in Array(call, "audits"))
                {
                    var answers = audit.GetProperty("answers").EnumerateObject().ToList();
                    var answered = answers.Count(a => a.Value.ValueKind == JsonValueKind.String && a.Value.GetString().Length > 0);
                    var report = $"Call {callId} at target {targetId}, {Text(audit, "date")}: {answered} of {questions} answered\n"
                        + string.Join("\n", answers.Select(a => a.Name + ": " + (a.Value.ValueKind == JsonValueKind.String ? a.Value.GetString() : "")));
                    audits.Add((new AuditSummary(callId + "-" + index++, Text(audit, "date"), answered, questions), report));
                }
            }
            return audits;
        }

        private static IEnumerable<JsonElement> Array(JsonElement element, string name) =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out var array) && array.ValueKind == JsonValueKind.Array ? array.EnumerateArray() : Enumerable.Empty<JsonElement>();

        private static string Text(JsonElement element, string name) =>
            element.TryGetProperty(name, out var value) ? value.ToString() : null;

        /// <summary>
        /// The device's open diagnostic session, or a new one (created true) with its id, the display code the
        /// user reads out and the support code only support is told (written to the server's console).
        /// </summary>
        public (DiagnosticSession Session, bool Created) DiagnosticSessionFor(string deviceId, string appVersion, string androidVersion, string model, string appName)
        {
            lock (_diagnosticSessions)
            {
                var open = _diagnosticSessions.Values.FirstOrDefault(s => s.DeviceId == deviceId);
                if (open != null)
                    return (open, false);
                var id = Guid.NewGuid().ToString("N");
                var session = new DiagnosticSession(id, id.Substring(0, 4).ToUpperInvariant() + "-" + id.Substring(4, 4).ToUpperInvariant(),
                    RandomNumberGenerator.GetInt32(100000, 1000000).ToString(), deviceId, $"{appName} {appVersion}, {model}, Android {androidVersion}");
                _diagnosticSessions[id] = session;
                Console.WriteLine($"Diagnostic session {session.DisplayCode} for device {deviceId} ({session.Device}): support code {session.SupportCode}");
                return (session, true);
            }
        }

        /// <summary>The devices' open diagnostic sessions, as support sees them.</summary>
        public IReadOnlyCollection<DiagnosticSession> DiagnosticSessions => _diagnosticSessions.Values.ToList();

        /// <summary>Null when the session is open and the support code is its own, else SessionNotFound or InvalidSupportCode.</summary>
        public string DiagnosticRefusal(string sessionId, string supportCode, out DiagnosticSession session)
        {
            if (sessionId == null || !_diagnosticSessions.TryGetValue(sessionId, out session))
            {
                session = null;
                return "SessionNotFound";
            }
            return session.SupportCode == supportCode?.Trim() ? null : "InvalidSupportCode";
        }

        /// <summary>Keeps the files as UploadsDir/diagnostics/SESSION/NAME, closes the session and returns how many it kept.</summary>
        public int StoreDiagnosticData(DiagnosticSession session, IReadOnlyCollection<DiagnosticFile> files)
        {
            var folder = Path.Combine(UploadsDir, "diagnostics", session.SessionId);
            Directory.CreateDirectory(folder);
            var kept = 0;
            foreach (var file in files)
            {
                var name = Path.GetFileName(file?.Name ?? "");
                if (name.Length == 0 || file.Content == null)
                    continue;
                File.WriteAllText(Path.Combine(folder, name), file.Content);
                kept++;
            }
            _diagnosticSessions.TryRemove(session.SessionId, out _);
            return kept;
        }

        /// <summary>Null for a token of an issued session, else UNAUTHORISED (none) or RefreshTokenNotFound (unknown).</summary>
        private string CheckToken(string token, out Session session)
        {
            session = null;
            if (string.IsNullOrEmpty(token))
                return "UNAUTHORISED";
            return _sessions.TryGetValue(token, out session) ? null : "RefreshTokenNotFound";
        }

        private static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24));

        private static T Read<T>(string path) => JsonSerializer.Deserialize<T>(File.ReadAllText(path), JsonOptions);

        public record Session(string UserName, string Token, string RefreshToken, string DeviceId);

        public record AuditSummary(string Id, string Date, int Answered, int Questions);

        public record DiagnosticSession(string SessionId, string DisplayCode, string SupportCode, string DeviceId, string Device);

        private class User
        {
            public string UserName { get; set; }
            public string Password { get; set; }
        }

        private class Settings
        {
            public string CurrentAppVersion { get; set; }
        }
    }
}
