// Starts the local map replacement (tiles, geocoding) and prints the settings that point the app at it.
using System;
using System.Threading;

namespace MapServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 8765;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
            }
            using var server = new LocalMapServer(port).Start();
            Console.WriteLine("map server on " + server.BaseUrl);
            Console.WriteLine("SWC_MAP_TILE_URL=" + server.TileUrlTemplate);
            Console.WriteLine("SWC_GEOCODING_URL=" + server.GeocodingUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
