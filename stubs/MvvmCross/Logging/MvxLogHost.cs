// Stand-in for MvvmCross.Logging.MvxLogHost: the default ILogger made from the setup's ILoggerFactory.
using System;
using Microsoft.Extensions.Logging;

namespace MvvmCross.Logging
{
    public static partial class MvxLogHost
    {
        public static ILogger Default { get; set; }

        /// <summary>Errors that would otherwise be swallowed, and binding/presenter warnings, go to the log and to standard error.</summary>
        internal static void Error(string message, Exception e)
        {
            Default?.LogError(e, message);
            Console.Error.WriteLine("[MvvmCross] " + message + ": " + e);
        }

        internal static void Warn(string message)
        {
            Default?.LogWarning(message);
            Console.Error.WriteLine("[MvvmCross] " + message);
        }
    }
}
