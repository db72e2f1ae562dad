// Stand-in for Microsoft SQL Server (not the real product): a TDS 7.4 server on 127.0.0.1 that keeps its data in SQLite,
// for the site's System.Data.SqlClient connections. No TLS, no MARS, any user and password.
//
// Usage: dotnet SqlServerStandIn.dll --port <n> --data <file.db> --schema <schema.sql> --seed <seed.sql>
//   --port 0 takes a free port. A data file that does not exist yet is created from the schema and the seed.
//   Prints "listening on 127.0.0.1:<port>" once it accepts connections; runs until killed.
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2) options[args[i].TrimStart('-')] = args[i + 1];
            if (args.Length % 2 != 0 || !new[] { "port", "data", "schema", "seed" }.All(options.ContainsKey) || !int.TryParse(options["port"], out int port))
            {
                Console.Error.WriteLine("usage: SqlServerStandIn --port <n> --data <file.db> --schema <schema.sql> --seed <seed.sql>");
                return 2;
            }
            var engine = Engine.Open(options["data"], options["schema"], options["seed"]);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine($"listening on 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}");
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(new TdsConnection(client, engine).Run) { IsBackground = true }.Start();
            }
        }
    }
}
