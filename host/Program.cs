// The start: builds the game's scenes, boots the city (or a gig, or an example scene) and takes typed lines
// from standard input until it ends.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var save = Environment.GetEnvironmentVariable("DJGAME_SAVE_DIR") ?? Application.persistentDataPath;
            var seed = 0;
            var gig = -1;
            string example = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--save": save = args[i + 1]; break;
                    case "--seed": seed = int.Parse(args[i + 1]); break;
                    case "--gig": gig = int.Parse(args[i + 1]); break;
                    case "--example": example = args[i + 1]; break;
                }
            }
            Game.Setup(save, seed);
            if (example != null) Examples.Boot(example);
            else if (gig >= 0) Game.BootGig((Constants.Scenes)gig);
            else Game.Boot();
            var player = new Player(Console.Out);
            player.Show();
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                player.Do(line);
            }
            // The player leaves the app: the device reports a pause, on which the game saves its progress.
            Engine.ApplicationPause(true);
            return 0;
        }
    }
}
