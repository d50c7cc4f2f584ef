// Stand-in for the app's web API server: sign-in, upgrade check, data-set download, call and assessment upload, audit history, target reports and remote diagnostics, answered from data/ and the request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace FusionServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Build(args, Path.Combine(AppContext.BaseDirectory, "data")).Run();
        }

        /// <summary>
        /// Makes the server on the data in dataDir (uploads go to the folder of the argument
        /// <c>--uploads DIR</c>, else one under the temp folder); a test can host it in-process and reach its
        /// <see cref="ServerState"/> (the licence) through app.Services.
        /// </summary>
        public static WebApplication Build(string[] args, string dataDir)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddSingleton(new ServerState(dataDir, builder.Configuration["uploads"]));
            var app = builder.Build();

            app.MapPost("/api/authenticate", (SignInRequest request, ServerState state) =>
            {
                var session = state.SignIn(request.UserName, request.Password, request.DeviceId);
                return session == null
                    ? Results.Json(new CodeAnswer("INVALID_CREDENTIALS"), statusCode: StatusCodes.Status401Unauthorized)
                    : Results.Json(new SessionAnswer(session.UserName, session.Token, session.RefreshToken));
            });

            app.MapPost("/api/upgrade-check", (UpgradeCheckRequest request, HttpRequest http, ServerState state) =>
            {
                var code = state.UpgradeCheck(BearerToken(http), request.AppVersion, request.DeviceId);
                var status = code == "UNAUTHORISED" || code == "RefreshTokenNotFound" ? StatusCodes.Status401Unauthorized : StatusCodes.Status200OK;
                return Results.Json(new CodeAnswer(code), statusCode: status);
            });

            app.MapGet("/api/dataset", (HttpRequest http, ServerState state) =>
            {
                var refusal = state.SyncRefusal(BearerToken(http), out var session);
                if (refusal != null)
                    return Refused(refusal);
                var dataSet = state.DataSet(session);
                return dataSet == null
                    ? Results.Json(new CodeAnswer("UNKNOWN"), statusCode: StatusCodes.Status404NotFound)
                    : Results.Text(dataSet, "application/json");
            });

            app.MapPost("/api/calls", (CallsUpload upload, HttpRequest http, ServerState state) =>
            {
                var refusal = state.SyncRefusal(BearerToken(http), out var session);
                if (refusal != null)
                    return Refused(refusal);
                if (upload?.Calls == null)
                    return Results.Json(new CodeAnswer("UNKNOWN"), statusCode: StatusCodes.Status400BadRequest);
                state.StoreUpload(session, "calls", JsonSerializer.Serialize(upload.Calls));
                return Results.Json(new UploadAnswer(upload.Calls.Count));
            });

            app.MapPost("/api/assessments", (AssessmentUpload upload, HttpRequest http, ServerState state) =>
            {
                var refusal = state.SyncRefusal(BearerToken(http), out var session);
                if (refusal != null)
                    return Refused(refusal);
                if (upload?.Assessment == null)
                    return Results.Json(new CodeAnswer("UNKNOWN"), statusCode: StatusCodes.Status400BadRequest);
                state.StoreUpload(session, "assessment", JsonSerializer.Serialize(upload.Assessment));
                return Results.Json(new UploadAnswer(1));
            });

            app.MapGet("/api/audits", (HttpRequest http, ServerState state) =>
            {
                var refusal = state.SyncRefusal(BearerToken(http), out var session);
                return refusal != null ? Refused(refusal) : Results.Json(state.RecentAudits(session).Select(a => a.Summary));
            });

            app.MapGet("/api/audits/{id}/report", (string id, HttpRequest http, ServerState state) =>
            {
                var refusal = state.SyncRefusal(BearerToken(http), out var session);
                if (refusal != null)
                    return Refused(refusal);
                var report = state.RecentAudits(session).Where(a => a.Summary.Id == id).Select(a => a.Report).FirstOrDefault();
                return report == null ? Results.Json(new CodeAnswer("UNKNOWN"), statusCode: StatusCodes.Status404NotFound) : Results.Json(new { report });
            });

            app.MapGet("/api/reports/{file}", (string file, HttpRequest http, ServerState state) =>
            {
                var refusal = state.SyncRefusal(BearerToken(http), out _);
                if (refusal != null)
                    return Refused(refusal);
                var pdf = state.Report(file);
                return pdf == null ? Results.Json(new CodeAnswer("UNKNOWN"), statusCode: StatusCodes.Status404NotFound) : Results.Bytes(pdf, "application/pdf");
            });

            app.MapPost("/api/diagnostics/sessions", (DiagnosticSessionRequest request, ServerState state) =>
            {
                if (string.IsNullOrWhiteSpace(request?.DeviceId))
                    return Results.Json(new CodeAnswer("Unknown"), statusCode: StatusCodes.Status400BadRequest);
                var (session, created) = state.DiagnosticSessionFor(request.DeviceId, request.AppVersion, request.AndroidVersion, request.Model, request.AppName);
                return Results.Json(new DiagnosticSessionAnswer(created ? "SessionCreated" : "SessionExists", session.SessionId, session.DisplayCode));
            });

            app.MapPost("/api/diagnostics/sessions/{sessionId}/validate", (string sessionId, SupportCodeRequest request, ServerState state) =>
            {
                var refusal = state.DiagnosticRefusal(sessionId, request?.SupportCode, out _);
                return refusal == null ? Results.Json(new CodeAnswer("SessionValid")) : DiagnosticRefused(refusal);
            });

            app.MapPost("/api/diagnostics/sessions/{sessionId}/data", (string sessionId, DiagnosticDataUpload upload, ServerState state) =>
            {
                var refusal = state.DiagnosticRefusal(sessionId, upload?.SupportCode, out var session);
                if (refusal != null)
                    return DiagnosticRefused(refusal);
                var received = state.StoreDiagnosticData(session, upload.Files ?? new List<DiagnosticFile>());
                return Results.Json(new DiagnosticDataAnswer("TransferComplete", received));
            });

            return app;
        }

        /// <summary>404 for an unknown or closed session, 403 for a wrong support code.</summary>
        private static IResult DiagnosticRefused(string code)
        {
            var status = code == "SessionNotFound" ? StatusCodes.Status404NotFound : StatusCodes.Status403Forbidden;
            return Results.Json(new CodeAnswer(code), statusCode: status);
        }

        /// <summary>401 for a refused token, 403 for the licence.</summary>
        private static IResult Refused(string code)
        {
            var status = code == "ExpiredLicense" ? StatusCodes.Status403Forbidden : StatusCodes.Status401Unauthorized;
            return Results.Json(new CodeAnswer(code), statusCode: status);
        }

        private static string BearerToken(HttpRequest http)
        {
            var header = http.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
        }
    }

    public record SignInRequest(string UserName, string Password, string DeviceId);
    public record SessionAnswer(string UserName, string Token, string RefreshToken);
    public record UpgradeCheckRequest(string AppVersion, string DeviceId);
    public record CodeAnswer(string Code);
    public record CallsUpload(List<JsonElement> Calls);
    public record UploadAnswer(int Received);
    public record AssessmentUpload(JsonElement? Assessment);
    public record DiagnosticSessionRequest(string DeviceId, string AppVersion, string AndroidVersion, string Model, string AppName);
    public record DiagnosticSessionAnswer(string Code, string SessionId, string DisplayCode);
    public record SupportCodeRequest(string SupportCode);
    public record DiagnosticFile(string Name, string Content);
    public record DiagnosticDataUpload(string SupportCode, List<DiagnosticFile> Files);
    public record DiagnosticDataAnswer(string Code, int Received);
}
