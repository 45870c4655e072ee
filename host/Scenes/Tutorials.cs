// sceneTutorials (a button per tutorial) and the tutorial scenes: one per TutorialsEnum value but Tutorial_None,
// and sceneTutorial_HowToPlay2 (How to play's second page, where the hand shows the hazard buttons). The swap
// tutorial's clips are bound to the events TutorialDirector_Swap names, so its sequence runs by itself.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TinyDerby.Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Enum.GetValues gives the values in ascending order, and these count up by declaration
        /// from Tutorial_None = 0, so the 15 tutorials keep the enum's order. That order fixes both
        /// the scene list and each menu button's place in the grid.
        /// </summary>
        private static readonly TutorialsEnum[] TutorialScenes =
            Enum.GetValues<TutorialsEnum>().Where(t => t != TutorialsEnum.Tutorial_None).ToArray();

        // The tutorials whose TutorialsLocalizer fills Description1 alone.
        private static readonly TutorialsEnum[] SingleDescriptionTutorials =
        {
            TutorialsEnum.Tutorial_Hazard_Knockout, TutorialsEnum.Tutorial_Hazard_Swap,
            TutorialsEnum.Tutorial_Hazard_Ghost, TutorialsEnum.Tutorial_TurboRace
        };

        /// <summary>
        /// Registers 17 builders: the menu, one scene per entry of TutorialScenes named "scene"
        /// plus the enum name (Tutorial_Hazard_Swap gives "sceneTutorial_Hazard_Swap"), and the
        /// extra How to play page. Each builder runs only when the engine builds its scene.
        /// </summary>
        static void RegisterTutorials()
        {
            Engine.RegisterScene("sceneTutorials", BuildTutorialsMenu);
            foreach (TutorialsEnum tutorial in TutorialScenes)
            {
                // The foreach variable is a fresh one on each pass, so every lambda keeps its own
                // tutorial rather than the last one.
                Engine.RegisterScene("scene" + tutorial, () => BuildTutorial(tutorial, false));
            }
            // The second page has no enum value of its own: it is How to play built with
            // secondPage set.
            Engine.RegisterScene("sceneTutorial_HowToPlay2", () => BuildTutorial(TutorialsEnum.Tutorial_HowToPlay, true));
        }

        private static void BuildTutorialsMenu()
        {
            GameObject canvas = Build.Canvas();
            TutorialsMenuManager manager = Build.Object("TutorialsMenuManager").AddComponent<TutorialsMenuManager>();
            manager.MenuTitle = Build.Text("MenuTitle", canvas, "", 0, 650);
            // Five buttons a row, 400 apart from x -800, and rows 300 apart from y 350. For i = 7
            // (Tutorial_Night), 7 % 5 = 2 and 7 / 5 = 1 give x 0 and y 50; the 15 tutorials fill
            // exactly three rows.
            for (int i = 0; i < TutorialScenes.Length; i++)
            {
                // Each button is built on its disabled sprite; the three sprites set below are
                // given as enabled, pressed and disabled, in that order.
                TutorialsMenuButton button = Build.ScriptButton<TutorialsMenuButton>("Button_" + TutorialScenes[i], canvas, "tutorialbutton_disabled",
                    "OnTutorialButton", -800 + 400 * (i % 5), 350 - 300 * (i / 5));
                button.TutorialEnum = TutorialScenes[i];
                button.ButtonSprites = Build.Sprites("tutorialbutton_enabled", "tutorialbutton_pressed", "tutorialbutton_disabled");
                Build.Text("Label", button.gameObject);
            }
            Build.ScriptButton<BackButton>("BackButton", canvas, "button_back", "OnTap", -900, 650);
        }

        private static void BuildTutorial(TutorialsEnum tutorial, bool secondPage)
        {
            GameObject canvas = Build.Canvas("TutorialCanvas");
            TutorialsLocalizer localizer = Build.Object("TutorialsLocalizer").AddComponent<TutorialsLocalizer>();
            localizer.TutorialName = tutorial;
            localizer.IsStep2 = secondPage;
            localizer.Title = Build.Text("Text_Title", canvas, "", 0, 600);
            // Picks the text fields the localizer fills. How to play's first page has Subtitle,
            // BadGuys and GoodGuy, and its second page Subtitle alone. Other tutorials have
            // Description1, plus Description2 unless they are listed in
            // SingleDescriptionTutorials.
            string[] texts = tutorial != TutorialsEnum.Tutorial_HowToPlay
                ? SingleDescriptionTutorials.Contains(tutorial) ? new[] { "Description1" } : new[] { "Description1", "Description2" }
                : secondPage ? new[] { "Subtitle" } : new[] { "Subtitle", "BadGuys", "GoodGuy" };
            for (int i = 0; i < texts.Length; i++)
            {
                // Texts stack 250 apart downward from y 400 (400, 150, -100). The object name
                // drops a trailing 1, so Description1 becomes Text_Description while Description2
                // stays Text_Description2. BuildSwapSequence looks the text up by that name, so
                // the texts must be built before it runs, and the name must not change.
                Build.Set(localizer, texts[i], Build.Text("Text_" + texts[i].TrimEnd('1'), canvas, "", 0, 400 - 250 * i));
            }

            Build.ScriptButton<NextButton>("NextButton", canvas, "tutorial_nextbutton", "OnTap", 850, -600);
            // The AudioSource type is passed in so that the jingle's object carries a source to
            // play its clip; StartingDelay is half a second.
            TutorialJingle jingle = Build.Object("TutorialJingle", null, 0, 0, typeof(AudioSource)).AddComponent<TutorialJingle>();
            jingle.Jingle = Build.Clip("jingle_tutorial");
            jingle.StartingDelay = 0.5f;

            // How to play's first page gets the next-page button and its second page the hand
            // demo. Only the swap tutorial gets the animated sequence, and it is built after the
            // texts it looks up.
            if (tutorial == TutorialsEnum.Tutorial_HowToPlay && secondPage) BuildTutorialHand(canvas);
            else if (tutorial == TutorialsEnum.Tutorial_HowToPlay) BuildNextPageButton(canvas);
            if (tutorial == TutorialsEnum.Tutorial_Hazard_Swap) BuildSwapSequence(canvas);
        }

        /// <summary>How to play's next page, on the TutorialsMenuManager or the World that opened the tutorial on top of itself.</summary>
        private static void BuildNextPageButton(GameObject canvas)
        {
            // A TutorialsMenuManager in the loaded scenes is preferred over a World. With neither,
            // the page is built without a next-page button.
            MonoBehaviour opener = (MonoBehaviour)UnityEngine.Object.FindObjectOfType<TutorialsMenuManager>() ?? UnityEngine.Object.FindObjectOfType<World>();
            if (opener == null) return;
            Build.Button(Build.Image("NextPageButton", canvas, "tutorial_nextpagebutton", 850, -300).gameObject, opener, "OnLoadHowToPlay2");
        }

        private static GameObject HiddenImage(string name, GameObject parent, string sprite, float x, float y)
        {
            GameObject hidden = Build.Image(name, parent, sprite, x, y).gameObject;
            hidden.SetActive(false);
            return hidden;
        }

        private static void BuildTutorialHand(GameObject canvas)
        {
            Build.Image("Button_Boost", canvas, "TutorialHazardButtons_0", -300, -450);
            Build.Image("Button_Slow", canvas, "TutorialHazardButtons_4", 300, -450);
            GameObject handObject = Build.Image("TutorialHand", canvas, "tutorial_hand", 0, -300).gameObject;
            TutorialHand hand = handObject.AddComponent<TutorialHand>();
            hand.BoostHazardObject = HiddenImage("BoostHazard", canvas, "hazards_boost", -300, 0);
            hand.SlowHazardObject = HiddenImage("SlowHazard", canvas, "hazards_slow", 300, 0);
            Animator animator = handObject.AddComponent<Animator>();
            // One 5-second clip with events at 1, 1.5, 2.5, 3 and 4.5 seconds: a tap and a
            // placement for the boost button, the same for the slow button, then ResetTutorial. No
            // eventReceiver is set here, unlike on the swap tutorial's clips.
            animator.Bind("HandDemo", 5f, (1f, "BoostButtonTap"), (1.5f, "BoostPlacement"), (2.5f, "SlowButtonTap"), (3f, "SlowPlacement"), (4.5f, "ResetTutorial"));
            // With HandDemo as the default state, the demo starts as soon as the scene does.
            animator.defaultState = "HandDemo";
        }

        /// <summary>The symbol, title and description shown in turn; on a tap, the runners' sequence: the first
        /// runner takes the swap and trades places with the last, then the sequence fades out.</summary>
        private static void BuildSwapSequence(GameObject canvas)
        {
            TutorialDirector_Swap director = Build.Object("TutorialDirector").AddComponent<TutorialDirector_Swap>();
            // Clip reuses the object's Animator when it already has one, so a single object can
            // hold several clips (a runner holds three). Every event goes to the director's
            // object. A message fires once, at the clip's end, because its time equals the length;
            // a clip given no message has no event.
            Animator Clip(GameObject g, string trigger, float length, string message = null)
            {
                Animator animator = g.GetComponent<Animator>() ?? g.AddComponent<Animator>();
                animator.eventReceiver = director.gameObject;
                animator.Bind(trigger, length, message == null ? new (float, string)[0] : new[] { (length, message) });
                return animator;
            }
            // Each runner image sits in its own container under animatedSequence at y -150, so
            // animatedSequence must exist before the first call.
            GameObject Runner(string name, string sprite, float x)
            {
                GameObject runner = Build.Image(name, Build.UI(name + "Container", director.animatedSequence, x, -150), sprite).gameObject;
                Clip(runner, "ScaleDown", 0.5f, "OnRunnerScaleDownDone");
                Clip(runner, "ScaleUp", 0.5f, "OnRunnerScaleUpDone");
                Clip(runner, "ResumeRunning", 0.5f);
                return runner;
            }

            director.swapHazard_Symbol = Build.Image("SwapSymbol", canvas, "hazards_swap", 0, 150).gameObject;
            // Appear is the symbol's default state, so the page opens on it; after 1 second the
            // director gets OnMainSymbolAnimationDone.
            Clip(director.swapHazard_Symbol, "Appear", 1f, "OnMainSymbolAnimationDone").defaultState = "Appear";
            // The title and Text_Description each get a 0.5-second Show clip. Text_Description
            // exists because the swap tutorial has a single description. transform.Find gives null
            // for a missing child, so a renamed text would make .gameObject throw here.
            Clip(canvas.transform.Find("Text_Title").gameObject, "Show", 0.5f, "OnMainTitleAnimationDone");
            Clip(canvas.transform.Find("Text_Description").gameObject, "Show", 0.5f, "OnTutorialPageComplete");

            director.animatedSequence = Build.UI("AnimatedSequence", canvas, 0, 0, 2048, 1536);
            // Run is the sequence's default state and sends OnSwapHazardHit 2 seconds in; FadeOut
            // ends with OnAnimationSequenceFadeOutDone.
            Clip(director.animatedSequence, "Run", 2f, "OnSwapHazardHit").defaultState = "Run";
            Clip(director.animatedSequence, "FadeOut", 1f, "OnAnimationSequenceFadeOutDone");
            // The consumable hazard stands at x 200, where Runner1, the front runner, is placed;
            // Runner2 and Runner3 follow at -200 and -600.
            director.swapHazard_Consumable = Build.Image("SwapHazard", director.animatedSequence, "hazards_swap", 200, -150).gameObject;
            Clip(director.swapHazard_Consumable, "Consume", 0.5f);
            director.runner1 = Runner("Runner1", "champion_sprite_0", 200);
            director.runner2 = Runner("Runner2", "twinrunner_sprite_0", -200);
            director.runner3 = Runner("Runner3", "ritsuki_sprite_0", -600);
            // Only the containers of the front and last runners go to the director: these are the
            // two runners that trade places.
            director.runner1Container = director.runner1.transform.parent.gameObject;
            director.runner3Container = director.runner3.transform.parent.gameObject;
            // The whole sequence starts inactive while the symbol, title and description play.
            director.animatedSequence.SetActive(false);
        }
    }
}
