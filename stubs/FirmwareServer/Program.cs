// Starts the local firmware server: dotnet run --project stubs/FirmwareServer -- [--port 8790] [--folder DIR]
using System;
using System.IO;
using System.Threading;

namespace FirmwareServer
{
    /// <summary>
    /// Starts the server from argument pairs, prints the app setting, then blocks forever.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 8790;
            string folder = Path.Combine(AppContext.BaseDirectory, "firmware");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--folder") folder = args[i + 1];
            }
            using var server = new LocalFirmwareServer(folder, port).Start();
            Console.WriteLine($"firmware server on {server.BaseUrl} (files of {folder}); set SWC_FIRMWARE_URL={server.BaseUrl}/firmwareupdate.xml for the app.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
