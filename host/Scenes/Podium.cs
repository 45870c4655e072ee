// scenePodium: the podium with its racer markers, bonus podium markers and mini stars, the star counter, the
// level label, the buttons panel, the new-episode and bonus popups with their localizer, the lighting devices;
// and the prefabs the podium instantiates (LastRacerPodium, CrashPodium, MiniStar, PositionTag).
using UnityEngine;
using UnityEngine.UI;

namespace TinyDerby.Host
{
    public static partial class Scenes
    {
        static void RegisterPodium()
        {
            Engine.RegisterScene("scenePodium", BuildPodium);
            // Each iteration captures its own name and sprite; PositionTag gets no sprite.
            foreach ((string name, string sprite) in new[] { ("LastRacerPodium", "podium_lastracer"), ("CrashPodium", "podium_crash"), ("MiniStar", "podiumstar_on"), ("PositionTag", null) })
            {
                Engine.RegisterPrefab(name, () => Build.SpriteObject(name, null, sprite).gameObject);
            }
        }

        static void BuildPodium()
        {
            GameObject canvas = Build.CameraAndCanvas();

            GameObject world = Build.Object("World");
            WorldPodium worldPodium = world.AddComponent<WorldPodium>();
            // Two sprites for the next button, enabled and disabled, and the three score jingles
            // are held by WorldPodium.
            worldPodium.NextButtonSprites = Build.Sprites("nextbutton_enabled", "nextbutton_disabled");
            worldPodium.ScoreJingle_NoStar = Build.Clip("jingle_score_nostar");
            worldPodium.ScoreJingle_BestScore = Build.Clip("jingle_score_bestscore");
            worldPodium.ScoreJingle_AllStars = Build.Clip("jingle_score_allstars");
            PodiumLocalizer localizer = world.AddComponent<PodiumLocalizer>();

            // The podium's sound is added first and Podium goes on the same object, reached
            // through the sound's gameObject.
            Build.Sound(Build.SpriteObject("Podium", null, "podium", 0, -560).gameObject, "sfx_star_shot").gameObject.AddComponent<Podium>();
            // Spriteless marker objects at the root: gold stands highest at -400, silver to its
            // left and bronze to its right lower still, the no-star spot far left, and the bonus
            // spots on the right from x 620 to 860.
            foreach ((string name, float x, float y) in new[]
            {
                ("racerMarker_Gold", 0f, -400f), ("racerMarker_Silver", -300f, -450f), ("racerMarker_Bronze", 300f, -490f),
                ("racerMarker_NoStarGoodGuys", -750f, -560f), ("bonusPodiumMarker_Single", 740f, -600f),
                ("bonusPodiumMarker_Double1", 620f, -600f), ("bonusPodiumMarker_Double2", 860f, -600f),
                ("bonusRacerMarker_Single", 740f, -480f), ("bonusRacerMarker_Double1", 620f, -480f), ("bonusRacerMarker_Double2", 860f, -480f),
                ("MiniStarGold1", -60f, -620f), ("MiniStarGold2", 0f, -620f), ("MiniStarGold3", 60f, -620f),
                ("MiniStarSilver1", -330f, -640f), ("MiniStarSilver2", -270f, -640f), ("MiniStarBronze", 300f, -660f),
                ("MiniStarLast", 620f, -680f), ("MiniStarCrash", 860f, -680f),
            })
            {
                Build.SpriteObject(name, null, null, x, y);
            }

            GameObject starCounter = Build.SpriteObject("StarCounter", null, "podium_starbanner", 0, 900).gameObject;
            starCounter.AddComponent<StarCounter>();
            Build.Sound(starCounter, "sfx_star_banner");
            // The ScoreJingle sound has no clip of its own; the three jingle clips sit on
            // WorldPodium.
            Build.Sound(Build.Object("ScoreJingle"), null);
            Build.Text("LevelLabel", canvas, "", -850, 680);
            // The stamp carries its own sound, and the localizer receives the stamp's GameObject.
            localizer.NewHighscoreStamp = Build.Sound(Build.Image("HighScoreStamp", canvas, null, 420, 300).gameObject, "sfx_highscore_stamp").gameObject;

            GameObject lights = Build.Object("LightingDevices");
            foreach (float x in new[] { -600f, 600f })
            {
                // Both ground lights, at x -600 and 600 under LightingDevices, carry the
                // tagPodiumLight tag.
                Build.SpriteObject("LightingDevice", lights, "lightingdevice_ground", x, 0).gameObject.tag = "tagPodiumLight";
            }
            localizer.LastRacerTag = Build.SpriteObject("LastRacerTag", null, null).gameObject;
            localizer.CrashingTag = Build.SpriteObject("CrashedRacerTag", null, null).gameObject;

            // The three panel buttons sit 300 apart, all calling into WorldPodium.
            GameObject panel = Build.UI("ButtonsPanel", canvas, 0, -600, 1000, 200);
            Build.ButtonObject("Button_Menu", panel, "podium_button_menu", worldPodium, "OnLevelSelectionButton", null, -300, 0);
            Build.ButtonObject("Button_Replay", panel, "podium_button_replay", worldPodium, "OnReplayLevelButton", null, 0, 0);
            Build.ButtonObject("Button_NextLevel", panel, "nextbutton_enabled", worldPodium, "OnNextLevelButton", null, 300, 0);

            // The mask is built without being hidden here.
            Build.Image("BackgroundMask", canvas, "podium_mask");
            // Builds a popup's texts and OK button and hands each to the localizer under prefix
            // plus name: NewEpisodePopup with Title gives NewEpisodePopupTitle, and the OK label
            // goes under prefix plus OkButtonLabel.
            GameObject Popup(string name, string prefix, string method, params string[] texts)
            {
                GameObject popup = Build.Image(name, canvas, "podium_popup").gameObject;
                // Texts stack down from y 250 in steps of 150, so three texts land at 250, 100 and
                // -50.
                for (int i = 0; i < texts.Length; i++)
                {
                    Build.Set(localizer, prefix + texts[i], Build.Text(texts[i], popup, "", 0, 250 - i * 150));
                }
                GameObject ok = Build.Clickable("OKButton", popup, "podium_button_ok", 0, -300);
                Build.Button(ok, worldPodium, method, ok);
                Build.Set(localizer, prefix + "OkButtonLabel", Build.Text("Label", ok));
                return popup;
            }
            // Only the new-episode popup gets a sound, its jingle; both bonus popups share
            // OnBonusPopupOkButton.
            Build.Sound(Popup("NewWorldPopUp", "NewEpisodePopup", "OnNewWorldOkButton", "Title", "Description"), "jingle_new_episode");
            Popup("LastPositionBonusPopUp", "LastRacerPopup", "OnBonusPopupOkButton", "Title1", "Title2", "Description");
            Popup("CrashBonusPopUp", "CrashingPopup", "OnBonusPopupOkButton", "Title1", "Title2", "Description");

            Build.Image("SceneFadeInOut", canvas, null).gameObject.AddComponent<SceneFadeInOut>();
        }
    }
}
