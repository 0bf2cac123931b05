// The host example's entry: starts the game at Splash and reads typed commands from standard input.
//   dotnet run --project host -- [--platform Dummy|GooglePlay] [--data FOLDER]
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string platform = "Dummy";
            // Arguments are read as flag and value pairs, so i steps by two; with "--platform
            // GooglePlay --data d" the pairs start at 0 and 2.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--platform") platform = args[i + 1];
                else if (args[i] == "--data") Environment.SetEnvironmentVariable("ALTADOR_DATA", args[i + 1]);
                else
                {
                    Console.Error.WriteLine("usage: host [--platform Dummy|GooglePlay] [--data FOLDER]");
                    // Any other word in a flag position prints the usage and exits with code 2
                    // before the game is set up.
                    return 2;
                }
            }
            Game.Setup(platform);
            Console.WriteLine(Game.Run("wait 0.5"));
            Console.WriteLine("commands: " + Game.Help);
            string line;
            // Reading stops at the end of standard input or once the engine loop reports a quit
            // request, whichever comes first.
            while (!UnityEngine.EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string output = Game.Run(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            if (!UnityEngine.EngineLoop.QuitRequested) UnityEngine.EngineLoop.Quit();
            return 0;
        }
    }
}
