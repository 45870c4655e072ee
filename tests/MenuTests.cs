/*
 * Checks the menu screens by feeding text commands to a Player and searching what its `look`
 * command prints for scene names, sprite names and labels. Each test makes a new Player, whose
 * constructor resets the store, social and random state and starts a fresh game on a new temporary
 * prefs file, so one test's progress does not carry into the next. Tests steer the purchase and
 * achievement branches by setting Billing.Store.Paid or passing signedIn. A short wait follows
 * taps that change scene before the output is read.
 */
using UnityEngine;
using Xunit;

namespace TinyDerby.Tests
{
    public class MenuTests
    {
        [Fact]
        public void TheGameStartsOnTheMainMenuInTheSystemLanguageAndBackQuits()
        {
            using Player player = new Player(language: SystemLanguage.French);
            string seen = player.Look();
            Assert.Contains("scene sceneMain", seen);
            // The play word's sprite name ends with the language, so this shows that the French
            // system language chose the texts on a fresh save.
            Assert.Contains("PlayWord playword_french", seen);
            Assert.Contains("CountText: 0/", seen);
            Assert.True(GameObject.Find("MusicPlayer").GetComponent<AudioSource>().isPlaying);
            // Splitting on "bad command" gives one more piece than there are matches, so Length -
            // 1 counts the refusals. A result of 3 means the tap with no target, the non-numeric
            // wait and the touch with one coordinate were each refused.
            Assert.Equal(3, player.Run("tap", "wait soon", "touch 5").Split("bad command").Length - 1);

            player.Run("back");
            // Back on the main menu ends the run, which Game.Over reports.
            Assert.True(player.Game.Over);
        }

        [Fact]
        public void TheEpisodePagesShowPlayBuyAndLockedWithTheFreeTag()
        {
            using Player player = new Player();
            Assert.Contains("PlayButton playbutton_play", player.Look());
            // Each NextButton tap moves one episode page: from stadium to city, which must be
            // bought, then to forest, which stays locked and carries the free tag.
            string city = player.Run("tap NextButton", "look");
            Assert.Contains("EpisodeTitle episode_label_2_english", city);
            Assert.Contains("PlayButton playbutton_buy", city);
            string forest = player.Run("tap NextButton", "look");
            Assert.Contains("PlayButton playbutton_locked", forest);
            Assert.Contains("FreeTag freetag_english", forest);
            Assert.Contains("EpisodeTitle episode_label_2_english", player.Run("tap PreviousButton", "look"));
        }

        [Fact]
        public void PlayOpensTheLevelsOrTheLockedPopupOrAsksTheStore()
        {
            using Player player = new Player();
            Assert.Contains("scene sceneWorldMenu_stadium", player.Run("tap PlayButton", "wait 0.5", "look"));

            // The wait lets the main menu load before the two page taps, which move from stadium
            // to forest.
            player.Run("back", "wait 0.5", "tap NextButton", "tap NextButton");
            string locked = player.Run("tap PlayButton", "wait 0.5", "look");
            Assert.Contains("Title: LOCKED!", locked);
            Assert.DoesNotContain("LockedPopup", player.Run("tap OK", "wait 0.5", "look"));

            // The store refuses while Paid is false, as the Player constructor leaves it, so the
            // city page keeps its buy button behind the SORRY popup.
            string unpaid = player.Run("tap PreviousButton", "tap PlayButton", "wait 0.5", "look");
            Assert.Contains("Title: SORRY!", unpaid);
            Assert.Contains("PlayButton playbutton_buy", unpaid);

            // Paid is set only after the refusal. The next Play tap buys the episode and turns the
            // button to play, and a further tap opens the city's levels.
            Billing.Store.Paid = true;
            string paid = player.Run("tap OK", "wait 0.5", "tap PlayButton", "wait 0.5", "look");
            Assert.Contains("PlayButton playbutton_play", paid);
            Assert.Contains("scene sceneWorldMenu_city", player.Run("tap PlayButton", "wait 0.5", "look"));
        }

        [Fact]
        public void TheWorldMapShowsEachWorldsStarsAndOpensTheLevelsOfAnAvailableWorld()
        {
            using Player player = new Player();
            string map = player.Run("tap Button_Race", "wait 0.5", "look");
            Assert.Contains("scene sceneWorlds", map);
            // Four star counters, all at zero on a fresh save.
            Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(map, @"StarCount: 0/\d+").Count);
            foreach (string world in new[] { "city", "forest", "mines" })
            {
                // City, forest and mines are not available on a fresh save, so tapping them loads
                // no level menu.
                Assert.DoesNotContain("sceneWorldMenu", player.Run("tap WorldButton_" + world, "wait 0.5"));
            }
            Assert.Contains("scene sceneWorldMenu_stadium", player.Run("tap WorldButton_stadium", "wait 0.5"));

            player.Run("back", "wait 0.5");
            // UnlockAll starts from the main menu, hence the back first.
            player.Run(Player.UnlockAll);
            player.Run("tap Button_Race", "wait 0.5");
            Assert.Contains("scene sceneWorldMenu_forest", player.Run("tap WorldButton_forest", "wait 0.5", "look"));
        }

        [Fact]
        public void TheLevelSelectionUnlocksTheFirstLevelOnlyAndStartsIt()
        {
            using Player player = new Player();
            string levels = player.Run("tap PlayButton", "wait 0.5", "look");
            Assert.Contains("LevelButton levelbutton_stadium", levels);
            Assert.Contains("Number: 1", levels);
            Assert.DoesNotContain("Number: 2", levels);
            Assert.Contains("LevelButton levelbutton_locked", levels);
            Assert.Contains("TutorialMarker tutorial_marker", levels);

            // LevelButton 2 is locked, so tapping it keeps the level menu. A bare LevelButton tap
            // hits the first level, whose tutorial screen comes before the race.
            Assert.Contains("scene sceneWorldMenu_stadium", player.Run("tap LevelButton 2", "wait 0.5", "look"));
            string started = player.Run("tap LevelButton", "wait 0.5", "look");
            Assert.Contains("scene sceneTutorial_HowToPlay", started);
        }

        [Fact]
        public void TheAchievementsButtonShowsTheListWhenSignedInAndTheNotConnectedPopupOtherwise()
        {
            using (Player player = new Player())
            {
                string seen = player.Run("tap Button_Achievements", "wait 0.5", "look");
                Assert.Contains("SocialNotConnectedPopup popup_background", seen);
                Assert.Contains("You are not signed in.", seen);
                Assert.DoesNotContain("SocialNotConnectedPopup", player.Run("tap OK", "wait 0.5", "look"));
                // AchievementsShown is a static counter that the Player constructor resets, so the
                // second player's 1 is its own display.
                Assert.Equal(0, Social.AchievementsShown);
            }
            using (Player player = new Player(signedIn: true))
            {
                Assert.DoesNotContain("SocialNotConnectedPopup", player.Run("tap Button_Achievements", "wait 0.5", "look"));
                Assert.Equal(1, Social.AchievementsShown);
            }
        }

        [Fact]
        public void BackReturnsToTheMainMenuFromTheLevelSelectionAndTheCountdown()
        {
            using Player player = new Player();
            Assert.Contains("scene sceneMain", player.Run("tap Button_Race", "wait 0.5", "tap WorldButton_stadium", "wait 0.5", "back", "wait 0.5", "look"));
            // Playing the stadium page and then tapping BackButton also ends on the main menu.
            player.Run("tap PlayButton", "wait 0.5", "tap BackButton", "wait 0.5");
            Assert.Contains("scene sceneMain", player.Look());
        }
    }
}
