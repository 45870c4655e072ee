// sceneOptions: the OptionsLocalizer and its 14 Texts, the option buttons, the reset and restore popups,
// the golem the unlock button shows, and the back button.
using UnityEngine;
using UnityEngine.UI;
using static TinyDerby.Host.Build;

namespace TinyDerby.Host
{
    public static partial class Scenes
    {
        static void RegisterOptions() => Engine.RegisterScene("sceneOptions", BuildOptions);

        private static void BuildOptions()
        {
            GameObject canvas = Canvas();
            OptionsLocalizer localizer = Object("OptionsLocalizer").AddComponent<OptionsLocalizer>();

            // Each label's Text is named after the OptionsLocalizer member it is handed to through
            // Set, so the object name and the member name must stay the same.
            void Label(string field, GameObject parent, float x = 0, float y = 0) => Set(localizer, field, Text(field, parent, "", x, y));
            T OptionButton<T>(string name, string sprite, string label, float x, float y) where T : MonoBehaviour
            {
                T script = ScriptButton<T>(name, canvas, sprite, "OnTap", x, y);
                // A null label skips the label, as for the back button.
                if (label != null) Label(label, script.gameObject);
                return script;
            }
            // Hidden images are built and then deactivated, so the scene opens without them.
            GameObject Hidden(string name, string sprite)
            {
                GameObject hidden = Image(name, canvas, sprite).gameObject;
                hidden.SetActive(false);
                return hidden;
            }
            // Popup buttons sit 200 below the popup's centre, shifted by x, and pass themselves to
            // their method.
            void PopupButton(string name, GameObject popup, MonoBehaviour target, string method, string label, float x)
            {
                GameObject button = Clickable(name, popup, "button_ok", x, -200);
                Button(button, target, method, button);
                Label(label, button);
            }

            Label("SelfCredit", canvas, 0, 650);
            Label("AudioTitle", canvas, 0, -450);
            Label("ThanksTitle", canvas, 0, -600);
            // The six option buttons form a two-column grid at x -400 and 400, with rows at y 400,
            // 150 and -100.
            OptionButton<MusicButton>("MusicButton", "options_button", "MusicButtonLabel", -400, 400);
            OptionButton<SoundButton>("SoundButton", "options_button", "SoundButtonLabel", 400, 400);
            OptionButton<LanguageButton>("LanguageButton", "options_button", "LanguageButtonLabel", -400, 150);
            RestoreButton restore = OptionButton<RestoreButton>("RestoreButton", "options_button", "RestoreButtonLabel", 400, 150);
            ResetButton reset = OptionButton<ResetButton>("ResetButton", "options_button", "ResetButtonLabel", -400, -100);
            UnlockButton unlock = OptionButton<UnlockButton>("UnlockButton", "options_button", "CheatButtonLabel", 400, -100);
            OptionButton<BackButton>("BackButton", "button_back", null, -900, 650);

            unlock.GolemObject = Hidden("Golem", "golem");
            unlock.GolemObject.AddComponent<Animator>().Bind("UnlockTapped", 2f);
            // One mask is shared: the reset button and the restore button both get it.
            GameObject mask = Hidden("ScreenMask", "options_mask");

            reset.ResetConfirmationPopup = Hidden("ResetConfirmationPopup", "options_popup");
            Label("ResetPopupTitle", reset.ResetConfirmationPopup, 0, 200);
            Label("ResetPopupDescription", reset.ResetConfirmationPopup);
            // Yes and No sit 200 left and right of centre, and both call into the reset button.
            PopupButton("Yes", reset.ResetConfirmationPopup, reset, "OnResetConfirm", "ResetPopupYes", -200);
            PopupButton("No", reset.ResetConfirmationPopup, reset, "OnResetCancel", "ResetPopupNo", 200);
            reset.ScreenMask = mask;
            reset.UnlockButton = unlock.gameObject;
            reset.Golem = unlock.GolemObject;

            GameObject restorePopup = Hidden("RestorePurchasePopup", "options_popup");
            // This description is a plain Text, not handed to the localizer.
            Text("Description", restorePopup);
            PopupButton("OK", restorePopup, restore, "OnRestorePurchasePopupDone", "RestorePopupButtonLabel", 0);
            // The restore button's popup and mask go in through Set by member name.
            Set(restore, "_restorePurchasePopup", restorePopup);
            Set(restore, "_backgroundMask", mask);
        }
    }
}
