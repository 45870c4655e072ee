using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class World : MonoBehaviour
{

/*--- Serialized variables -------------------------------------------- */

	/// <summary>
	/// x: hazard's radius
	/// </summary>
	[SerializeField]
	private float					HazardSizeX	= 82f;
	
	/// <summary>
	/// x: Ritsuki's radius
	/// Ritsuki is the bigger racer
	/// </summary>
	[SerializeField]
	private float					RunnerSizeX	= 100f;

	/// <summary>
	/// x: Fumiki's radius
	/// Fumiki is the bigger flyer
	/// </summary>
	[SerializeField]
	private float					FlyerSizeX	= 103f;


/*--- Private variables ----------------------------------------------- */

	private const float K_INITIAL_SEPARATION_RUNNERS 	= 240f;															// Initial distance between runners
	private const float K_INITIAL_SEPARATION_FLYERS		= 240f;															// Initial distance between flyers
	private const float K_INITIAL_SEPARATION_SWIMMERS	= 200f;															// Initial distance between swimmers

	private const float K_PACKING_SEPARATION_THRESHOLD	= 2f;															// 2x racer's body length

	private const float	K_BLOCKER_INITIAL_POSITION		= 200f;
	public	const float	K_BLOCKER_ZONE_WIDTH			= 220f;															// Limite de la zone de blocage

	private	const float	K_HAZARD_PLACEMENT_BUFFER		= 0f;

	private const float K_HAZARD_PLACEMENT_MARGIN_TOP_GROUND	= 70f;															// Permet de calculer l'espace vertical de placement des harzards
	private const float K_HAZARD_PLACEMENT_MARGIN_BOTTOM_GROUND	= 100f;															// Voir aussi au dessous dans la veriable K_HAZARD_PLACEMENT_MARGIN_TOP_SKY / K_HAZARD_PLACEMENT_MARGIN_BOTTOM_SKY
	private const float K_HAZARD_PLACEMENT_MARGIN_TOP_SKY		= 100f;  														// Permet de calculer l'espace vertical de placement des harzards
	private const float K_HAZARD_PLACEMENT_MARGIN_BOTTOM_SKY	= 100f;															// Ces variables ne sont utilisées que pour la vérif de l'espace pour la pose de hazards.
	private const float K_HAZARD_PLACEMENT_MARGIN_TOP_WATER		= 100f;
	private const float K_HAZARD_PLACEMENT_MARGIN_BOTTOM_WATER	= 100f;

	private const float K_PLAYTRACK_GROUND_VERTICAL_SHIFT		= 52f;														// Pure cosmétic; make the track easier to reach

	private const float K_LIGHTING_RANGE_GROUND		= 250f;																// Rayon de détection de la proximité des sources de lumière pour le test des racers
	private const float K_LIGHTING_RANGE_WATER		= 250f;																// Idem channel water

	private const float K_FINALSPRINT_LABEL_HEIGHT_NOBOTTOM	= 90f;															// Hauteur à laquelle doit se positionner le label "Final Sprint" - Pour le level sans channel water
	private const float K_FINALSPRINT_LABEL_HEIGHT_BOTTOM		= 260f;															// Idem avec channel water


	// Hazards crossing handling
	private const int K_OPENAREACHECKING_STEPS_NUMBER	= 10;
	private const int K_OPENAREACHECKING_PIXELS_SHIFT	= 5;
	private const int K_OPENAREACHECKING_DENIED_VALUE	= -999;

	// Level data
	private Level					_level;
	/// <summary>
	/// La liste des voies contenant des racers
	/// </summary>
	private List<GameObject>		_racers			= new List<GameObject>();											// Liste de tous les racers
	/// <summary>
	/// La liste de la voie de course (runners)
	/// L'ordre de la liste correspond à l'ordre d'affichage
	/// </summary>
	private List<GameObject>		_runners		= new List<GameObject>();											// Liste de tous les racers du channel ground

	/// <summary>
	/// La liste de la voie de course (flyers)
	/// L'ordre de la liste correspond à l'ordre d'affichage
	/// </summary>
	private List<GameObject>		_flyers			= new List<GameObject>();											// Liste de tous les racers du channel sky

	/// <summary>
	/// La liste de la voie de course (bottomrs)
	/// L'ordre de la liste correspond à l'ordre d'affichage
	/// </summary>
	private List<GameObject>		_bottomers		= new List<GameObject>();											// Liste de tous les racers du channel water

	/// <summary>
	/// La liste des joueurs classés (dans l'ordre des premiers aux derniers)
	/// </summary>
	private List<GameObject>		_rankedRacers	= new List<GameObject>();											// Liste de tous les racers ayant passé la ligne d'arrivée

	// Track items
	private GameObject				_groundTrackObject;
	private PlayTrack				_groundTrackScript;
	private GameObject				_skyTrackObject;
	private PlayTrack				_skyTrackScript;
	private GameObject				_bottomTrackObject;
	private PlayTrack				_bottomTrackScript;
	private Decor					_decorScript;
	
	// Racers subsets
	private List< List<GameObject> > _runnerSubsets;																	// Subsets for a dynamical packing
	private List< List<GameObject> > _flyerSubsets;
	private List< List<GameObject> > _bottomerSubsets;																	// Subsets pour le channel water

	// Special racers
	private	GameObject				_groundBlocker;
	private	GameObject				_bottomBlocker;
	private GameObject				_champion;

	// Class attribute for packing management
	private float					_packSeparation_Runners;
	private float					_packSeparation_Flyers;
	private float					_packSeparation_Bottomers;

	// Crash Dummy
	private	GameObject				_crashDummy;
	private	CrashDummyStatesEnum	_crashDummyState;

	// Pause
	private bool					_gamePaused;
	
	// Race over
	private bool					_finalSprint;
	private bool					_raceOver;

	// Results
	private GameObject				_finishBadgesManagerObject;
	private FinishBadgesManager		_finishBadgesManagerScript;

	// User interface
	private GameObject				_uiHazardPanel;																		// Panel containing the hazards buttons
	private GameObject				_uiDeniedSymbol;																	// Denied symbol
	private GameObject				_sprintBannerObject;
	private GameObject				_levelLabelObject;
	private Sprite[]				_hazardSprites;																		// Sprites array containing all hazard images
	private string[]				_hazardSpriteNames;																	// Names array containing all hazard image's names

	private GameObject _decorObject;

	// Pause menu
	private GameObject				_pauseButton;
	private GameObject				_pauseButtonsPanel;
	private GameObject				_pauseTutorialButton;
	private GameObject				_pauseLevelsButton;
	private GameObject				_pauseReplayButton;
	private GameObject				_resumeButton;
	private	string					_pauseMenuTutorialSceneToLoad;

	private bool					_playerIsIdle;
	private float					_playerIdleTimer;

	private GameSceneSoundsLister	_soundsList;

/*--- Member functions ------------------------------------------------ */

	// SUB	: Awake																							OK
	// PUR	: Called when loading the scene
	// REC	:																								OK
	// EFF	:																								OK
	private void Awake()
	{
	}



	// SUB	: Initialize																					OK
	// PUR	: Called by Play.cs structure, in Start(). Fills the world with all racers and decor.
	// REC	:																								OK
	// EFF	:																								OK
	public void Initialize(	Level aLevel )
	{
		// Ajouté le 071116 pour le support de l'iPhone X
		if (Main.IsDeviceiPhoneX (false))
		{
			// Orthographic size is half the view height, so 562.5 equals 1125 / 2 and gives one
			// world unit per reference pixel vertically.
			GameObject.Find ("Canvas").GetComponent<CanvasScaler> ().referenceResolution = new Vector2 (2436, 1125);
			GameObject.Find ("Main Camera").GetComponent<Camera> ().orthographicSize = 562.5f;
		}

		_level	=	aLevel;
		
		// Initialize state variables
		_gamePaused				= false;
		_finalSprint			= false;
		_raceOver				= false;
		_playerIsIdle			= false;
		
		// Initialize crash dummy attribute
		_crashDummyState		= CrashDummyStatesEnum.nodummy;

		// The decor is created before the tracks and racers, which read its cruising levels and
		// road centres.
		_decorObject	=	(GameObject) Instantiate ( Resources.Load( _level.GetDecor() ) );

		// Ajouté le 071116 pour le support de l'iPhone X
		if (Main.IsDeviceiPhoneX (false))
		{

			_decorObject.transform.position = new Vector2 (_decorObject.transform.position.x - 200f, _decorObject.transform.position.y);

		}

		_decorScript	=	_decorObject.GetComponent<Decor>();
		_decorScript.Initialize ( _level, false );	

		_soundsList		= GetComponent<GameSceneSoundsLister>();




		if ( _level.GetStyle() == LevelStylesEnum.turbo )
		{
			// Turbo levels play the scene music 1.5 times faster.
			gameObject.GetComponent<AudioSource>().pitch	= 1.5f;
		}

		// Initialize pause menu items
		InitializePauseMenuItems();

		// Initialize hazard sprites by chopping main spritesheet
		_hazardSprites		=	Resources.LoadAll< Sprite >( "hazards3d" );																	// Slice les sprites qui sont ensuite utilisées pour l'affichage des hazards dans le jeu

		// A parallel array of sprite names, so a hazard sprite can be found by name with IndexOf.
		_hazardSpriteNames	=	new string[_hazardSprites.Length];

		for ( int i = 0; i < _hazardSpriteNames.Length; i++ )
		{
			_hazardSpriteNames[i]	=	_hazardSprites[i].name;
		}
		

																																			// Le rôle de cette partie de code est d'instancier les objets dans la heirarchie des objets en jeu
		// Install play tracks																												// Dans notre cas, la hiérarchie ne change pas car c'est la scéne de jeu qui n'utilise pas des niveaux (en fonction des modes) dynamiques.
		
		if ( _level.HasRunners() )
		{

			_groundTrackObject	=	GameObject.Find("GroundTrack");		
			_groundTrackScript	=	_groundTrackObject.GetComponent<PlayTrack>();

			_groundTrackScript.Initialize ( TrackTypesEnum.ground, _level.GetNodes( TrackTypesEnum.ground ), 
											_level.GetTrackSpeed(), _decorScript.GetGroundCruisingLevel() + K_PLAYTRACK_GROUND_VERTICAL_SHIFT, 
											_hazardSprites,
											_decorObject,
											_level
										  );								 

		}

		if ( _level.HasFlyers() )
		{

			_skyTrackObject	=	GameObject.Find("SkyTrack");
			_skyTrackScript	=	_skyTrackObject.GetComponent<PlayTrack>();
			_skyTrackScript.Initialize ( TrackTypesEnum.sky, _level.GetNodes( TrackTypesEnum.sky ), 
										 _level.GetTrackSpeed(), _decorScript.GetSkyCruisingLevel(), 
								     	_hazardSprites,
								     	_decorObject,
								     	_level
									  );

		}
		
		if ( _level.HasBottomRacers() )
		{

			_bottomTrackObject	=	GameObject.Find("BottomTrack");
			_bottomTrackScript	=	_bottomTrackObject.GetComponent<PlayTrack>();

			float aBottomTrackVerticalShift	= 0f;																									// La décalage verticale de la voie du channel water
			// With sub-runners the water track gets the same 52-unit lift as the ground track.
			if ( _level.HasSubRunners() )
			{
				aBottomTrackVerticalShift	= K_PLAYTRACK_GROUND_VERTICAL_SHIFT;
			}

			_bottomTrackScript.Initialize (TrackTypesEnum.bottom, _level.GetNodes(TrackTypesEnum.bottom),						// Seulement si le channel water est utilisé on instancie les objet de la voie du water channel
												_level.GetTrackSpeed(), _decorScript.GetBottomCruisingLevel() + aBottomTrackVerticalShift, 
												_hazardSprites,
												_decorObject,
												_level
										  );

		}

		
		// Initialize blockers
		_groundBlocker	= null;
		_bottomBlocker	= null;

		
		// Initialize packing values for an easier use in pseudo code below
		_packSeparation_Runners		= this.ComputeSeparationThresholdForPack( RacersEnum.ritsuki );
		_packSeparation_Flyers		= this.ComputeSeparationThresholdForPack( RacersEnum.fumiki);
		_packSeparation_Bottomers	= this.ComputeSeparationThresholdForPack( RacersEnum.ritsuki );


		// Next initializations and creations with racer objects
		// create them the the racers of the level
		// and initialize them
		// then send them to their destination channel
		// Create racers
		CreateRacers();

		// Racer set creation
		_runnerSubsets	= CreateRacerSubsets( _runners );
		_flyerSubsets	= CreateRacerSubsets( _flyers );
		// All three subset lists are always built, possibly empty, because CheckForPacks iterates
		// them unconditionally.
		_bottomerSubsets= CreateRacerSubsets( _bottomers );								// Subsets pour le channel water
		
		
		// Start User Interface intialization
		// -> Find User Interface game objects
		_uiHazardPanel				= GameObject.Find("HazardPanel");												// Page ui des boutons des harzards
		// GameObject.Find only finds active objects, so this symbol must be looked up before it is
		// deactivated.
		_uiDeniedSymbol				= GameObject.Find("DeniedSymbol");												// interdit
		_uiDeniedSymbol.SetActive(false);
		_sprintBannerObject			= GameObject.Find("FinalSprint");
		_sprintBannerObject.GetComponent<Image>().sprite = GameObject.Find("GameData").GetComponent<GameData>().CurrentLocalization.FinalSprintLabel;
		_sprintBannerObject.GetComponent<Image>().enabled	= false;
		_finishBadgesManagerObject	= GameObject.Find("FinishBadgesManager");										// Manager des traitements post fin du niveau
		_levelLabelObject			= GameObject.Find("LevelLabel");
		
		// -> Call initializer functions on user interface game objects
		_levelLabelObject			.GetComponent<Text>()	.text	= _level.GetLabel();														// Affiche le nom du stage
		_finishBadgesManagerScript	= _finishBadgesManagerObject.GetComponent<FinishBadgesManager>();
		_finishBadgesManagerScript	.Initilialize(
																					gameObject,																	// Lance l'initialisation du finishBadgesManager
																					_level.HasBottomRacers()
																				);
		// Reset idle detection
		ResetIdleDetection();
	}

	
	
	// Appelé depuis une méthode dans la classe Play
	public void SetUpButtonPanels()
	{
		// Position hazard button panel
		_uiHazardPanel.GetComponent<HazardPanel>()	.Initialize ( _level.GetHazardButtons(), _decorScript.GetSceneBottomY( _level.HasBottomRacers() ) );
		
		// Position pause panel
		PositionPauseMenu();																															// Positionne les différents boutons (pause and co) dans le menu Pause de base (dans le jeu en général)
	}

	
	
	// SUB	: InitializePauseMenuItems																		OK
	// REC	:																								OK
	// EFF	:																								OK
	private void InitializePauseMenuItems()
	{
		
		_pauseTutorialButton = GameObject.Find("Button_Tutorial");
		
		Sprite[] aPauseMenuButtonSprites = Resources.LoadAll<Sprite>("PauseMenuButtons");

		if ( _level.GetTutorial() != TutorialsEnum.Tutorial_None )
		{
			_pauseTutorialButton.GetComponent<Image>().sprite	= aPauseMenuButtonSprites[3];
			_pauseTutorialButton.GetComponent<Button>().enabled	= true;
		}
		else
		{
			_pauseTutorialButton.GetComponent<Image>().sprite	= aPauseMenuButtonSprites[4];
			_pauseTutorialButton.GetComponent<Button>().enabled	= false;
		}
		
		_pauseLevelsButton	= GameObject.Find("Button_Levels");
		
		_pauseReplayButton	= GameObject.Find("Button_Replay");
		
		_pauseButton		= GameObject.Find("Button_Pause");
		
		// Ajouté le 071116 pour le support de l'iPhone X
		if (Main.IsDeviceiPhoneX (false)) {
			
			_pauseButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (_pauseButton.GetComponent<RectTransform> ().anchoredPosition.x + 60f, _pauseButton.GetComponent<RectTransform> ().anchoredPosition.y);
		
		}
		
		// These objects are looked up while active and hidden afterwards; GameObject.Find could
		// not locate them once inactive.
		_pauseButton.SetActive(false);
		
		_pauseButtonsPanel	= GameObject.Find("PauseButtonsPanel");
		
		_pauseButtonsPanel.SetActive(false);
		
		_resumeButton		= GameObject.Find("Button_Resume");
		
		_resumeButton.SetActive(false);

		_pauseMenuTutorialSceneToLoad	= string.Empty;
	}
	
	
	
	// SUB	: PositionPauseMenu																				OK
	// REC	:																								OK
	// EFF	:																								OK
	private void PositionPauseMenu ()																											// Positionne les différents boutons (pause and co) dans le menu Pause de base (dans le jeu en général)
	{
		
		float aPanelPositionYBottom	= _decorScript.GetSceneBottomY(_level.HasBottomRacers());

		// The scene bottom is converted to viewport height (0..1) and then to canvas pixels, and
		// the panel is centred in the strip below it. Example: viewport 0.2 with a canvas 1125
		// high gives 225 px, so y is 112.5.
		aPanelPositionYBottom	= Camera.main.WorldToViewportPoint( new Vector3(0f, aPanelPositionYBottom, 0f) ).y; 							// Convertit les coordonnées monde en coordonnées viewport
		
		aPanelPositionYBottom *= GameObject.Find ("Canvas").GetComponent<RectTransform>().rect.height;											// Donne la position en pixels du canvas
		
		float aPanelPosY	= aPanelPositionYBottom / 2f;																						// Calcul du center en y
		
		_pauseButtonsPanel.GetComponent<RectTransform>().anchoredPosition	= new Vector2 (	_pauseButtonsPanel.GetComponent<RectTransform>().anchoredPosition.x, aPanelPosY );	// Appliquer la position au container du tableau de bouton dont la position sera centrée en y et calculée en pixels plus haut
		
		
		_pauseButton.GetComponent<RectTransform>()	.anchoredPosition	= new Vector2 (	_pauseButton.GetComponent<RectTransform>().anchoredPosition.x, aPanelPosY );	// Appliquer la position au bouton Pause de base (panel pause de base)
		
		// Display pause button
		_pauseButton.SetActive(true);
		
	}


	// SUB	: Update																						OK
	// REC	:																								OK
	// EFF	:																								OK
	private void Update()
	{
		// If game is paused, handle pause interface
		if ( _gamePaused )
		{
				// While paused, only tutorial scene activation runs; blocks, packs, lighting, race
				// ending and idle slowdown all stop.
				CheckPauseTutorialActivation();



			return;
		}
		
		// Else, continue the game
		if ( Input.GetMouseButtonDown (0) )
		{
				HandleMouseDown();
		}

		// Check for blocks
		CheckForBlocks();
		


		// Check for packing
		CheckForPacks();


		// Test lighting sources for illuminated racers
		TestLightSources();


		// Check for race ending
		CheckForRaceEnding();
		


		// Apply idle speed cheat
		ApplyIdleCheating();


	}

	

	// SUB	: HandleMouseDown																				OK
	// PUR	: Executes the player's behaviour depending or the receiving of a mousedown event
	// REC	:																								OK
	// EFF	:																								OK
	private void HandleMouseDown()
	{

		
		
		// Get current hazard selection from play track
		TrackNodesEnum aHazardType	=	_uiHazardPanel.GetComponent<HazardPanel>().GetSelectedHazardType();
		// Clicks do nothing until a hazard type is selected in the panel.
		if ( aHazardType == TrackNodesEnum.none )
		{
			return;
		}

		// Get camera
		Camera aCamera	=	GameObject.Find ("Main Camera").GetComponent<Camera> ();
		
		// Get world position from user position
		Vector3 aPoint	=	aCamera.ScreenToWorldPoint( Input.mousePosition );

		
		// Select the track that matches clicked position
		GameObject aTrackObject		= null;
		
		
		// If the ground track exists in the scene, check if the mouse event targets it
		// This convention is used for all existing track
		if ( _groundTrackObject != null)
		{
			// The ground band is [track y − 100, track y + 70]. The sky and water bands are ±100.
			// Tracks are tested ground, sky, then bottom, so where bands overlap the later track
			// wins.
			if ( aPoint.y <= _groundTrackObject.transform.position.y + K_HAZARD_PLACEMENT_MARGIN_TOP_GROUND)
			{
				if ( aPoint.y >= _groundTrackObject.transform.position.y - K_HAZARD_PLACEMENT_MARGIN_BOTTOM_GROUND )
				{
					aTrackObject		= _groundTrackObject;
				}
			}
		}


		if ( _skyTrackObject != null )
		{
			if ( aPoint.y <= _skyTrackObject.transform.position.y + K_HAZARD_PLACEMENT_MARGIN_TOP_SKY )
			{
				if ( aPoint.y >= _skyTrackObject.transform.position.y - K_HAZARD_PLACEMENT_MARGIN_BOTTOM_SKY )
				{
					aTrackObject		= _skyTrackObject;
				}
			}
		}
		
		
		if ( _bottomTrackObject != null )
		{
			if ( aPoint.y <= _bottomTrackObject.transform.position.y + K_HAZARD_PLACEMENT_MARGIN_TOP_WATER )
			{
				if ( aPoint.y >= _bottomTrackObject.transform.position.y - K_HAZARD_PLACEMENT_MARGIN_BOTTOM_WATER )
				{
					aTrackObject		= _bottomTrackObject;
				}
			}
		}
		
		
		
		// If a track has been selected
		if ( aTrackObject )
		{
			// Check if the hazard can be placed there
			int aOpenAreaTestResult			= CheckForOpenArea( aTrackObject, aPoint.x, aPoint.y, aHazardType, 0);

			if ( aOpenAreaTestResult != K_OPENAREACHECKING_DENIED_VALUE )
			{
				// All conditions filled, create hazard in the track
				

				// Announce the ui hazard panel that a hazard has been spent
				_uiHazardPanel.SendMessage ( "OnSpendHazard" );
		
				
				// Create hazard in the track/texture
				aTrackObject.GetComponent<PlayTrack>()	.AddHazard ( aHazardType, _hazardSprites[ System.Array.IndexOf( _hazardSpriteNames, "hazards_" + aHazardType.ToString() ) ], aPoint.x + aOpenAreaTestResult, false );
	
				
				// Caution : the use of a hazard gives back control to the player in the idle sens
				// So reset player idle state and timer at each hazard placement
				ResetIdleDetection();


			} // No hazard created
			else
			{
				// Show denied text
				StartCoroutine( Coroutine_ShowDeniedSymbol( Input.mousePosition, 0.3f ) );
			}
		}

	}
	
	// Shows denied symbol
	private IEnumerator Coroutine_ShowDeniedSymbol ( Vector3 aPosition, float aDuration)
	{
		// Position symbol
		_uiDeniedSymbol.transform.position	= aPosition;
		
		// Show symbol
		_uiDeniedSymbol.SetActive(true);
		
		// Play sound
		_uiDeniedSymbol.GetComponent<AudioSource>().Play();
		
		// Wait
		yield return new WaitForSeconds(aDuration);

		// Hide symbol
		_uiDeniedSymbol.SetActive(false);
	}



	// SUB	: OnBackButton																					OK
	// PUR	: Call when user press "Back" button (Android specific)
	// REC	:																								OK
	// EFF	:																								OK
	public void OnBackButton()
	{
		
		// When already paused, Back goes to level selection; otherwise it pauses.
		if ( _gamePaused ) 
		{ 
			OnLevelsButton(); 
			return;
		}
		
			OnPauseButton(); 
		
	}
	
	
	
	// SUB	: OnPauseButton																					OK
	// REC	:																								OK
	// EFF	:																								OK
	public void OnPauseButton()
	{
		_pauseButton.GetComponent<AudioSource>().Play();
		
		StartCoroutine("WaitForEndOfButtonSoundBeforePausing");
	}
	
		/// <summary>
		/// The pause takes effect only after the click sound ends; until then Update keeps running
		/// the race. yield return false waits one frame.
		/// </summary>
		private IEnumerator WaitForEndOfButtonSoundBeforePausing()
		{
	
			while ( _pauseButton.GetComponent<AudioSource>().isPlaying )
			{
				yield return false;
			}
			
			_pauseButton.SetActive(false);
			
			_gamePaused	=	true;

			gameObject.GetComponent<AudioSource>().Pause();
			
			PauseGameElements( _gamePaused );

			_finishBadgesManagerScript	.Pause( _gamePaused );
			
			GameObject.Find("PauseFadeInOut")	.GetComponent<GamePauseFadeInOut>().StartFadeOut(0.1f);
			
			_uiHazardPanel.SetActive(false);
			
			_pauseButtonsPanel.SetActive(true);
			
			_resumeButton.SetActive(true);

	}



	// SUB	: OnResumeButton																				OK
	// REC	:																								OK
	// EFF	:																								OK
	public void OnResumeButton()
	{
		_resumeButton.GetComponent<AudioSource>().Play();
		
		StartCoroutine("WaitForEndOfButtonSoundBeforeResuming");
	}
	
		private IEnumerator WaitForEndOfButtonSoundBeforeResuming()
		{
	
			while ( _resumeButton.GetComponent<AudioSource>().isPlaying )
			{
				yield return false;
			}
			
			_resumeButton.SetActive(false);
			
			_gamePaused	=	false;
			
			gameObject.GetComponent<AudioSource>().UnPause();
			
			PauseGameElements( _gamePaused );

	
			_finishBadgesManagerScript	.Pause(_gamePaused);
			
			GameObject.Find("PauseFadeInOut").GetComponent<GamePauseFadeInOut>().StartFadeIn(0.2f);

			_pauseButtonsPanel.SetActive(false);
			
			_pauseButton.SetActive(true);

			_uiHazardPanel.SetActive(true);

	}



	// SUB	: PauseGameElements																				OK
	// REC	:																								OK
	// EFF	:																								OK
	private void PauseGameElements ( bool aDoPause )
	{
		
		// Each track script exists only when its channel exists, hence the per-channel guards.
		if ( _level.HasRunners() )
		{
			_groundTrackScript.Pause( aDoPause );
		}
		
		if ( _level.HasFlyers() )
		{
			_skyTrackScript.Pause( aDoPause );
		}
		
		if ( _level.HasBottomRacers() )
		{
			_bottomTrackScript.Pause( aDoPause );
		}
		
		for ( int i = 0; i < _racers.Count(); i++ )
		{
			_racers[i].GetComponent<Racer>().Pause( aDoPause );
		}
		
		// Blockers and a destroyed crash dummy are paused directly because RemoveRacer may have
		// taken them out of _racers.
		if ( _groundBlocker != null )
		{
			_groundBlocker.GetComponent<Racer>().Pause( aDoPause );
		}
		
		if ( _bottomBlocker != null )
		{
			_bottomBlocker.GetComponent<Racer>().Pause( aDoPause );
		}
		
		// A wounded-out crash dummy is no longer in the racers list
		if ( _crashDummyState == CrashDummyStatesEnum.destroyed )
		{
			_crashDummy.GetComponent<Racer>().Pause( aDoPause );
		}
		
		_decorObject.GetComponent<Decor>().PauseScrolling( aDoPause );
		
		if ( gameObject.GetComponent<PlayerIdleTimer>() != null )
		{
			gameObject.GetComponent<PlayerIdleTimer>().Pause( aDoPause );
		}
		
	} // End PauseGameElements



	// SUB	: OnLevelsButton																				OK
	// REC	:																								OK
	// EFF	:																								OK
	public void OnLevelsButton()
	{
		_pauseLevelsButton.GetComponent<AudioSource>().Play();
		
		StartCoroutine("WaitForEndOfLevelsButtonSound");
	}
	
		private IEnumerator WaitForEndOfLevelsButtonSound()
		{
	
			while ( _pauseLevelsButton.GetComponent<AudioSource>().isPlaying )
			{
				yield return false;
			}
			
			GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnLevelSelectionButton");
			
		}



	// SUB	: OnReplayLevelButton																			OK
	// REC	:																								OK
	// EFF	:																								OK
	public void OnReplayLevelButton()
	{
		_pauseReplayButton.GetComponent<AudioSource>().Play();
		
		StartCoroutine("WaitForEndOfReplayButtonSound");
	}
	
		private IEnumerator WaitForEndOfReplayButtonSound()
		{
	
			while ( _pauseReplayButton.GetComponent<AudioSource>().isPlaying )
			{
				yield return false;
			}
			
			GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnReplayLevelButton");
		
	}



	// SUB	: OnTutorialButton																				OK
	// REC	:																								OK
	// EFF	:																								OK
	public void OnTutorialButton()
	{
		if ( _level.GetTutorial() != TutorialsEnum.Tutorial_None )
		{
			_pauseTutorialButton.GetComponent<AudioSource>().Play();
			
			// Stopping first keeps repeated taps from stacking several scene loads.
			StopCoroutine("WaitForEndOfTutorialButtonSound");
			StartCoroutine("WaitForEndOfTutorialButtonSound");
		}
	}
	
		private IEnumerator WaitForEndOfTutorialButtonSound()
		{
	
			while ( _pauseTutorialButton.GetComponent<AudioSource>().isPlaying )
			{
				yield return false;
			}
			
			_pauseMenuTutorialSceneToLoad	= "scene" + _level.GetTutorial().ToString();

			SceneManager.LoadScene( _pauseMenuTutorialSceneToLoad, LoadSceneMode.Additive );
			
	}




	public void OnLoadHowToPlay2()
	{
		_pauseMenuTutorialSceneToLoad = "sceneTutorial_HowToPlay2";
		SceneManager.LoadScene(_pauseMenuTutorialSceneToLoad, LoadSceneMode.Additive);
	}

	// SUB	: CheckPauseTutorialActivation																	OK
	// REC	:																								OK
	// EFF	:																								OK
	private void CheckPauseTutorialActivation ( )
	{
		// Runs every paused frame. Once the additive tutorial scene is loaded it is made active,
		// and the name is cleared so this happens once.
		if ( SceneManager.GetSceneByName( _pauseMenuTutorialSceneToLoad ).isLoaded )
		{
			SceneManager.SetActiveScene( SceneManager.GetSceneByName( _pauseMenuTutorialSceneToLoad) );
			
			_pauseMenuTutorialSceneToLoad	= string.Empty;

			if (SceneManager.GetActiveScene().name == "sceneTutorial_HowToPlay2")
			{
				// Opening the second how-to-play page also unloads the first one.
				SceneManager.UnloadSceneAsync( "scene" + TutorialsEnum.Tutorial_HowToPlay.ToString() );
			}

		}
	}



	// SUB	: CheckForOpenArea																				OK
	// REC	:																								OK
	// EFF	:																								OK
	private int CheckForOpenArea ( 	GameObject aTrack, 
								  float aUWorldPosX, float aUWorldPosY,
								  TrackNodesEnum aHazardType,
								  int aStepNumber = 0
								 )
	{
		// Initialize local return value
		bool	aCollisionFound		= false;
		
		// Calculate X for current test position from first click and step number, Y from the track where the hazard is laid
		float aTestUWorldPosX	= aUWorldPosX - gameObject.transform.position.x + aStepNumber * K_OPENAREACHECKING_PIXELS_SHIFT;
		
		// The vertical test uses the track's y, not the clicked y, so on the sky track it checks
		// the hazard as laid on the track line.
		float aTestUWorldPosY	= aTrack.transform.position.y - gameObject.transform.position.y;
		
		// Extract track informations
		List<GameObject> aTrackRacers	= GetRacersForTrack( aTrack );
		List<GameObject> aTrackHazards	= GetHazardsForTrack( aTrack );

		// Rajout au 13/08/2016
		List<GameObject> aTunnels		= GetTunnelsForTrack( aTrack );														// Liste des tunnels du channel concerné
		
		// Instaniate a new hazard to find out its collider width
		GameObject aTestHazard	=	(GameObject) Instantiate( Resources.Load("Hazard") );									// On instancie un nouveau Hazard pour connaître la largeur de son collider...
		aTestHazard.SetActive(false);																						// ...mais On le désactive pour qu'il n'existe pas encore comme object Hazard

		// This half-width is also used for existing hazards and as the half-height in the sky
		// test, so every hazard is treated as a square of the probe's size.
		float aTestHazardHalfWidth		= aTestHazard.GetComponent<BoxCollider2D>().size.x / 2f;

		
		// Check if any racer is into the zone pointed by mouse click
		for ( int i = 0; i < aTrackRacers.Count; i++ )
		{
			// Object en cours
			if ( !aTrackRacers[i].activeSelf )																				// Si Objet non actif dans la piste
			{
				break;																										// On arrete immédiatement la boucle
			}
			
			float aTestRacerWorldPosX			= aTrackRacers[i].transform.position.x - gameObject.transform.position.x
																+ aTrackRacers[i].GetComponent<BoxCollider2D>().offset.x;	// Décalage du Collider

			float aTestRacerHalfWidthRear	= aTrackRacers[i].GetComponent<BoxCollider2D>().size.x / 2f;
			float aTestRacerHalfWidthFront	= aTestRacerHalfWidthRear;
			
			TrackTypesEnum	aRacerTrackType	= aTrackRacers[i].GetComponent<Racer>().GetTrackType();								// Display area enhacement when hazard is platted right before a knocked out racer
			if (aRacerTrackType == TrackTypesEnum.ground || aRacerTrackType == TrackTypesEnum.bottom)
			{
				// A knocked-out ground or water racer blocks the span [centre − (collider height +
				// 10), centre] instead of its normal width.
				if ( aTrackRacers[i].GetComponent<Racer>().IsKnockout() )
				{
					aTestRacerHalfWidthRear	= 0;
					aTestRacerHalfWidthFront= aTrackRacers[i].GetComponent<BoxCollider2D>().size.y + 10f;
				}
			}
			
			// Standard interval overlap test: the hazard's left edge is below the racer's right
			// edge, and the hazard's right edge is above the racer's left edge.
			if ( (aTestUWorldPosX - aTestHazardHalfWidth < aTestRacerWorldPosX + aTestRacerHalfWidthRear) &&
				(aTestUWorldPosX + aTestHazardHalfWidth > aTestRacerWorldPosX - aTestRacerHalfWidthFront))				// Just in case the hazard gets in touch with a racer, disable the creation of the Hazard 'coz a racer cannot be trapped, it would break the game
			{
				aCollisionFound	= true;
				// On the sky track an x overlap alone does not deny the spot. The vertical test
				// below decides, and it clears the flag when the y ranges do not overlap.
				if ( aTrack != _skyTrackObject )																			// Break checking off only if Sky track is not involved, because racer check in Sky track involves vertical checking too
				{
					break;
				}
			}
			
			// For flyers, also check for vertical testing
			if ( aCollisionFound && (aTrack == _skyTrackObject) )															// Si channel Sky alors on teste aussi la hauteur du hazard (aTestUWorldPosY)
			{
				float aTestRacerWorldPosY			= aTrackRacers[i].transform.position.y - gameObject.transform.position.y
																	+ aTrackRacers[i].GetComponent<BoxCollider2D>().offset.y;	// Décalage du Collider
				float aTestRacerHalfHeight		= aTrackRacers[i].GetComponent<BoxCollider2D>().size.y / 2f;
				
				if ( (aTestUWorldPosY 	- aTestHazardHalfWidth < aTestRacerWorldPosY + aTestRacerHalfHeight ) &&
					 (aTestUWorldPosY 	+ aTestHazardHalfWidth > aTestRacerWorldPosY - aTestRacerHalfHeight ) )			// Juste comparer borne max haute de hazard avec borne min bas du racer et vice et versa
				{
					break;
				}
				else
				{
					aCollisionFound	= false;
				}
			}
		}
		
		// Existing hazards are tested only when no racer blocks the spot, and tunnels only when
		// neither does.
		if ( !aCollisionFound )																								// Check for hazards only if the current checked spot is free from any racer
		{
			for ( int i = 0; i < aTrackHazards.Count; i++ )
			{
				// Si le hazard n'est pas visible
				if ( !aTrackHazards[i].GetComponent<SpriteRenderer>().isVisible )
				{
					continue;
				}
				
				// Extract hazard attributes
				float aTestHazardWorldPosX			= aTrackHazards[i].transform.position.x - gameObject.transform.position.x
																	+ aTrackHazards[i].GetComponent<BoxCollider2D>().offset.x;	// Décalage du Collider
				
				if ( (aTestUWorldPosX - aTestHazardHalfWidth < aTestHazardWorldPosX + aTestHazardHalfWidth) && 
					 (aTestUWorldPosX + aTestHazardHalfWidth > aTestHazardWorldPosX - aTestHazardHalfWidth) )
				{
					aCollisionFound	= true;
					break;
				}
				
			} // End for hazards checking
		}

		// Rajout au 13/08/2016 ; si des tunnels sont présents, on test si on peut poser un hazards sans que l'entré de tunnel soit concernée, sinon hazard non postable
		if ( !aCollisionFound )
		{
			for ( int i = 0; i < aTunnels.Count; i++ )
			{
				// Si le tunnel n'est pas visible
				if ( !aTunnels[i].GetComponent<SpriteRenderer>().isVisible )
				{
					continue;
				}
				
				// Extract tunnel attributes
				
				// Tunnel's position x
				float aTestTunnelWorldPosX			= aTunnels[i].transform.position.x - gameObject.transform.position.x;
				
				// Si le X du hazard est dans la limite du tunnel...
				if ( aTestUWorldPosX - aTestHazardHalfWidth < aTestTunnelWorldPosX + aTunnels[i].GetComponent<BoxCollider2D>().bounds.size.x / 2f )
				{
					if ( aTestUWorldPosX + aTestHazardHalfWidth > aTestTunnelWorldPosX - aTunnels[i].GetComponent<BoxCollider2D>().bounds.size.x / 2f )
					{
						aCollisionFound	= true;
						break;
					}
				}

			}
		}

		
		// Destroy hazard simulator
		Destroy ( aTestHazard );

		
		if ( !aCollisionFound )
		{
			return aStepNumber * K_OPENAREACHECKING_PIXELS_SHIFT;
		}
		
		// This check comes after the free-spot return, so the last step is still tested before the
		// placement is denied.
		if ( aStepNumber >= K_OPENAREACHECKING_STEPS_NUMBER )
		{
			return K_OPENAREACHECKING_DENIED_VALUE;
		}
		
		aStepNumber++;
		
		return CheckForOpenArea( aTrack, aUWorldPosX, aUWorldPosY, aHazardType, aStepNumber );
	}



	// SUB	: TestLightSources																				OK
	// REC	:																								OK
	// EFF	:																								OK
	private void TestLightSources ()
	{
		// There is thre main phases to manage for each channel
		//		- get the lights sources positions
		//		- test the racers positions in compliance with the sources
		//		- set sprites according to tests results

		// GROUND section
		if ( _level.HasRunners() && _decorObject.GetComponent<Decor>().Ground.AmbientLighting != Decor.DecorAmbientLighting.Sunlight )
		{
			
			// Extract light sources
			List<GameObject>	aLightSources	= _groundTrackScript.GetLightSources();
			
			// Test racers for illuminated runners
			for ( int i = 0; i < _runners.Count; i++ )
			{
				// Test only if racer is not knocked out
				if ( _runners[i].GetComponent<Racer>().IsKnockout() )
				{
					continue;
				}
				
				bool	aIsInLight	= false;																									// To check if the current racer is in light
				
				
				// Test current racer with each lightsource
				for ( int j = 0; j < aLightSources.Count; j++ )
				{
					// If runner is in light sources range, switch his light state on
					if ( Mathf.Abs( _runners[i].transform.position.x - aLightSources[j].transform.position.x ) < K_LIGHTING_RANGE_GROUND )
					{
						aIsInLight	= true;
						break;
					}

				} // End light sources checking for one racer
				
				
				_runners[i].GetComponent<Racer>().Illuminate(aIsInLight);

				
			} // End light sources checking for all racers
			
			// End ground
		}

		if ( _level.HasFlyers() && _decorObject.GetComponent<Decor>().Sky.AmbientLighting != Decor.DecorAmbientLighting.Sunlight )
		{

			// Extract light sources
			List<GameObject>	aLightSources	= _level.HasRunners() ? _groundTrackScript.GetLightSources() : new List<GameObject>();
			
			// Test racers for illuminated runners
			for ( int i = 0; i < _flyers.Count; i++ )
			{
				// Test only if racer is not knocked out
				if ( _flyers[i].GetComponent<Racer>().IsKnockout() )
				{
					continue;
				}
				
				bool	aIsInLight	= false;																									// To check if the current racer is in light
				
				
				// Test current racer with each lightsource
				for ( int j = 0; j < aLightSources.Count; j++ )
				{
					// If runner is in light sources range, switch his light state on
					if ( Mathf.Abs( _flyers[i].transform.position.x - aLightSources[j].transform.position.x ) < K_LIGHTING_RANGE_GROUND )
					{
						aIsInLight	= true;
						break;
					}

				} // End light sources checking for one racer
				
				
				_flyers[i].GetComponent<Racer>().Illuminate(aIsInLight);
				
				
			} // End light sources checking for all racers
			
			// End sky
		}

		if ( _level.HasBottomRacers() && _decorObject.GetComponent<Decor>().Bottom.AmbientLighting != Decor.DecorAmbientLighting.Sunlight )
		{
			// Extract light sources
			List<GameObject>	aLightSources	= _bottomTrackScript.GetLightSources();
			
			// Test racers for illuminated runners
			for ( int i = 0; i < _bottomers.Count; i++ )
			{
				// Test only if racer is not knocked out
				if ( _bottomers[i].GetComponent<Racer>().IsKnockout() )
				{
					continue;
				}
				
				bool	aIsInLight	= false;																									// To check if the current racer is in light
				
				
				// Test current racer with each lightsource
				for ( int j = 0; j < aLightSources.Count; j++ )
				{
					// If runner is in light sources range, switch his light state on
					if ( Mathf.Abs( _bottomers[i].transform.position.x - aLightSources[j].transform.position.x ) < K_LIGHTING_RANGE_WATER )
					{
						aIsInLight	= true;
						break;
					}

				} // End light sources checking for one racer
				
				
				_bottomers[i].GetComponent<Racer>().Illuminate(aIsInLight);
				
				
			} // End light sources checking for all racers
			
		}
	}



	// SUB	: OnFinalSprint																					OK
	// REC	:																								OK
	// EFF	:																								OK
	private void OnFinalSprint ( )
	{

		_finalSprint	= true;
		
		_finishBadgesManagerObject	.GetComponent<AudioSource>().PlayOneShot( GetComponent<GameSceneSoundsLister>().SfxFinalSprint );
		
		for ( int i = 0; i < _racers.Count(); i++ )
		{
			_racers[i].SendMessage ( "OnSprint" );
		}
		
		// A wounded-out crash dummy is no longer in the racers list
		if ( _crashDummyState == CrashDummyStatesEnum.destroyed )
		{
			_crashDummy.SendMessage ( "OnSprint" );
		}
		
		// Blockers leave the race lists at the final sprint, so they stop counting toward ranks
		// and pack checks.
		RemoveRacer( _groundBlocker );
		
		RemoveRacer( _bottomBlocker );
		
		
		if ( _level.HasBottomRacers() )
		{
			_sprintBannerObject.transform.position	= new Vector2(  _sprintBannerObject.transform.position.x, K_FINALSPRINT_LABEL_HEIGHT_BOTTOM ); 
		}
		else
		{
			_sprintBannerObject.transform.position	= new Vector2( _sprintBannerObject.transform.position.x, K_FINALSPRINT_LABEL_HEIGHT_NOBOTTOM );
		}
		
		// Starts at 0.1 to match the tween's start value, so the first visible frame does not
		// jump.
		_sprintBannerObject.transform.localScale	= new Vector3 ( 0.1f, 0.1f, 0.1f);			// On réduit la sprite (avec un ratio hauteur/longeur identique)
		_sprintBannerObject.GetComponent<Image>().enabled = true;								// On rend le label visible
		LeanTween	.value( _sprintBannerObject, OnSprintBannerUpdate, 0.1f, 1f, 0.3f)			// On anime le label sur 0.3s avec effet de rebond

					.setEase( LeanTweenType.easeOutElastic )
					.setOnComplete( OnSprintBannerSDone );
		
		_decorScript.StopScrolling();
		
	}
	
		// SUB	: OnSprintBannerUpdate																			OK
		// REC	:																								OK
		// EFF	:																								OK
		private void OnSprintBannerUpdate ( float aScale )																					// Reçoit la valeur d'échelle de l'animation Leantween (aScale)
		{
			_sprintBannerObject.transform.localScale	= new Vector3 ( aScale, aScale, aScale);
		}
	
		// SUB	: OnSprintBannerSDone																			OK
		// REC	:																								OK
		// EFF	:																								OK
		private void OnSprintBannerSDone ( )																								// Action prévue à la fin de l'animation du rescale
		{
			
			// Pins the scale to exactly 1 once the elastic tween completes.
			_sprintBannerObject.transform.localScale	= new Vector3 ( 1f, 1f, 1f);		// On remet un scale identique à l'origine de la sprite d'origine

		}



	// SUB	: OnRacerCrossedFinishLine																		OK
	// REC	:																								OK
	// EFF	:																								OK
	private void OnRacerCrossedFinishLine ( GameObject aRacer )																			// Tracks les racers arrivés à la finish ligne
	{
		_rankedRacers.Add (aRacer);
		
		// Only the first three finishers get a badge. The rank passed is the 1-based count after
		// adding.
		if ( _rankedRacers.Count <= 3 )
		{
			_finishBadgesManagerScript.ShowFinishBadge( aRacer, aRacer.GetComponent<Racer>().GetTrackType(), _rankedRacers.Count );
		}
	}



	// SUB	: GetFinishLineX																				OK
	// REC	:																								OK
	// EFF	:																								OK
	public float GetFinishLineX ( TrackTypesEnum aTrackType )																				// Renvoi la position en X de la finish line dans le track demandé

	{
		
		switch ( aTrackType )
		{
			case	TrackTypesEnum.sky		:
				
						return _skyTrackScript.GetFinishLineX();
				
			case	TrackTypesEnum.ground	:
				
						return _groundTrackScript.GetFinishLineX();
				
			case TrackTypesEnum.bottom		:
				
						return _bottomTrackScript.GetFinishLineX();
				
			default	:															// Only to stop warnings, never used
				
						return 0;

		}
	}



	// SUB	: CheckForRaceEnding																			OK
	// REC	:																								OK
	// EFF	:																								OK
	private void CheckForRaceEnding ()																										// Teste la fin du level en cours
	{
		
		if ( _raceOver )
		{
			return;
		}


		if (	HoldUpRaceEndingForCrashDummy() )													// Si crashdummy n'a pas terminé le level en cours
		{
			return;
		}
		


		// With good guys all in, the race ends when there is no champion, when the champion has
		// finished, or when every racer but one is ranked.
		if ( AreGoodGuysFinished() )															//  Hint : goodguys are the non crashdummy ones, Ritsuki or Fumiki--21/02/2016--
		{
			if ( !_level.HasChampion() )
			{
				_raceOver	= true;
			}
			else if ( _champion.GetComponent<Runner>().HasFinished() )
			{
				_raceOver	= true;
			}
			else if ( _rankedRacers.Count == _racers.Count - 1 ) 			// Account for blocker
			{
				_raceOver 	= true;
			}
		}
		
		else if ( _rankedRacers.Count >= 3 )
		{
			if ( !_level.HasChampion() )
			{
				_raceOver	= true;
			}
			else if ( _champion.GetComponent<Runner>().HasFinished() )
			{
				_raceOver	= true;
			}
			else if ( _rankedRacers.Count == _racers.Count - 1 ) 			// Account for blocker
			{
				_raceOver 	= true;
			}
		}
		
		else
		{
			bool	aEveryBodyElseIsFinished	= true;
			
			// Teste si la race est bien terminée
			for ( int i = 0; i < _racers.Count; i++ )
			{
				if ( !_racers[i].GetComponent<Racer>().IsGoodGuy() && !_racers[i].GetComponent<Racer>().HasFinished() )
				{
					aEveryBodyElseIsFinished	= false;
					break;
				}
			}
			
			if ( aEveryBodyElseIsFinished )
			{
				_raceOver	= true;
			}
		}


		if ( _raceOver )
		{
			
			// Hide pause button
			_pauseButton.SetActive(false);
			
			// Ranks are completed before Main is told the race ended, so GetRankedRacers returns
			// the full order from then on.
			FakeCompleteRankedRacers();
			
			GameObject.Find("Scripts").GetComponent<Main>().SendMessage("OnRaceEnding");
		}
	}
	
	
	
	// SUB	: HoldUpRaceEndingForCrashDummy																	OK
	// PUR	: Teste si le dummy n'a pas terminé le niveau en cours - renvoi false ou true
	// REC	:																								OK
	// EFF	:																								OK
	private bool HoldUpRaceEndingForCrashDummy()
	{

		if ( _crashDummyState == CrashDummyStatesEnum.nodummy || _crashDummyState == CrashDummyStatesEnum.destroyed )		// Si pas de dummy dans le niveau ou dummy hors course
		{
			return false;
		}
		
		if ( _crashDummy.GetComponent<Runner>().HasFinished() )												// Si le dummy a déja passé la finish line
		{
			return false;
		}
		


		int aNumberOfRemainingHazards	= 0;
		
		if ( _crashDummy.GetComponent<Racer>().GetTrackType() == TrackTypesEnum.ground )					// Si objet Dummy dans le channel ground
		{
			// Only the dummy's own track is counted. A dummy on any other track counts only the
			// panel's hazards.
			aNumberOfRemainingHazards	+= _groundTrackScript.GetNumberOfHazards( TrackNodesEnum.knockout );// Retourne le nb de hazards knockout du channel ground
		}
		else if ( _crashDummy.GetComponent<Racer>().GetTrackType() == TrackTypesEnum.bottom )				// Si objet Dummy dans le channel water
		{
			aNumberOfRemainingHazards	+= _bottomTrackScript.GetNumberOfHazards( TrackNodesEnum.knockout );// Retourne le nb de hazards knockout du channel water
		}

		aNumberOfRemainingHazards	+= _uiHazardPanel.GetComponent<HazardPanel>().GetRemainingNumberOfHazardsByType( TrackNodesEnum.knockout );

		if ( aNumberOfRemainingHazards >= (int)_crashDummyState )
		{
			// Enough knockout hazards remain (placed or in the panel) to finish off the crashdummy,
			// so the race ending is held up
			return true;
		}
		
		return false;
	}
	
	
	
	// SUB	: AreGoodGuysFinished																			OK
	// PUR	: Teste si les good guys ont tous passé la finish ligne
	// REC	:																								OK
	// EFF	:																								OK
	private bool AreGoodGuysFinished ( )
	{
		bool aGoodGuysAreFinished	= true;

		for ( int i = 0; i < _racers.Count; i++ )
		{
			if ( _racers[i].GetComponent<Racer>().IsGoodGuy() && !_racers[i].GetComponent<Racer>().HasFinished() )
			{
				aGoodGuysAreFinished	= false;
				break;
			}
		}
		 
		return aGoodGuysAreFinished;
	}



	// SUB	: FakeCompleteRankedRacers																		OK
	// REC	:																								OK
	// EFF	:																								OK
	private void FakeCompleteRankedRacers ( ) // Added 15/06/2016											// Complète le classement final avec les racers non classés
	{
		// First, extract all unranked racers and swimmers, and sort them by score (x position) in a List
		List<GameObject>		aUnrankedRacers		= new List<GameObject>();

		for ( int i = 0; i < _racers.Count; i++ )
		{
			bool aRacerIsUnranked	= true;

			for ( int j = 0; j < _rankedRacers.Count; j++ )
			{
				if ( _racers[i] == _rankedRacers[j] )
				{
					aRacerIsUnranked	= false;
					break;
				}
			}
			 
			if ( aRacerIsUnranked && _racers[i].GetComponent<Racer>().GetName() != RacersEnum.blocker )											// test added to avoid blockers in results panel
			{
				aUnrankedRacers.Add( _racers[i] );
			}
		}

		IEnumerable<GameObject> aSortableRacers	= aUnrankedRacers.AsEnumerable();
		List<GameObject>		aSortedUnrankedRacers	= aSortableRacers.OrderBy( tRacersEnumerable => tRacersEnumerable.transform.position.x).ToList();
		
		// Now add all unranked racers at the end of the rankedracers list
		for ( int i = aSortedUnrankedRacers.Count() - 1; i >= 0; i-- )
		{
			_rankedRacers.Add( aSortedUnrankedRacers[i] );
			_rankedRacers[ _rankedRacers.Count - 1 ].GetComponent<Racer>().ForceFinish();
		}

	}
	
	
	
	// SUB	: GetRankedRacers																				OK
	// REC	:																								OK
	// EFF	:																								OK
	public List<GameObject> GetRankedRacers ()																							// Retourne la liste des racers dans l'ordre d'arrivée
	{
		return _rankedRacers;
	}
	
	
	
	// SUB	: ApplyIdleCheating																				OK
	// REC	:																								OK
	// EFF	:																								OK
	private void ApplyIdleCheating ( )
	{
		// Applied every frame: racers run at elastic speed 0.3 while the player is idle and 1
		// otherwise.
		float aSpeed	= 1f;
		
		if ( _playerIsIdle )
		{
			aSpeed	= 0.3f;
		}
		
		for ( int i = 0; i < _racers.Count; i++ )
		{
			_racers[i].GetComponent<Racer>().SetElasticSpeed ( aSpeed );
		}

	}
	
	
	
	// SUB	: OnPlayerIdle																					OK
	// REC	:																								OK
	// EFF	:																								OK
	public void OnPlayerIdle ( )
	{
		
		_playerIsIdle	= true;

	}
	
	
	
	// SUB	: ResetIdleDetection																			OK
	// REC	:																								OK
	// EFF	:																								OK
	private void ResetIdleDetection ( )																										// Initialise le timer de détection de idle (10 ou 15 sec)
	{
		
		_playerIsIdle	= false;
		
		
		if ( gameObject.GetComponent<PlayerIdleTimer>() != null )
		{
			gameObject.GetComponent<PlayerIdleTimer>().Reset();
		}
		else
		{
			gameObject.AddComponent<PlayerIdleTimer>();
			
			if ( _uiHazardPanel.GetComponent<HazardPanel>().GetRemainingNumberOfHazards() == _level.GetHazardToolsTotalNumber() )						// S'il n'y a pas encore de hazard posé
			{
				gameObject.GetComponent<PlayerIdleTimer>().SetAndStart( 10f );
			}
			
			else
			{
				gameObject.GetComponent<PlayerIdleTimer>().SetAndStart( 15f );
			}
		}
		
	}
	
	
	
	// SUB	: GetRacersForTrack																				OK
	// REC	:																								OK
	// EFF	:																								OK
	private List<GameObject>  GetRacersForTrack( GameObject aTrack )																		// Renvoi les racers de la piste, sinon ceux de la piste ground par défaut
	{
		switch ( aTrack.name  )
		{
			case	"GroundTrack"	:	return _runners;
				
			case	"SkyTrack"		:	return _flyers;
				
			case	"BottomTrack"	:	return _bottomers;
				
			default					:	return _runners;
		}	
	}



	// SUB	: GetHazardsForTrack																			OK
	// REC	:																								OK
	// EFF	:																								OK
	private List<GameObject>  GetHazardsForTrack( GameObject aTrack )																		// Similaire à GetRacersForTrack
	{
		switch ( aTrack.name )
		{
			case	"GroundTrack"	: return _groundTrackScript.GetHazards();
				
			case	"SkyTrack"		: return _skyTrackScript.GetHazards();
				
			case	"BottomTrack"	: return _bottomTrackScript.GetHazards();
				
			default					:	return _groundTrackScript.GetHazards();
		}
	}

	// SUB	: GetTunnelsForTrack																			OK
	// REC	:																								OK
	// EFF	:																								OK
	private List<GameObject>  GetTunnelsForTrack( GameObject aTrack )																		// Similaire à GetRacersForTrack
	{
		switch ( aTrack.name )
		{
			case	"GroundTrack"	: return _groundTrackScript.GetTunnels();
				
			case	"SkyTrack"		: return _skyTrackScript.GetTunnels();
				
			case	"BottomTrack"	: return _bottomTrackScript.GetTunnels();
				
			default					: return _groundTrackScript.GetTunnels();
		}
	}



	// SUB	: OnDrawGizmos																					OK
	// PUR	: Dessine des lignes de repère dans l'éditeur
	// REC	:																								OK
	// EFF	:																								OK
	private void OnDrawGizmos()
	{
		
		Gizmos.color = Color.red;
		Gizmos.DrawLine (new Vector3 (Racer.K_X_MAX, 768f), new Vector3 (Racer.K_X_MAX, -768f));
		Gizmos.DrawLine (new Vector3 (Racer.K_X_MIN, 768f), new Vector3 (Racer.K_X_MIN, -768f));
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine (new Vector3 (530f, 768f), new Vector3 (530f, -768f));
		
		Gizmos.color = Color.red;
		
		Gizmos.color = Color.yellow;
		// Editor aid: the sphere shows while the player is flagged idle.
		if ( _playerIsIdle )
		{
			Gizmos.DrawSphere ( new Vector3 (0f, 400f, 0f), 20f);
		}
		

		
	}



	// SUB	: CheckForBlocks																				OK
	// REC	:																								OK
	// EFF	:																								OK
	private void CheckForBlocks ()																											// Vérifie si des racers sont arrivés dans la zone de blocage pour les faire freiner
	{
		GameObject aBlocker;
		List<GameObject> aRacers	= new List<GameObject>();
		
		for ( int b = 0; b < 2; b++ )																										// Une fois pour chaque channel, channel ground puis channel water
		{
			if ( b == 0 )
			{
				aBlocker	= _groundBlocker;
				aRacers		= _runners;
			}
			else
			{
				aBlocker	= _bottomBlocker;
				aRacers		= _bottomers;
			}
			
			if ( aBlocker == null )
			{
				continue;
			}
			
			bool aRacerIsOnSight	= false;
			
			for ( int i = 0; i < aRacers.Count; i++ )
			{
				// Only ritsuki and an unlit twinrunner can be blocked; every other racer is always
				// unblocked.
				if ( aRacers[i].GetComponent<Racer>().GetName() == RacersEnum.ritsuki ||
					( aRacers[i].GetComponent<Racer>().GetName() == RacersEnum.twinrunner
												&& !aRacers[i].GetComponent<Racer>().IsLighted()
					) 
				   )
				{
					if ( _finalSprint || aBlocker.GetComponent<Racer>().IsKnockout() )																// Après le final sprint ou si le blocker est knockout, plus de blocage
					{
						aRacers[i].GetComponent<Racer>().Block ( null );
						continue;
					}
					// The blocking zone is (blocker x − K_BLOCKER_ZONE_WIDTH, blocker x − collider
					// width). For example, a blocker at 200 with a collider 60 wide blocks racers
					// between −20 and 140.
					if ( aRacers[i].transform.position.x < aBlocker.transform.position.x - aBlocker.GetComponent<BoxCollider2D>().size.x )				// Si le racer est derrière le blocker...
					{
						if ( aRacers[i].transform.position.x > aBlocker.transform.position.x - K_BLOCKER_ZONE_WIDTH )								// ...et dans la zone de blocage
						{
							aRacers[i].GetComponent<Racer>().Block ( aBlocker );
							aRacerIsOnSight	= true;
							continue;
						}
					} // Fin de test de blocage entre les racers et le blocker
					
					aRacers[i].GetComponent<Racer>().Block ( null );
				}
				else
				{
					aRacers[i].GetComponent<Racer>().Block ( null );
				}
			} // Fin channel
			
			// The blocker is told whether any racer is inside its zone this frame.
			aBlocker.GetComponent<Racer>().SetBlockingStatus ( aRacerIsOnSight );
		} // Fin channel ground + water
	}
	
	
	
	// SUB	: CheckForPacks																					OK
	// REC	:																								OK
	// EFF	:																								OK
	private void CheckForPacks ()																											// Regroupe les racers pour gérer la vitesse en consequence
	{

		// Loop for every racer type
		for ( int i = 0; i < 3; i++ )
		{
			List<List< GameObject >>	aSubsets	= null;
			
			if ( i == 0 )
			{
				aSubsets	= _runnerSubsets;
			}
			else if ( i == 1 )
			{
				aSubsets	= _flyerSubsets;
			}
			else
			{
				aSubsets	= _bottomerSubsets;
			}

			for ( int j = 0; j < aSubsets.Count; j++ )
			{
				if ( aSubsets[j].Count <= 2 )
				{
					continue;
				}
				
				// Sort the resulting racers subste
				IEnumerable<GameObject> aSortable	= aSubsets[j].AsEnumerable();
				List<GameObject> aSortedRacers	= aSortable.OrderBy( tRacersEnumerable => tRacersEnumerable.transform.position.x).ToList();
				
				// A pack is legit only when no adjacent gap exceeds the channel threshold and no
				// member is boosted, slowed or knocked out.
				bool aPackIsLegit	= !CheckForLoner( aSortedRacers ) && !CheckForHinderedOrBoosted( aSortedRacers );

				// Get the median racer coordinates
				int aMedianIndex	= Mathf.FloorToInt( aSortedRacers.Count / 2f);
				for ( int k = 0; k < aSortedRacers.Count; k++ )
				{
					// x is 1 for a legit pack and 0 otherwise; y is the racer's rank relative to
					// the median, counted from the back.
					Vector2	aPosition	= new Vector2( aPackIsLegit ? 1 : 0, k - aMedianIndex );
					aSortedRacers[k].SendMessage ( "OnPack", aPosition, SendMessageOptions.DontRequireReceiver );
				}
				
				if ( aPackIsLegit )
				{
					break;
				}
			} // End finding subset with most racers inside
		} // End pack checking for all types
	}
	
	
	
	// SUB	: CheckForLoner																					OK
	// REC	:																								OK
	// EFF	:																								OK
	private bool CheckForLoner ( List<GameObject> aSortedRacers )																			// Recherche les distances disproportionnées entre les racers
	{
		float aPackSeparation	= _packSeparation_Runners;

		if ( aSortedRacers[0].CompareTag("tagRunner") )
		{
			aPackSeparation	= _packSeparation_Runners;
		}
		else if ( aSortedRacers[0].CompareTag("tagFlyer") )
		{
			aPackSeparation	= _packSeparation_Flyers;
		}
		else if ( aSortedRacers[0].CompareTag("tagSwimmer") || aSortedRacers[0].CompareTag("tagSubRunner") )
		{
			aPackSeparation	= _packSeparation_Bottomers;
		}
		
		bool	aLonersAreFound	= false;
		
		// Check for physical loners
		for ( int i = 0; i < aSortedRacers.Count; i++ )
		{

			if ( i != 0 )
			{
				// Sort racers from the back
				if ( aSortedRacers[i].transform.position.x - aSortedRacers[i-1].transform.position.x > aPackSeparation )
				{
					aLonersAreFound	= true;
					break;
				}
			}

			else if ( i != aSortedRacers.Count - 1 )
			{
				// Sort racers from the front
				if ( aSortedRacers[i+1].transform.position.x - aSortedRacers[i].transform.position.x > aPackSeparation )
				{
					aLonersAreFound	= true;
					break;
				}
			}
		}
		
		return aLonersAreFound;
	}

	
	
	// SUB	: CheckForHinderedOrBoosted																		OK
	// REC	:																								OK
	// EFF	:																								OK
	private bool CheckForHinderedOrBoosted ( List<GameObject> aSortedRacers )
	{
		for ( int i = 0; i < aSortedRacers.Count; i++ )
		{
			Racer			aTestedActor	= aSortedRacers[i].GetComponent<Racer>();
			if ( aTestedActor.IsBoosted() || aTestedActor.IsSlowed() || aTestedActor.IsKnockout() )
			{
				return true;
			}
		}
		return false;
	}


	// SUB	: ComputeSeparationThresholdForPack																OK
	// REC	:																								OK
	// EFF	:																								OK
	private float ComputeSeparationThresholdForPack( RacersEnum aDummyRacerType )															// Permet de calculer la distance de séparation entre les racers en fonction du type de racer
	{

		float aRacerBiggerRadius	= (int) aDummyRacerType < 200 ? RunnerSizeX : FlyerSizeX;												// Le type de racer permet de choisir le rayon du plus gros racer du channel
		return	aRacerBiggerRadius + HazardSizeX * 2f;
		
	}



	// SUB	: CreateRacerSubsets																			OK
	// PUR	: Make subsets out of racers list in preparation of packing
	// REC	:																								OK
	// EFF	:																								OK
	private List< List<GameObject> > CreateRacerSubsets ( List<GameObject> aRacers )														// Groups racers together to be managed for the packing mechanism
	{
		// Create indices subsets first, then build gameobject lists to be returned
		List< List<int> > aIndicesSubsets	= new List<List<int>>();

		// First, create the base, a single list containing the indices of all racers
		List<int>			aIndices	= new List<int>();

		for ( int i = 0; i < aRacers.Count; i++ )																							// Pour chaque racer...
		{
			aIndices.Add( i );																												// aIndices est juste une liste qui contient chaque index des racers, rien d'autre...
		}
		
		
		
		// Then extract the subsets
		for ( int i = aRacers.Count; i > 1 ; i-- )																							// Des plus grands subsets aux plus petits (taille 2)
		{
			List<int>		aSubset	= new List<int>();																						// Liste de travail pour la fonction ExtractSubset
			ExtractSubset( aIndices, i, 0, aSubset, aIndicesSubsets );																		// Remplir la liste aIndicesSubsets avec tous les subsets de taille i
		}
		
		
		
		// Then create a list of racer gameobject lists and return it
		List< List<GameObject> >	aGameObjectSets	= new List< List<GameObject> >();

		for ( int i = 0; i < aIndicesSubsets.Count; i++ )
		{
			aGameObjectSets.Add( new List<GameObject>() );
			
			for ( int j = 0; j < aIndicesSubsets[i].Count; j++ )
			{
				aGameObjectSets[i].Add( aRacers[ aIndicesSubsets[i][j] ] );
			}
		}
		
		return aGameObjectSets;
		
	} // End CreateRacerSubsets



	// SUB	: ExtractSubset																					OK
	// PUR	: Stand back, math ahead !!! :D Complicated recursive algorithm
	// REC	:																								OK
	// EFF	:																								OK
	private void ExtractSubset( List<int> aSet, int aSubsetSize, int aStartIndex, List<int> aSubset, List< List<int> > aTotalSubsets)
	{
		// Subset is complete
		if ( aSubsetSize == 0 )
		{
			// Create a new entry in the subsets avector
			List<int>	aNewSubset	= new List<int>();

			// Copy current subset indexes to the new one
			for ( int i = 0; i < aSubset.Count; i++ )
			{
				aNewSubset.Add( aSubset[i] );
			}
			
			// Finally push the new subset in the subsets collection
			aTotalSubsets.Add( aNewSubset );
			
			return;
		}
		
		// Subset is not complete yet, request next sub-racers or end loop process
		for ( int i = aStartIndex, aNumberOfRacers = aSet.Count; i < aNumberOfRacers; i++ )
		{
			// Remplissage du tableau aSubset qui est transmis à chaque appel recursif (step by step)
			aSubset.Add( aSet[i] );
			// recursive algorithm
			ExtractSubset( aSet, aSubsetSize - 1, i + 1, aSubset, aTotalSubsets );
			// Undoes the Add above so the next i starts from the same prefix.
			aSubset.RemoveAt( aSubset.Count - 1 );
		}
	} // End ExtractSubset
	
	
	
	// SUB	: CreateRacers																					OK
	// REC	:																								OK
	// EFF	:																								OK
	private void CreateRacers()																												// Création de la liste des racers par rapport à ceux du level en cours. Crée chaque racer et les envoi dans le channel race
	{
		// For each racer contained in the level definition, spawn it and initialize it
		// Keep in mind Blockers are special kind of ground racers
		// meaning they cannot be assigned a special position racing order
		// They are spawned in front of racers in the same channel
		
		// Contenders are created in the order the data is stored (Ritsuki first, Twin runner following)
		// so the contenders positions must be exchanged to appear in the right order
		List<GameObject>	aContenders	= new List<GameObject>();
		
		// Initialize specific racers;
		_champion		= null;
		_crashDummy		= null;
		
		
		// Initialize position
		int	aInitialPositionOnTrack	= 0;
		
		// Run through the runners of the level
		RacersEnum[]	aRunners	= _level.GetRunners();
		for ( uint i = 0; i < aRunners.Length; i++ )
		{
			// Create the right game object
			_racers.Add( (GameObject) Instantiate ( Resources.Load( aRunners[i].ToString() ) ) );										// Instantie le prefab du type de racer à générer pour le niveau en cours
			
			// Get decor parameters to place the racer
			float					aTrackYPosition	= _decorScript.GetGroundCruisingLevel();												// Cruising level = groundTrackPosition
			float					aRoadYPosition	= _decorScript.GetGroundRoadCenterY( _level.HasBottomRacers() );						// Needed to place ground racers correctly in the ground track

			// Initialize this racer
			_racers[ _racers.Count - 1 ].GetComponent<Runner>().Initialize( aRunners[i],
																			TrackTypesEnum.ground,
																			aTrackYPosition,
																			aRoadYPosition,
																			_level.GetTrackSpeed(),
																			_decorObject.GetComponent<Decor>().Ground.AmbientLighting
																		);
			
			
			// Set racer initial position on track depending on it's class
			if ( aRunners[i] != RacersEnum.blocker )
			{
				// Runners start at this object's x + 100 + n × 240, so the first three sit at
				// +100, +340 and +580. Blockers are placed at the fixed x
				// K_BLOCKER_INITIAL_POSITION instead.
				_racers[ _racers.Count - 1 ].transform.position	= new Vector2(	transform.position.x + 100 + aInitialPositionOnTrack * K_INITIAL_SEPARATION_RUNNERS,
					aTrackYPosition );
				aInitialPositionOnTrack++;
			}
			else
			{
				_racers[ _racers.Count - 1 ].transform.position	= new Vector2(	K_BLOCKER_INITIAL_POSITION,
					aTrackYPosition );
			}
			
			// Remember specific racers for controls
			if ( aRunners[i] == RacersEnum.ritsuki || aRunners[i] == RacersEnum.twinrunner )
			{
				aContenders.Add( _racers[ _racers.Count - 1 ] );
			}
			else if ( aRunners[i] == RacersEnum.champion )
			{	
				_champion		= _racers[ _racers.Count - 1 ];
			}
			else if ( aRunners[i] == RacersEnum.blocker )
			{
				_groundBlocker	= _racers[ _racers.Count - 1 ];
			}
			else if ( aRunners[i] == RacersEnum.crashdummy )
			{
				_crashDummy		= _racers[ _racers.Count - 1 ];
			}

			// List the racers for easier reference
			_runners.Add( _racers[ _racers.Count - 1 ] );
		}
		
		// Switch positions of contenders
		ShuffleContendersAndTwinsPosition( aContenders );
		aContenders.Clear();


		// Same for flyers
		RacersEnum[]	aFlyers	= _level.GetFlyers();
		for ( uint i = 0; i < aFlyers.Length; i++ )
		{
			// Create the right game object
			_racers.Add( (GameObject) Instantiate ( Resources.Load( aFlyers[i].ToString() ) ) );
			
			// Get decor parameters to place the racer
			float					aTrackYPosition	= _decorScript.GetSkyCruisingLevel();

			// Initialize this racer
			_racers[ _racers.Count - 1].GetComponent<Flyer>().Initialize(	aFlyers[i],
																			TrackTypesEnum.sky,
																			aTrackYPosition,
																			aTrackYPosition,
																			_level.GetTrackSpeed(),
																			_decorObject.GetComponent<Decor>().Sky.AmbientLighting
																		);
			
			// Remember specific racers for controls
			if ( aFlyers[i] == RacersEnum.fumiki || aFlyers[i] == RacersEnum.twinflyer )
			{
				aContenders.Add( _racers[ _racers.Count - 1 ] );
			}
			
			// List the racers for easier reference
			_flyers.Add( _racers[ _racers.Count - 1 ] );
			
			// Set racer initial position on track
			_flyers[ _flyers.Count - 1 ].transform.position	= new Vector2(	transform.position.x + 100 + i * K_INITIAL_SEPARATION_FLYERS,
																			aTrackYPosition );
			
		}
		
		// Switch positions of contenders
		ShuffleContendersAndTwinsPosition( aContenders );
		aContenders.Clear();
		
		// Same for swimmers (bottoms)
		aInitialPositionOnTrack	= 0;
		RacersEnum[]	aBottomRacers	= _level.GetSubRunners();
		for ( uint j = 0; j < aBottomRacers.Length; j++ )
		{
			// Create the right game object
			_racers.Add( (GameObject) Instantiate ( Resources.Load( aBottomRacers[j].ToString() ) ) );
			// Set before Initialize and before any pack check. CheckForLoner reads this tag to
			// pick the water threshold.
			_racers[ _racers.Count - 1 ].gameObject.tag	= "tagSubRunner";																	// Marque le racer comme appartenant au channel water
			_racers[ _racers.Count - 1 ].gameObject.GetComponent<SpriteRenderer>().sortingLayerName	= "layerBottomRacers";						// Affiche le racer dans la couche des bottomers

			// Get decor parameters to place the racer
			float					aTrackYPosition	= _decorScript.GetBottomCruisingLevel();
			float					aRoadYPosition	= _decorScript.GetBottomRoadCenterY();

			// Initialize this racer
			_racers[ _racers.Count - 1 ].GetComponent<Runner>().Initialize(	aBottomRacers[j],
																			TrackTypesEnum.bottom,
																			aTrackYPosition,
																			aRoadYPosition,
																			_level.GetTrackSpeed(),
																			_decorObject.GetComponent<Decor>().Bottom.AmbientLighting
																		);

			// Create Swimmer crashdummy alternative skin
			if ( aBottomRacers[j] == RacersEnum.crashdummy )
			{
				_racers[ _racers.Count - 1 ].GetComponent<Runner>().GetCrashDummyWoundedSkin().GetComponent<SpriteRenderer>().sortingLayerName	= "layerBottomRacers";
			}

			// Remember specific racers for controls
			if ( aBottomRacers[j] == RacersEnum.ritsuki || aBottomRacers[j] == RacersEnum.twinrunner )
			{
				aContenders.Add( _racers[ _racers.Count - 1 ] );
			}
			else if ( aBottomRacers[j] == RacersEnum.champion )
			{	
				_champion		= _racers[ _racers.Count - 1 ];
			}
			else if ( aBottomRacers[j] == RacersEnum.blocker )
			{
				_bottomBlocker	= _racers[ _racers.Count - 1 ];
			}
			else if ( aBottomRacers[j] == RacersEnum.crashdummy )
			{
				_crashDummy		= _racers[ _racers.Count - 1 ];
			}

			// List the racers for easier reference
			_bottomers.Add( _racers[ _racers.Count - 1 ] );	

			// Set racer initial position on track
			if ( aBottomRacers[j] != RacersEnum.blocker )																						// Logiquement identique au channel ground
			{
				_bottomers[ _bottomers.Count - 1 ].transform.position	= new Vector2(	transform.position.x + 100 + aInitialPositionOnTrack * K_INITIAL_SEPARATION_RUNNERS,
					aTrackYPosition );
				aInitialPositionOnTrack++;
			}
			else
			{
				_bottomers[ _bottomers.Count - 1 ].transform.position	= new Vector2(	K_BLOCKER_INITIAL_POSITION,
					aTrackYPosition );
			}
		}
		
		// Switch positions of contenders
		ShuffleContendersAndTwinsPosition( aContenders );
		
		
		// Update woodpecker
		for ( int i = 0; i < _flyers.Count; i++ )
		{
			if ( _flyers[i].GetComponent<Racer>().GetName() == RacersEnum.woodpecker )
			{
				// The woodpecker gets the whole flyer list, itself included.
				_flyers[i].GetComponent<Woodpecker>().SetCompetitors( _flyers );
			}
		}

		for (int i = 0; i < _racers.Count; i++)
		{
			// Requires _soundsList, which Initialize assigns before calling CreateRacers.
			_racers[i].GetComponent<Racer>().SetSFXList( _soundsList );
		}

		
		
		// Initialize crash dummy state
		if ( _crashDummy != null )
		{
			// The enum is cast from hit points, and HoldUpRaceEndingForCrashDummy relies on that
			// integer value. If both channels hold a crash dummy, the last one created is used.
			_crashDummyState		= (CrashDummyStatesEnum) _crashDummy.GetComponent<Runner>().GetCrashDummyHitPoints();
		}

	}
	
	// SUB	: ShuffleContendersAndTwinsPosition																OK
	// REC	:																								OK
	// EFF	:																								OK
	private void ShuffleContendersAndTwinsPosition ( List<GameObject> aContenders )															// Mélange les positions des contenders
	{
		List<float>		aPositions	= new List<float>();
		
		for ( int i = 0; i < aContenders.Count; i++ )
		{
			aPositions.Add( aContenders[i].transform.position.x );
		}
		
		
		
		for ( int i = 0; i < aContenders.Count; i++ )
		{
			// Unity's float Random.Range can return its maximum, so the product can equal Count;
			// the next check clamps that case.
			int	aRandomIndex	= (int) Mathf.Floor ( Random.Range ( 0f, 1f ) * aPositions.Count );

			if ( aRandomIndex == aPositions.Count )
			{
				aRandomIndex	= aPositions.Count - 1;
			}
			
			aContenders[i].transform.position	= new Vector3( aPositions[ aRandomIndex ],
				aContenders[i].transform.position.y,
				aContenders[i].transform.position.z );
			
			aPositions.RemoveAt( aRandomIndex );
		}

	}



	// SUB	: RemoveRacer																					OK
	// REC	:																								OK
	// EFF	:																								OK
	private void RemoveRacer ( GameObject aRacer )																							// Retire un racer des listes de course
	{
		
		if ( aRacer == null || aRacer.GetComponent<Racer>().HasFinished() )
		{
			return;
		}

		for ( int i = 0; i < _racers.Count; i++ )
		{
			if ( aRacer == _racers[i] )
			{
				_racers.RemoveAt(i);
				break;
			}
		}
		
		if ( aRacer.GetComponent<Racer>().GetTrackType() == TrackTypesEnum.ground )
		{
			for ( int i = 0; i < _runners.Count; i++ )
			{
				if ( aRacer == _runners[i] )
				{
					_runners.RemoveAt(i);
					_runnerSubsets	= CreateRacerSubsets ( _runners );
					break;
				}
			}
		}
		
		else if ( aRacer.GetComponent<Racer>().GetTrackType() == TrackTypesEnum.sky )
		{
			for ( int i = 0; i < _flyers.Count; i++ )
			{
				if ( aRacer == _flyers[i] )
				{
					_flyers.RemoveAt(i);
					_flyerSubsets	= CreateRacerSubsets ( _flyers );
					break;
				}
			}
		}
		
		else if ( aRacer.GetComponent<Racer>().GetTrackType() == TrackTypesEnum.bottom )
		{
			for ( int i = 0; i < _bottomers.Count; i++ )
			{
				if ( aRacer == _bottomers[i] )
				{
					_bottomers.RemoveAt(i);
					_bottomerSubsets	= CreateRacerSubsets ( _bottomers );
					break;
				}
			}
		}
	}



	// SUB	: OnCrashDummyWounded																			OK
	// PUR	: Updates the crash dummy state from its remaining hit points
	// REC	:																								OK
	// EFF	:																								OK
	public void OnCrashDummyWounded ( )
	{
		// When the dummy is destroyed it leaves the race lists. From then on pause and sprint
		// reach it through _crashDummy, and it no longer holds up the ending.
		_crashDummyState	= (CrashDummyStatesEnum) _crashDummy.GetComponent<Runner>().GetCrashDummyHitPoints();

		if ( _crashDummyState == CrashDummyStatesEnum.destroyed )
		{
			RemoveRacer( _crashDummy );
		}
	}



	// SUB	: GetCrashDummyState																			OK
	// REC	:																								OK
	// EFF	:																								OK
	public CrashDummyStatesEnum GetCrashDummyState ( )
	{
		return _crashDummyState;
	}



	// SUB	: GetLastRacerOnSpecificTrack																	OK
	// PUR	: Returns the racer with the lowest x position on the given track
	// REC	:																								OK
	// EFF	:																								OK
	public GameObject GetLastRacerOnSpecificTrack ( TrackTypesEnum aTrackType )
	{
		List<GameObject>	aTrackRacers	= null;

		switch ( aTrackType )
		{
			case	TrackTypesEnum.sky		:	aTrackRacers	= _flyers;		break;

			case	TrackTypesEnum.ground	:	aTrackRacers	= _runners;		break;

			case	TrackTypesEnum.bottom	:	aTrackRacers	= _bottomers;	break;
		}

		// Racers at x ≥ 100000 are never returned. An empty channel returns null.
		float		aLowestPositionX	= 100000f;
		GameObject	aLastRacer			= null;

		for ( int i = 0; i < aTrackRacers.Count; i++ )
		{
			if ( aTrackRacers[i].transform.position.x < aLowestPositionX )
			{
				aLastRacer			= aTrackRacers[i];
				aLowestPositionX	= aTrackRacers[i].transform.position.x;
			}
		}

		return aLastRacer;
	}

}
