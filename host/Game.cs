// The Unity player's part: registers the game's scenes by build index (Constants.Scenes) and boots the city.
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Game
    {
        /// <summary>What the game's assets hold (records, gigs, store items...), made once per run.</summary>
        public static Content Content { get; private set; }

        /// <summary>Starts a fresh player: save folder, Random seed, content and scenes.</summary>
        public static void Setup(string saveFolder, int seed = 0)
        {
            Engine.Reset();
            Random.InitState(seed);
            Directory.CreateDirectory(saveFolder);
            Application.persistentDataPath = saveFolder;
            Content = Content.Create();
            Engine.RegisterScene((int)Constants.Scenes.City, "City", () => CityScene.Build(Content));
            Engine.RegisterScene((int)Constants.Scenes.LocalPub, "LocalPub", () => GigScene.Build(Content, Constants.Scenes.LocalPub));
            Engine.RegisterScene((int)Constants.Scenes.Club, "Club", () => GigScene.Build(Content, Constants.Scenes.Club));
        }

        /// <summary>Loads scene 0, as the player does at start, and runs its first frame.</summary>
        public static void Boot()
        {
            Engine.LoadSceneNow((int)Constants.Scenes.City);
            Engine.Step();
        }

        /// <summary>Boots the city, then goes straight to a gig scene, as a gig started from the city does.</summary>
        public static void BootGig(Constants.Scenes gig)
        {
            Boot();
            Engine.LoadSceneNow((int)gig);
            Engine.Step();
        }
    }
}
