/*
 * Boots the map scene and a gig scene and checks, one simulated second later, that each screen
 * shows its own elements.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void BootingSceneZeroShowsTheMap()
        {
            Game.Boot();
            Engine.RunSeconds(1);
            Assert.Contains("CashText: 1000", Screen);
            Assert.Contains("StoreButton", Screen);
        }

        [Fact]
        public void LoadingAGigSceneShowsTheGigScreen()
        {
            Game.BootGig(Constants.Scenes.LocalPub);
            Engine.RunSeconds(1);
            // Booting a gig makes build index 1 the active scene.
            Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.Contains("RecordBag1", Screen);
        }
    }
}
