// The tutorials, played as a new player does: before a level, from the tutorials menu, from the pause menu.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace TinyDerby.Tests
{
    public class TutorialsTests
    {
        /// <summary>
        /// Script steps from the main menu into level 1-1, whose tutorial opens before its
        /// countdown (the first test checks this); Player.Run reads each string as one step.
        /// </summary>
        private static readonly string[] OpenLevelOneTutorial = { "tap PlayButton", "wait 1", "tap LevelButton", "wait 1" };
        /// <summary>
        /// Appends steps to OpenLevelOneTutorial: Next leaves the tutorial, the 3 s wait lets the
        /// race start, then pause is tapped. Concat builds a new array, so the shorter script is
        /// left as it is. This initializer reads OpenLevelOneTutorial, so that field must stay
        /// declared above this one.
        /// </summary>
        private static readonly string[] PauseLevelOneRace = OpenLevelOneTutorial.Concat(new[] { "tap NextButton", "wait 3", "tap Button_Pause", "wait 1" }).ToArray();

        /// <summary>
        /// Looked up again at each read, so every assert sees the current state of the music
        /// player's AudioSource.
        /// </summary>
        private static bool MusicPlaying => GameObject.Find("MusicPlayer").GetComponent<AudioSource>().isPlaying;

        /// <summary>Level 1-1's tutorial seen (its Next taken), then back from the countdown to the main menu.</summary>
        private static Player HowToPlaySeen()
        {
            // Not in a using block, because the caller owns the player and disposes it with its
            // own using.
            Player player = new Player();
            player.Run(OpenLevelOneTutorial);
            // Taking Next is what counts as seen: the tutorials menu then enables this tutorial's
            // button. Back leaves the countdown for the main menu.
            player.Run("tap NextButton", "back", "wait 0.5");
            return player;
        }

        [Fact]
        public void LevelTutorialShowsItsTextsThenNextGoesToTheCountdown()
        {
            using var player = new Player();
            player.Run(OpenLevelOneTutorial);
            // The asserts below match substrings of the snapshot that Look returns, such as a
            // "scene name" line or a "Name: text" line for a label.
            string seen = player.Look();
            Assert.Contains("scene sceneTutorial_HowToPlay", seen);
            Assert.Contains("Text_Title: HOW TO PLAY", seen);
            Assert.Contains("Text_Subtitle: Drop hazards on the track to help the good guys win!", seen);
            Assert.Contains("Text_GoodGuy: Boost Ritsuki", seen);
            // Run returns the output of its steps, so the scene change can be checked without a
            // separate look.
            Assert.Contains("scene sceneCountdown", player.Run("tap NextButton", "wait 0.2"));
        }

        [Fact]
        public void TutorialsMenuOpensOnlySeenTutorialsOnTopOfItself()
        {
            using Player player = HowToPlaySeen();
            player.Run("tap Button_Tutorials", "wait 1");
            string menu = player.Look();
            Assert.Contains("MenuTitle: TUTORIALS", menu);
            Assert.Contains("Button_Tutorial_HowToPlay tutorialbutton_enabled", menu);
            Assert.Contains("Button_Tutorial_Hazard_Knockout tutorialbutton_disabled", menu);
            Assert.Contains("Label: KNOCKOUT", menu);

            // Knockout was never seen, so its disabled button opens nothing and the music keeps
            // playing.
            Assert.DoesNotContain("scene sceneTutorial_Hazard_Knockout", player.Run("tap Button_Tutorial_Hazard_Knockout", "wait 1"));
            Assert.True(MusicPlaying);
            player.Run("tap Button_Tutorial_HowToPlay", "tap Button_Tutorial_HowToPlay", "wait 1");
            string opened = player.Look();
            Assert.Contains("scene sceneTutorial_HowToPlay", opened);
            // The menu title is still present, so the tutorial loads on top of the menu rather
            // than replacing it.
            Assert.Contains("MenuTitle: TUTORIALS", opened);
            Assert.Contains("Text_BadGuys: Slow down the others", opened);
            Assert.False(MusicPlaying);

            // A "look" step adds a snapshot to Run's output. From this menu, Next closes the
            // tutorial back to the menu, not to a countdown, and the music resumes.
            string closed = player.Run("tap NextButton", "wait 0.2", "look");
            Assert.DoesNotContain("sceneTutorial_", closed);
            Assert.Contains("MenuTitle: TUTORIALS", closed);
            Assert.True(MusicPlaying);
        }

        [Fact]
        public void HowToPlaySecondPageReplacesTheFirstAndItsHandShowsTheButtons()
        {
            using Player player = HowToPlaySeen();
            // The 1.3 s wait lets the page change finish before the snapshot.
            player.Run("tap Button_Tutorials", "wait 1", "tap Button_Tutorial_HowToPlay", "wait 1", "tap NextPageButton", "wait 1.3");
            string second = player.Look();
            Assert.Contains("scene sceneTutorial_HowToPlay2", second);
            Assert.Contains("Text_Subtitle: Tap a hazard button, then tap the track.\nThe first racer to reach a hazard gets it!", second);
            Assert.DoesNotContain("Text_GoodGuy", second);
            Assert.Contains("Button_Boost TutorialHazardButtons_1", second);
            Assert.DoesNotContain("BoostHazard", second);
            // The hand animation is timed: 2 s later the slow button is on frame 6 and a slow
            // hazard is on the track. 2 s after that, the boost button is back on frame 0 and the
            // hazard is gone. Changing those timings breaks these asserts.
            player.Run("wait 2");
            Assert.Contains("Button_Slow TutorialHazardButtons_6", player.Look());
            Assert.Contains("SlowHazard hazards_slow", player.Look());
            player.Run("wait 2");
            Assert.Contains("Button_Boost TutorialHazardButtons_0", player.Look());
            Assert.DoesNotContain("SlowHazard", player.Look());
        }

        [Fact]
        public void SwapTutorialPlaysItsSequenceThenGoesOnOrCloses()
        {
            using var player = new Player();
            // Unlocking everything makes level 4 selectable without playing levels 1 to 3.
            player.Run(Player.UnlockAll);
            player.Run("tap PlayButton", "wait 1", "tap LevelButton 4", "wait 2.5");
            Assert.Contains("Text_Title: SWAP", player.Look());
            Assert.DoesNotContain("Runner1", player.Look());
            // The touch starts the swap sequence, and no runner is shown before it.
            player.Run("touch 1024 768", "wait 2.2");
            Assert.Contains("Runner1 champion_sprite_0 200 -150", player.Look());
            player.Run("wait 1");
            // The swap, traced by x positions: Runner1 moves from 200 to -600 while Runner3 takes
            // x 200.
            Assert.Contains("Runner1 champion_sprite_0 -600 -150", player.Look());
            Assert.Contains("Runner3 ritsuki_sprite_0 200 -150", player.Look());
            // Opened before a level, the finished sequence goes on to the countdown. Opened from
            // the tutorials menu below, it closes back to sceneTutorials instead.
            Assert.Contains("scene sceneCountdown", player.Run("wait 1.5"));

            player.Run("back", "wait 0.5", "tap Button_Tutorials", "wait 1", "tap Button_Tutorial_Hazard_Swap", "wait 3", "touch 1024 768", "wait 5");
            string closed = player.Look();
            Assert.Contains("scene sceneTutorials", closed);
            Assert.DoesNotContain("Text_Title", closed);
            Assert.True(MusicPlaying);
        }

        [Fact]
        public void PauseOpensTheLevelsTutorialOnTopOfTheRace()
        {
            using var player = new Player();
            player.Run(PauseLevelOneRace);
            Assert.Contains("scene sceneTutorial_HowToPlay", player.Run("tap Button_Tutorial", "tap Button_Tutorial", "wait 1"));
            string opened = player.Look();
            Assert.Contains("Text_Title: HOW TO PLAY", opened);
            // Opened from pause, the tutorial shows the level it belongs to.
            Assert.Contains("LevelLabel: 1-1", opened);
            player.Run("tap NextPageButton", "wait 1");
            Assert.Contains("scene sceneTutorial_HowToPlay2", player.Look());
            Assert.DoesNotContain("Text_GoodGuy", player.Look());
            // The pause menu stays loaded under the tutorial's second page.
            Assert.Contains("Button_Resume", player.Look());

            string closed = player.Run("tap NextButton", "wait 0.2", "look");
            Assert.DoesNotContain("sceneTutorial_", closed);
            Assert.Contains("scene sceneGame", closed);
            // The race stayed paused while the tutorial was open, so resuming and waiting 35 s is
            // enough to reach the podium.
            Assert.Contains("scene scenePodium", player.Run("tap Button_Resume", "wait 35"));
        }

        [Fact]
        public void ReplayFromPauseOrPodiumSkipsTheTutorial()
        {
            using var player = new Player();
            player.Run(PauseLevelOneRace);
            // Replay from pause restarts at the countdown with no tutorial. Replay from the podium
            // reaches sceneGame within the same 3 s.
            string replayed = player.Run("tap Button_Replay", "wait 3");
            Assert.Contains("scene sceneCountdown", replayed);
            Assert.DoesNotContain("sceneTutorial", replayed);
            Assert.Contains("scene scenePodium", player.Run("wait 35"));
            replayed = player.Run("tap Button_Replay", "wait 3");
            Assert.Contains("scene sceneGame", replayed);
            Assert.DoesNotContain("sceneTutorial", replayed);
        }

        [Fact]
        public void EveryLevelsTutorialShowsAllItsTextsFilled()
        {
            using var player = new Player();
            player.Run(Player.UnlockAll);
            // A set, so a tutorial opened by more than one level counts once.
            var opened = new HashSet<string>();
            foreach (string world in new[] { "stadium", "city", "forest", "mines" })
            {
                player.Run("tap Button_Race", "wait 1", "tap WorldButton_" + world, "wait 1");
                for (int level = 1; level <= 4; level++)
                {
                    // Levels that open no tutorial give no match and are skipped. Back closes
                    // whatever opened.
                    string seen = player.Run("tap LevelButton " + level, "wait 1", "look", "back", "wait 0.5");
                    Match scene = Regex.Match(seen, @"scene (sceneTutorial_\w+)");
                    if (!scene.Success) continue;
                    opened.Add(scene.Groups[1].Value);
                    Assert.Matches(@"Text_Title: \S", seen);
                    // (?m) makes ^ and $ match at each line, so any Text_ label with an empty
                    // value fails the test.
                    Assert.DoesNotMatch(@"(?m)^Text_\w+: $", seen);
                }
                player.Run("back", "wait 0.5");
            }
            // 4 worlds times 4 levels visits 16 levels, and they must open exactly 15 distinct
            // tutorial scenes.
            Assert.Equal(15, opened.Count);
            // The whole walk must leave UnityEngine.Debug.Errors empty.
            Assert.Empty(UnityEngine.Debug.Errors);
        }

        [Fact]
        public void BackGoesWhereMainSays()
        {
            using Player player = HowToPlaySeen();
            player.Run("tap Button_Tutorials", "wait 1", "tap Button_Tutorial_HowToPlay", "wait 1");
            // Back from a tutorial opened from the tutorials menu goes to the stadium world menu.
            // Back from the tutorials menu itself goes to sceneMain.
            Assert.Contains("scene sceneWorldMenu_stadium", player.Run("back", "wait 0.2"));
            player.Run("back", "wait 0.2", "tap Button_Tutorials", "wait 1");
            Assert.Contains("scene sceneMain", player.Run("back", "wait 0.2"));
        }
    }
}
