// Stand-in for the web service's process entry: starts StandInServer on loopback and blocks.
using System;
using System.Text;

namespace StandIn.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            int port = 5080;
            string data = null;
            string env = Environment.GetEnvironmentVariable("STANDIN_SERVER_PORT");
            if (!string.IsNullOrEmpty(env)) port = int.Parse(env);
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--data") data = args[i + 1];
            }
            using (StandInServer server = StandInServer.Start(port, data))
            {
                Console.WriteLine("Stand-in server listening on " + server.BaseUrl);
                server.WaitForShutdown();
            }
        }
    }
}
