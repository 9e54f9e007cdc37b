// Stand-in for the game server: the command line, GameServer <port> [world.json].
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer <port> [world.json]");
                return 2;
            }
            string path = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "world.json");
            Server server = new Server(World.Load(path));
            server.Start(port);
            Console.WriteLine("world " + Path.GetFullPath(path));
            Console.WriteLine("game socket " + server.Host + ":" + server.Port);
            Console.WriteLine("http http://" + server.Host + ":" + server.Port + "/ (Channel.xml, data/xml.zip, data/script.zip, pages)");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
