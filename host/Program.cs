// The start: plays Unity's part headless. Reads the player's commands from standard input, one a line
// (tap NAME [N], touch X Y, back, wait SECONDS, look, quit); --prefs FILE names the PlayerPrefs file.
using System;

namespace TinyDerby.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefs = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            }
            Game game = new Game(prefs, Console.Out);
            game.Start();
            string line;
            while (!game.Over && (line = Console.ReadLine()) != null)
            {
                game.Run(line);
            }
            return 0;
        }
    }
}
