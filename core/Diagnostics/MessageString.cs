using System;

namespace Zenvinex.Mobile.Fusion.Core.Diagnostics
{
    /// <summary>The outcomes of remote diagnostics and the popup text for each.</summary>
    public static class MessageString
    {
        /// <summary>Written by name by the web API's diagnostics endpoints.</summary>
        public enum DiagnosticResultCode
        {
            Unknown,
            ConnectionError,
            /// <summary>The web API opened a session for the device; support gives the user its support code.</summary>
            SessionCreated,
            /// <summary>The device has an open session, which needs its support code.</summary>
            SessionExists,
            SessionValid,
            InvalidSupportCode,
            SessionNotFound,
            TransferComplete,
            TransferFailed
        }

        public static class DiagnosticResult
        {
            /// <summary>Item1 the popup's title, Item2 its message.</summary>
            public static Tuple<string, string> GetDiagnosticResultMessage(DiagnosticResultCode code)
            {
                switch (code)
                {
                    case DiagnosticResultCode.ConnectionError:
                        return Tuple.Create("No connection", "The Fusion server could not be reached. Check the network connection and try again.");
                    case DiagnosticResultCode.SessionCreated:
                        return Tuple.Create("Diagnostic session started", "Support has been asked for a support code. Tap the button again and enter the code support gives you.");
                    case DiagnosticResultCode.SessionExists:
                        return Tuple.Create("Diagnostic session", "A diagnostic session is open for this device. Enter the support code to continue.");
                    case DiagnosticResultCode.SessionValid:
                        return Tuple.Create("Diagnostic session", "The support code is valid.");
                    case DiagnosticResultCode.InvalidSupportCode:
                        return Tuple.Create("Invalid support code", "The support code does not match this session. Check it with support and try again.");
                    case DiagnosticResultCode.SessionNotFound:
                        return Tuple.Create("No diagnostic session", "The diagnostic session has ended. Tap the button to start a new one.");
                    case DiagnosticResultCode.TransferComplete:
                        return Tuple.Create("Diagnostics sent", "Your diagnostic data has been sent to support.");
                    case DiagnosticResultCode.TransferFailed:
                        return Tuple.Create("Diagnostics not sent", "Your diagnostic data could not be sent. Please try again.");
                    default:
                        return Tuple.Create("Diagnostics", "Something went wrong. Please try again later.");
                }
            }
        }
    }
}
