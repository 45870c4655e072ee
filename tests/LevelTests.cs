/*
 * Builds Level objects from comma-separated "Key,values" lines and checks the parsed world, style,
 * tracks, racers, hazard deck and tutorial, that the track speed reads the same under any culture,
 * and the star potential for several racer line-ups.
 */
using System.Collections.Generic;
using System.Globalization;
using Xunit;

namespace TinyDerby.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// Every level gets the same fixed lines, and only the racer lists and the track speed
        /// vary. The first line starts with # and holds World,mines, yet the test expects forest,
        /// so a comment line must be skipped.
        /// </summary>
        private static Level Parse(string runners, string flyers = "", string subRunners = "", string trackSpeed = "280") =>
            new Level(new List<string>
            {
                "#,a comment line,World,mines",
                "World,forest",
                "Style,turbo",
                "Decor,decor_forest",
                "TrackSpeed," + trackSpeed,
                "Tutorial,Tutorial_Hazard_Ghost",
                "HazardDeck,3,,2,0,1,4",
                "Flyers," + flyers,
                "Runners," + runners,
                "SubRunners," + subRunners,
                "SkyTrack,none,,light,finish",
                "GroundTrack,slow,,boost,tunnel_3L,finish",
                "BottomTrack",
                "IsBottomDark,true",
            }, ',');

        [Fact]
        public void ALevelsLinesParseIntoItsWorldTracksRacersDeckAndTutorial()
        {
            // The empty field between ritsuki and champion is expected to be dropped from the
            // runners. The blank in the sky track is dropped the same way, and a bare BottomTrack
            // key gives no nodes.
            Level level = Parse("ritsuki,,champion", "fumiki,woodpecker");

            Assert.Equal(WorldsEnum.forest, level.GetWorld());
            Assert.Equal(LevelStylesEnum.turbo, level.GetStyle());
            Assert.Equal("decor_forest", level.GetDecor());
            Assert.Equal(280f, level.GetTrackSpeed());
            Assert.Equal(TutorialsEnum.Tutorial_Hazard_Ghost, level.GetTutorial());
            Assert.True(level.IsBottomDark());
            Assert.Equal(new[] { TrackNodesEnum.slow, TrackNodesEnum.boost, TrackNodesEnum.tunnel_3L, TrackNodesEnum.finish }, level.GetNodes(TrackTypesEnum.ground));
            Assert.Equal(new[] { TrackNodesEnum.none, TrackNodesEnum.light, TrackNodesEnum.finish }, level.GetNodes(TrackTypesEnum.sky));
            Assert.Empty(level.GetNodes(TrackTypesEnum.bottom));
            Assert.Equal(new[] { RacersEnum.ritsuki, RacersEnum.champion }, level.GetRunners());
            Assert.Equal(new[] { RacersEnum.fumiki, RacersEnum.woodpecker }, level.GetFlyers());
            Assert.False(level.HasSubRunners());
            Assert.True(level.HasChampion());

            // The deck line has a blank after the first count, and the remaining counts go in
            // order to boost, slow, knockout, swap and ghost. A zero count still keeps its entry,
            // and the total is 3 + 2 + 0 + 1 + 4 = 10.
            HazardButtonData[] deck = level.GetHazardButtons();
            Assert.Equal(new[] { TrackNodesEnum.boost, TrackNodesEnum.slow, TrackNodesEnum.knockout, TrackNodesEnum.swap, TrackNodesEnum.ghost }, System.Array.ConvertAll(deck, d => d.Type));
            Assert.Equal(new[] { 3, 2, 0, 1, 4 }, System.Array.ConvertAll(deck, d => d.Usage));
            Assert.Equal(10, level.GetHazardToolsTotalNumber());
        }

        [Fact]
        public void ADecimalTrackSpeedReadsTheSameOnAMachineWithACommaDecimalSeparator()
        {
            // The de-DE culture uses a comma as its decimal separator, so a culture-dependent
            // parse would not read "282.5" as 282.5. The finally block restores the culture so
            // that other tests are not affected.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.Equal(282.5f, Parse("ritsuki", trackSpeed: "282.5").GetTrackSpeed()); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        /// <summary>
        /// Each row pairs a line-up with its expected potential: four ritsuki runners alone give 6,
        /// while champion with twinrunner gives only 1.
        /// </summary>
        [Theory]
        [InlineData("ritsuki,twinrunner", "", "", 3)]
        [InlineData("ritsuki,twinrunner", "fumiki", "", 5)]
        [InlineData("ritsuki", "fumiki", "ritsuki", 6)]
        [InlineData("ritsuki,ritsuki,ritsuki,ritsuki", "", "", 6)]
        [InlineData("ritsuki,champion,crashdummy", "", "champion,crashdummy", 5)]
        [InlineData("champion,twinrunner", "", "", 1)]
        public void StarPotentialCountsGoodGuysThreeFiveSixAndOneForChampionAndOneForCrashDummy(string runners, string flyers, string subRunners, int potential)
        {
            Assert.Equal(potential, Parse(runners, flyers, subRunners).GetStarPotential());
        }
    }
}
