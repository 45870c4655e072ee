// sceneGame (the race) and the race's prefabs: a decor per DecorsEnum name, a racer per RacersEnum name,
// the hazard, the hazard button, the finish lines, the lighting device, the packing gizmo, the finish badge
// and the tunnels. Tracks start at the screen's left edge; the World sits where the racers line up.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lighting = Decor.DecorAmbientLighting;

namespace TinyDerby.Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Each name gives one finish-line prefab and, lowercased, four tunnel prefabs.
        /// </summary>
        static readonly string[] TrackNames = { "Ground", "Sky", "Bottom" };
        /// <summary>
        /// Label and node count per tunnel; 3 and 3L both span three nodes. The order maps to the
        /// short, medium, long and extra-long tunnels in BuildDecor.
        /// </summary>
        static readonly (string length, int nodes)[] TunnelLengths = { ("1", 1), ("3", 3), ("3L", 3), ("5", 5) };

        static void RegisterRace()
        {
            Engine.RegisterScene("sceneGame", BuildGame);
            // Decor and racer prefabs are named by their enum values, so each enum value registers
            // one prefab.
            foreach (DecorsEnum decor in Enum.GetValues(typeof(DecorsEnum))) Engine.RegisterPrefab(decor.ToString(), () => BuildDecor(decor));
            foreach (RacersEnum racer in Enum.GetValues(typeof(RacersEnum))) Engine.RegisterPrefab(racer.ToString(), () => BuildRacer(racer));
            foreach (string track in TrackNames)
            {
                Engine.RegisterPrefab("FinishLine" + track, () => Collider(Build.SpriteObject("FinishLine" + track, null, null).gameObject, "tagFinishLine", 40, 400));
                foreach (var tunnel in TunnelLengths)
                {
                    // For example Sky with 3L gives tunnel_sky_3L; three tracks times four lengths
                    // make twelve tunnel prefabs.
                    string name = "tunnel_" + track.ToLowerInvariant() + "_" + tunnel.length;
                    // name and tunnel are fresh on each iteration, so each lambda builds its own
                    // tunnel.
                    Engine.RegisterPrefab(name, () => BuildTunnel(name, tunnel.nodes));
                }
            }
            Engine.RegisterPrefab("Hazard", BuildHazard);
            Engine.RegisterPrefab("HazardButton", BuildHazardButton);
            Engine.RegisterPrefab("LightingDevice_Ground", () => Build.SpriteObject("LightingDevice_Ground", null, null).gameObject);
            Engine.RegisterPrefab("GizmoPacking", () => Build.Object("GizmoPacking"));
            Engine.RegisterPrefab("FinishBadge", BuildFinishBadge);
        }

        static void BuildGame()
        {
            GameObject canvas = Build.CameraAndCanvas();

            GameObject worldObject = Build.Object("World", null, -900, 0);
            World world = worldObject.AddComponent<World>();
            Build.Sound(worldObject, "music_race", true).loop = true;
            GameSceneSoundsLister sounds = worldObject.AddComponent<GameSceneSoundsLister>();
            sounds.SfxBoost = Build.Clip("sfx_boost");
            sounds.SfxSlow = Build.Clip("sfx_slow");
            sounds.SfxKnockout = Build.Clip("sfx_knockout");
            sounds.SfxSwap = Build.Clip("sfx_swap");
            sounds.SfxGhost = Build.Clip("sfx_ghost");
            sounds.SfxFinalSprint = Build.Clip("sfx_final_sprint");
            sounds.SfxEvilTwinRevealed = Build.Clip("sfx_eviltwin_revealed");
            sounds.SfxBlockerFlipping = Build.Clip("sfx_blocker_flipping");
            sounds.SfxWoodpeckerKnocking = Build.Clip("sfx_woodpecker_knocking");
            sounds.SfxCrashDummyDestruction = Build.Clip("sfx_crashdummy_destruction");

            // All three tracks start at x -1024, half of a 2048-wide screen left of centre.
            Build.Object("GroundTrack", null, -1024, 0, typeof(PlayTrackGround));
            Build.Object("SkyTrack", null, -1024, 0, typeof(PlayTrackSky));
            Build.Object("BottomTrack", null, -1024, 0, typeof(PlayTrackBottom));

            // The hazard panel is a horizontal layout with its own placement sound.
            Build.Sound(Build.UI("HazardPanel", canvas, 0, 0, 1000, 200, typeof(HazardPanel), typeof(HorizontalLayoutGroup)), "sfx_hazard_placed");
            Build.Sound(Build.Image("DeniedSymbol", canvas, "denied_symbol").gameObject, "sfx_denied");
            Build.Image("FinalSprint", canvas, null, 0, 90);
            Build.Sound(Build.Object("FinishBadgesManager", null, 0, 0, typeof(FinishBadgesManager)), "sfx_finish_badge");
            Build.Text("LevelLabel", canvas, "", -850, 700);

            // Pause sits 900 left of centre; the three pause-menu buttons share a 900-wide panel,
            // Resume sits 200 above centre, and all of them call into World.
            Build.ButtonObject("Button_Pause", canvas, "PauseMenuButtons_0", world, "OnPauseButton", null, -900, 0);
            GameObject pausePanel = Build.UI("PauseButtonsPanel", canvas, 0, 0, 900, 200);
            Build.ButtonObject("Button_Tutorial", pausePanel, "PauseMenuButtons_3", world, "OnTutorialButton", null, -300);
            Build.ButtonObject("Button_Levels", pausePanel, "PauseMenuButtons_1", world, "OnLevelsButton");
            Build.ButtonObject("Button_Replay", pausePanel, "PauseMenuButtons_2", world, "OnReplayLevelButton", null, 300);
            Build.ButtonObject("Button_Resume", canvas, "button_resume", world, "OnResumeButton", null, 0, 200);

            // The pause fade's image starts disabled, while the scene fade below stays enabled.
            Image pauseFade = Build.Image("PauseFadeInOut", canvas, null);
            pauseFade.gameObject.AddComponent<GamePauseFadeInOut>();
            pauseFade.enabled = false;
            Build.Image("SceneFadeInOut", canvas, null).gameObject.AddComponent<SceneFadeInOut>();
        }

        /// <summary>
        /// Tags the object, gives it a box collider of the given size and returns the same object
        /// so calls can be chained.
        /// </summary>
        static GameObject Collider(GameObject g, string tag, float width, float height)
        {
            g.tag = tag;
            g.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
            return g;
        }

        static GameObject BuildTunnel(string name, int nodes)
        {
            // Tunnels carry the Untagged tag and a 100 by 100 box.
            GameObject tunnel = Collider(Build.SpriteObject(name, null, name).gameObject, "Untagged", 100, 100);
            // X scale nodes*K_NODE_SPACING/100 stretches the 100-unit box to nodes node spacings
            // wide; Y scale 2.5 makes it 250 tall.
            tunnel.transform.localScale = new Vector3(nodes * PlayTrack.K_NODE_SPACING / 100f, 2.5f, 1);
            return tunnel;
        }

        static GameObject BuildDecor(DecorsEnum name)
        {
            string art = name.ToString();
            // Sky and ground get moonlight when the decor name ends in _night and sunlight
            // otherwise; the bottom's lighting is chosen separately below.
            Lighting dark = art.EndsWith("_night") ? Lighting.Moonlight : Lighting.Sunlight;
            // Loads a track's four tunnels by prefab name in TunnelLengths order, so index 0 is
            // the 1-node tunnel and index 3 the 5-node one.
            GameObject[] Tunnels(string track) => TunnelLengths.Select(t => Resources.Load<GameObject>("tunnel_" + track + "_" + t.length)).ToArray();
            GameObject[] sky = Tunnels("sky"), ground = Tunnels("ground"), bottom = Tunnels("bottom");

            GameObject g = Build.Object(art);
            Decor decor = g.AddComponent<Decor>();
            decor.LayerVerticalShiftWithBottomRacers = 170;
            decor.GameSceneBottomY = -450;
            decor.GameSceneLowBottomY = -650;
            // Sky racers cruise at 300 normally and 470 high, ground racers at -250 and -80, and
            // bottom racers at -520.
            decor.Sky = new SkyDecor
            {
                DeepParallaxSpeed = 10, MiddleParallaxSpeed = 25, ShallowParallaxSpeed = 50, AmbientLighting = dark, TunnelsY = 300,
                ShortTunnel = sky[0], MediumTunnel = sky[1], LongTunnel = sky[2], ExtraLongTunnel = sky[3],
                FinishLineSprite = Build.Sprite("finishline_sky"), NormalCruisingLevel = 300, HighCruisingLevel = 470,
            };
            decor.Ground = new GroundDecor
            {
                AmbientLighting = dark, LightingDeviceSprite = Build.Sprite("lightingdevice_ground"), LightingDeviceY = -120, TunnelsY = -250,
                ShortTunnel = ground[0], MediumTunnel = ground[1], LongTunnel = ground[2], ExtraLongTunnel = ground[3],
                FinishLineSprite = Build.Sprite("finishline_ground"), NormalCruisingLevel = -250, HighCruisingLevel = -80,
                RoadCenterY = -300, HighRoadCenterY = -130, RoadWidth = 200,
            };
            // Only decor_mines gets mine lighting at the bottom; every other decor gets sewer
            // lighting.
            decor.Bottom = new BottomDecor
            {
                AmbientLighting = name == DecorsEnum.decor_mines ? Lighting.Mine : Lighting.Sewers,
                LightingDeviceSprite = Build.Sprite("lightingdevice_bottom"), LightingDeviceDarkSprite = Build.Sprite("lightingdevice_bottom_dark"),
                LightingDeviceY = -440, TunnelsY = -520,
                ShortTunnel = bottom[0], MediumTunnel = bottom[1], LongTunnel = bottom[2], ExtraLongTunnel = bottom[3],
                FinishLineSprite = Build.Sprite("finishline_bottom"), FinishLineSpriteDark = Build.Sprite("finishline_bottom_dark"),
                CruisingLevel = -520, RoadCenterY = -560, RoadWidth = 150,
            };

            // The sky background is one section 936 tall, centred 300 up.
            Wide(Build.SpriteObject("Sky_Layer_Background", g, art + "_sky", 0, 300).gameObject, 936);
            // Each layer is a looping Scrolling object with two sections at x 0 and 2048, one
            // after the other; section names join the decor name and suffix, as
            // decor_mines_ground.
            void Layer(string layerName, string sprite, float y, float sectionY, float height)
            {
                GameObject layer = Build.Object(layerName, g, 0, y);
                layer.AddComponent<Scrolling>().IsLooping = true;
                for (int i = 0; i < 2; i++) Wide(Build.SpriteObject(art + sprite, layer, art + sprite, i * 2048, sectionY).gameObject, height);
            }
            Layer("Sky_Layer_Parallax_Deep", "_parallax_deep", 0, 250, 300);
            Layer("Sky_Layer_Parallax_Middle", "_parallax_middle", 0, 120, 250);
            Layer("Sky_Layer_Parallax_Shallow", "_parallax_shallow", 0, 0, 200);
            // Ground and both bottom layers are placed at Decor's position constants; the dark
            // bottom lies at the same height as the plain one.
            Layer("Ground_Layer", "_ground", Decor.K_POSITION_Y_GROUND, 300, 600);
            Layer("Bottom_Layer", "_bottom", Decor.K_POSITION_Y_BOTTOM_BKGD, 150, 300);
            Layer("Bottom_Layer_Dark", "_bottom_dark", Decor.K_POSITION_Y_BOTTOM_BKGD, 150, 300);
            return g;
        }

        /// <summary>
        /// X scale is always 20.48 and Y scale is height over 100, so a section of height 300 gets
        /// Y scale 3.
        /// </summary>
        static void Wide(GameObject section, float height) => section.transform.localScale = new Vector3(20.48f, height / 100f, 1);

        static GameObject BuildRacer(RacersEnum name)
        {
            // Enum values below 200 are runners and the rest are flyers; runners get a 100 by 100
            // box tagged tagRunner, flyers a 103 by 90 box tagged tagFlyer.
            bool runner = (int)name < 200;
            // The sprite is named after the racer plus _sprite_0, as blocker_sprite_0.
            GameObject g = Collider(Build.SpriteObject(name.ToString(), null, name + "_sprite_0").gameObject,
                runner ? "tagRunner" : "tagFlyer", runner ? 100 : 103, runner ? 100 : 90);
            Build.Sound(g, null);
            Racer racer = runner ? g.AddComponent<Runner>() : (Racer)g.AddComponent<Flyer>();
            // Runners oscillate fast and small (720, 6), flyers slow and wide (180, 20).
            racer.OscillationSpeed = runner ? 720 : 180;
            racer.OscillationAmplitude = runner ? 6 : 20;
            racer.FinishBadgeSprite = Build.Sprite("finishbadge_" + name);
            // Ghost and crashdummy badges use black text; every other racer's use white.
            racer.BadgeTextColor = name == RacersEnum.ghost || name == RacersEnum.crashdummy ? FinishBadgesManager.BadgeTextColor.black : FinishBadgesManager.BadgeTextColor.white;
            g.AddComponent<PodiumFloating>().enabled = false;
            // Three racers get extras: the blocker a hand 40 to the right, the crashdummy a hidden
            // wounded skin and a hidden explosion, and the woodpecker a Woodpecker script.
            switch (name)
            {
                case RacersEnum.blocker:
                    Build.SpriteObject("hand", g, "blocker_hand_sprite_0", 40, 0);
                    break;
                case RacersEnum.crashdummy:
                    Build.SpriteObject("woundedSkin", g, null).gameObject.SetActive(false);
                    Build.SpriteObject("explosion", g, "crashdummy_explosion").gameObject.SetActive(false);
                    break;
                case RacersEnum.woodpecker:
                    g.AddComponent<Woodpecker>();
                    break;
            }
            return g;
        }

        static GameObject BuildHazard()
        {
            GameObject g = Collider(Build.SpriteObject("Hazard", null, null).gameObject, "tagHazard", 82, 82);
            g.AddComponent<Animator>().Bind("Consume", 0.3f, (0.3f, "OnConsumptionDone"));
            g.AddComponent<Hazard>();
            return g;
        }

        static GameObject BuildHazardButton()
        {
            // A 180 by 180 UI object with an Image, a click sound and a Button that calls its own
            // HazardButton's OnTap; the Counter text is offset by 60 and -60.
            GameObject g = Build.UI("HazardButton", null, 0, 0, 180, 180, typeof(Image));
            Build.Sound(g, "button_click");
            Build.Button(g, g.AddComponent<HazardButton>(), "OnTap");
            Build.Image("Center", g, null);
            Build.Text("Counter", g, "", 60, -60);
            Build.Text("Label", g);
            return g;
        }

        static GameObject BuildFinishBadge()
        {
            // The badge carries its own sound and a spriteless TextSprite child.
            GameObject g = Build.SpriteObject("FinishBadge", null, null).gameObject;
            Build.Sound(g, "sfx_finish_badge");
            g.AddComponent<FinishBadge>();
            Build.SpriteObject("TextSprite", g, null);
            return g;
        }
    }
}
