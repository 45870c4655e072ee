/*
 * Game-wide state that lives across scenes. It picks the localization package, starts Google Play
 * Games sign-in, parses the level CSV resource into GameLevels and keeps player progress in
 * PlayerPrefs. Star totals, episode unlocking and achievement progress are worked out on demand by
 * scanning GameLevels, so LoadLevels in Start must have run before any of them is called. Methods
 * share PlayerPrefs keys: PP_Language, PP_CheatActive, PP_EpisodeIsPurchased_<world index>,
 * PP_TutorialAvailability<tutorial name> and the PP_ achievement counters. OnResetGame wipes
 * PlayerPrefs but carries purchased episodes and their earlier tutorials over.
 */
using UnityEngine;
using System.Linq;

public class GameData : MonoBehaviour 
{
    /// <summary>
    /// Written only by ProcessAuthentication, so it reads false until the asynchronous sign-in
    /// callback has run.
    /// </summary>
    public static bool SocialAuthenticationSuccess{get; private set;}
    /// <summary>
    /// Indexed by the integer value of WorldsEnum in GetEpisodeAvailability,
    /// DoesEpisodeNeedToBeBought, GetEpisodeAcquisitionType and OnResetGame, so it needs an entry
    /// for each world value used; index i also matches the PP_EpisodeIsPurchased_i key.
    /// </summary>
    public EpisodeAcquisitionTypeEnum[] EpisodesAcquisitionType;
    /// <summary>
    /// LoadLevels splits the level text on this character alone to get one record per line.
    /// </summary>
    private char lineSeparator = '\r'; 
    private char fieldSeparator = ',';
    /// <summary>
    /// A line whose first field equals this closes the current level: the lines gathered before it
    /// become one Level.
    /// </summary>
    private string endOfLevelMarker = "ENDLEVEL";

    /// <summary>
    /// Stored under PP_EpisodeIsPurchased_&lt;index&gt; once an episode is bought; BuyEpisode and
    /// DoesEpisodeNeedToBeBought write and test the literal 99, so the values must stay equal.
    /// </summary>
    private const int K_PLAYERPREF_VALUE_PURCHASED_EPISODE = 99;
    /// <summary>
    /// PP_CheatActive holds this value while the cheat is on; any other value, including the 0 read
    /// for a missing key, means off.
    /// </summary>
    private const int K_PLAYERPREF_VALUE_CHEAT = 99;
        
    /// <summary>
    /// Filled by LoadLevels, sorted by world with file order kept inside each world; every star,
    /// tutorial and episode method scans it in this order.
    /// </summary>
    public Level[] GameLevels; 

    public LocalizationScriptableObject LocalizationPackageEnglish;
    public LocalizationScriptableObject LocalizationPackageFrench;
    public LocalizationScriptableObject LocalizationPackageItalian;
    public LocalizationScriptableObject LocalizationPackageGerman;
    public LocalizationScriptableObject LocalizationPackageSpanish;
    public LocalizationScriptableObject LocalizationPackageChinese; // Chinese
    /// <summary>
    /// Set only by RefreshLocalization, which runs in Start, after a language change and after a
    /// reset.
    /// </summary>
    public LocalizationScriptableObject CurrentLocalization;


    private void Awake()
    {
        // Keeps this object alive across scene loads so GameLevels and the localization stay
        // available in later scenes.
        DontDestroyOnLoad(this.transform.gameObject);
    }

    private void Start()
    {
        // Stops the device screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Runs before level loading so CurrentLocalization is set early; on first launch it also
        // stores a language taken from the device.
        RefreshLocalization();

        // Default Play Games configuration; InitializeInstance must receive it before Activate
        // makes Play Games the Social platform used for sign-in below.
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();

        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

        // Activate the Google Play Games platform
        GooglePlayGames.PlayGamesPlatform.Activate();

        // Sign-in is asynchronous: ProcessAuthentication runs later with the result, while Start
        // carries on loading levels.
        Social.localUser.Authenticate(ProcessAuthentication);


        // TinyDerby_LEVELSDATA
        LoadLevels("levels_csv");
         
        // Re-applying the cheat only rewrites the same stored value; this branch runs only when
        // the cheat is already on.
        if (PlayerPrefs.GetInt("PP_CheatActive")==K_PLAYERPREF_VALUE_CHEAT)
            CheatUnlockGameContent();
        
    }

    /// <summary>
    /// Sign-in callback: records the outcome in SocialAuthenticationSuccess and loads achievements
    /// only when sign-in succeeded.
    /// </summary>
    void ProcessAuthentication(bool success) 
    {
        SocialAuthenticationSuccess=success;

        if (success) 
        {
            AchievementsManager.LoadAchievements();
        } 
        else 
        {
            Debug.Log("Failed to authenticate");
        }
    }

    // call when player images a race (we can't guarantee we'll get a win condition) 
    public void OnUpdateStarRelatedAchievements(Level _aLevel) // also known as, we finished a race, lets take a look at the situation 
    {
        // Sum of earned stars over every loaded level, not only this level's world.
        double totalStars= ComputeTotalStars();

        // 10,50,200,500 star achievements 
        double tStarPercentage2= ((totalStars/10.0f)*100.0f);
        // Each threshold turns the total into a percentage capped at 100; e.g. 37 stars gives 100
        // for 10 stars, 74 for 50, 18.5 for 200 and 7.4 for 500.
        if (tStarPercentage2>100.0f) tStarPercentage2=100.0f; 
        AchievementsManager.ReportProgress("achievement_tinyderby_10stars", tStarPercentage2 );

        double tStarPercentage3= ((totalStars/50.0f)*100.0f);
        if (tStarPercentage3>100.0f) tStarPercentage3=100.0f; 
        AchievementsManager.ReportProgress("achievement_tinyderby_50stars", tStarPercentage3 );

        double tStarPercentage4= ((totalStars/200.0f)*100.0f);
        if (tStarPercentage4>100.0f) tStarPercentage4=100.0f; 
        AchievementsManager.ReportProgress("achievement_tinyderby_200stars", tStarPercentage4 );

        double tStarPercentage5= ((totalStars/500.0f)*100.0f);
        if (tStarPercentage5>100.0f) tStarPercentage5=100.0f; 
        AchievementsManager.ReportProgress("achievement_tinyderby_500stars", tStarPercentage5 );
        
        // check perfect worlds! TinyDerby_WORLDS_COUNT_CHANGE
        // world 1, the stadium 
        if (_aLevel.GetWorld() == WorldsEnum.stadium) 
        {
            // Only the world of the level just raced is re-checked; progress is earned stars over
            // possible stars in that world, e.g. 18 of 24 gives 75.
            double tWorldPercentage= (ComputeWorldStarRating(WorldsEnum.stadium)/ComputeWorldStarPotential(WorldsEnum.stadium))*100.0f;
            if (tWorldPercentage>100.0f) tWorldPercentage=100.0f; 
            AchievementsManager.ReportProgress("achievement_tinyderby_episode1_perfect", tWorldPercentage );            
        }
        
        if (_aLevel.GetWorld() == WorldsEnum.city) 
        {
            double tWorldPercentage= (ComputeWorldStarRating(WorldsEnum.city)/ComputeWorldStarPotential(WorldsEnum.city))*100.0f;
            if (tWorldPercentage>100.0f) tWorldPercentage=100.0f; 
            AchievementsManager.ReportProgress("achievement_tinyderby_episode2_perfect", tWorldPercentage );            
        }

        if (_aLevel.GetWorld() == WorldsEnum.forest) 
        {
            double tWorldPercentage= (ComputeWorldStarRating(WorldsEnum.forest)/ComputeWorldStarPotential(WorldsEnum.forest))*100.0f;
            if (tWorldPercentage>100.0f) tWorldPercentage=100.0f; 
            AchievementsManager.ReportProgress("achievement_tinyderby_episode3_perfect", tWorldPercentage );            
        }
        
        if (_aLevel.GetWorld() == WorldsEnum.mines) 
        {
            double tWorldPercentage= (ComputeWorldStarRating(WorldsEnum.mines)/ComputeWorldStarPotential(WorldsEnum.mines))*100.0f;
            if (tWorldPercentage>100.0f) tWorldPercentage=100.0f; 
            AchievementsManager.ReportProgress("achievement_tinyderby_episode4_perfect", tWorldPercentage );            
        }
        
        // turbo races 
        if (_aLevel.GetStyle()==LevelStylesEnum.turbo) 
        {
            // Counts turbo levels across all worlds whose rating equals their potential.
            double tTurboPerfectRaces= ComputeNumberOfPerfectTurboRaces();
            
            // The first-perfect-race achievement is reported only when the count is exactly 1.
            if (tTurboPerfectRaces==1)
                AchievementsManager.ReportProgress("achievement_tinyderby_turbo_1perfectrace", 100.0f );
                
            // Five perfect turbo races make 100; e.g. 3 gives 60.
            double tPercent= (tTurboPerfectRaces/5.0f)*100.0f;
            
            if (tPercent>100.0f) tPercent=100.0f;            
            AchievementsManager.ReportProgress("achievement_tinyderby_turbo_5perfectraces",  tPercent);
        }        
        

        //achievement_tinyderby_ghostrace_50stars
        if (_aLevel.HasGhost()) 
        {
            // Whether to check is decided by this level's HasGhost, but the stars counted come
            // from every level that lists a ghost racer; e.g. 20 such stars gives 40.
            double tStarsPercentInRacesWithGhost= ((ComputeTotalStarsInRacesWithGhost()/50.0f)*100.0f);
            if (tStarsPercentInRacesWithGhost>100.0f) tStarsPercentInRacesWithGhost=100.0f; 
            AchievementsManager.ReportProgress("achievement_tinyderby_ghostrace_50stars", tStarsPercentInRacesWithGhost );    
        }
        
    }

    /// <summary>
    /// Each flag set by the finished race reports its own achievement as fully complete; flags are
    /// independent, so one race can report several.
    /// </summary>
    public void OnUpdateEndRaceAchievements(EndRaceAchievementFlags aAchievementFlags)
    {
        // champions are always last achievement_tinyderby_championlast
        if (aAchievementFlags.EarnedChampionStar)
        {
            AchievementsManager.ReportProgress("achievement_tinyderby_championlast", 100.0f );    
        }

        // flying good guys first achievement_tinyderby_flyinggoodguyfirst
        if (aAchievementFlags.DidMakeFlyingGoodGuyFinishFirst)
        {
            AchievementsManager.ReportProgress("achievement_tinyderby_flyinggoodguyfirst", 100.0f );    
        }        
        
        // sweep the podium! achievement_tinyderby_podium_3goodguys
        if (aAchievementFlags.FilledPodiumWithGoodGuys)
        {
            AchievementsManager.ReportProgress("achievement_tinyderby_podium_3goodguys", 100.0f );    
        }                

        // destroy a CRASH DUMMY! achievement_tinyderby_crashdummy_destroyed1star
        if (aAchievementFlags.EarnedCrashDummyDestructionStar)
        {
            AchievementsManager.ReportProgress("achievement_tinyderby_crashdummy_destroyed1star", 100.0f );    
        }                
    }
    

    public void OnSwapGoodGuyToBetterPosition()
    {
        // reach 5th, keystart swap a lower racer into that spot 
        int tCount=PlayerPrefs.GetInt("PP_GoodGuySwaps")+1;        
        // The counter persists in PlayerPrefs across sessions and is capped at 9999; the
        // achievement is reported only on the very first swap.
        if (tCount>9999) tCount=9999;

        PlayerPrefs.SetInt("PP_GoodGuySwaps", tCount);
        PlayerPrefs.Save();

        if (tCount==1) AchievementsManager.ReportProgress("achievement_tinyderby_swapgoodguy", 100.0f ) ;

    }

    public void OnTwinKnockedOutInDarkness()
    {
        int tCount=PlayerPrefs.GetInt("PP_TwinKnockoutsDark")+1;        
        if (tCount>9999) tCount=9999;

        PlayerPrefs.SetInt("PP_TwinKnockoutsDark", tCount);
        PlayerPrefs.Save();
    
        // Progress is reported for counts 1 to 50 only, each knockout adding 2 percent; e.g. the
        // 20th gives 40, and from the 51st on nothing is sent.
        if (tCount<=50)
        {
            double tPercent= (tCount/50.0)*100.0f;
            if (tPercent>100.0f) tPercent=100.0f; 
            AchievementsManager.ReportProgress("achievement_tinyderby_eviltwin_50darkknockouts",  tPercent) ;
        }

    }

    public void OnWoodpeckerVsWoodpecker()
    {
        //achievement_tinyderby_woodvswood setSteps
        int tCount=PlayerPrefs.GetInt("PP_WoodVsWoodAttacks")+1;        
        if (tCount>9999) tCount=9999;

        PlayerPrefs.SetInt("PP_WoodVsWoodAttacks", tCount);
        PlayerPrefs.Save();

        // Only the first attack reports the achievement; later calls just raise the stored count
        // up to the cap.
        if (tCount==1) AchievementsManager.ReportProgress("achievement_tinyderby_woodvswood", 100.0f ) ;

    }

    public void OnCrashDummyDestruction()
    {
        //achievement_tinyderby_crashdummy_10destructions setSteps
        // first you smash the dummy multiple times, then you use their body to stop the ai from smashing you 
        // so that the dummy can smash the other guy 10 times as well
        int tCount=PlayerPrefs.GetInt("PP_CrashDummyDestructions")+1;        
        if (tCount>9999) tCount=9999;

        PlayerPrefs.SetInt("PP_CrashDummyDestructions", tCount);
        PlayerPrefs.Save();

        // Reports 10 percent per destruction up to the 10th; e.g. the 4th gives 40, later ones
        // send nothing.
        if (tCount<=10)
        {
            double tPercent= (tCount/10.0)*100.0f;
            if (tPercent>100.0f) tPercent=100.0f; 
            AchievementsManager.ReportProgress("achievement_tinyderby_crashdummy_10destructions",  tPercent) ;
        }

    }

    // TinyDerby_LEVELSDATA touch files here 
    void LoadLevels(string aFileName)
    {
        // Loads a TextAsset from a Resources folder by name; its text is read straight away, so
        // the asset must exist.
        TextAsset tLevelFile= Resources.Load<TextAsset>(aFileName);
        string[] tLines = tLevelFile.text.Split(lineSeparator);
        
        System.Collections.Generic.List<string> tCurrentLevel= new System.Collections.Generic.List<string>(); 
        System.Collections.Generic.List<Level> tLevelsList= new System.Collections.Generic.List<Level>();
        // Lines accumulate until an end marker; any lines after the last marker never become a
        // level.
        foreach (string aLineInFile in tLines)
        {
            // Only the first comma-separated field is tested against the marker; the Level
            // constructor gets the whole raw lines plus the separator.
            string tFieldType= aLineInFile.Split(fieldSeparator)[0];
            if (tFieldType==endOfLevelMarker)
            {
                // create list level, load data , add to leveles list 
                tLevelsList.Add(new Level(tCurrentLevel,fieldSeparator));
                // Cleared after the Level is built so the next record starts empty.
                tCurrentLevel.Clear();
            }
            else 
            {
                // if not add to level list 
                tCurrentLevel.Add(aLineInFile);
            }
        }


        // custom order by 
        System.Collections.Generic.List<Level> tLevelsOrderedWorld = tLevelsList.OrderBy(aLevel => aLevel.GetWorld()).ToList();

        // game levels order by! 
        GameLevels= new Level[tLevelsOrderedWorld.Count];

        // LINQ OrderBy is stable, so levels within one world keep the order they had in the file;
        // that order sets their numbers below.
        int tCountLevelForWorld=0; 
        // Reads the first level before the loop, so the file must hold at least one complete
        // level.
        WorldsEnum tCurrentWorld= tLevelsOrderedWorld[0].GetWorld();
        for (int j = 0; j < tLevelsOrderedWorld.Count; j++)
        {   
            GameLevels[j]=  tLevelsOrderedWorld[j];

            // Because levels are grouped by world, a change of world resets the per-world counter
            // before it is incremented, giving 1 for each world's first level.
            if (GameLevels[j].GetWorld()!=tCurrentWorld)
            {
                tCurrentWorld=GameLevels[j].GetWorld();
                tCountLevelForWorld=0; 
            }
            tCountLevelForWorld++;                

            // The label is the world value plus one, a dash, then the position in the world; e.g.
            // the third level of world value 1 is labelled 2-3.
            GameLevels[j].SetLabel( ((int)(GameLevels[j].GetWorld())+1).ToString() + "-" +  tCountLevelForWorld.ToString()); 
            GameLevels[j].SetNumber( tCountLevelForWorld); 
        }
    } 

    /* Cheat ALL LEVELS UNLOCKED */
    public void CheatUnlockGameContent()
    {
        // Persists the cheat flag; GetEpisodeAvailability then treats every episode as unlocked.
        PlayerPrefs.SetInt("PP_CheatActive", K_PLAYERPREF_VALUE_CHEAT);
        PlayerPrefs.Save();
    }

    public bool IsGameCheatActive()
    {
        return PlayerPrefs.GetInt("PP_CheatActive")==K_PLAYERPREF_VALUE_CHEAT;
    }


    /* Tutorial Visibility  START */
    public void SetTutorialAsAvailable(TutorialsEnum aTutorialEnum)
    {
        // The key is the prefix plus the enum member's name, so renaming a TutorialsEnum member
        // loses its saved availability.
        PlayerPrefs.SetInt("PP_TutorialAvailability"+aTutorialEnum.ToString(), 1);
        PlayerPrefs.Save();
    }

    private void SetAllPreviousTutorialsAsVailable(WorldsEnum aWorld)
    {
        // Marks the tutorials of every level in worlds strictly before aWorld; levels of aWorld
        // itself are left alone, and Tutorial_None is skipped.
        for (int i=0;i<GameLevels.Length; i++)
        {
            if (GameLevels[i].GetWorld()<aWorld)
            {
                if (GameLevels[i].GetTutorial()!=TutorialsEnum.Tutorial_None)
                    SetTutorialAsAvailable( GameLevels[i].GetTutorial());
            }   
        }
    }

    public bool GetTutorialAvailability(TutorialsEnum aTutorialEnum)
    {
        // A missing key reads 0, so a tutorial stays unavailable until SetTutorialAsAvailable
        // stores 1.
        if (PlayerPrefs.GetInt("PP_TutorialAvailability"+aTutorialEnum.ToString())==1)
            return true;
        else 
            return false;

    }
    /* Tutorial Visibility  END */


    /* STAR MATH START */
    public double ComputeWorldStarRating(WorldsEnum aWorld)
    {
        double tWorldStarRating=0.0f; 
        // Sums the earned stars of every level in aWorld; a world with no levels gives 0.
        for (int i=0;i<GameLevels.Length; i++)
        {
            if (GameLevels[i].GetWorld()==aWorld)
                tWorldStarRating+=GameLevels[i].GetStarRating();
        }
        return tWorldStarRating; 

    }

    public double ComputeWorldStarPotential(WorldsEnum aWorld)
    {
        double tWorldStarPotential=0.0f; 
        // Same scan as ComputeWorldStarRating, but over the most stars each level can give.
        for (int i=0;i<GameLevels.Length; i++)
        {
            if (GameLevels[i].GetWorld()==aWorld)
                tWorldStarPotential+=GameLevels[i].GetStarPotential();
        }
        return tWorldStarPotential; 
    }

    public double ComputeWorldStarRatingUpToLevel(WorldsEnum aWorld, Level aLevel)
    {
        double tWorldStarRating=0.0f; 
        // Walks aWorld's levels in GameLevels order and stops right after adding aLevel, so the
        // result covers levels up to and including it; if aLevel is not in aWorld the whole world
        // is summed.
        for (int i=0;i<GameLevels.Length; i++)
        {
            if (GameLevels[i].GetWorld()==aWorld)
            {
                tWorldStarRating+=GameLevels[i].GetStarRating();

                if (GameLevels[i]==aLevel)
                    break;
            }

        }
        return tWorldStarRating; 

    }

    public double ComputeWorldStarPotentialUpToLevel(WorldsEnum aWorld, Level aLevel)
    {
        double tWorldStarPotential=0.0f; 
        // Mirrors ComputeWorldStarRatingUpToLevel so the two sums cover the same levels and can be
        // divided.
        for (int i=0;i<GameLevels.Length; i++)
        {
            if (GameLevels[i].GetWorld()==aWorld)
            {
                tWorldStarPotential+=GameLevels[i].GetStarPotential();
                if (GameLevels[i]==aLevel)
                    break;
            }
        }
        return tWorldStarPotential; 
    }

    private double ComputeTotalStars()
    {
        double tTotalStars=0.0f;
        for (int i=0;i<GameLevels.Length; i++)
        {
            tTotalStars+=GameLevels[i].GetStarRating();
        }
        return tTotalStars;        
    }

    private double ComputeNumberOfPerfectTurboRaces()
    {
        double tTotalPerfectTurboRaces=0.0f;
        for (int i=0;i<GameLevels.Length; i++)
        {
            // A turbo level counts as perfect when every available star was earned.
            if (GameLevels[i].GetStyle()==LevelStylesEnum.turbo)
            {
                if (GameLevels[i].GetStarRating()==GameLevels[i].GetStarPotential())
                    tTotalPerfectTurboRaces++;
            }
        }
        return tTotalPerfectTurboRaces;        
    }

    private double ComputeTotalStarsInRacesWithGhost()
    {
        double tTotalStarsInRacesWithGhost=0.0f;
        for (int i=0;i<GameLevels.Length; i++)
        {
            // Set once a ghost is found among the runners, so the sub-runner scan is skipped and
            // the level's stars are not added twice.
            bool tFoundGhost= false; 
            RacersEnum[] tLevelRunners=   GameLevels[i].GetRunners();
            for (int t = 0; t < tLevelRunners.Length; t++)
            {
                if (tLevelRunners[t]==RacersEnum.ghost)
                {
                    tTotalStarsInRacesWithGhost+=GameLevels[i].GetStarRating(); 
                    tFoundGhost= true; 
                    break; 
                }
            }

            if (!tFoundGhost)
            {
                // Sub-runners are checked only when the main runners hold no ghost.
                RacersEnum[] tLevelSubRunners=   GameLevels[i].GetSubRunners();
                for (int t = 0; t < tLevelSubRunners.Length; t++)
                {
                    if (tLevelSubRunners[t]==RacersEnum.ghost)
                    {
                        tTotalStarsInRacesWithGhost+=GameLevels[i].GetStarRating(); 
                        tFoundGhost= true; 
                        break; 
                    }
                }
            }

            
        }
        return tTotalStarsInRacesWithGhost;        
    }
    /* STAR MATH END*/ 

    /* EPISODE LOGIC START */
    public Level GetLastLevelOfWorld(WorldsEnum aWorld)
    {
        
        bool tFoundWorld= false; 

        // Relies on GameLevels being grouped by world: the level just before the first
        // non-matching one after a match is that world's last.
        for (int i=0;i<GameLevels.Length; i++)
        {
            if (GameLevels[i].GetWorld()==aWorld)
            {
                tFoundWorld=true;
            }
            else 
            {
                if (tFoundWorld==true)
                {
                    return GameLevels[i-1]; 
                }
            }

            // The final index always returns the last level, which is right for the last world and
            // is also what an absent world gets.
            if (i==GameLevels.Length-1)
            {
                return GameLevels[i];
            }
        }
        return GameLevels[0];
    }



    public WorldsEnum GetNextWorld(WorldsEnum aWorldFrom)
    {
        bool tGetNextWorld=false;
        // Enum values come back sorted by underlying value, and the flag makes the loop return the
        // value after aWorldFrom; for the last world, or one not found, the loop ends and stadium
        // is returned.
        foreach (WorldsEnum aWorldTemp in WorldsEnum.GetValues(typeof(WorldsEnum))) 
        {
            if (tGetNextWorld)
                return aWorldTemp; 

            if (aWorldTemp==aWorldFrom)
                tGetNextWorld=true;            
        }

        // stadium is the first level without a tutorial basically 
        return WorldsEnum.stadium;
    }
    /* EPISODE LOGIC END */

    /* RESETING THE GAME START */
    public void OnResetGame()
    {

        // Snapshot purchased episodes before DeleteAll, since the purchase flags live in the same
        // PlayerPrefs that get wiped.
        bool[]  tPurchasevEpisodesArray= new bool[EpisodesAcquisitionType.Length];
        for (int i=0;i<EpisodesAcquisitionType.Length; i++)
        {
            // Only purchasable episodes can carry a stored purchase; every other acquisition type
            // is recorded as not purchased.
            if (EpisodesAcquisitionType[i]==EpisodeAcquisitionTypeEnum.purchase)   
            {
                // store only if purchase was done.. costly because it's not necessary 
                if (PlayerPrefs.GetInt("PP_EpisodeIsPurchased_"+i.ToString())== K_PLAYERPREF_VALUE_PURCHASED_EPISODE)
                    tPurchasevEpisodesArray[i]=true;
                else 
                    tPurchasevEpisodesArray[i]=false;
            }
            else 
            {
                tPurchasevEpisodesArray[i]=false;
            }
        }

        // Clears every key: language, cheat, tutorials, achievement counters and purchases alike.
        PlayerPrefs.DeleteAll();
        for (int i=0;i<tPurchasevEpisodesArray.Length; i++)
        {
            if (tPurchasevEpisodesArray[i]==true)   
            {
                PlayerPrefs.SetInt("PP_EpisodeIsPurchased_"+i.ToString(), K_PLAYERPREF_VALUE_PURCHASED_EPISODE);

                // Index i is cast back to a world, so restoring a purchase also reopens tutorials
                // of the worlds before it, as BuyEpisode does.
                SetAllPreviousTutorialsAsVailable( ((WorldsEnum)i));
            }
        }
        PlayerPrefs.Save();
        
        // Finds the sound manager by object name, so a scene object named SoundManager carrying
        // that component must exist when resetting.
        GameObject soundManager = GameObject.Find("SoundManager"); // There must be a better way to do this?
        SoundManager sManager = soundManager.GetComponent<SoundManager>();
    
        sManager.OnResetGame();


        // PP_Language was wiped, so this re-derives the language from the device and stores it
        // again.
        RefreshLocalization();

        // Pushes the refreshed localization into the options menu, which is also found by name and
        // must be in the scene.
        GameObject optionsLocalizer=GameObject.Find("OptionsLocalizer");
        optionsLocalizer.GetComponent<OptionsLocalizer>().ApplyLocalization();
    }
    /* RESETING THE GAME END */

    public void OnLanguageChange()
    {
        // TinyDerby_LanguageGame add a language here 
        if (PlayerPrefs.GetInt("PP_Language")==(int)LocalizationsEnum.english)
        {
            // Each branch moves to the next language in the cycle english, french, italian,
            // german, spanish, chinese, then back to english; a stored value outside the cycle is
            // left unchanged.
            PlayerPrefs.SetInt("PP_Language", (int)LocalizationsEnum.french);
        }
        else if  (PlayerPrefs.GetInt("PP_Language")==(int)LocalizationsEnum.french)
        {
            PlayerPrefs.SetInt("PP_Language", (int)LocalizationsEnum.italian);
        }
        else if  (PlayerPrefs.GetInt("PP_Language")==(int)LocalizationsEnum.italian)
        {
            PlayerPrefs.SetInt("PP_Language", (int)LocalizationsEnum.german);
        }
        else if  (PlayerPrefs.GetInt("PP_Language")==(int)LocalizationsEnum.german)
        {
            PlayerPrefs.SetInt("PP_Language", (int)LocalizationsEnum.spanish);
        }
        else if  (PlayerPrefs.GetInt("PP_Language")==(int)LocalizationsEnum.spanish)
        {
            PlayerPrefs.SetInt("PP_Language", (int)LocalizationsEnum.chinese);
        }
        else if  (PlayerPrefs.GetInt("PP_Language")==(int)LocalizationsEnum.chinese)
        {
            PlayerPrefs.SetInt("PP_Language", (int)LocalizationsEnum.english);
        }
        
        PlayerPrefs.Save();
        RefreshLocalization();
    }

    private void RefreshLocalization()
    {
        // Default language was not defined, set it according to the current device language!
        if (PlayerPrefs.GetInt("PP_Language")==0)
        {
            // GetInt gives 0 for a missing key, so 0 means no language chosen yet, and the device
            // language is stored in its place.
            PlayerPrefs.SetInt("PP_Language",(int)GetDefaultLanguage());
            PlayerPrefs.Save();
        }

        // TinyDerby_LanguageGame add a language here 
        int tLanguageToLoad= PlayerPrefs.GetInt("PP_Language"); 
        // Any stored value not listed, however it got there, falls to the English package.
        switch(tLanguageToLoad)
        {
            case (int)LocalizationsEnum.english: 
                CurrentLocalization=LocalizationPackageEnglish;
                break;
            case (int)LocalizationsEnum.french: 
                CurrentLocalization=LocalizationPackageFrench;
                break;
            case (int)LocalizationsEnum.italian:
                CurrentLocalization=LocalizationPackageItalian;
                break;
            case (int)LocalizationsEnum.german:
                CurrentLocalization=LocalizationPackageGerman;
                break;
            case (int)LocalizationsEnum.spanish:
                CurrentLocalization=LocalizationPackageSpanish;
                break;
            case (int)LocalizationsEnum.chinese:
                CurrentLocalization=LocalizationPackageChinese;
                break; 
                
            default: 
                CurrentLocalization=LocalizationPackageEnglish;
                break;
        }
    }

    // There is surely a better way to do this! 
    private LocalizationsEnum GetDefaultLanguage()
    {
        // TinyDerby_LanguageGame add a language here 
        SystemLanguage tLanguageSystem= Application.systemLanguage; 

        if (tLanguageSystem==SystemLanguage.English)
            return LocalizationsEnum.english;
            
        if (tLanguageSystem==SystemLanguage.French)
            return LocalizationsEnum.french;
            
        if (tLanguageSystem==SystemLanguage.Italian)
            return LocalizationsEnum.italian;

        if (tLanguageSystem==SystemLanguage.German)
            return LocalizationsEnum.german;    
        
        if (tLanguageSystem==SystemLanguage.Spanish)
            return LocalizationsEnum.spanish;

        // All three Chinese system values map to the single Chinese package; any language not
        // matched above falls through to English.
        if (tLanguageSystem==SystemLanguage.ChineseSimplified || tLanguageSystem==SystemLanguage.ChineseTraditional || tLanguageSystem==SystemLanguage.Chinese)
            return LocalizationsEnum.chinese;
        
        return LocalizationsEnum.english;
    }

    // this is in use for setting menu color flags 
    public LocalizationsEnum GetLanguage()
    {
        int tLanguageSetting= PlayerPrefs.GetInt("PP_Language"); 

        // Unlike RefreshLocalization, a 0 here returns the device default without storing it.
        switch (tLanguageSetting)
        {
            case 0: 
                return GetDefaultLanguage(); 
            case (int)LocalizationsEnum.english: 
                return LocalizationsEnum.english; 
            case (int)LocalizationsEnum.french: 
                return LocalizationsEnum.french; 
            case (int)LocalizationsEnum.italian: 
                return LocalizationsEnum.italian; 
            case (int)LocalizationsEnum.german: 
                return LocalizationsEnum.german; 
                 
            case (int)LocalizationsEnum.spanish: 
                return LocalizationsEnum.spanish; 

            case (int)LocalizationsEnum.chinese: 
                return LocalizationsEnum.chinese; 
        }
        // Stored values that match no language are reported as English, matching the package
        // RefreshLocalization picks for them.
        return LocalizationsEnum.english; 
    }

    public EpisodeAvailabilityEnum GetEpisodeAvailability(WorldsEnum aWorld)
    {
        // TinyDerby_WORLDS_COUNT_CHANGE
        if (aWorld==WorldsEnum.stadium)
            return EpisodeAvailabilityEnum.unlocked;

        // Stadium has already returned unlocked above; the cheat then opens every other episode.
        if (IsGameCheatActive()==true)
            return EpisodeAvailabilityEnum.unlocked;

        // Non-purchasable episodes open once each level of the previous world has at least one
        // star; purchasable ones need the stored purchase value, otherwise the purchase state is
        // returned.
        if (EpisodesAcquisitionType[(int)(aWorld)]!=EpisodeAcquisitionTypeEnum.purchase)
        {
            // check previous world's unlock conditions 
            // if any of them is not fulfilled, episode is locked, else unlocked

            if (CheckPreviousStarsUnlockCriteria(aWorld)==true)
                return EpisodeAvailabilityEnum.unlocked; 
            else        
                return EpisodeAvailabilityEnum.locked;            
        }
        else 
        {
            if (PlayerPrefs.GetInt("PP_EpisodeIsPurchased_"+((int)(aWorld)).ToString())==K_PLAYERPREF_VALUE_PURCHASED_EPISODE)
            {
                return EpisodeAvailabilityEnum.unlocked;
            }
            return EpisodeAvailabilityEnum.purchase;
        }
        
    }

    public bool CheckPreviousStarsUnlockCriteria(WorldsEnum aWorldName)
    {

        // looks for a world in the past (just trust the enum...)
        WorldsEnum tWorldTarget=WorldsEnum.stadium;
        foreach (WorldsEnum tWorld in WorldsEnum.GetValues(typeof(WorldsEnum))) 
        {
            // Picks the world whose value is one below aWorldName; if none matches, the target
            // stays stadium.
            if ((int)tWorld==((int)(aWorldName))-1)
            {
                tWorldTarget= tWorld;
            }
        }

        bool tAllLevelsOfPastWorldPlayerped=true;

        // check if all levels of the past world were played!
        for (int i=0;i<GameLevels.Length; i++)
        {
            if (GameLevels[i].GetWorld()==tWorldTarget)
            {
                // A single level of the target world with zero stars locks the episode; a target
                // world with no levels passes.
                if (GameLevels[i].GetStarRating()==0)
                {
                    tAllLevelsOfPastWorldPlayerped=false; 
                    break; 
                }               
            }
        }


        if (tAllLevelsOfPastWorldPlayerped)
            return true; 

        // previous world has no criteria that was fullfiled, so this episode is locked! 
        return false;

    }

    public void BuyEpisode(WorldsEnum aWorld)
    {
        // Saves the purchase, then makes every tutorial of the earlier worlds available.
        PlayerPrefs.SetInt("PP_EpisodeIsPurchased_"+((int)(aWorld)).ToString(), 99);
        PlayerPrefs.Save();

        SetAllPreviousTutorialsAsVailable(aWorld);
    } 


    // if false, no purchase is needed 
    public bool DoesEpisodeNeedToBeBought(WorldsEnum aWorld)
    {
        // Returns true only for a purchasable episode whose purchase value is not stored; every
        // other case needs no purchase.
        if (EpisodesAcquisitionType[(int)(aWorld)]== EpisodeAcquisitionTypeEnum.purchase)
        {
            if (PlayerPrefs.GetInt("PP_EpisodeIsPurchased_"+((int)(aWorld)).ToString())!=99)
            {
                return true;
            }
        }

        return false;
    }

    public EpisodeAcquisitionTypeEnum GetEpisodeAcquisitionType(WorldsEnum aWorld)
    {
        return EpisodesAcquisitionType[(int)(aWorld)];
    }

    // float 0.1 => 10% 
    public float GetEpisodeStarCompletionPercentage(WorldsEnum aWorld)
    {
        // Returns a value already scaled to 0 to 100, e.g. 12 of 30 stars gives 40.
        float tPercentage= (float)(ComputeWorldStarRating(aWorld)/ ComputeWorldStarPotential(aWorld));
        return tPercentage*100.0f;
    }

    public float GetEpisodeStarCompletionPercentageUpToLevel(WorldsEnum aWorld,Level aLevel)
    {
        // Same ratio limited to levels up to aLevel in GameLevels order, e.g. 6 of 9 stars so far
        // gives about 66.7.
        float tPercentage= (float)(ComputeWorldStarRatingUpToLevel(aWorld, aLevel ) / ComputeWorldStarPotentialUpToLevel(aWorld, aLevel ));
        return tPercentage*100.0f;
    }

}
