using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace TinyDerby.Tests
{
    public class RaceScratch
    {
        private readonly ITestOutputHelper _out;
        public RaceScratch(ITestOutputHelper output) { _out = output; }

        private static string Ahead(string racer, float distance)
        {
            GameObject target = UnityEngine.Object.FindObjectsOfType<Racer>().Where(r => r.name.StartsWith(racer)).OrderBy(r => r.transform.position.x).First().gameObject;
            Vector3 p = target.transform.position;
            return FormattableString.Invariant($"touch {p.x + distance + 1024} {p.y + 52 + 768}");
        }

        private string Filter(string look, params string[] keys) => string.Join("\n", look.Split('\n').Where(l => keys.Any(k => l.Contains(k))));

        [Fact]
        public void CrashDummy()
        {
            System.IO.File.WriteAllText("/tmp/exp/p.prefs", "{\"PP_CheatActive\":99}");
            using var player = new Player("/tmp/exp/p.prefs");
            UnityEngine.Random.InitState(1);
            player.Run("tap Button_Race", "tap WorldButton_mines", "tap LevelButton 1", "wait 1", "tap NextButton", "wait 3");
            for (int i = 0; i < 60; i++)
            {
                Runner dummy = UnityEngine.Object.FindObjectsOfType<Runner>().FirstOrDefault(r => r.GetName() == RacersEnum.crashdummy);
                if (dummy == null) break;
                _out.WriteLine($"{Time.time:F1} x {dummy.transform.position.x:F0} ko {dummy.IsKnockout()} hp {dummy.GetCrashDummyHitPoints()} state {GameObject.Find("World").GetComponent<World>().GetCrashDummyState()}");
                if (!dummy.IsKnockout() && dummy.GetCrashDummyHitPoints() > 0)
                {
                    string o = player.Run("tap HazardButton(Clone) 3", Ahead("crashdummy", 130), "look");
                    _out.WriteLine(Filter(o, "Counter", "Denied"));
                }
                player.Run("wait 0.5");
            }
            _out.WriteLine(player.Run("wait 40", "look"));
            _out.WriteLine(string.Join("\n", UnityEngine.Debug.Errors));
        }
    }
}
