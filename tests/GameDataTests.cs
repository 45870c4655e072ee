using System.Linq;
using UnityEngine;
using Xunit;

namespace TinyDerby.Tests
{
    public class GameDataTests
    {
        /// <summary>
        /// GameObject.Find here skips objects that are not active in the hierarchy, so if the boot
        /// scene leaves no active object named GameData, Find returns null and the GetComponent
        /// call throws NullReferenceException instead of failing an assertion.
        /// </summary>
        private static GameData Data() => GameObject.Find("GameData").GetComponent<GameData>();

        /// <summary>
        /// Checks the level catalogue that the boot scene loads into GameData, episode unlocking by
        /// stars or purchase, and the star sums and percentages per episode, always through the
        /// GameData object that a new Player makes findable. Each test holds its Player in a using
        /// declaration, so it is disposed when the test ends, whether the assertions pass or throw.
        /// </summary>
        [Fact]
        public void TheBootSceneLoadsEveryLevelOrderedByEpisodeAndLabelledWithinIt()
        {
            using Player player = new Player();
            Level[] levels = Data().GameLevels;

            Assert.True(levels.Length >= 12);
            // Comparing the worlds with their sorted copy proves that levels come grouped in world
            // order: stadium, stadium, city passes, but stadium, city, stadium fails.
            Assert.Equal(levels.Select(l => l.GetWorld()).OrderBy(w => w), levels.Select(l => l.GetWorld()));
            foreach (WorldsEnum world in new[] { WorldsEnum.stadium, WorldsEnum.city, WorldsEnum.forest, WorldsEnum.mines })
            {
                Level[] episode = levels.Where(l => l.GetWorld() == world).ToArray();
                Assert.True(episode.Length >= 3);
                for (int i = 0; i < episode.Length; i++)
                {
                    // The label is the world's enum value plus one, a dash, then the position
                    // within the episode plus one: for a world whose value is 1, the levels read
                    // 2-1, 2-2, 2-3.
                    Assert.Equal($"{(int)world + 1}-{i + 1}", episode[i].GetLabel());
                    Assert.Equal(i + 1, episode[i].GetNumber());
                }
                // Assert.Same requires the very same Level instance, not an equal copy.
                Assert.Same(episode.Last(), Data().GetLastLevelOfWorld(world));
            }
            Assert.Equal(TutorialsEnum.Tutorial_HowToPlay, levels[0].GetTutorial());
        }

        [Fact]
        public void EpisodesUnlockByStarsOrPurchaseAndFollowOneAnother()
        {
            using Player player = new Player();
            GameData data = Data();
            Level[] city = data.GameLevels.Where(l => l.GetWorld() == WorldsEnum.city).ToArray();

            Assert.Equal(EpisodeAvailabilityEnum.unlocked, data.GetEpisodeAvailability(WorldsEnum.stadium));
            Assert.Equal(EpisodeAvailabilityEnum.purchase, data.GetEpisodeAvailability(WorldsEnum.city));
            Assert.Equal(EpisodeAvailabilityEnum.locked, data.GetEpisodeAvailability(WorldsEnum.forest));

            // Forest's lock depends on the stars earned in city: one star on every city level
            // after the first is not enough, and raising the first level to two stars is.
            foreach (Level level in city.Skip(1)) level.DebugSetStarRating(1);
            Assert.Equal(EpisodeAvailabilityEnum.locked, data.GetEpisodeAvailability(WorldsEnum.forest));
            city[0].DebugSetStarRating(2);
            Assert.Equal(EpisodeAvailabilityEnum.unlocked, data.GetEpisodeAvailability(WorldsEnum.forest));

            // Buying is per episode: city stops needing a purchase, while mines still needs one.
            data.BuyEpisode(WorldsEnum.city);
            Assert.Equal(EpisodeAvailabilityEnum.unlocked, data.GetEpisodeAvailability(WorldsEnum.city));
            Assert.False(data.DoesEpisodeNeedToBeBought(WorldsEnum.city));
            Assert.True(data.DoesEpisodeNeedToBeBought(WorldsEnum.mines));

            Assert.Equal(WorldsEnum.city, data.GetNextWorld(WorldsEnum.stadium));
            Assert.Equal(WorldsEnum.NoWorlds, data.GetNextWorld(WorldsEnum.mines));
        }

        [Fact]
        public void StarTotalsAndCompletionPercentagesAddUpAnEpisodesLevels()
        {
            using Player player = new Player();
            GameData data = Data();
            Level[] stadium = data.GameLevels.Where(l => l.GetWorld() == WorldsEnum.stadium).ToArray();
            stadium[0].DebugSetStarRating(stadium[0].GetStarPotential());
            stadium[1].DebugSetStarRating(1);

            // Worked example: with three stadium levels of potential 3 each, the potential is 9,
            // the rating is 3 + 1 = 4, and the percentage is 4 / 9 × 100 ≈ 44.444, compared to 3
            // decimal places.
            double potential = stadium.Sum(l => l.GetStarPotential());
            double rating = stadium[0].GetStarPotential() + 1;
            Assert.Equal(potential, data.ComputeWorldStarPotential(WorldsEnum.stadium));
            Assert.Equal(rating, data.ComputeWorldStarRating(WorldsEnum.stadium));
            Assert.Equal((float)(rating / potential) * 100f, data.GetEpisodeStarCompletionPercentage(WorldsEnum.stadium), 3);
            // Counting only up to the first level, which holds its full potential, gives 100
            // percent.
            Assert.Equal(100f, data.GetEpisodeStarCompletionPercentageUpToLevel(WorldsEnum.stadium, stadium[0]), 3);
            Assert.Equal(0.0, data.ComputeWorldStarRating(WorldsEnum.city));
        }
    }
}
