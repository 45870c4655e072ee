// The race played through the host (jobs 7 to 11), then the rules it rests on: how a race ends, the crash
// dummy's hold-up, the open-area check for placing hazards, packing, the hazards' effects (swap, slow, ghost),
// the idle player's slowdown, and the special racers' rules (blocker, twins, ghost, woodpecker, champion).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace TinyDerby.Tests
{
    public class RaceTests
    {
        /// <summary>
        /// {0} is the world name, {1} the level button number and {2} the seconds waited at the
        /// end. Formatting with the invariant culture and splitting on '|' turns a wait of 3.5 into
        /// "wait 3.5" under any machine locale.
        /// </summary>
        private const string Menus = "tap Button_Race|tap WorldButton_{0}|tap LevelButton {1}|wait 1|tap NextButton|wait {2}";

        /// <summary>A race of that level (all levels unlocked by default), Random seeded, hazard buttons up.</summary>
        private static Player Race(string world, int level, int seed = 1, float wait = 3.5f, string prefs = "{\"PP_CheatActive\":99}")
        {
            // The prefs go into the file before the Player is built, since the constructor starts
            // the game that reads them.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, prefs);
            Player player = new Player(file);
            // Seeded after the constructor, which seeds 0, so the given seed decides the race.
            UnityEngine.Random.InitState(seed);
            player.Run(string.Format(CultureInfo.InvariantCulture, Menus, world, level, wait).Split('|'));
            return player;
        }

        /// <summary>
        /// Sorted by x, so First is the rearmost component and Last the frontmost; the tests rely
        /// on that order throughout.
        /// </summary>
        private static T[] Live<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().OrderBy(c => c.transform.position.x).ToArray();
        private static Racer[] All(RacersEnum name) => Live<Racer>().Where(r => r.GetName() == name).ToArray();
        /// <summary>
        /// Sky and bottom have their own track objects; any other track type uses the ground
        /// track's height.
        /// </summary>
        private static float TrackY(TrackTypesEnum track) => GameObject.Find(track == TrackTypesEnum.sky ? "SkyTrack" : track == TrackTypesEnum.bottom ? "BottomTrack" : "GroundTrack").transform.position.y;
        /// <summary>
        /// A null y keeps the current height, and z is set to 0.
        /// </summary>
        private static void Put(Component c, float x, float? y = null) => c.transform.position = new Vector3(x, y ?? c.transform.position.y, 0);
        /// <summary>
        /// Adds fixed offsets to turn a world position into the touch command's coordinates; for
        /// example, (100, -50) gives "touch 1124 718". The invariant format keeps a dot as the
        /// decimal mark.
        /// </summary>
        private static string Touch(float x, float y) => FormattableString.Invariant($"touch {x + 1024} {y + 768}");
        /// <summary>
        /// Aims at the racer's own track height, distance units ahead of its x.
        /// </summary>
        private static string Ahead(Racer racer, float distance) => Touch(racer.transform.position.x + distance, TrackY(racer.GetTrackType()));
        /// <summary>
        /// Reads every hazard counter in printed order; for example, "Counter: 3 … Counter: 2"
        /// gives [3, 2].
        /// </summary>
        private static int[] Counters(string look) => Regex.Matches(look, @"Counter: (\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        /// <summary>
        /// Reads a private float on Racer by reflection; the cast throws if the field holds another
        /// type.
        /// </summary>
        private static float Field(Racer racer, string name) => (float)typeof(Racer).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(racer);
        private static float PackSpeed(Racer racer) => Field(racer, "_PackSpeedModifier");
        private static float Alpha(Racer racer) => racer.GetComponent<SpriteRenderer>().material.color.a;
        private static bool Over(Player player)
        {
            // Advances one frame first, so a finish reported just before is processed. The race
            // counts as over once the pause button is gone.
            player.Game.Frames(1);
            return GameObject.Find("Button_Pause") == null;
        }

        private static bool Until(Player player, Func<bool> condition, float seconds)
        {
            // Runs at most seconds × 60 single frames and stops as soon as the condition holds;
            // for example, 1.5 seconds allows 90 frames. It returns the condition after the loop,
            // so false means it did not hold within that time.
            for (int i = 0; i < seconds * 60 && !condition(); i++) player.Game.Frames(1);
            return condition();
        }

        /// <summary>Each racer meets its track's finish line, as the 2D trigger pass reports it.</summary>
        private static void Cross(params Racer[] racers)
        {
            // Flyers, tagged tagFlyer, meet the sky finish line and all other racers the ground
            // one. The message calls the racer's trigger handler directly, without a physics step.
            foreach (Racer r in racers) r.SendMessage("OnTriggerStay2D", GameObject.Find(r.tag == "tagFlyer" ? "FinishLineSky(Clone)" : "FinishLineGround(Clone)").GetComponent<Collider2D>());
        }

        [Fact]
        public void CountdownLoadsLevelOneOneAfterASecond()
        {
            using Player player = new Player();
            // After NextButton, 0.9 seconds still shows the countdown, and 0.3 seconds more loads
            // the race, so the switch falls between the two.
            string seen = player.Run("tap Button_Race", "tap WorldButton_stadium", "tap LevelButton", "wait 1", "tap NextButton", "wait 0.9");
            Assert.Contains("scene sceneCountdown", seen);
            Assert.DoesNotContain("scene sceneGame", seen);
            Assert.Contains("scene sceneGame", player.Run("wait 0.3"));
            string first = player.Run("wait 2", "look"), second = player.Run("wait 1", "look");
            Assert.Contains("LevelLabel: 1-1", first);
            // Level 1-1 has two hazard buttons with three uses each.
            Assert.Equal(new[] { 3, 3 }, Counters(first));
            string[] Racers(string look) => look.Split('\n').Where(l => l.StartsWith("ritsuki") || l.StartsWith("twinrunner")).ToArray();
            Assert.Equal(3, Racers(first).Length);
            // Positions printed a second apart differ, so the racers are moving.
            Assert.NotEqual(Racers(first), Racers(second));
        }

        [Fact]
        public void RaceRunsThroughSprintAndBadgesToPodium()
        {
            using Player player = Race("stadium", 2, prefs: "{\"PP_StarRating1-1\":3}");
            // Rating level 1-1 in the prefs makes level 2 reachable without the cheat flag.
            string seen = "";
            // Half-second steps reach the final sprint. Then 0.02-second steps, each followed by a
            // look, catch the finish badges as they appear, and all output is kept.
            for (int i = 0; i < 60 && !seen.Contains("FinalSprint"); i++) seen += player.Run("wait 0.5", "look");
            for (int i = 0; i < 600 && !seen.Contains("scene scenePodium"); i++) seen += player.Run("wait 0.02", "look");
            Assert.Contains("FinalSprint finalsprint_english", seen);
            foreach (int rank in new[] { 1, 2, 3 }) Assert.Contains($"TextSprite finish_badge_text_{rank}_", seen);
            Assert.Contains("scene scenePodium", seen);
            // An error logged in any frame fails the race here, before Dispose repeats the check.
            Assert.Empty(UnityEngine.Debug.Errors);
        }

        [Fact]
        public void HazardIsPlacedAndMetButDeniedOnARacer()
        {
            using Player player = Race("stadium", 2);
            // The frontmost twin and the rearmost ritsuki.
            Racer twin = All(RacersEnum.twinrunner).Last(), ritsuki = All(RacersEnum.ritsuki)[0];
            float x = twin.transform.position.x + 150;
            // Button 3 places a knockout; its counter drops while the other counters keep their
            // counts.
            string look = player.Run("tap HazardButton(Clone) 3", Ahead(twin, 150), "look");
            Assert.Equal(new[] { 3, 2, 2 }, Counters(look));
            // The knockout lands within 5 units of the aimed x, 150 ahead of the twin.
            Assert.Contains(Live<Hazard>(), h => h.GetHazardType() == TrackNodesEnum.knockout && Math.Abs(h.transform.position.x - x) < 5);
            Assert.True(Until(player, twin.IsKnockout, 2));
            x = twin.transform.position.x;
            Assert.Contains("twinrunner_sprite_3", player.Run("wait 0.5", "look"));
            // A knocked-out twin shows sprite 3 and falls more than 100 units back within half a
            // second, and the hazard it met is gone.
            Assert.True(twin.transform.position.x < x - 100);
            Assert.DoesNotContain(Live<Hazard>(), h => h.GetHazardType() == TrackNodesEnum.knockout && h.transform.position.x < 1000);

            // The knockout stays selected, but a touch on ritsuki's own position is refused with
            // the denied symbol and spends nothing.
            look = player.Run(Ahead(ritsuki, 0), "look");
            Assert.Contains("DeniedSymbol denied_symbol", look);
            Assert.Equal(new[] { 3, 2, 2 }, Counters(look));

            // Button 1 is a boost: ritsuki moves more than 100 units forward in the second after
            // meeting it.
            player.Run("tap HazardButton(Clone) 1", Ahead(ritsuki, 150));
            Assert.True(Until(player, ritsuki.IsBoosted, 2));
            x = ritsuki.transform.position.x;
            Assert.Contains("ritsuki_sprite_1", player.Run("wait 1", "look"));
            Assert.True(ritsuki.transform.position.x > x + 100);
        }

        [Fact]
        public void MirrorRacerIsBoostedByAKnockout()
        {
            using Player player = Race("mines", 3);
            Racer mirror = All(RacersEnum.mirrorrunner).Last();
            // A knockout aimed at the mirror runner is accepted but boosts it, and the race still
            // ends within 40 seconds.
            Assert.DoesNotContain("DeniedSymbol", player.Run("tap HazardButton(Clone) 3", Ahead(mirror, 100), "look"));
            Assert.True(Until(player, mirror.IsBoosted, 1));
            Assert.Contains("scene scenePodium", player.Run("wait 40"));
        }

        [Fact]
        public void PauseHoldsTheRaceAndBackGoesToTheLevels()
        {
            using Player player = Race("stadium", 2);
            // Keeps only lines of things that move: racer sprites, hazards and decor.
            string Moving(string look) => string.Join("\n", look.Split('\n').Where(l => l.Contains("_sprite_") || l.StartsWith("Hazard(") || l.StartsWith("decor_")));
            string paused = player.Run("tap Button_Pause", "wait 0.5", "look");
            Assert.Contains("Button_Resume", paused);
            // Two paused seconds change none of those lines.
            Assert.Equal(Moving(paused), Moving(player.Run("wait 2", "look")));
            string resumed = player.Run("tap Button_Resume", "wait 1", "look");
            Assert.Contains("Button_Pause", resumed);
            Assert.NotEqual(Moving(paused), Moving(resumed));
            // Replay from the pause menu restarts at the countdown.
            Assert.Contains("scene sceneCountdown", player.Run("tap Button_Pause", "wait 0.5", "tap Button_Replay", "wait 0.5"));
            // Once the restarted race begins, back opens the pause menu with its Levels button,
            // and a second back returns to the stadium's level menu.
            Assert.Contains("Button_Levels", player.Run("wait 3.5", "back", "wait 0.5", "look"));
            Assert.Contains("scene sceneWorldMenu_stadium", player.Run("back", "wait 0.5"));
        }

        [Fact]
        public void RaceEndsWithTheGoodGuysOrThreeRacersButWaitsForTheChampionAndTheCrashDummy()
        {
            // Runs a fresh race, lets the first group cross and checks over one frame that the
            // race goes on. It then does the second step and checks the race's end against over.
            void Ending(string world, int level, Func<Racer[]> first, Action<Player> then, bool over)
            {
                using Player player = Race(world, level);
                Cross(first());
                Assert.False(Over(player));
                then(player);
                Assert.Equal(over, Over(player));
            }
            Racer[] GoodGuys() => All(RacersEnum.ritsuki).Concat(All(RacersEnum.fumiki)).ToArray();
            HazardButton Knockouts() => Live<HazardButton>().Single(b => b.GetHazardType() == TrackNodesEnum.knockout);
            // On level 1-2, two twins crossing are not enough to end the race, and the third twin
            // ends it.
            Ending("stadium", 2, () => All(RacersEnum.twinrunner).Take(2).ToArray(), p => Cross(All(RacersEnum.twinrunner)[2]), true);
            // On level 1-3, the good guys crossing first still wait for the champion.
            Ending("stadium", 3, GoodGuys, p => Cross(All(RacersEnum.champion)), true);
            // Mines level 1 has a crash dummy. Spending one knockout does not end the race, but
            // spending them all does; the loop stops when Spend returns 0 left.
            Ending("mines", 1, GoodGuys, p => Knockouts().Spend(), false);
            Ending("mines", 1, GoodGuys, p => { while (Knockouts().Spend() > 0) { } }, true);
            // The dummy crossing the line also ends the race.
            Ending("mines", 1, GoodGuys, p => Cross(All(RacersEnum.crashdummy)), true);
            Ending("mines", 1, GoodGuys, p =>
            {
                // Each knockout adds a wound sprite. The third destroys the dummy, counts one
                // destruction in the prefs and shows the destroyed skin.
                Racer dummy = All(RacersEnum.crashdummy)[0];
                foreach (string wound in new[] { "crashdummy_wounds_1_0", "crashdummy_wounds_2_0" })
                {
                    dummy.KnockOut();
                    Assert.Equal(wound, dummy.transform.Find("woundedSkin").GetComponent<SpriteRenderer>().sprite.name);
                }
                dummy.KnockOut();
                Assert.Equal(CrashDummyStatesEnum.destroyed, GameObject.Find("World").GetComponent<World>().GetCrashDummyState());
                Assert.Equal(1, PlayerPrefs.GetInt("PP_CrashDummyDestructions"));
                Assert.Contains("woundedSkin crashdummy_destroyed_0", p.Run("wait 0.5", "look"));
            }, true);
        }

        [Fact]
        public void HazardGoesOnlyWhereTheTrackIsOpen()
        {
            using Player player = Race("city", 1, wait: 2.5f);
            // Returns the hazard a touch added, or null when the touch was refused.
            Hazard Place(float x, float y)
            {
                Hazard[] before = Live<Hazard>();
                player.Run(Touch(x, y));
                return Live<Hazard>().Except(before).FirstOrDefault();
            }
            // Button 1 is selected once, and each later touch places one hazard.
            player.Run("tap HazardButton(Clone) 1");
            Racer runner = Live<Runner>().Last();
            // The front edge used for the checks is 50 + 41 units ahead of the runner's x. It is
            // read again after each placement because the runner keeps moving.
            float Front() => runner.transform.position.x + 50 + 41;
            float front = Front(), ground = TrackY(TrackTypesEnum.ground);
            // A hazard 200 ahead lands where aimed or up to 5 units short.
            Hazard placed = Place(front + 200, ground);
            Assert.InRange(placed.transform.position.x, front + 195, front + 200);
            front = Front();
            // A touch 48 behind the front is moved up to the front edge, while 53 behind or on the
            // runner is refused.
            Assert.InRange(Place(front - 48, ground).transform.position.x, front - 3, front + 2);
            Assert.Null(Place(Front() - 53, ground));
            Assert.Null(Place(runner.transform.position.x, ground));
            // A touch 60 units behind the hazard already placed is refused too.
            Assert.Null(Place(placed.transform.position.x - 60, ground));

            Racer flyer = Live<Flyer>().Last();
            float sky = TrackY(TrackTypesEnum.sky);
            // The flyer is put back on the sky track before each touch because it moves between
            // frames. Touches 80 and 90 above the track are refused, but once the flyer is moved
            // 150 below, the touch 90 above is accepted.
            Put(flyer, flyer.transform.position.x, sky);
            Assert.Null(Place(flyer.transform.position.x, sky + 80));
            Put(flyer, flyer.transform.position.x, sky);
            Assert.Null(Place(flyer.transform.position.x, sky + 90));
            Put(flyer, flyer.transform.position.x, sky - 150);
            Assert.NotNull(Place(flyer.transform.position.x, sky + 90));
        }

        [Fact]
        public void CloseRacersPackUnlessALonerOrHindered()
        {
            using Player player = Race("stadium", 2, wait: 1.5f);
            Racer[] twins = All(RacersEnum.twinrunner);
            // Places the twins at the given x, moves ritsuki far ahead to 600, runs one frame and
            // reads each twin's pack speed modifier.
            float[] Pack(params float[] xs)
            {
                for (int i = 0; i < twins.Length; i++) Put(twins[i], xs[i]);
                Put(All(RacersEnum.ritsuki)[0], 600);
                player.Game.Frames(1);
                return twins.Select(PackSpeed).ToArray();
            }
            // With 200-unit gaps the three twins pack: the rearmost gets -125, the middle 0 and
            // the front +125.
            Assert.Equal(new[] { -125f, 0f, 125f }, Pack(-500, -300, -100));
            // A 300-unit gap leaves the front twin alone, and no twin gets a modifier.
            Assert.Equal(new[] { 0f, 0f, 0f }, Pack(-500, -300, 0));
            twins[1].SendMessage("Boost");
            // A boosted twin in the group also stops the packing.
            Assert.Equal(new[] { 0f, 0f, 0f }, Pack(-500, -300, -100));
        }

        [Fact]
        public void BlockerHoldsAGoodGuyAndLightRevealsTwins()
        {
            using (Player player = Race("city", 2))
            {
                Racer blocker = All(RacersEnum.blocker)[0], ritsuki = All(RacersEnum.ritsuki)[0];
                // Ritsuki is boosted from 150 behind the blocker, yet a second later is still more
                // than 100 units behind it, and the blocker's hand shows.
                Put(ritsuki, blocker.transform.position.x - 150);
                ritsuki.SendMessage("Boost");
                Assert.Contains("hand blocker_hand_sprite_0", player.Run("wait 1", "look"));
                Assert.True(ritsuki.transform.position.x < blocker.transform.position.x - 100);
            }
            using (Player player = Race("city", 4))
            {
                GameObject light = GameObject.Find("LightingDevice_Ground(Clone)");
                Racer twin = All(RacersEnum.twinrunner)[0];
                // Away from the light the twin is dark and uses frames 4 to 7; at the light it is
                // lit and uses frames 0 to 3.
                Put(twin, light.transform.position.x + 400);
                player.Run("wait 0.1");
                Assert.False(twin.IsLighted());
                Assert.Matches("twinrunner_sprite_[4-7]", twin.GetComponent<SpriteRenderer>().sprite.name);
                Put(twin, light.transform.position.x);
                Assert.True(Until(player, twin.IsLighted, 0.1f));
                Assert.Matches("twinrunner_sprite_[0-3]", twin.GetComponent<SpriteRenderer>().sprite.name);

                // a twin held in the dark is let go once a light shows it is no good guy
                Racer blocker = All(RacersEnum.blocker)[0];
                object HeldBy() => typeof(Racer).GetField("_Blocker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(twin);
                // Every ground-track light source is moved 1000 ahead of the blocker, so the twin
                // 150 behind it stays dark and is held in its _Blocker field.
                foreach (GameObject lamp in GameObject.Find("GroundTrack").GetComponent<PlayTrack>().GetLightSources())
                    lamp.transform.position = new Vector3(blocker.transform.position.x + 1000, lamp.transform.position.y, 0);
                Put(twin, blocker.transform.position.x - 150);
                player.Run("wait 0.1");
                Assert.False(twin.IsLighted());
                Assert.Same(blocker.gameObject, HeldBy());
                // Moving the one light onto the twin lights it, and the blocker lets it go.
                light.transform.position = new Vector3(twin.transform.position.x, light.transform.position.y, 0);
                player.Run("wait 0.1");
                Assert.True(twin.IsLighted());
                Assert.Null(HeldBy());
            }
        }

        [Fact]
        public void SwapTradesPlacesWithTheLastRacerOfTheTrackUnlessItIsTheLast()
        {
            using Player player = Race("stadium", 4);
            // The rearmost and frontmost racers; the test needs the rearmost to be a good guy.
            Racer last = Live<Racer>().First(), lead = Live<Racer>().Last();
            Assert.True(last.IsGoodGuy());
            float from = lead.transform.position.x, to = last.transform.position.x;
            // Button 4 places a swap ahead of the leader. Both racers teleport, and 0.7 seconds
            // later each stands near the other's old x.
            player.Run("tap HazardButton(Clone) 4", Ahead(lead, 150));
            Assert.True(Until(player, () => lead.IsTeleporting() && last.IsTeleporting(), 1));
            player.Run("wait 0.7");
            Assert.InRange(lead.transform.position.x, to - 50, to + 50);
            Assert.InRange(last.transform.position.x, from - 150, from + 50);
            // One good-guy swap is saved and completes achievement 16.
            Assert.Equal(1, PlayerPrefs.GetInt("PP_GoodGuySwaps"));
            Assert.Equal(100, Social.GetProgress("PLAY_GAMES_ACHIEVEMENT_ID_16"));

            // The former leader is now last on its track, so a swap placed ahead of it starts no
            // teleport, and no swap hazard remains at negative x.
            player.Run(Ahead(lead, 150));
            Assert.False(Until(player, () => Live<Racer>().Any(r => r.IsTeleporting()), 1.5f));
            Assert.DoesNotContain(Live<Hazard>(), h => h.GetHazardType() == TrackNodesEnum.swap && h.transform.position.x < 0);
        }

        [Fact]
        public void SlowHoldsARacerBackThreeSecondsAndGhostCarriesOneThroughHazardsTen()
        {
            using Player player = Race("forest", 2);
            Racer runner = All(RacersEnum.twinrunner).Last(), flyer = Live<Flyer>().Last();
            // Waits up to a second for the state to begin, then times how long it holds, allowing
            // 0.2 seconds beyond the expected length.
            float Lasting(Func<bool> state, float seconds)
            {
                Assert.True(Until(player, state, 1));
                float start = Time.time;
                Assert.True(Until(player, () => !state(), seconds + 0.2f));
                return Time.time - start;
            }
            float x = runner.transform.position.x;
            // Button 2 slows the last twin: sprite 2 shows for about three seconds and the twin
            // drops more than 100 units back.
            player.Run("tap HazardButton(Clone) 2", Ahead(runner, 150));
            Assert.InRange(Lasting(() => runner.IsSlowed() && runner.GetComponent<SpriteRenderer>().sprite.name == "twinrunner_sprite_2", 3), 2.9f, 3.1f);
            Assert.True(runner.transform.position.x < x - 100);

            // Button 5 ghosts the flyer 100 units ahead of it, and button 3 puts a knockout 100
            // units beyond the ghost hazard.
            player.Run("tap HazardButton(Clone) 5", Ahead(flyer, 100), "tap HazardButton(Clone) 3", Ahead(flyer, 200));
            Hazard knockout = Live<Hazard>().Single(h => h.GetHazardType() == TrackNodesEnum.knockout && h.transform.position.x < 1000);
            Assert.InRange(Lasting(() =>
            {
                // The flyer must not be knocked out in any frame while it is ghosted.
                Assert.False(flyer.IsKnockout());
                // The ghost state sets the sprite alpha to K_GHOST_TRANSPARENCY and lasts about
                // ten seconds.
                return flyer.IsGhosted() && Alpha(flyer) == Racer.K_GHOST_TRANSPARENCY;
            }, 10), 9.9f, 10.1f);
            // The knockout is either gone (null) or more than 100 units behind the flyer.
            Assert.True(knockout == null || knockout.transform.position.x < flyer.transform.position.x - 100);
            player.Run("wait 0.1");
            // A tenth of a second after the ghost ends, the alpha is back to 1.
            Assert.Equal(1, Alpha(flyer));
        }

        [Fact]
        public void IdlePlayerSlowsTheGoodGuysFifteenSecondsAfterTheLastHazard()
        {
            using Player player = Race("stadium", 2, wait: 6);
            // The six-second wait puts the race under way, and the hazard placed next starts the
            // idle count.
            Racer ritsuki = All(RacersEnum.ritsuki)[0];
            // Idle shows as ritsuki's private _ElasticSpeedFactor dropping below 1.
            bool Idle() => Field(ritsuki, "_ElasticSpeedFactor") < 1;
            player.Run("tap HazardButton(Clone) 1", Ahead(Live<Racer>().Last(), 150));
            // The slowdown does not start within 14.9 seconds but does within the next 0.2, at a
            // factor of 0.3.
            Assert.False(Until(player, Idle, 14.9f));
            Assert.True(Until(player, Idle, 0.2f));
            Assert.Equal(0.3f, Field(ritsuki, "_ElasticSpeedFactor"));
            // A new hazard ends the slowdown at once.
            player.Run(Ahead(Live<Racer>().Last(), 150));
            Assert.False(Idle());
        }

        [Fact]
        public void GhostRacerIsHiddenInTheDarkAndShownNearALight()
        {
            using Player player = Race("mines", 2);
            Racer ghost = All(RacersEnum.ghost)[0];
            var lights = GameObject.Find("BottomTrack").GetComponent<PlayTrack>().GetLightSources();
            // Near means within 250 units of a bottom-track light.
            bool Near() => lights.Any(l => Math.Abs(l.transform.position.x - ghost.transform.position.x) < 250);
            // The ghost is shown with alpha 1 near a light and turns transparent at
            // K_GHOST_TRANSPARENCY away from the lights.
            Assert.True(Until(player, () => !ghost.IsGhosted(), 5));
            player.Run("wait 0.1");
            Assert.True(Near());
            Assert.Equal(1, Alpha(ghost));
            Assert.True(Until(player, ghost.IsGhosted, 5));
            player.Run("wait 0.1");
            Assert.False(Near());
            Assert.Equal(Racer.K_GHOST_TRANSPARENCY, Alpha(ghost));
            // A knockout aimed at the ghosted racer is accepted but does not knock it out.
            Assert.DoesNotContain("DeniedSymbol", player.Run("tap HazardButton(Clone) 3", Ahead(ghost, 100), "look"));
            Assert.False(Until(player, ghost.IsKnockout, 1.5f));
        }

        [Fact]
        public void FlyersOnlyNightLevelKeepsItsFlyersDarkInADecorWithoutItsDarkBottom()
        {
            using Player player = new Player();
            // The level is built from comma-separated rows, each a name and then its values. It
            // replaces GameLevels[0], so the first level button starts it, and its label is set to
            // 1-1 by hand.
            Level level = new Level(new System.Collections.Generic.List<string> { "World,stadium", "Decor,decor_city_night", "TrackSpeed,270",
                "HazardDeck,3,3,3,2,0", "Flyers,fumiki,twinflyer,twinflyer", "Runners", "SubRunners", "SkyTrack,none,none,none,none,none,none,none,none,none,none,finish", "IsBottomDark,false" }, ',');
            level.SetLabel("1-1");
            GameObject.Find("GameData").GetComponent<GameData>().GameLevels[0] = level;
            // The decor's dark bottom layer is switched off on the loaded resource, so the race
            // scene is built without it.
            Resources.Load<GameObject>("decor_city_night").transform.Find("Bottom_Layer_Dark").gameObject.SetActive(false);
            player.Run("tap Button_Race", "tap WorldButton_stadium", "tap LevelButton", "wait 1", "tap NextButton", "wait 3");
            // The row TrackSpeed,270 sets the ground layer's scrolling speed.
            Assert.Equal(270, GameObject.Find("Ground_Layer").GetComponent<Scrolling>().Speed);
            Assert.Equal(3, Live<Racer>().Length);
            // All three flyers stay unlit even without the dark bottom layer.
            Assert.DoesNotContain(Live<Racer>(), flyer => flyer.IsLighted());
        }

        [Fact]
        public void WoodpeckerKnocksOutTheFlyerJustAheadAndAWoodpeckerHitIsReported()
        {
            void Peck(string world, int level, int seed, RacersEnum target, int reports, double progress)
            {
                using Player player = Race(world, level, seed);
                // The frontmost racer of the target kind, leaving out the woodpecker itself.
                Racer woodpecker = All(RacersEnum.woodpecker)[0], ahead = All(target).Last(r => r != woodpecker);
                float x = woodpecker.transform.position.x;
                // Put 110 units in front of the woodpecker, the target is knocked out within 1.2
                // seconds, with the knocking sound and the woodpecker moving more than 30 units
                // forward.
                Put(ahead, x + 110);
                Assert.True(Until(player, ahead.IsKnockout, 1.2f));
                Assert.Contains("sfx_woodpecker_knocking", woodpecker.GetComponent<AudioSource>().Played);
                Assert.True(woodpecker.transform.position.x > x + 30);
                // Only a woodpecker hitting a woodpecker counts in PP_WoodVsWoodAttacks and
                // completes achievement 18. The forest case expects 0 reports and progress -1.
                Assert.Equal(reports, PlayerPrefs.GetInt("PP_WoodVsWoodAttacks"));
                Assert.Equal(progress, Social.GetProgress("PLAY_GAMES_ACHIEVEMENT_ID_18"));
            }
            Peck("forest", 3, 3, RacersEnum.twinflyer, 0, -1);
            Peck("mines", 4, 2, RacersEnum.woodpecker, 1, 100);
        }

        [Fact]
        public void ChampionOnlySpeedsUpAndIsNotHeldBackByThePack()
        {
            using Player player = Race("stadium", 3, wait: 1.5f);
            Racer champion = All(RacersEnum.champion)[0];
            Racer[] twins = All(RacersEnum.twinrunner);
            // Reads the champion's private _Speed over 200 frames. Sorting must leave the list
            // unchanged, so the speed does not drop in that time, and it ends at 0.5 × 260 = 130.
            float[] speeds = Enumerable.Range(0, 200).Select(i => { player.Game.Frames(1); return Field(champion, "_Speed"); }).ToArray();
            Assert.Equal(speeds.OrderBy(speed => speed), speeds);
            Assert.Equal(0.5f * 260, speeds.Last());

            // With the champion at the rear of the pack, its pack modifier stays 0, while the
            // front twin gets +130.
            Put(champion, -500);
            Put(twins[0], -300);
            Put(twins[1], -100);
            Put(All(RacersEnum.ritsuki)[0], 600);
            player.Game.Frames(1);
            Assert.Equal(0, PackSpeed(champion));
            Assert.Equal(130, PackSpeed(twins[1]));
        }
    }
}
