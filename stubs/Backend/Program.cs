// Stand-in for MicroGrid's web service: command line entry, `dotnet run -- --port N` (default 8086).
using System;
using System.Threading;

namespace Backend
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = 8086;
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--port" && int.TryParse(args[i + 1], out int n)) port = n;
            Server.Start(port);
            Console.WriteLine("Backend serving http://localhost:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
