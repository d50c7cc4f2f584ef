using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Android.Host;
using FusionServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zenvinex.Mobile.Fusion.Tests
{
    /// <summary>
    /// Starts the app as example/ does, against the web API stand-in hosted in the test on a free loopback port.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public AppSession(bool tablet = false, bool licenceValid = false, string syncedUser = null, string dataDir = null)
        {
            // Each session gets its own folder unless one is passed, so stores written by one test
            // are not seen by another.
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "fusion-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            var serverData = Path.Combine(AppContext.BaseDirectory, "data");
            if (syncedUser != null)
                File.Copy(Path.Combine(serverData, "dataset-" + syncedUser + ".json"), StorePath("dataset.json"));
            var url = "http://127.0.0.1:" + FreePort();
            Server = Program.Build(new[] { "--urls", url, "--uploads", Path.Combine(DataDir, "uploads") }, serverData);
            State = Server.Services.GetRequiredService<ServerState>();
            // The flag is set before StartAsync, and FUSION_API_URL is set and the host started
            // only once the server is listening.
            State.LicenceValid = licenceValid;
            Server.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("FUSION_API_URL", url);
            Host = new AndroidHost(typeof(Android.MainApplication).Assembly, tablet, DataDir);
            Host.Start();
        }

        public WebApplication Server { get; }

        public ServerState State { get; }

        public AndroidHost Host { get; }

        public string DataDir { get; }

        public string StorePath(string file) => Path.Combine(DataDir, file);

        /// <summary>Runs each command in turn and gives the last one's output.</summary>
        public string Run(params string[] commands)
        {
            // With no commands this stays null; the outputs of all but the last command are
            // dropped.
            string output = null;
            foreach (var command in commands)
                output = Host.Execute(command);
            return output;
        }

        public string Screen() => Host.Execute("screen");

        /// <summary>Grants the permissions the app asks for and signs in on the login form.</summary>
        public string SignIn(string user, string password) =>
            Run("tap RetryButton", "allow", "type loginUserName " + user, "type loginPassword " + password, "tap loginButton", "screen");

        public void StopServer() => Server.StopAsync().GetAwaiter().GetResult();

        public void Dispose()
        {
            Server.StopAsync().GetAwaiter().GetResult();
            Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free port; the listener is stopped so the server can bind
            // that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
