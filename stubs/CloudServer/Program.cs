// Starts the local cloud replacement: dotnet run --project stubs/CloudServer -- [--port 5180] [--data DIR]
using System;
using System.IO;

namespace CloudServer
{
    /// <summary>
    /// Starts the server from argument pairs; runs until Enter, or forever if input ends.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 5180;
            string data = Path.Combine(Path.GetTempPath(), "swc-cloud");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--data") data = args[i + 1];
            }
            using var server = new LocalCloudServer(data);
            server.Start(port);
            Console.WriteLine($"cloud server on {server.BaseUrl} (data {data}); set SWC_CLOUD_URL={server.BaseUrl} for the app. Enter ends it.");
            if (Console.ReadLine() == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
