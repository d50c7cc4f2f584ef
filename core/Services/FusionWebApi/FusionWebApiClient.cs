/*
 * Calls the Fusion web API over one shared HttpClient and turns every answer into an app result
 * code rather than an exception. Each public method sends through Send, or builds its own request
 * for the PDF, then checks the status: a 200 yields the payload, and anything else goes to CodeOf,
 * which reads the body's code field and falls back to a default chosen per call. Network failures
 * and the 30-second timeout surface as HttpRequestException or TaskCanceledException and become
 * ConnectionError. Calls that need a signed-in user take the session token and send it as a bearer
 * header; the diagnostics calls send none.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Diagnostics;
using Zenvinex.Mobile.Fusion.Core.Services.Authentication;
using Zenvinex.Mobile.Fusion.Core.Services.Config;

namespace Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi
{
    /// <summary>
    /// The Fusion web API at AppSettings.ApiUrl. Requests and answers are camel-cased JSON; a refusal
    /// carries {"code": NAME} with NAME one of the app's AuthenticationResponseCode or SyncCode names.
    /// </summary>
    public class FusionWebApiClient
    {
        /// <summary>
        /// One client for the whole app, shared by all instances, so connections are reused; its
        /// 30-second Timeout ends a stalled request with TaskCanceledException, which every method
        /// treats as a connection error.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        /// <summary>
        /// Used only when sending, so request objects go out with camel-case property names.
        /// Answers are read with JsonConvert defaults, whose property matching ignores case, so
        /// camel-case answer fields still fill the PascalCase classes.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        /// <summary>POST api/authenticate {userName, password, deviceId} -> {userName, token, refreshToken}.</summary>
        public async Task<(AuthenticationResponseCode Code, UserSession Session)> Authenticate(string userName, string password, string deviceId)
        {
            try
            {
                // No token is passed, since signing in is what produces one, so Send adds no
                // Authorization header.
                var (status, body) = await Post("api/authenticate", new { userName, password, deviceId }, null).ConfigureAwait(false);
                if (status == HttpStatusCode.OK)
                    return (AuthenticationResponseCode.SUCCESS, JsonConvert.DeserializeObject<UserSession>(body));
                // A refusal body such as {"code":"INVALID_CREDENTIALS"} maps to that code; a body
                // with no readable code, such as an HTML error page, falls back to SERVER_ERROR.
                return (CodeOf(body, AuthenticationResponseCode.SERVER_ERROR), null);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return (AuthenticationResponseCode.CONNECTION_ERROR, null);
            }
        }

        /// <summary>
        /// POST api/upgrade-check {appVersion, deviceId} with the session token as bearer -> {code}:
        /// Success, FUSION_UPGRADE_AVAILABLE, ExpiredLicense, RefreshTokenNotFound or UNAUTHORISED.
        /// </summary>
        public async Task<SyncCode> UpgradeCheck(string token, string appVersion, string deviceId)
        {
            try
            {
                var (status, body) = await Post("api/upgrade-check", new { appVersion, deviceId }, token).ConfigureAwait(false);
                // The code is read from the body even on a 200, so the answer must carry
                // {"code":"Success"}; with no readable code, a 401 becomes UNAUTHORISED and any
                // other status, 200 included, becomes UNKNOWN.
                return CodeOf(body, status == HttpStatusCode.Unauthorized ? SyncCode.UNAUTHORISED : SyncCode.UNKNOWN);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return SyncCode.ConnectionError;
            }
        }

        /// <summary>
        /// GET api/dataset with the session token as bearer -> the user's data set (JSON text, Success),
        /// or {code}: UNAUTHORISED, RefreshTokenNotFound or ExpiredLicense.
        /// </summary>
        public async Task<(SyncCode Code, string DataSet)> DownloadDataSet(string token)
        {
            try
            {
                // A GET sends no body, so content is null and Send leaves Content unset.
                var (status, body) = await Send(HttpMethod.Get, "api/dataset", null, token).ConfigureAwait(false);
                // On success the raw JSON text is returned unparsed for the caller to read.
                if (status == HttpStatusCode.OK)
                    return (SyncCode.Success, body);
                return (CodeOf(body, status == HttpStatusCode.Unauthorized ? SyncCode.UNAUTHORISED : SyncCode.UNKNOWN), null);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return (SyncCode.ConnectionError, null);
            }
        }

        /// <summary>
        /// POST api/calls {calls: [...]} with the session token as bearer -> {received} (Success),
        /// or {code} as DownloadDataSet.
        /// </summary>
        public async Task<(SyncCode Code, int Received)> UploadCalls(string token, JArray calls)
        {
            try
            {
                // The array is wrapped as {"calls":[...]}; on success Received is the answer's
                // received value, and it is 0 on every failure path.
                var (status, body) = await Post("api/calls", new { calls }, token).ConfigureAwait(false);
                if (status == HttpStatusCode.OK)
                    return (SyncCode.Success, JsonConvert.DeserializeObject<UploadAnswer>(body).Received);
                return (CodeOf(body, status == HttpStatusCode.Unauthorized ? SyncCode.UNAUTHORISED : SyncCode.UNKNOWN), 0);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return (SyncCode.ConnectionError, 0);
            }
            catch (JsonException)
            {
                return (SyncCode.UNKNOWN, 0);
            }
        }

        /// <summary>
        /// POST api/assessments {assessment: {...}} with the session token as bearer -> {received} (Success),
        /// or {code} as DownloadDataSet.
        /// </summary>
        public async Task<SyncCode> UploadAssessment(string token, object assessment)
        {
            try
            {
                var (status, body) = await Post("api/assessments", new { assessment }, token).ConfigureAwait(false);
                // Unlike UpgradeCheck, a 200 counts as Success without reading the body.
                return status == HttpStatusCode.OK ? SyncCode.Success : CodeOf(body, status == HttpStatusCode.Unauthorized ? SyncCode.UNAUTHORISED : SyncCode.UNKNOWN);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return SyncCode.ConnectionError;
            }
        }

        /// <summary>
        /// POST api/diagnostics/sessions {deviceId, appVersion, androidVersion, model, appName} ->
        /// {code: SessionCreated or SessionExists, sessionId, displayCode}: the device's open session, or a new one.
        /// </summary>
        public async Task<(MessageString.DiagnosticResultCode Code, DiagnosticSession Session)> StartDiagnosticSession(
            string deviceId, string appVersion, string androidVersion, string model, string appName)
        {
            try
            {
                // No token is sent, so this call works without a signed-in session.
                var (status, body) = await Post("api/diagnostics/sessions", new { deviceId, appVersion, androidVersion, model, appName }, null).ConfigureAwait(false);
                // The code is read whatever the status, so a non-200 answer can still report a
                // precise code, while the session object is parsed only from a 200.
                var code = CodeOf(body, MessageString.DiagnosticResultCode.Unknown);
                return (code, status == HttpStatusCode.OK ? JsonConvert.DeserializeObject<DiagnosticSession>(body) : null);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return (MessageString.DiagnosticResultCode.ConnectionError, null);
            }
        }

        /// <summary>POST api/diagnostics/sessions/ID/validate {supportCode} -> {code: SessionValid, InvalidSupportCode or SessionNotFound}.</summary>
        public async Task<MessageString.DiagnosticResultCode> ValidateSupportCode(string sessionId, string supportCode)
        {
            try
            {
                // The status is discarded and only the body's code decides the result; a body
                // without one gives Unknown. The session id is escaped so characters such as /
                // stay inside one path segment.
                var (_, body) = await Post("api/diagnostics/sessions/" + Uri.EscapeDataString(sessionId) + "/validate", new { supportCode }, null).ConfigureAwait(false);
                return CodeOf(body, MessageString.DiagnosticResultCode.Unknown);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return MessageString.DiagnosticResultCode.ConnectionError;
            }
        }

        /// <summary>
        /// POST api/diagnostics/sessions/ID/data {supportCode, files: [{name, content}]} -> {code: TransferComplete, received},
        /// or {code: InvalidSupportCode or SessionNotFound}. The web API closes the session once it has the data.
        /// </summary>
        public async Task<MessageString.DiagnosticResultCode> TransferDiagnosticData(string sessionId, string supportCode, List<DiagnosticFile> files)
        {
            try
            {
                var (_, body) = await Post("api/diagnostics/sessions/" + Uri.EscapeDataString(sessionId) + "/data", new { supportCode, files }, null).ConfigureAwait(false);
                // The fallback is TransferFailed rather than Unknown, so an answer with no
                // readable code reports the transfer as failed.
                return CodeOf(body, MessageString.DiagnosticResultCode.TransferFailed);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return MessageString.DiagnosticResultCode.ConnectionError;
            }
        }

        /// <summary>
        /// GET api/audits (the user's recent audits, [{id, callId, targetId, date, answered, questions}]) or
        /// api/audits/ID/report ({report}) with the session token as bearer, or {code} as DownloadDataSet.
        /// </summary>
        public async Task<(SyncCode Code, string Body)> GetAudits(string token, string auditId = null)
        {
            try
            {
                // With no id this lists the recent audits; with an id it fetches that audit's
                // report. Example: id "7" gives api/audits/7/report.
                var path = auditId == null ? "api/audits" : "api/audits/" + Uri.EscapeDataString(auditId) + "/report";
                var (status, body) = await Send(HttpMethod.Get, path, null, token).ConfigureAwait(false);
                if (status == HttpStatusCode.OK)
                    return (SyncCode.Success, body);
                return (CodeOf(body, status == HttpStatusCode.Unauthorized ? SyncCode.UNAUTHORISED : SyncCode.UNKNOWN), null);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return (SyncCode.ConnectionError, null);
            }
        }

        /// <summary>GET api/reports/FILE (the PDF) with the session token as bearer, or {code} as DownloadDataSet.</summary>
        public async Task<(SyncCode Code, byte[] Pdf)> DownloadReport(string token, string file)
        {
            try
            {
                // Built here instead of through Send because the PDF must be read as bytes, not as
                // a string.
                using var request = new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(AppSettings.ApiUrl.TrimEnd('/') + "/"), "api/reports/" + Uri.EscapeDataString(file)));
                // Unlike Send, this always sets the header, using an empty token when none is
                // given.
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token ?? "");
                using var response = await Http.SendAsync(request).ConfigureAwait(false);
                if (response.StatusCode == HttpStatusCode.OK)
                    return (SyncCode.Success, await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
                // The body is read as text only on failure, to look for a code.
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return (CodeOf(body, response.StatusCode == HttpStatusCode.Unauthorized ? SyncCode.UNAUTHORISED : SyncCode.UNKNOWN), null);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return (SyncCode.ConnectionError, null);
            }
        }

        /// <summary>
        /// Shorthand for Send with POST.
        /// </summary>
        private static Task<(HttpStatusCode Status, string Body)> Post(string path, object content, string token)
            => Send(HttpMethod.Post, path, content, token);

        /// <summary>
        /// Sends one request and returns the status and body text for every status. A non-success
        /// status does not throw, so callers decide from the status; only transport failures and
        /// the timeout escape as exceptions.
        /// </summary>
        private static async Task<(HttpStatusCode Status, string Body)> Send(HttpMethod method, string path, object content, string token)
        {
            // The base is trimmed and given exactly one trailing slash so the relative path is
            // appended. If the base ended in /fusion with no slash, Uri would replace that last
            // segment and drop it.
            using var request = new HttpRequestMessage(method, new Uri(new Uri(AppSettings.ApiUrl.TrimEnd('/') + "/"), path));
            if (content != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(content, JsonSettings), Encoding.UTF8, "application/json");
            // Empty and null tokens both mean no Authorization header.
            if (!string.IsNullOrEmpty(token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // The response is disposed when Send returns, after its body has been read into a
            // string.
            using var response = await Http.SendAsync(request).ConfigureAwait(false);
            return (response.StatusCode, await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Maps a body's code field to the enum TCode by exact, case-sensitive name. It returns
        /// fallback for an empty body, a missing or unknown code, or text that is not JSON.
        /// Example: {"code":"ExpiredLicense"} gives SyncCode.ExpiredLicense, while
        /// {"code":"expiredlicense"} gives the fallback.
        /// </summary>
        private static TCode CodeOf<TCode>(string body, TCode fallback) where TCode : struct, Enum
        {
            try
            {
                // An empty body deserializes to null, hence the null-conditional; TryParse of a
                // null code then fails and the fallback is used.
                var code = JsonConvert.DeserializeObject<CodeAnswer>(body)?.Code;
                return Enum.TryParse(code, out TCode value) ? value : fallback;
            }
            catch (JsonException)
            {
                return fallback;
            }
        }

        /// <summary>
        /// Shape of a refusal answer, {code}.
        /// </summary>
        private class CodeAnswer
        {
            public string Code { get; set; }
        }

        /// <summary>
        /// Shape of the upload answer, {received}; a missing field reads as 0.
        /// </summary>
        private class UploadAnswer
        {
            public int Received { get; set; }
        }
    }
}
