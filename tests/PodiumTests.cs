using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace TinyDerby.Tests
{
    public class PodiumTests
    {
        private readonly ITestOutputHelper _out;
        public PodiumTests(ITestOutputHelper output) { _out = output; typeof(Main).GetField("_selectedWorldName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, WorldsEnum.stadium); }

        private static void TouchAhead(Player player, string racer, int button, float distance, bool leader = false)
        {
            var racers = UnityEngine.Object.FindObjectsOfType<Racer>().Where(r => r.name.StartsWith(racer)).OrderBy(r => r.transform.position.x);
            GameObject target = (leader ? racers.Last() : racers.First()).gameObject;
            Vector3 p = target.transform.position;
            player.Run($"tap HazardButton(Clone) {button}", FormattableString.Invariant($"touch {p.x + distance + 1024} {p.y + 768}"));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void Experiment(int seed)
        {
            System.IO.File.WriteAllText("/tmp/exp/p.prefs", "{\"PP_Language\":1,\"PP_StarRating1-1\":3,\"PP_StarRating1-2\":3,\"PP_StarRating1-3\":4}");
            using var player = new Player("/tmp/exp/p.prefs");
            UnityEngine.Random.InitState(seed);
            player.Run("tap PlayButton", "wait 1", "tap LevelButton 4", "wait 3", "tap NextButton", "wait 4");
            for (int i = 0; i < 6; i++) { player.Run("wait 3"); if (i < 2) TouchAhead(player, "ritsuki", 1, 150); else TouchAhead(player, "twinrunner", 4, 150, true); _out.WriteLine(player.Look().Split('\n').Where(l => l.Contains("ritsuki") || l.Contains("twin") || l.Contains("Counter") || l.Contains("Hazard(")).Aggregate("", (a, b) => a + b + "\n")); }
            _out.WriteLine(player.Run("wait 40", "look"));
            _out.WriteLine(string.Join("\n", UnityEngine.Debug.Errors));
        }
    }
}
