/// <summary>
/// Four flags that record which bonus outcomes a finished race earned; all start false, and
/// WorldPodium sets them from the finishing order.
/// </summary>
public class EndRaceAchievementFlags
{
    public bool EarnedChampionStar;
    public bool DidMakeFlyingGoodGuyFinishFirst;
    public bool FilledPodiumWithGoodGuys;
    public bool EarnedCrashDummyDestructionStar;

    public EndRaceAchievementFlags()
    {
        EarnedChampionStar = false;
        DidMakeFlyingGoodGuyFinishFirst = false;
        FilledPodiumWithGoodGuys = false;
        EarnedCrashDummyDestructionStar = false;
    }
}
