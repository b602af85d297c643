using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A fresh player per test: own save folder, fixed seed, the host's scenes; no exception may be logged.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "djgame-tests", Guid.NewGuid().ToString("N"));
        protected readonly StringWriter Output = new StringWriter();
        protected readonly StringWriter Log = new StringWriter();
        protected readonly Player Player;

        protected GameTest()
        {
            Debug.Output = Log;
            Game.Setup(SaveDir, 1);
            Player = new Player(Output);
        }

        /// <summary>Starts the game again on the same save folder, as a restart does.</summary>
        protected void Restart()
        {
            Game.Setup(SaveDir, 1);
            Game.Boot();
        }

        /// <summary>Boots a player whose saved progress has these tutorial stages done.</summary>
        protected void BootWithStagesDone(params Constants.TutorialStages[] done)
        {
            ES3.Save("Tutorial", done.Select(s => (int)s).ToList());
            Game.Boot();
        }

        protected void BootWithTutorialDone() => BootWithStagesDone(Enum.GetValues<Constants.TutorialStages>());

        /// <summary>Saves the owned copies and level of each record.</summary>
        protected static void SaveCopies(params (int id, int level, int copies)[] records) =>
            ES3.Save("UpgradeData", records.Select(r => new UpgradeData { RecordID = r.id, Level = r.level, OwnedCopies = r.copies }).ToList());

        protected void Do(params string[] lines)
        {
            foreach (var line in lines) Assert.True(Player.Do(line), $"{line}\n{Output}");
        }

        /// <summary>Steps frames until the condition holds, 3000 at most.</summary>
        protected static void Until(Func<bool> done)
        {
            for (var i = 0; i < 3000 && !done(); i++) Engine.Step();
            Assert.True(done());
        }

        protected string Screen => string.Join("\n", Player.Screen());

        protected static T The<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        public virtual void Dispose()
        {
            Assert.True(Engine.Exceptions.Count == 0, $"exceptions logged:\n{Log}");
            Directory.Delete(SaveDir, true);
        }
    }
}
