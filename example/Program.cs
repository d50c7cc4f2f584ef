using System;
using System.IO;
using System.Linq;
using Android.Host;

namespace Example
{
    /// <summary>
    /// Plays the Android device: starts the app's launcher activity and passes each typed line to the host.
    /// Options: --tablet, --data DIR.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var dataIndex = Array.IndexOf(args, "--data");
            var dataDir = dataIndex >= 0 ? args[dataIndex + 1] : Path.Combine(Path.GetTempPath(), "fusion-device");
            var host = new AndroidHost(typeof(Zenvinex.Mobile.Fusion.Android.MainApplication).Assembly, args.Contains("--tablet"), dataDir);
            host.Start();
            Console.WriteLine(host.Execute("screen"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                    break;
                if (line.Trim().Length > 0)
                    Console.WriteLine(host.Execute(line));
            }
        }
    }
}
