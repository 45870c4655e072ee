// The options screen (job 14) and its back key (job 17), played through the host.
using System.Linq;
using UnityEngine;
using Xunit;

namespace TinyDerby.Tests
{
    public class OptionsTests
    {
        /// <summary>
        /// The order the language button steps through, starting from the English default.
        /// </summary>
        private static readonly string[] Languages = { "english", "french", "italian", "german", "spanish", "chinese" };

        /// <summary>
        /// With no file given, the Player makes a temporary prefs file and deletes it on Dispose.
        /// Passing an earlier player's PrefsFile starts a second run on that saved state and leaves
        /// the file to its first owner.
        /// </summary>
        private static Player OpenOptions(string prefsFile = null)
        {
            Player player = new Player(prefsFile);
            player.Run("tap Button_Options", "wait 1");
            return player;
        }

        private static LocalizationScriptableObject Texts(string language) =>
            Resources.Load<LocalizationScriptableObject>("localization_" + language);

        /// <summary>
        /// Data and Source search the loaded scene on every access, so they follow scene changes.
        /// </summary>
        private static GameData Data => GameObject.Find("GameData").GetComponent<GameData>();

        private static AudioSource Source(string name) => GameObject.Find(name).GetComponent<AudioSource>();

        /// <summary>What `look` prints for the screen's labels in that language.</summary>
        private static string[] Labels(string language, bool music = true, bool sound = true)
        {
            // The language button shows each language in its own tongue, read by reflection from a
            // field built from the name; for example, "french" gives LanguageButtonLabelFrench.
            LocalizationScriptableObject t = Texts(language);
            string own = (string)typeof(LocalizationScriptableObject)
                .GetField("LanguageButtonLabel" + char.ToUpper(language[0]) + language.Substring(1)).GetValue(t);
            // The music and sound lines end with the on or off text, and both default to on.
            return new[]
            {
                "SelfCredit: " + t.SelfCredit, "AudioTitle: " + t.AudioCreditsTitle, "ThanksTitle: " + t.ThanksCreditsTitle,
                $"MusicButtonLabel: {t.MusicButtonLabel} {(music ? t.OnValue : t.OffValue)}",
                $"SoundButtonLabel: {t.SoundButtonLabel} {(sound ? t.OnValue : t.OffValue)}",
                "LanguageButtonLabel: " + own, "RestoreButtonLabel: " + t.RestorePurchasesButtonLabel,
                "ResetButtonLabel: " + t.ResetGameButtonLabel, "CheatButtonLabel: " + t.CheatButtonLabel,
            };
        }

        private static void AssertShows(string seen, params string[] lines)
        {
            // Carriage returns are dropped and each expected text must be followed by a newline,
            // so it has to end a printed line rather than sit inside a longer one.
            foreach (string line in lines) Assert.True(seen.Replace("\r", "").Contains(line + "\n"), "missing " + line + " in\n" + seen);
        }

        [Fact]
        public void OptionsButtonOpensTheScreenWithEveryLabel()
        {
            using Player player = OpenOptions();
            string seen = player.Look();
            AssertShows(seen, "scene sceneOptions");
            AssertShows(seen, Labels("english"));
        }

        [Theory]
        [InlineData("MusicButton", "MusicPlayer", "BackButton")]
        [InlineData("SoundButton", "BackButton", "MusicPlayer")]
        public void AudioButtonsTurnTheirSoundsOffAndOnAndTheStateLasts(string button, string silenced, string untouched)
        {
            // Music off mutes MusicPlayer but leaves BackButton's sound, and sound off does the
            // reverse, as the two data rows set.
            bool music = button == "MusicButton";
            using Player player = OpenOptions();
            player.Run("tap " + button, "wait 1");
            AssertShows(player.Look(), Labels("english", !music, music));
            Assert.True(Source(silenced).mute);
            Assert.False(Source(untouched).mute);
            // In the race scene, the World source follows the music setting and each racer's
            // source follows the sound setting.
            Assert.Contains("scene sceneGame", player.Run("back", "wait 1", "tap PlayButton", "wait 1", "tap LevelButton", "wait 1", "tap NextButton", "wait 3"));
            Assert.Equal(music, Source("World").mute);
            Assert.All(Object.FindObjectsOfType<Racer>(), racer => Assert.Equal(!music, racer.GetComponent<AudioSource>().mute));

            using Player again = OpenOptions(player.PrefsFile);
            // A second run on the same prefs file shows that the muted state was saved.
            AssertShows(again.Look(), Labels("english", !music, music));
            Assert.True(Source(silenced).mute);
            again.Run("tap " + button, "wait 1");
            AssertShows(again.Look(), Labels("english"));
            Assert.False(Source(silenced).mute);
        }

        [Fact]
        public void AudioStatesHoldInTheNextScene()
        {
            using Player player = OpenOptions();
            // Muting does not stop the music: it keeps playing, muted, into the main menu, and
            // that scene's button source starts muted.
            player.Run("tap MusicButton", "wait 1", "tap SoundButton", "wait 1", "back", "wait 1");
            Assert.True(Source("MusicPlayer").isPlaying);
            Assert.True(Source("MusicPlayer").mute);
            Assert.True(Source("Button_Options").mute);
        }

        [Fact]
        public void LanguageButtonCyclesTheSixLanguagesOnEveryLabelAndTheMainMenu()
        {
            using Player player = new Player();
            // Skip(1) then Append(first) gives french, italian, german, spanish, chinese and
            // english: one tap per round, with the sixth tap wrapping back to English.
            foreach (string language in Languages.Skip(1).Append(Languages[0]))
            {
                player.Run("tap Button_Options", "wait 1", "tap LanguageButton", "wait 1");
                AssertShows(player.Look(), Labels(language));
                player.Run("back", "wait 1");
                // The main menu's play word follows the choice too, checked by its sprite name and
                // position.
                AssertShows(player.Look(), "scene sceneMain", "PlayWord " + Texts(language).PlayButtonWord.name + " 0 -100");
            }
        }

        [Fact]
        public void ResetCancelKeepsAllAndConfirmClearsProgressButKeepsPurchases()
        {
            using Player player = new Player();
            // Buying the city episode, then adding stars, a tutorial unlock and muted audio, gives
            // Reset something of each kind to clear or keep.
            Billing.Store.Paid = true;
            player.Run("tap NextButton", "wait 1", "tap PlayButton", "wait 1");
            Assert.Equal(EpisodeAvailabilityEnum.unlocked, Data.GetEpisodeAvailability(WorldsEnum.city));
            Level first = Data.GameLevels[0];
            first.CheckAndSetBestScore(3);
            TutorialsEnum cityTutorial = Data.GameLevels.First(l => l.GetWorld() == WorldsEnum.city && l.GetTutorial() != TutorialsEnum.Tutorial_None).GetTutorial();
            Data.SetTutorialAsAvailable(cityTutorial);
            player.Run("tap Button_Options", "wait 1", "tap MusicButton", "wait 1", "tap SoundButton", "wait 1", "tap ResetButton", "wait 1");
            AssertShows(player.Look(), "ResetPopupTitle: " + Texts("english").ResetGamePopupTitle);

            // No closes the popup and leaves the audio off and the three stars in place.
            player.Run("tap No", "wait 1");
            string seen = player.Look();
            Assert.DoesNotContain("ResetConfirmationPopup", seen);
            AssertShows(seen, Labels("english", false, false));
            Assert.Equal(3, first.GetStarRating());

            // Yes clears stars and tutorial unlocks and turns the audio back on, but the bought
            // city episode stays unlocked.
            player.Run("tap ResetButton", "wait 1", "tap Yes", "wait 1");
            seen = player.Look();
            Assert.DoesNotContain("ResetConfirmationPopup", seen);
            AssertShows(seen, Labels("english"));
            Assert.False(Source("MusicPlayer").mute);
            Assert.Equal(0, first.GetStarRating());
            Assert.False(Data.GetTutorialAvailability(cityTutorial));
            Assert.Equal(EpisodeAvailabilityEnum.unlocked, Data.GetEpisodeAvailability(WorldsEnum.city));
        }

        [Fact]
        public void RestoreFindsNothingAndShowsTheFailedText()
        {
            using Player player = OpenOptions();
            // The Player constructor reset the store, so a restore finds no purchase and shows the
            // failure text, with the OK label reused from the locked-episode popup.
            player.Run("tap RestoreButton", "wait 1");
            LocalizationScriptableObject english = Texts("english");
            AssertShows(player.Look(), "Description: " + english.RestorePurchaseFailed, "RestorePopupButtonLabel: " + english.LockedEpisodePopupOkButton);
            player.Run("tap OK", "wait 1");
            string seen = player.Look();
            Assert.DoesNotContain("RestorePurchasePopup", seen);
            // OK removes both the popup and the mask behind it.
            Assert.DoesNotContain("ScreenMask", seen);
        }

        [Fact]
        public void UnlockShowsTheGolemAndMakesEveryEpisodeAndLevelPlayable()
        {
            using Player player = OpenOptions();
            player.Run("tap UnlockButton", "wait 1");
            string seen = player.Look();
            Assert.DoesNotContain("UnlockButton", seen);
            AssertShows(seen, "Golem golem 0 0");
            // Triggers records the trigger names set on the golem's animator.
            Assert.Contains("UnlockTapped", GameObject.Find("Golem").GetComponent<Animator>().Triggers);
            player.Run("back", "wait 1");
            // After the unlock, all four episode pages show a play button. The fourth NextButton
            // tap, made on the last page, leaves mines selected, as the scene check after the loop
            // shows.
            for (int page = 0; page < 4; page++)
            {
                AssertShows(player.Look(), "PlayButton playbutton_play 0 -100");
                player.Run("tap NextButton", "wait 1");
            }
            player.Run("tap PlayButton", "wait 1");
            seen = player.Look();
            AssertShows(seen, "scene sceneWorldMenu_mines");
            // No locked level button remains in the mines.
            Assert.DoesNotContain("levelbutton_locked", seen);
        }

        [Theory]
        [InlineData("tap BackButton")]
        [InlineData("back")]
        public void BackReturnsToTheMainMenu(string command)
        {
            using Player player = OpenOptions();
            player.Run(command, "wait 1");
            AssertShows(player.Look(), "scene sceneMain");
        }
    }
}
