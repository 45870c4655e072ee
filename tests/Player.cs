// Plays the game through the host's own command reader, as a player at the keyboard does.
using System;
using System.IO;
using TinyDerby.Host;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TinyDerby.Tests
{
    /// <summary>
    /// Tests share Unity statics (store, social, analytics, the error log, Main's selected world),
    /// which is why the assembly turns off parallel test runs.
    /// </summary>
    public sealed class Player : IDisposable
    {
        private readonly StringWriter _output = new StringWriter();
        public string PrefsFile { get; }
        public Game Game { get; }

        private readonly bool _ownsPrefs;

        /// <summary>From the main menu: the options' unlock, which opens every episode and level, then back.</summary>
        public static readonly string[] UnlockAll = { "tap Button_Options", "wait 1", "tap UnlockButton", "wait 3", "tap BackButton", "wait 1" };

        /// <summary>A new run of the game on a machine in that language (the tests' own, whatever LANG says).</summary>
        public Player(string prefsFile = null, bool signedIn = false, SystemLanguage language = SystemLanguage.English)
        {
            // Only a prefs file this Player made up is deleted on Dispose; a file passed in
            // belongs to the caller, who may open a second run on it.
            _ownsPrefs = prefsFile == null;
            PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "tinyderby-" + Guid.NewGuid() + ".prefs");
            Billing.Store.Reset();
            Social.Reset();
            Social.SignedIn = signedIn;
            Application.systemLanguage = language;
            // A fixed seed makes a race the same on every run.
            UnityEngine.Random.InitState(0);
            UnityEngine.Analytics.Analytics.Events.Clear();
            UnityEngine.Debug.Errors.Clear();
            // a new run of the game starts with the static state a new process has
            typeof(Main).GetField("_selectedWorldName", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, WorldsEnum.stadium);
            Game = new Game(PrefsFile, _output);
            Game.Start();
        }

        /// <summary>Runs the commands and returns what they printed.</summary>
        public string Run(params string[] commands)
        {
            // Cleared first so each call returns only what its own commands printed.
            _output.GetStringBuilder().Clear();
            foreach (string command in commands) Game.Run(command);
            return _output.ToString();
        }

        public string Look() => Run("look");

        /// <summary>A game that logged an error (an exception in a frame, a message nobody receives) fails its test.</summary>
        public void Dispose()
        {
            if (_ownsPrefs) File.Delete(PrefsFile);
            // The file is deleted before the error check, so a failing check still leaves no file
            // behind.
            Xunit.Assert.Empty(UnityEngine.Debug.Errors);
        }
    }
}
