// The boot scene and the menus: sceneLoading, sceneMain, sceneWorlds, the four sceneWorldMenu_ scenes and sceneCountdown.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static TinyDerby.Host.Build;
using Object = UnityEngine.Object;

namespace TinyDerby.Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The order here is the order the world scenes, pages and world buttons are built in, and
        /// (int)world is used below both as an index into EpisodeTitles, which is sized to this
        /// array's four entries, and to place the world buttons.
        /// </summary>
        private static readonly WorldsEnum[] Worlds = { WorldsEnum.stadium, WorldsEnum.city, WorldsEnum.forest, WorldsEnum.mines };

        static void RegisterMenus()
        {
            Engine.RegisterScene("sceneLoading", BuildLoading);
            Engine.RegisterScene("sceneMain", BuildMain);
            Engine.RegisterScene("sceneWorlds", BuildWorlds);
            foreach (WorldsEnum world in Worlds)
            {
                // Each iteration captures its own world, so every sceneWorldMenu_ builder builds
                // for its own world; the scene name uses the enum's name, such as
                // sceneWorldMenu_stadium.
                Engine.RegisterScene("sceneWorldMenu_" + world, () => BuildLevelSelection(world));
            }
            Engine.RegisterScene("sceneCountdown", BuildCountdown);
        }

        /// <summary>
        /// Both lookups search by name on every use, so they need the objects BuildLoading creates
        /// to be present; if Find returns null, GetComponent throws a NullReferenceException.
        /// </summary>
        private static Main MainScript => GameObject.Find("Scripts").GetComponent<Main>();
        private static GameData GameDataScript => GameObject.Find("GameData").GetComponent<GameData>();

        private static void BuildLoading()
        {
            // The names Scripts and GameData must match the lookups in MainScript and
            // GameDataScript.
            Object("Scripts", null, 0, 0, typeof(Main), typeof(Purchaser));
            GameData gameData = Object("GameData").AddComponent<GameData>();
            // Four entries, as many as Worlds, with free and purchase alternating.
            gameData.EpisodesAcquisitionType = new[] { EpisodeAcquisitionTypeEnum.free, EpisodeAcquisitionTypeEnum.purchase, EpisodeAcquisitionTypeEnum.free, EpisodeAcquisitionTypeEnum.purchase };
            foreach (string language in new[] { "English", "French", "Italian", "German", "Spanish", "Chinese" })
            {
                // Each language picks its resource by lowercased name and its GameData member by
                // suffix: French loads localization_french and is passed to Set under
                // LocalizationPackageFrench.
                Set(gameData, "LocalizationPackage" + language, Resources.Load<LocalizationScriptableObject>("localization_" + language.ToLowerInvariant()));
            }
            GameObject musicPlayer = Object("MusicPlayer", null, 0, 0, typeof(MusicPlayer));
            Sound(musicPlayer, "music_menu").loop = true;
            Object("SoundManager", null, 0, 0, typeof(SoundManager));
        }

        /// <summary>A popup's OK button: a click sound, its label, and its manager's method called with the button itself.</summary>
        private static Text PopupButton(string name, GameObject popup, MonoBehaviour manager, string method)
        {
            // The button sits 150 below the popup's centre and is passed to its own click method
            // as the argument.
            GameObject button = Clickable(name, popup, "button_ok", 0, -150);
            Button(button, manager, method, button);
            // The label is returned so BuildMain can hand it to the localizer's OK-text fields.
            return Text(name + "Text", button, "OK");
        }

        private static void BuildMain()
        {
            GameObject canvas = Canvas();
            GameObject managerObject = UI("MainMenuManager", canvas);
            MainMenuManager manager = managerObject.AddComponent<MainMenuManager>();
            // The manager and the localizer share one object; the buttons below call into the
            // manager, while the localizer only receives references to titles and texts.
            MainMenuLocalizer localizer = managerObject.AddComponent<MainMenuLocalizer>();

            ScrollSnapRect scroller = UI("SnapScroller", canvas, 0, 0, 2048, 1536).AddComponent<ScrollSnapRect>();
            // Sized by Worlds but indexed by (int)world in the loop, so each world's enum value
            // must be below Worlds.Length or the build throws.
            localizer.EpisodeTitles = new GameObject[Worlds.Length];
            foreach (WorldsEnum world in Worlds)
            {
                GameObject page = UI("Page_" + world, scroller.gameObject, 0, 0, 2048, 1536);
                localizer.EpisodeTitles[(int)world] = Image("EpisodeTitle", page, null, 0, 400).gameObject;
                // Each page's play button keeps three sprites, for play, locked and buy, plus its
                // world; PlayWord and FreeTag below are its children, FreeTag offset by 80 on both
                // axes.
                PlayButton play = ScriptButton<PlayButton>("PlayButton", page, "playbutton_play", "OnTap", 0, -100);
                GameObject playObject = play.gameObject;
                play.World = world;
                play.PlayButtonSprite_Play = Sprite("playbutton_play");
                play.PlayButtonSprite_Locked = Sprite("playbutton_locked");
                play.PlayButtonSprite_Buy = Sprite("playbutton_buy");
                Image("PlayWord", playObject, null);
                Image("FreeTag", playObject, null, 80, 80);
                GameObject starCount = UI("EpisodeStarCount", page, 0, -350);
                // The star count sits 350 below the page centre and gets an empty CountText child.
                starCount.AddComponent<EpisodeStarCount>().World = world;
                Text("CountText", starCount);
            }

            // Previous and next sit 900 left and right of the centre and call the scroller
            // directly.
            ButtonObject("PreviousButton", canvas, "button_previous", scroller, "OnPreviousButton", null, -900, 0);
            ButtonObject("NextButton", canvas, "button_next", scroller, "OnNextButton", null, 900, 0);
            foreach (var (name, method, x) in new[] { ("Button_Options", "OnOptionsButton", 900f), ("Button_Tutorials", "OnTutorialsButton", 750f), ("Button_Achievements", "OnAchievementsButton", 600f) })
            {
                // The sprite name is the button name lowercased, so Button_Options uses
                // button_options; all three sit in a row at y 650, 150 apart.
                GameObject button = Clickable(name, canvas, name.ToLowerInvariant(), x, 650);
                Button(button, manager, method, button);
            }
            // Wired to Main through MainScript, so building this scene needs the Scripts object to
            // exist.
            ButtonObject("Button_Race", canvas, "button_race", MainScript, "OnRaceButton", null, 0, -550);

            manager._backgroundMask = Image("BackgroundMask", canvas, "background_mask").gameObject;
            manager._lockedPopup = Image("LockedPopup", canvas, "popup_background").gameObject;
            localizer._lockedPopupTitle = Text("Title", manager._lockedPopup, "", 0, 150);
            localizer._lockedPopupDescription = Text("Description", manager._lockedPopup);
            // Both popups name their button OK, so when both are shown a tap by name needs the
            // index to choose one.
            localizer._lockedPopupOkButtonText = PopupButton("OK", manager._lockedPopup, manager, "OnLockedPopupDone");
            manager._socialNotConnectedPopup = Image("SocialNotConnectedPopup", canvas, "popup_background").gameObject;
            localizer._socialNotConnectedPopupDescription = Text("Description", manager._socialNotConnectedPopup);
            localizer._socialNotConnectedPopupOkButtonText = PopupButton("OK", manager._socialNotConnectedPopup, manager, "OnSocialNotConnectedPopupDone");
            // The mask and both popups are built active and then hidden, so the scene opens with
            // none of them shown.
            foreach (GameObject hidden in new[] { manager._backgroundMask, manager._lockedPopup, manager._socialNotConnectedPopup })
            {
                hidden.SetActive(false);
            }
        }

        private static void BuildWorlds()
        {
            GameObject canvas = Canvas();
            GameObject selector = UI("WorldSelector", canvas, 0, 0, 2048, 1536, typeof(WorldSelector));
            foreach (WorldsEnum world in Worlds)
            {
                // Buttons step 500 apart from x -750: a world with value 0 sits at -750, one with
                // value 3 at 750.
                WorldButton button = ScriptButton<WorldButton>("WorldButton_" + world, selector, "worldbutton_" + world, "OnTap", -750 + 500 * (int)world, 0);
                button._WorldName = world;
                // Read once when the scene is built; any availability other than unlocked counts
                // as locked.
                button._Locked = GameDataScript.GetEpisodeAvailability(world) != EpisodeAvailabilityEnum.unlocked;
                Text("StarCount", button.gameObject, "", 0, -150);
            }
        }

        private static void BuildLevelSelection(WorldsEnum world)
        {
            GameObject canvas = Canvas();
            ScriptButton<BackButton>("BackButton", canvas, "button_back", "OnTap", -900, 650);

            GameObject selectorObject = UI("LevelSelector", canvas, 0, 0, 1600, 1000);
            LevelSelector selector = selectorObject.AddComponent<LevelSelector>();
            selector.LevelButtonSprites = Sprites("levelbutton_locked", "levelbutton_locked_turbo", "levelbutton_turbo",
                "levelbutton_stadium", "levelbutton_city", "levelbutton_forest", "levelbutton_mines");
            // One button per GameData level whose world matches; a world with no levels gets an
            // empty selector.
            int count = GameDataScript.GameLevels.Count(level => level.GetWorld() == world);
            for (int i = 0; i < count; i++)
            {
                // Five buttons per row, 300 apart: i 0 is at (-600, 300) and i 7 is at (0, 0), the
                // third column of the second row.
                GameObject button = ScriptButton<LevelButton>("LevelButton", selectorObject, null, "OnTap", -600 + 300 * (i % 5), 300 - 300 * (i / 5)).gameObject;
                Text("Number", button);
                GameObject stars = UI("StarCounter", button, 0, -100, 200, 40, typeof(LevelButtonStarCounter));
                // Every button gets nine hidden containers, Potential1 to Potential9, holding that
                // many stars 40 apart and centred on 0: Potential3 has stars at -40, 0 and 40.
                for (int potential = 1; potential <= 9; potential++)
                {
                    GameObject container = UI("Potential" + potential, stars);
                    for (int star = 0; star < potential; star++)
                    {
                        Image("Star", container, null, -20 * (potential - 1) + 40 * star, 0);
                    }
                    container.SetActive(false);
                }
                Image("TutorialMarker", button, "tutorial_marker", 90, 90);
            }
        }

        private static void BuildCountdown()
        {
            // The countdown's canvas, scaler and script share one root object.
            Object("Countdown", null, 0, 0, typeof(Canvas), typeof(CanvasScaler), typeof(Countdown));
            Object("LoadingDots", null, 0, 0, typeof(LoadingDots));
        }
    }
}
