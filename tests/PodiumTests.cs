/*
 * Tests the podium two ways: after races played with commands, and by loading the podium scene
 * directly with a race result written into Main's private fields. It then checks stars, saved best
 * scores, the next-level button, the new-episode popup, jingles, achievements and analytics.
 * NewPlayer writes a JSON prefs file before the game starts, so a test can begin with ratings,
 * purchases or the cheat flag already saved. Main's static selected world is set back to stadium
 * around each test, since both the menu path and Podium depend on it. Results are read back
 * through PlayerPrefs, Social progress and the analytics event list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Events = UnityEngine.Analytics.Analytics;
using Dummy = CrashDummyStatesEnum;

namespace TinyDerby.Tests
{
    // The podium after races played through the host (jobs 12, 13, 16, 17, 18), then its scoring and progression
    // rules, fed with what a race hands over to Main.
    public class PodiumTests : IDisposable
    {
        /// <summary>
        /// Saved ratings for the first three stadium levels, enough to make level 1-4 playable.
        /// </summary>
        private const string Rated = "\"PP_StarRating1-1\":3,\"PP_StarRating1-2\":3,\"PP_StarRating1-3\":4";
        /// <summary>
        /// Ritsuki comes fourth behind three twins, so no good guy is on the podium.
        /// </summary>
        private const string Last = "twinrunner,twinrunner,twinrunner,ritsuki";

        // Main keeps the selected episode in a static field, as the game's process does: each test starts on the stadium
        public PodiumTests() => SelectStadium();
        public void Dispose() => SelectStadium();
        private static void SelectStadium() => typeof(Main).GetField("_selectedWorldName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, WorldsEnum.stadium);

        /// <summary>
        /// Extra entries follow a comma, so NewPlayer(Rated) writes
        /// {"PP_Language":1,"PP_StarRating1-1":3,...}. An empty string adds nothing and keeps the
        /// JSON valid.
        /// </summary>
        private static Player NewPlayer(string prefs = "")
        {
            string file = Path.Combine(Path.GetTempPath(), "tinyderby-" + Guid.NewGuid() + ".prefs");
            File.WriteAllText(file, "{\"PP_Language\":1" + (prefs == "" ? "" : "," + prefs) + "}");
            return new Player(file);
        }

        /// <summary>
        /// Play opens the stadium's levels because the selected world is stadium. "LevelButton n"
        /// counts from 1, and NextButton passes the screen before the race.
        /// </summary>
        private static string[] StartLevel(int level) => new[] { "tap PlayButton", "wait 1", $"tap LevelButton {level}", "wait 3", "tap NextButton", "wait 4" };

        // Plays a stadium level; with help, the player drops boosts ahead of the last good guy, then swaps ahead of
        // the leading twin; the race runs to its end and the podium
        private static string Race(Player player, int level, bool help = false)
        {
            // Seeding with the level number, after the Player's own seed of 0, makes a level's
            // race repeat from run to run.
            UnityEngine.Random.InitState(level);
            player.Run(StartLevel(level));
            // Six rounds, three seconds apart, with racers sorted by x. The first two drop a boost
            // (button 1) ahead of the rearmost ritsuki, and the other four drop a swap (button 4)
            // ahead of the leading twin.
            for (int i = 0; help && i < 6; i++)
            {
                var racers = UnityEngine.Object.FindObjectsOfType<Racer>().OrderBy(r => r.transform.position.x);
                Vector3 p = (i < 2 ? racers.First(r => r.name.StartsWith("ritsuki")) : racers.Last(r => r.name.StartsWith("twinrunner"))).transform.position;
                // 1174 is the 1024 offset RaceTests' Touch adds plus 150, so the hazard lands 150
                // units ahead of the racer. Invariant formatting keeps a dot as the decimal mark.
                player.Run("wait 3", $"tap HazardButton(Clone) {(i < 2 ? 1 : 4)}", FormattableString.Invariant($"touch {p.x + 1174} {p.y + 768}"));
            }
            // Forty-six seconds lets the race end and the podium load before the look.
            return player.Run("wait 46", "look");
        }

        // What a race hands over to Main (the level, the ranking, the crash dummy's state), then the podium loads
        private static string Podium(Player player, int level, string ranking, Dummy dummy = Dummy.nodummy)
        {
            // Podium's level is a zero-based GameLevels index, unlike StartLevel's button number:
            // Podium(player, 1, ...) scores level 1-2, as the PP_StarRating1-2 check further down
            // shows.
            Main main = GameObject.Find("Scripts").GetComponent<Main>();
            void Set(string field, object value) => typeof(Main).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, value);
            Level played = GameObject.Find("GameData").GetComponent<GameData>().GameLevels[level];
            // The world is selected through Main before the fields are written, so the podium uses
            // the played level's episode.
            main.ChangeSelectedWorld(played.GetWorld());
            Set("_selectedLevel", played);
            // Each name must match a RacersEnum member exactly; Enum.Parse throws on anything
            // else.
            Set("_rankedRacers", ranking.Split(',').Select(Enum.Parse<RacersEnum>).ToList());
            Set("_crashDummyEndRaceState", dummy);
            SceneManager.LoadScene("scenePodium");
            // Seven seconds covers the stars' animation before the look.
            return player.Run("wait 7", "look");
        }

        /// <summary>
        /// Counts printed lines that start with start and contain part; an empty part matches any
        /// line with that start.
        /// </summary>
        private static int Lines(string seen, string start, string part = "") => seen.Split('\n').Count(l => l.StartsWith(start) && l.Contains(part));
        private static List<string> Jingles() => GameObject.Find("ScoreJingle").GetComponent<AudioSource>().Played;
        /// <summary>
        /// The id is padded to two digits; for example, 5 gives PLAY_GAMES_ACHIEVEMENT_ID_05.
        /// </summary>
        private static double Achievement(int id) => Social.GetProgress($"PLAY_GAMES_ACHIEVEMENT_ID_{id:00}");

        [Fact]
        public void ThePodiumShowsTheRankingShootsTheStarsOneByOneAndSavesTheBestScore()
        {
            using Player player = NewPlayer();
            UnityEngine.Random.InitState(1);
            player.Run(StartLevel(1));
            var counts = new List<(int frame, int count)> { (0, 0) };
            // Steps one frame at a time until the podium's ButtonsPanel appears or 6000 frames
            // pass, recording the frame at which the star count changes. The list starts with (0,
            // 0).
            for (int frame = 0; GameObject.Find("ButtonsPanel") == null && frame < 6000; frame++)
            {
                player.Game.Frames(1);
                StarCounter counter = UnityEngine.Object.FindObjectOfType<StarCounter>();
                if (counter != null && counter.GetCount() != counts[^1].count) counts.Add((frame, counter.GetCount()));
            }
            string podium = player.Look();
            // The third space-separated field of ritsuki's podium line is mapped by the switch to
            // 3, 2, 1 or 0 stars.
            int stars = podium.Split('\n').Single(l => l.StartsWith("ritsuki(Clone)")).Split(' ')[2] switch { "0" => 3, "-300" => 2, "300" => 1, _ => 0 };

            Assert.Contains("LevelLabel: 1-1", podium);
            // The count must rise one at a time from zero to the final number.
            Assert.Equal(Enumerable.Range(0, stars + 1), counts.Select(c => c.count));
            // Pairs each change from the second star on with the change before it. Gaps of at
            // least 18 frames show the stars come one by one; the first star's timing is left
            // free.
            Assert.All(counts.Skip(2).Zip(counts.Skip(1)), c => Assert.True(c.First.frame - c.Second.frame >= 18));
            Assert.Equal(stars, Lines(podium, "Star", "podiumstar_on"));
            Assert.Equal(stars, PlayerPrefs.GetInt("PP_StarRating1-1"));
            Assert.Contains("Button_NextLevel nextbutton_enabled", podium);
            // The all-stars jingle is required only for a three-star race.
            Assert.True(stars < 3 || Jingles().Contains("jingle_score_allstars"));

            string levels = player.Run("tap Button_Menu", "wait 1", "look");
            Assert.Equal(stars, Lines(levels, "Star buttonstars_3"));
            // Level 2 opens once level 1 has been raced.
            Assert.Contains("Number: 2", levels);
        }

        [Theory]
        [InlineData(1, "scene sceneTutorial_Hazard_Knockout")]
        [InlineData(4, "scene sceneMain")]
        public void NextLevelStartsTheNextLevelOrTheMainMenuWhenItsEpisodeIsToBuy(int level, string next)
        {
            using Player player = NewPlayer(Rated + ",\"PP_StarRating1-4\":1");
            // Race uses button numbers, so level 1 is 1-1, whose next level opens with its
            // tutorial. Level 1-4 is already rated here, so it shows no popup, and Next leads to
            // the main menu because the city episode is not bought.
            Assert.Contains("Button_NextLevel nextbutton_enabled", Race(player, level));
            Assert.Contains(next, player.Run("tap Button_NextLevel", "wait 1"));
        }

        [Fact]
        public void FinishingTheLastStadiumLevelFirstShowsTheNewEpisodePopupWhoseOkGoesToTheMainMenu()
        {
            using Player player = NewPlayer(Rated);
            // With help, the good guys place well enough to rate 1-4 for the first time, which
            // brings the popup instead of the Next button.
            string podium = Race(player, 4, true);

            Assert.True(PlayerPrefs.GetInt("PP_StarRating1-4") > 0);
            Assert.Contains("Title: NEW EPISODE!", podium);
            Assert.Contains("Get episode 2 in the main menu", podium);
            Assert.DoesNotContain("Button_NextLevel", podium);
            Assert.Contains("PlayButton playbutton_buy", player.Run("tap OKButton", "wait 1", "look"));
        }

        [Fact]
        public void ARaceReportsItsStarAchievementsProgress()
        {
            using Player player = NewPlayer();
            Race(player, 1);
            double stars = PlayerPrefs.GetInt("PP_StarRating1-1");
            // Achievements 1, 2 and 5 advance by stars × 10, stars × 2 and stars / 15 × 100; for
            // example, 3 stars give 30, 6 and 20.
            Assert.Equal(new[] { stars * 10, stars * 2, stars / 15 * 100 }, new[] { Achievement(1), Achievement(2), Achievement(5) });
        }

        [Fact]
        public void BackOnThePodiumGoesToTheMainMenu()
        {
            using Player player = NewPlayer();
            Assert.Contains("scene scenePodium", Race(player, 1));
            Assert.Contains("scene sceneMain", player.Run("back", "wait 1"));
        }

        [Fact]
        public void AFinishedRaceRecordsItsFiguresInTheAnalytics()
        {
            using Player player = NewPlayer();
            Race(player, 1);
            int stars = PlayerPrefs.GetInt("PP_StarRating1-1");

            var race = Events.Events.Single(e => e.name == "Race Completed (stadium)").data;
            // With only 1-1 rated, the episode's share so far is stars / 3 × 100 as a float; for
            // example, 2 stars give about 66.7.
            Assert.Equal(new object[] { 1, stars, stars, stars / 3f * 100 }, new[] { race["raceNumber"], race["raceStarsThisTime"], race["raceStarRating"], race["episodeStar%SoFar"] });
            // Perfect Race is logged only for a three-star race.
            Assert.Equal(stars == 3, Events.Events.Any(e => e.name == "Perfect Race (stadium)"));
        }

        /// <summary>
        /// In the rows, the champion last adds one to silver's two. At level 12, fumiki's gold and
        /// ritsuki's bronze make 4, and the one-hit dummy adds nothing. At level 15, 3 + 2 + 1,
        /// plus one for the champion last and one for the destroyed dummy, make 8.
        /// </summary>
        [Theory]
        [InlineData(1, "ritsuki,twinrunner,twinrunner,twinrunner", Dummy.nodummy, 3, "")]
        [InlineData(1, "twinrunner,ritsuki,twinrunner,twinrunner", Dummy.nodummy, 2, "")]
        [InlineData(1, "twinrunner,twinrunner,ritsuki,twinrunner", Dummy.nodummy, 1, "")]
        [InlineData(1, Last, Dummy.nodummy, 0, "")]
        [InlineData(2, "twinrunner,ritsuki,twinrunner,champion", Dummy.nodummy, 3, "12")]
        [InlineData(12, "fumiki,crashdummy,ritsuki,twinflyer,twinrunner,twinrunner", Dummy.onehitpoint, 4, "13")]
        [InlineData(15, "fumiki,ritsuki,ritsuki,woodpecker,champion", Dummy.destroyed, 8, "12,13,14,15")]
        public void StarsAreThreeTwoOneForGoodGuysOnGoldSilverBronzeAndOneForChampionLastAndOneForADestroyedCrashDummy(int level, string ranking, Dummy dummy, int stars, string achievements)
        {
            using Player player = NewPlayer();
            string podium = Podium(player, level, ranking, dummy);

            Assert.Equal(stars, GameObject.Find("StarCounter").GetComponent<StarCounter>().GetCount());
            Assert.Equal(stars, Lines(podium, "Star", "podiumstar_on"));
            // The last-racer podium and its tag appear exactly when a champion ran.
            Assert.Equal(ranking.Contains("champion"), podium.Contains("LastRacerPodium(Clone)") && podium.Contains("LastRacerTag lastracertag_english"));
            Assert.Equal(dummy != Dummy.nodummy, podium.Contains("CrashPodium(Clone)") && podium.Contains("CrashedRacerTag crashingtag_english"));
            // Lists the ids 12 to 15 whose progress reached 100; for example, the eight-star row
            // gives "12,13,14,15".
            Assert.Equal(achievements, string.Join(",", Enumerable.Range(12, 4).Where(i => Achievement(i) == 100)));
        }

        [Fact]
        public void TheBestScoreIsKeptAndABetterRaceShowsTheHighScoreStamp()
        {
            using Player player = NewPlayer();
            const string bronze = "twinrunner,twinrunner,ritsuki,twinrunner";
            // A first bronze on level 1-2 brings neither stamp nor jingle, and a silver then beats
            // it with the stamp and the best-score jingle. A later bronze keeps the saved 2, and a
            // starless race plays the no-star jingle. Jingles is looked up after each podium load,
            // so each list belongs to that podium's source.
            Assert.DoesNotContain("HighScoreStamp", Podium(player, 1, bronze));
            Assert.Empty(Jingles());

            Assert.Contains("HighScoreStamp highscorestamp_english", Podium(player, 1, "twinrunner,ritsuki,twinrunner,twinrunner"));
            Assert.Equal(new[] { "jingle_score_bestscore" }, Jingles());

            Assert.DoesNotContain("HighScoreStamp", Podium(player, 1, bronze));
            Assert.Empty(Jingles());
            Assert.Equal(2, PlayerPrefs.GetInt("PP_StarRating1-2"));
            Podium(player, 1, Last);
            Assert.Equal(new[] { "jingle_score_nostar" }, Jingles());
        }

        /// <summary>
        /// A starless first race leaves Next disabled unless the cheat flag is saved or the level
        /// was rated before. After index 15, Next stays off even with a prior rating.
        /// </summary>
        [Theory]
        [InlineData(1, "", Last, "disabled")]
        [InlineData(1, "\"PP_CheatActive\":99", Last, "enabled")]
        [InlineData(1, "\"PP_StarRating1-2\":1", Last, "enabled")]
        [InlineData(15, "\"PP_StarRating4-4\":1", "ritsuki,fumiki,ritsuki,twinrunner", "disabled")]
        public void TheNextButtonNeedsAStarredLevelAndANextEpisode(int level, string prefs, string ranking, string next)
        {
            using Player player = NewPlayer(prefs);
            Assert.Contains("Button_NextLevel nextbutton_" + next, Podium(player, level, ranking));
            // A tap on a disabled Next prints no scene change.
            Assert.Equal(next == "enabled", player.Run("tap Button_NextLevel", "wait 1").Contains("scene "));
        }

        /// <summary>
        /// Index 11 is an episode's last level: a first finish shows the popup for episode 4, while
        /// a repeat finish shows none and Next goes to the main menu. Index 7, with the purchase
        /// flag and its earlier levels rated, opens the next level's tutorial instead.
        /// </summary>
        [Theory]
        [InlineData(11, "", "Get episode 4 in the main menu", "sceneMain")]
        [InlineData(11, "\"PP_StarRating3-4\":1", null, "sceneMain")]
        [InlineData(7, "\"PP_EpisodeIsPurchased_1\":99,\"PP_StarRating2-1\":1,\"PP_StarRating2-2\":1,\"PP_StarRating2-3\":1", null, "sceneTutorial_Obstacles")]
        public void AnEpisodesLastLevelFinishedFirstShowsTheNextEpisodeToBuyOrOpensTheNextEpisode(int level, string prefs, string popup, string next)
        {
            using Player player = NewPlayer(prefs);
            string podium = Podium(player, level, "ritsuki,fumiki,twinrunner,twinflyer");

            Assert.Equal(popup != null, podium.Contains("NewWorldPopUp"));
            Assert.Contains(popup ?? "", podium);
            Assert.Contains("scene " + next, player.Run(popup != null ? "tap OKButton" : "tap Button_NextLevel", "wait 1"));
        }

        [Fact]
        public void GameDataCountsTheRaceFeatsIntoTheirAchievements()
        {
            using Player player = NewPlayer();
            foreach (string feat in new[] { "OnSwapGoodGuyToBetterPosition", "OnTwinKnockedOutInDarkness", "OnWoodpeckerVsWoodpecker", "OnCrashDummyDestruction" })
            {
                // Each feat is sent twice to GameData. Achievements 16 to 19 end at 100, 4, 100
                // and 20, so the swap and woodpecker feats complete theirs, while the other two
                // advance by 2 and 10 per report.
                for (int i = 0; i < 2; i++) GameObject.Find("GameData").SendMessage(feat);
            }
            Assert.Equal(new[] { 100, 4, 100, 20.0 }, Enumerable.Range(16, 4).Select(Achievement));
        }
    }
}
