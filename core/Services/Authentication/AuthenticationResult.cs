/*
 * Turns a failed sign-in code into the title and message shown to the user.
 */
using System;

namespace Zenvinex.Mobile.Fusion.Core.Services.Authentication
{
    public static class AuthenticationResult
    {
        /// <summary>Title (Item1) and message (Item2) telling the user why the sign-in failed.</summary>
        public static Tuple<string, string> GetAuthenticationMessage(AuthenticationResponseCode code)
        {
            // Every failure code has the title "Sign-in failed" except CONNECTION_ERROR, whose
            // title says there is no connection.
            switch (code)
            {
                case AuthenticationResponseCode.MISSING_CREDENTIALS:
                    return Tuple.Create("Sign-in failed", "Please enter your user name and password.");
                case AuthenticationResponseCode.INVALID_CREDENTIALS:
                    return Tuple.Create("Sign-in failed", "The user name or password is incorrect.");
                case AuthenticationResponseCode.CONNECTION_ERROR:
                    return Tuple.Create("No connection", "The Fusion server could not be reached. Check the network connection and try again.");
                case AuthenticationResponseCode.SERVER_ERROR:
                    return Tuple.Create("Sign-in failed", "The Fusion server could not sign you in. Please try again later.");
                // SUCCESS and any other value land here, so callers must ask for a message only
                // after a sign-in fails; asking otherwise throws ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(code), code, "A successful sign-in has no failure message.");
            }
        }
    }
}
