/*
 * Runs the game's main scene: it starts the session, lays out panels, and routes input, buttons,
 * ads, downloads and resizes to the board and the panel behaviours. Awake loads the shared
 * savegame once, applies options, starts the trial timer and shows the startup panels. Start does
 * platform-specific restore and social setup, then starts LateStart. LateStart recomputes hidden
 * panel positions and the background scale, sets up GUI anchors and restores a saved board. Each
 * frame, Update polls a background download, keys, window size and the trial timer. Other scripts
 * reach this object through the static Instance and read the static position vectors, which
 * SetupPositions recomputes on each layout pass.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class SceneMain : MonoBehaviour
{
    // Constants
    public const float LEFT_MENU_WIDTH = 100.0f;

    // UNDO_LIST
    public static Vector3 UNDO_LIST_HIDDEN = new Vector3(0, -60.0f, 0);

    // Panel Positions
    public static Vector3 POSITION_LEFT_PANEL_SHOW = new Vector3(0, 0, 0);
    /// <summary>
    /// The *_HIDE vectors start at zero. SetupPositions gives them their real values from the
    /// camera's screen height, first in Awake and again in every LateStart pass. Code that reads
    /// them before Awake gets zeros.
    /// </summary>
    public static Vector3 POSITION_LEFT_PANEL_HIDE = new Vector3(0, 0, 0);

    public static Vector3 POSITION_RIGHT_PANEL_SHOW = new Vector3(0, 0, 0);
    public static Vector3 POSITION_RIGHT_PANEL_HIDE = new Vector3(0, 0, 0);

    public static Vector3 POSITION_BOTTOM_PANEL_HIDE = new Vector3(0, 0, 0);
    public static Vector3 POSITION_BOTTOM_SMALL_PANEL_HIDE = new Vector3(0, 0, 0);
    public static Vector3 POSITION_TOP_SMALL_PANEL_HIDE = new Vector3(0, 0, 0);
    /// <summary>
    /// Parking spot far above the screen. HidePanelFinished moves deactivated panels here so a
    /// later show starts from a known place.
    /// </summary>
    public static Vector3 POSITION_COMPLETELY_HIDDEN = new Vector3(0, 5000.0f, 0);

    /// <summary>
    /// SetupPositions sets this to 110 units along x. It does not depend on screen size.
    /// </summary>
    public static Vector3 POSITION_HINT_HIDDEN = new Vector3(0, 0, 0);

    // Prefabs
    public GameObject PrefabSceneLoad;
    public GameObject PrefabAssetDownloadManager;

    // Camera
    public Camera CameraGame;
    /// <summary>
    /// CameraGame's pixel size is polled by UpdateResize. tk2dCameraGame's ScreenExtents height
    /// drives the panel positions and the background scale.
    /// </summary>
    public tk2dCamera tk2dCameraGame;

    // Background
    public tk2dSprite SpriteBackground;

    // Tileset
    public Tileset TheTileset;

    // Board
    public Board TheBoard;
    public BoardList TheBoardList;
    public GoalList TheGoalList;

    // Panels
    public OptionsBehaviour TheOptionsBehaviour;
    public UpgradeBehaviour TheUpgradeBehaviour;
    public CreditsBehaviour TheCreditsBehaviour;
    public GameMenuBehaviour TheGameMenuBehaviour;
    public MessageBoxBehaviour TheMessageBoxBehaviour;
    public HelpBehaviour TheHelpBehaviour;
    public FriendsBehaviour TheFriendsBehaviour;
    public PopupMessageBehaviour ThePopupMessageBehaviour;
    public StarsBehaviour TheStarsBehaviour;
    public StartupBehaviour TheStartupBehaviour;
    public FinishedBehaviour TheFinishedBehaviour;
    public PopupProgressBehaviour ThePopupProgressBehaviour;
    public ProfilesBehaviour TheProfilesBehaviour;

    // Background filename
    public string TheBackground;

    // Info texts
    public tk2dTextMesh TextTime;
    public tk2dTextMesh TextTimeShadow;
    public tk2dTextMesh TextMatchesLeft;
    public tk2dTextMesh TextMatchesLeftShadow;

    // Input gestures
    public DragRecognizer FingerGesturesDragRecognizer;

    /// <summary>
    /// Stamped when the app pauses and compared on resume. Because it is first set when the object
    /// is created, a resume with no earlier pause measures from object creation.
    /// </summary>
    public System.DateTime LastSessionTime = DateTime.Now;

    // Google plus sign
    public GameObject GoButtonGooglePlayLogin;

    // Scenes
    public GameObject SceneCode;

    // Fonts
    public tk2dFontData FontNormal;
    public tk2dFontData FontNormal26;

    // Sounds
    public SoundCore TheSoundCore;
    public MusicPlayer TheMusicPlayer;

    // Banner ads
    public bool CreatedBannerAd = false;
    /// <summary>
    /// IsShowingBannerAd makes ShowBannerAd and HideBannerAd do nothing when called twice in a row.
    /// CreatedBannerAd is checked by AfterFullscreenAd. CanShowBannerAds records the argument last
    /// accepted by ShowBannerAd.
    /// </summary>
    public bool IsShowingBannerAd = false;
    public bool CanShowBannerAds = false;

    // Right panels
    public Transform TransformPanelRightBoards;
    public Transform TransformPanelRightOptions;
    public Transform TransformPanelRightGoals;
    public Transform TransformPanelRightUpgrade;
    public Transform TransformPanelRightCredits;
    public Transform TransformPanelRightStartup;
    public Transform TransformPanelRightHelp;
    public Transform TransformPanelRightFriends;

    // Left panels
    public Transform TransformPanelLeftGameMenu;

    // Bottom panels
    public Transform TransformPanelNoMoreMatches;
    public Transform TransformPanelFinished;
    public Transform TransformPanelFps;

    // Message Box
    public Transform TransformPanelMessageBox;

    // Popup Message
    public Transform TransformPanelPopupMessage;

    // Popup Downloading
    public Transform TransformPanelPopupProgress;

    // Stars
    public Transform TransformPanelStars;

    // Profiles
    public Transform TransformPanelProfiles;

    //Black back behind windows
    public tk2dSlicedSprite SpriteBlackBackground;

    // Overlay Black Background
    public tk2dSlicedSprite SpriteOverlayBlackBackground;

    // Buttons
    public GameObject GoButtonMenu;
    public GameObject GoButtonHint;
    public GameObject GoButtonRestart;

    // All elements that are placed close to borders, need to move to other place when showing ads
    public Transform TransformHint;
    public Transform TransformRestart;
    public Transform TransformPanelFinishedWindow;
    public Transform TransformPanelUpsell;

    // Sprite collections
    public tk2dSpriteCollectionData SpriteCollectionMain;
    public tk2dSpriteCollectionData SpriteCollectionBoards;

    /// <summary>
    /// Set in Awake when the update message should appear. LateStart shows the message and clears
    /// this flag.
    /// </summary>
    private bool showUpdateMessage = false;

    // Tutorial
    public Tutorial TheTutorial;

    // Undo list
    public GameObject GoUndoList;
    /// <summary>
    /// Holds the running undo-list tween so ShowUndoList and HideUndoList can destroy it before
    /// starting the opposite movement.
    /// </summary>
    public GoTween TweenUndoList;
    public bool IsShowingUndoList = false;

    // Assetbundle Background
    public WWW LoadingAssetBundleBackground;
    /// <summary>
    /// While LoadingAssetBundleBackground is non-null, UpdateAssetBundle polls it every frame.
    /// UnloadAssetBundleBackground clears all three of these fields together.
    /// </summary>
    public BackgroundItem LoadingAssetBundleBackgroundItem;
    public string LoadingAssetBundleBackgroundKey = string.Empty;
    /// <summary>
    /// Decides only whether a success popup appears when the download completes. The background is
    /// selected either way.
    /// </summary>
    public bool IsDownloadingAssetBundleBackground = false;

    /// <summary>
    /// Start fills these with the camera's pixel size before the first Update runs. UpdateResize
    /// compares against them every frame to detect a size change.
    /// </summary>
    private float CurrentWindowWidth = -1;
    private float CurrentWindowHeight = -1;

    /// <summary>
    /// The first size change UpdateResize sees only records the new size and does not call
    /// ResizedWindow. Later changes do call it.
    /// </summary>
    private bool firstResize = true;

    // Fullscreen
    private bool wasFullscreen = false;



    // The currently shown panels
    public NorvitiaPanel CurrentLeftPanel;
    /// <summary>
    /// A non-null value means a right-hand panel is open. While it is set, ButtonUpsell does
    /// nothing, and Escape calls its Activate.
    /// </summary>
    public NorvitiaPanel CurrentRightPanel;

    /// <summary>
    /// Looks the object up on first access and caches it in s_Instance. If none exists it returns
    /// null, and it logs an error only when running in the editor. Later calls retry the lookup for
    /// as long as the result stays null.
    /// </summary>
    public static SceneMain Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(SceneMain)) as SceneMain;
                if (s_Instance == null && Application.isEditor)
                {
                    Debug.LogError("Could not locate a SceneMain object. You have to have exactly one SceneMain in the scene.");
                }
            }

            return s_Instance;
        }
    }




    /// <summary>
    /// Pausing saves the game and stamps LastSessionTime. On resume the elapsed time picks one of
    /// two paths. Example: after 4 minutes away, the listed platforms check for new messages. After
    /// 6 minutes, online options are refreshed and a fullscreen ad is requested if showad2 is 1.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // Save game state on pause
            Globals.TheSavegame.Save();
            LastSessionTime = System.DateTime.Now;
        }
        else
        {
            System.TimeSpan ts = System.DateTime.Now.Subtract(LastSessionTime);
            // The branches exclude each other: a long absence never triggers the message check,
            // and a short one never refreshes online options.
            if (ts.TotalMinutes >= 5)
            {
                OnlineOptions.Update();
                if (OnlineOptions.showad2 == 1)
                {
                    ShowFullscreenAd();
                }
            }
            else
            {

                if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon || 
                    NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry ||
                    NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
                    NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PcBuild ||
                    NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone ||
                    NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsStore)
                {
                    NorvitiaNetwork.Instance.CheckForNewMessage();
                }
            }
        }
    }

    /// <summary>
    /// Saves only when OnApplicationQuitCheck allows the quit.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (OnApplicationQuitCheck())
        {
            Globals.TheSavegame.Save();
        }
    }
    /// <summary>
    /// Go.CheckIfModified is called first every time. In trial mode, with the upgrade panel closed
    /// and CutBufferLimited false, the quit is cancelled and the exiting nag is shown, and the
    /// method returns false. In every other case it returns true.
    /// </summary>
    public bool OnApplicationQuitCheck()
    {
        Go.CheckIfModified();

        if (Globals.IsTrialMode() &&
            !TheUpgradeBehaviour.IsActive &&
            !Globals.CutBufferLimited())
        {
            Application.CancelQuit();

            ShowNag(true);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Order matters here. The overlay fade starts first so the black overlay covers setup. The
    /// resolution scale is set before SetupPositions, because the positions read ScreenExtents. The
    /// savegame must be loaded before the trial timer and SetupOptions, because both read options
    /// from it.
    /// </summary>
    private void Awake()
    {
        FadeOutOverlayBlack();

        if (Globals.Is4x)
        {
            // Larger drag tolerance for 4x builds, measured in the same units as FingerGestures
            // distances.
            FingerGesturesDragRecognizer.MoveTolerance = 60.0f;
        }

        Globals.SetGameResolutionScale(CameraGame, tk2dCameraGame);
        SetupPositions();

        // Halves the FingerGestures pixel distance scale when the tk2d platform is "4x".
        if (tk2dSystem.CurrentPlatform == "4x")
        {
            FingerGestures.PixelDistanceScale = 0.5f;
        }

        // Create savegame
        if (Globals.TheSavegame == null)
        {
            // Globals.TheSavegame is static, so a later Awake in the same run reuses the already
            // loaded data. Language and text setup also run only on this first creation.
            Globals.TheSavegame = new Savegame();

            // Loads the local save first. A scheduled cloud load then runs once, and its flag is
            // cleared so it does not repeat.
            Globals.TheSavegame.Load(false, true);

            if (Globals.ScheduledCloudLoad)
            {
                Globals.TheSavegame.Load(true, true);
                Globals.ScheduledCloudLoad = false;
            }
            // Language and texts are set after loading because the chosen language comes from the
            // saved options.
            Globals.SetGameLanguage();
            Globals.TextManager.Refresh();

            Globals.ReplacePcBuildText();
        }

        // Start trial timer if in trial mode
        if (Globals.IsTrialMode() &&
            !Globals.CutBufferLimited() &&
            !Globals.TheOptions.HasExpired)
        {
            // The timer starts with the remaining trial time stored in options. UpdateRegistration
            // ticks it every frame.
            Globals.DemoTimer = new kTimer();
            Globals.DemoTimer.Start(Globals.TheOptions.DemoTimeLeft);
        }

        // Set options
        SetupOptions();

        // Refreshed before the ad calls below, which read the showad flags.
        OnlineOptions.Update();

        // Create banner ad
        CreateBannerAd();

        // Show fullscreen ad and after that create the banner ad
        ShowStartupFullscreenAd();
        
        // Tutorial stuff
        if (Globals.TheOptions.FirstLaunch)
        {
            // On first launch the board list is prepared, the tutorial touch message is flagged,
            // and the startup panel opens with its tutorial text. Otherwise, if no board is
            // running, the startup panel and the game menu are shown.
            TheBoardList.OnShow();
            TheTutorial.TutorialTouchMessage = true;
            TheStartupBehaviour.Setup();
            TransformPanelRightStartup.gameObject.SetActive(true);
            TheStartupBehaviour.ShowTutorialMessage();
        }
        else if (TheBoard.BoardState == Board.BOARD_STATE.STOPPED)
        {
            TheStartupBehaviour.Setup();
            TransformPanelRightStartup.gameObject.SetActive(true);
            TheGameMenuBehaviour.Activate();
        }

        // Check for notifications
        ProcessNotifications();

        // Destroy plus signin button
        Destroy(GoButtonGooglePlayLogin);
        // Nulls the field so nothing later touches the destroyed button.
        GoButtonGooglePlayLogin = null;

        // Destroy FPS debug panel
        Destroy(TransformPanelFps.gameObject);

        // Fullscreen
        wasFullscreen = Screen.fullScreen;

        // Showing update message
        if (Globals.HasUpdateMessage() &&
            !Globals.TheOptions.FirstLaunch &&
            Globals.TheOptions.ShownUpdateMessage != "c" &&
            (!Globals.HasLimitedStandardBoards() || Globals.TheOptions.KulKar))
        {
            // ShownUpdateMessage is set to "c" in both branches, so once this value is saved the
            // message is not offered again. The message itself appears only if the condition held
            // here.
            Globals.TheOptions.ShownUpdateMessage = "c";
            showUpdateMessage = true;
        }
        else
        {
            Globals.TheOptions.ShownUpdateMessage = "c";
        }

        // Shows the nag at startup in trial mode, except when KulKar is set or on Linux. Passing
        // HasExpired makes an expired trial open the exiting variant.
        if (Globals.IsTrialMode() && 
            !Globals.TheOptions.KulKar &&
            !Globals.IsLinux())
        {
            ShowNag(Globals.TheOptions.HasExpired);
        }

        if (Globals.TheOptions.FirstLaunch)
        {
            // Cleared only after every check in Awake that reads FirstLaunch, including
            // ShowStartupFullscreenAd and the tutorial branch.
            Globals.TheOptions.FirstLaunch = false;
        }


        // Persists the flags changed above: ShownUpdateMessage, FirstLaunch and any loaded cloud
        // data.
        Globals.TheSavegame.Save();
    }

    #region Process Notifications
    private void ProcessNotifications()
    {
    }

    #endregion

    /// <summary>
    /// Runs after every Awake. Purchases are silently restored on the listed stores. Facebook
    /// starts only when its instance exists and reports that it is enabled on the device;
    /// WindowsPhone calls DoSetup instead.
    /// </summary>
    private void Start()
    {
        // In-App-Purchase silent restore
        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsStore ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry)
        {
            SceneMain.Instance.TheUpgradeBehaviour.SilentRestore();
        }

        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PcBuild ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsStore ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung)
        {
            if (FacebookBehaviour.Instance != null)
            {
                if (FacebookBehaviour.Instance.IsFacebookEnabledOnDevice())
                {
                    FacebookBehaviour.Instance.Startup();
                }
            }
        }

        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone)
        {
            if (FacebookBehaviour.Instance != null)
            {
                FacebookBehaviour.Instance.DoSetup();
            }
        }

        // Records the current size so the first UpdateResize does not treat startup as a resize.
        CurrentWindowWidth = CameraGame.pixelWidth;
        CurrentWindowHeight = CameraGame.pixelHeight;
        StartCoroutine(LateStart(true));
    }
    /// <summary>
    /// Runs the layout code, waits two end-of-frame points, and runs it again, because some builds
    /// report the final window size late. With isStartup true it restores a saved board. With
    /// false, as on a resize, it restarts a board that is being played.
    /// </summary>
    IEnumerator LateStart(bool isStartup)
    {
        LateStartCode();

        // We gotta wait for 2 frames to get linux build to set size properly
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        LateStartCode();

        foreach (GuiAnchor ga in Globals.ListGuiAnchor)
        {
            try
            {
                // Each anchor is set up inside its own try, so one failing anchor does not stop
                // the rest. Exceptions are discarded without logging.
                ga.Setup();
            }
            catch { }
        }

        // Loading the board
        if (isStartup)
        {
            // The saved board is shown only when the "s.s.state" value is true. The default is
            // false, so a save without this value starts with no board.
            bool hasSave = Globals.TheSavegame.save.GetBool("s.s.state", false, false, true);

            if (hasSave)
            {
                TheBoard.ShowLoadedBoard();
            }
        }
        else if (TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
        {
            TheBoard.StartBoard();
        }

        // Show update message
        if (showUpdateMessage)
        {
            // Cleared before showing, so a later LateStart triggered by a resize does not show the
            // message again.
            showUpdateMessage = false;

            // KulKar selects the text variant that leaves out the new free boards line.
            TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,
                Globals.TheOptions.KulKar ? "^cFF0FNew in this version:^cFFFF\n\nNew Options features, like Quick Match, Show Matches Left, Restart Board, Russian & Dutch language and more. Enjoy!" : "^cFF0FNew in this version:^cFFFF\n\n20 new free boards! New Options features, like Quick Match, Show Matches Left, Restart Board, Russian & Dutch language and more. Enjoy!",
                Globals.TextManager.GetText("OK"),
                string.Empty,
                string.Empty,
                null);
        }
    }

    /// <summary>
    /// Shared by both passes of LateStart. Positions come first, then the background scale, both
    /// from the current screen extents.
    /// </summary>
    private void LateStartCode()
    {
        SetupPositions();
        SetBackgroundScale();
    }
    /// <summary>
    /// Derives the hide positions from the screen height. Example: with a height of 320, the right
    /// panel hides at y 330, the bottom panel at -330, the small bottom panel at -170 and the small
    /// top panel at 170.
    /// </summary>
    void SetupPositions()
    {

        POSITION_LEFT_PANEL_HIDE = new Vector3(-110.0f, 0, 0);

        POSITION_RIGHT_PANEL_HIDE = new Vector3(0, tk2dCameraGame.ScreenExtents.height + 10.0f, 0);

        POSITION_BOTTOM_PANEL_HIDE = new Vector3(0, -(tk2dCameraGame.ScreenExtents.height + 10.0f), 0);
        POSITION_BOTTOM_SMALL_PANEL_HIDE = new Vector3(0, -(tk2dCameraGame.ScreenExtents.height / 2.0f + 10.0f), 0);
        POSITION_TOP_SMALL_PANEL_HIDE = new Vector3(0, (tk2dCameraGame.ScreenExtents.height / 2.0f + 10.0f), 0);

        POSITION_HINT_HIDDEN = new Vector3(110.0f, 0, 0);

    }

    #region Ads

    public void CacheFullscreenAd()
    {
        // Disable fullscreen ad if we are a promoter of this game
        if (Globals.TheOptions.KulKar ||
            Globals.HasPromoCode())
        {
            return;
        }

        // Disable ads in demo mode
        if (NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Demo)
        {
            return;
        }
    }

    /// <summary>
    /// Every path ends by calling AfterFullscreenAd. Banner setup is therefore reached whatever the
    /// promo, demo, first-launch or showad1 state.
    /// </summary>
    void ShowStartupFullscreenAd()
    {
        if (Globals.TheOptions.KulKar ||
            Globals.HasPromoCode() ||
            NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Demo)
        {
            AfterFullscreenAd();
            return;
        }

        if (!Globals.TheOptions.FirstLaunch &&
            OnlineOptions.showad1 == 1)
        {
            AfterFullscreenAd();
        }
        else
        {
            AfterFullscreenAd();
        }
    }

    /// <summary>
    /// Skipped on PcBuild and WindowsPhone. Otherwise it calls ShowBannerAd(false) while
    /// CreatedBannerAd is false, which leaves CanShowBannerAds false.
    /// </summary>
    public void AfterFullscreenAd()
    {
        // Now we can create a banner ad
        if (NorvitiaPlatform.platformType != NorvitiaPlatform.PlatformType.PcBuild &&
            NorvitiaPlatform.platformType != NorvitiaPlatform.PlatformType.WindowsPhone)
        {
            if (!Instance.CreatedBannerAd)
            {
                Instance.ShowBannerAd(false);
            }
        }
    }

    /// <summary>
    /// Applies the saved options: UI sound volume, visibility of the time and matches-left texts,
    /// then reloads the background and the tileset named in options.
    /// </summary>
    public void SetupOptions()
    {
		tk2dUIAudioManager.Instance.audioSrc.volume = Globals.TheOptions.SoundVolume;

        TextTime.gameObject.SetActive(Globals.TheOptions.ShowTime);
        TextMatchesLeft.gameObject.SetActive(Globals.TheOptions.ShowMatchesLeft);

        LoadBackground(Globals.TheOptions.Background);
        LoadTileset(Globals.TheOptions.Tileset);
    }



    public void ShowFullscreenAd()
    {
        // Disable fullscreen ad if we are a promoter of this game
        if (Globals.TheOptions.KulKar ||
            Globals.HasPromoCode())
        {
            return;
        }

        // Disable ads in demo mode
        if (NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Demo)
        {
            return;
        }
    }

    public void CreateBannerAd()
    {
        // Disable banner ad if we are a promoter of this game
        if (Globals.TheOptions.KulKar ||
            Globals.HasPromoCode())
        {
            return;
        }

        // Disable ads in demo mode
        if (NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Demo)
        {
            return;
        }
    }
    /// <summary>
    /// Guards run in order: already showing, promoter or promo code, demo registration, and showad3
    /// not equal to 1. Only when all pass are the two flags set. For example, ShowPanelFinished
    /// calls this with the default true.
    /// </summary>
    public void ShowBannerAd(bool setCanShowBannerAds = true)
    {
        if (IsShowingBannerAd)
        {
            return;
        }

        // Disable banner ad if we are a promoter of this game
        if (Globals.TheOptions.KulKar ||
            Globals.HasPromoCode())
        {
            return;
        }

        // Disable ads in demo mode
        if (NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Demo)
        {
            return;
        }

        // Show banner ad if enabled
        if (OnlineOptions.showad3 != 1)
        {
            return;
        }

        IsShowingBannerAd = true;
        CanShowBannerAds = setCanShowBannerAds;
    }
    /// <summary>
    /// Clears the showing flag only when it is set.
    /// </summary>
    public void HideBannerAd()
    {
        if (!IsShowingBannerAd)
        {
            return;
        }

        IsShowingBannerAd = false;
    }
    #endregion


    #region Input - TouchDown,Up,Drag,Pinch events

    #region Mouse/Touch down,up,move,pinch events
    /// <summary>
    /// Tap, drag and pinch gestures are passed unchanged to TheBoard.
    /// </summary>
    void OnTap(TapGesture gesture)
    {
        TheBoard.OnTap(gesture);
    }

    void OnDrag(DragGesture gesture)
    {
        TheBoard.OnDrag(gesture);
    }

    public void OnPinch(PinchGesture gesture)
    {
        TheBoard.OnPinch(gesture);
    }
    #endregion

    private void ButtonGooglePlusSignIn()
    {
    }


    public void ButtonMenu()
    {
        // The menu button is ignored while the tutorial's match message is up.
        if (!Instance.TheTutorial.TutorialMatchMessage)
        {
            // Activate is called only when the menu is in the HIDING state, so pressing while it
            // shows leaves it as is. The tutorial then advances if it is waiting for the menu.
            if (Instance.TheGameMenuBehaviour.PanelState == NorvitiaPanel.PANEL_STATE.HIDING)
            {
                Instance.TheGameMenuBehaviour.Activate();
            }

            if (Instance.TheTutorial.TutorialMenuMessage)
            {
                Instance.TheTutorial.ShowingMenu();
            }
        }
    }

    /// <summary>
    /// Does nothing while any right panel is open. Otherwise it makes sure the game menu is showing
    /// before opening the upgrade panel.
    /// </summary>
    public void ButtonUpsell()
    {
        if (CurrentRightPanel != null)
        {
            return;
        }

        if (TheGameMenuBehaviour.PanelState != NorvitiaPanel.PANEL_STATE.SHOWING)
        {
            TheGameMenuBehaviour.Activate();
        }

        TheUpgradeBehaviour.Activate();
    }

    public void ButtonHint()
    {
        // Hints are only given while a board is being played.
        if (TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
        {
            TheBoard.Hint();
        }
    }
    public void ButtonShuffle()
    {
        TheGameMenuBehaviour.ButtonShuffle();
    }





    /// <summary>
    /// Opens the game menu if needed. The board list scroll resets to the top when no board is
    /// selected, then the menu's own boards action runs.
    /// </summary>
    public void ButtonBoards()
    {
        if (TheGameMenuBehaviour.PanelState != NorvitiaPanel.PANEL_STATE.SHOWING)
        {
            TheGameMenuBehaviour.Activate();
        }

        if (Instance.TheBoardList.CurrentBoardItem == null)
        {
            Instance.TheBoardList.LastScrollbarIndex = 0;
        }

        TheGameMenuBehaviour.ButtonBoards();
    }
    /// <summary>
    /// Asks for confirmation only while a board is being played. MessageBoxRestartBoardReply acts
    /// on the answer.
    /// </summary>
    public void ButtonRestartBoard()
    {
        if (TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
        {
            TheMessageBoxBehaviour.Show(
                MessageBoxBehaviour.MSGBOX_TYPE.YES_NO,
                Globals.TextManager.GetText("RESTART BOARD MESSAGE"),
                Globals.TextManager.GetText("Yes"),
                Globals.TextManager.GetText("No"),
                string.Empty,
                MessageBoxRestartBoardReply);
        }
    }

    /// <summary>
    /// Rebuilds the current board from its file. With no current board it falls back to the board
    /// list, scrolled to the top.
    /// </summary>
    public void ButtonRestart()
    {
        if (TheBoard != null &&
            TheBoardList.CurrentBoardItem != null)
        {
            TheBoard.CreateBoard(TheBoardList.CurrentBoardItem.BoardFile);
        }
        else
        {
            Instance.TheBoardList.LastScrollbarIndex = 0;
            ButtonBoards();
        }
    }

    public void ButtonNext()
    {
        // Blocked while tile-match animations are still pending in the board.
        if (TheBoard.ListAnimationTileMatch.Count != 0)
        {
            return;
        }

        if (Instance.TheBoardList.CurrentBoardItem == null)
        {
            Instance.TheBoardList.LastScrollbarIndex = 0;
            ButtonBoards();
        }
        else
        {
            TheBoardList.SelectNextBoard();
        }
        // Runs after either branch, whether the next board was selected or the list was opened.
        Instance.TheFinishedBehaviour.ShowAdIfAny();
    }

    public void MessageBoxRestartBoardReply(MessageBoxBehaviour.MSGBOX_RESULT result)
    {
        // Only a CONFIRM result restarts. Any other result leaves the board as it is.
        if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
        {
            TheBoard.RestartBoard();
        }
    }

    #region Load/Setup Background
    /// <summary>
    /// Looks up the background by name through the options panel. An unknown name leaves the
    /// current background unchanged.
    /// </summary>
    public void LoadBackground(string background)
    {
        BackgroundItem bi = TheOptionsBehaviour.FindBackgroundItem(background);

        if (bi != null)
        {
            bi.Init();

            TheOptionsBehaviour.SelectedBackground(bi);
        }
    }

    /// <summary>
    /// The path and the sprite name both come from the background name. Example: name "x" loads
    /// "backgrounds/x Data/x" and shows sprite "x". UnloadUnusedAssets then frees the collection
    /// that is no longer referenced.
    /// </summary>
    public void LoadBackgroundFromResource(string background)
    {
        TheBackground = background;

        // Load sprite
        tk2dSpriteCollectionData SpriteCollectionData = Resources.Load("backgrounds/" + TheBackground + " Data/" + TheBackground, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;

        LoadBackgroundData(SpriteCollectionData);

        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Expects a finished download held in LoadingAssetBundleBackground and a set
    /// LoadingAssetBundleBackgroundItem. The bundle's main asset is instantiated, the sprite
    /// collection is read from the prefab, and then the bundle is unloaded and the instance
    /// destroyed.
    /// </summary>
    public void LoadBackgroundFromAssetBundle()
    {

        TheBackground = LoadingAssetBundleBackgroundItem.Background;

        GameObject usersPrefab = LoadingAssetBundleBackground.assetBundle.mainAsset as GameObject;
        GameObject obj = Instantiate(usersPrefab) as GameObject;

        tk2dSpriteCollectionData SpriteCollectionData = usersPrefab.GetComponent<tk2dSpriteCollectionData>();
        // A prefab without a sprite collection leaves the current background in place, but the
        // bundle is still unloaded.
        if (SpriteCollectionData != null)
        {
            LoadBackgroundData(SpriteCollectionData);
        }

        UnloadAssetBundleBackground();

        Destroy(obj);

        // Clear up ram
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unloads the bundle under the stored key and clears all three download fields. The cleared
    /// request also stops UpdateAssetBundle from polling.
    /// </summary>
    public void UnloadAssetBundleBackground()
    {
        AssetBundleManager.UnloadAssetBundle(LoadingAssetBundleBackgroundKey);
        LoadingAssetBundleBackgroundItem = null;
        LoadingAssetBundleBackground = null;
        LoadingAssetBundleBackgroundKey = string.Empty;
    }

    /// <summary>
    /// The sprite name is TheBackground, so callers must set TheBackground before calling this.
    /// </summary>
    private void LoadBackgroundData(tk2dSpriteCollectionData SpriteCollectionData)
    {
        // Set sprite
        SpriteBackground.SetSprite(SpriteCollectionData, TheBackground);
        SetBackgroundScale();
    }
    /// <summary>
    /// Applies a uniform scale so the sprite's height equals the screen height. Example: extents
    /// height 320 and sprite height 640 give 0.5 on every axis. The width follows the same factor,
    /// so it can be wider or narrower than the screen.
    /// </summary>
    public void SetBackgroundScale()
    {
        // Resize sprite
        float xyscale = tk2dCameraGame.ScreenExtents.height / SpriteBackground.CurrentSprite.GetBounds().size.y;
        SpriteBackground.scale = new Vector3(xyscale, xyscale, xyscale);
    }
    #endregion

    #region Setup tileset
    /// <summary>
    /// Drops the old tileset and builds a new one with per-set metrics, choosing 4x values when the
    /// tk2d platform is "4x". PC builds override the collider from the tile size. The set's sprite
    /// collection is then loaded and handed to the board, which refreshes its undo list and tile
    /// states.
    /// </summary>
    public void LoadTileset(string tileset)
    {
        if (TheTileset != null)
        {
            // Clearing these references lets UnloadUnusedAssets below free the previous
            // collection.
            TheTileset.SpriteCollectionData = null;
            TheTileset = null;
            
        }

        bool isPc = Globals.IsPcBuild();
        bool is4x = tk2dSystem.CurrentPlatform == "4x";

        string SpriteCollectionDataFile = string.Empty;

        TheTileset = new Tileset();
        // Lowercased, so "Classic" matches the "classic" case.
        TheTileset.ID = tileset.ToLower();

        switch (TheTileset.ID)
        {
            case "classic":
                SpriteCollectionDataFile = "ScTilesClassic";

                TheTileset.TileWidth = is4x ? 14.5f : 18.0f;
                TheTileset.TileHeight = is4x ? 21.5f : 27.0f;
                TheTileset.TileLayerWidth = is4x ? 3.0f : 4.0f;
                TheTileset.TileLayerHeight = is4x ? 3.5f : 5.0f;
                // Each case picks the 4x or standard value with is4x. NumTiles is 42 in every case
                // except alphabet, which uses 35.
                TheTileset.NumTiles = 42;

                TheTileset.UndoScale = is4x ? 0.85f : 0.75f;
                TheTileset.MatchOffset = is4x ? 12.0f : 13.0f;
                TheTileset.UndoListHeight = is4x ? 42.0f : 44.0f;

                TheTileset.ColliderSize = is4x ? new Vector3(48.0f, 62.0f, 1) : new Vector3(60.0f, 78.0f, 1);
                TheTileset.ColliderCenter = is4x ? new Vector3(1.0f, 0.0f, 0) : new Vector3(1.0f, 0.0f, 0);

                TheTileset.ColorDarken = new Color(0.50f, 0.50f, 0.50f, 1.0f);

                if (isPc)
                {
                    // The PC collider is derived from the tile size. Example, standard classic: 18
                    // × 2 + 4 = 40 wide and 27 × 2.2 + 4 = 63.4 high.
                    TheTileset.ColliderSize = is4x ? new Vector3(TheTileset.TileWidth * 2.0f + 4, TheTileset.TileHeight * 2.0f + 4, 1) : new Vector3(TheTileset.TileWidth * 2.0f + 4, TheTileset.TileHeight * 2.2f + 4, 1);
                    TheTileset.ColliderCenter = is4x ? new Vector3(3.0f, 1.5f, 0) : new Vector3(3.0f, 0.0f, 0);
                }
                break;

            case "classic2":
                SpriteCollectionDataFile = "ScTilesClassic2";

                TheTileset.TileWidth = is4x ? 13.75f : 21.0f;
                TheTileset.TileHeight = is4x ? 17.0f : 26.0f;
                TheTileset.TileLayerWidth = is4x ? 0.0f : 0.0f;
                TheTileset.TileLayerHeight = is4x ? 3.5f : 6.0f;
                TheTileset.NumTiles = 42;

                TheTileset.UndoScale = is4x ? 0.95f : 0.70f;
                TheTileset.MatchOffset = is4x ? 13.0f : 15.0f;
                TheTileset.UndoListHeight = is4x ? 38.0f : 44.0f;

                TheTileset.ColliderSize = is4x ? new Vector3(43.0f * 1, 50.0f * 1, 1) : new Vector3(66.0f, 78.0f, 1);
                TheTileset.ColliderCenter = is4x ? new Vector3(1.0f, 0.0f, 0) : new Vector3(1.0f, 0.0f, 0);

                TheTileset.ColorDarken = new Color(0.500f, 0.50f, 0.50f, 1.0f);

                if (isPc)
                {
                    TheTileset.ColliderSize = is4x ? new Vector3(TheTileset.TileWidth * 2.1f + 4, TheTileset.TileHeight * 2.2f + 4, 1) : new Vector3(TheTileset.TileWidth * 2.1f + 4, TheTileset.TileHeight * 2.2f + 4, 1);
                    TheTileset.ColliderCenter = is4x ? new Vector3(1.0f, 0.5f, 0) : new Vector3(1.5f, 1.0f, 0);
                }
                break;

            case "classic3":
                SpriteCollectionDataFile = "ScTilesClassic3";

                TheTileset.TileWidth = is4x ? 14.25f : 18.0f;
                TheTileset.TileHeight = is4x ? 21.5f : 26.0f;
                TheTileset.TileLayerWidth = is4x ? 3.0f : 4.0f;
                TheTileset.TileLayerHeight = is4x ? 3.5f : 5.0f;
                TheTileset.NumTiles = 42;

                TheTileset.UndoScale = is4x ? 0.85f : 0.75f;
                TheTileset.MatchOffset = is4x ? 12.0f : 13.0f;
                TheTileset.UndoListHeight = is4x ? 42.0f : 44.0f;

                TheTileset.ColliderSize = is4x ? new Vector3(48.0f, 62.0f, 1) : new Vector3(60.0f, 78.0f, 1);
                TheTileset.ColliderCenter = is4x ? new Vector3(1.0f, 0.0f, 0) : new Vector3(1.0f, 0.0f, 0);

                TheTileset.ColorDarken = new Color(0.50f, 0.50f, 0.50f, 1.0f);

                if (isPc)
                {
                    TheTileset.ColliderSize = is4x ? new Vector3(TheTileset.TileWidth * 2.1f + 3, TheTileset.TileHeight * 2.0f + 4, 1) : new Vector3(TheTileset.TileWidth * 2.1f + 4, TheTileset.TileHeight * 2.0f + 4, 1);
                    TheTileset.ColliderCenter = is4x ? new Vector3(2.0f, 0.5f, 0) : new Vector3(4.0f, 0.0f, 0);
                }
                break;

            case "classic4":
                SpriteCollectionDataFile = "ScTilesClassic4";

                TheTileset.TileWidth = is4x ? 10.25f : 20.5f;
                TheTileset.TileHeight = is4x ? 14.0f : 28.0f;
                TheTileset.TileLayerWidth = is4x ? 0.0f : 0.0f;
                TheTileset.TileLayerHeight = is4x ? 4.5f : 9.0f;
                TheTileset.NumTiles = 42;

                TheTileset.UndoScale = is4x ? 1.00f : 0.68f;
                TheTileset.MatchOffset = is4x ? 10.5f : 14.0f;
                TheTileset.UndoListHeight = is4x ? 35.0f : 45.0f;

                TheTileset.ColliderSize = is4x ? new Vector3(32.0f, 43.0f, 1) : new Vector3(60.0f, 82.0f, 1);
                TheTileset.ColliderCenter = is4x ? new Vector3(1.0f, 0.0f, 0) : new Vector3(1.0f, 0.0f, 0);

                TheTileset.ColorDarken = new Color(0.50f, 0.50f, 0.50f, 1.0f);

                if (isPc)
                {
                    TheTileset.ColliderSize = is4x ? new Vector3(TheTileset.TileWidth * 2.0f + 4, TheTileset.TileHeight * 2.1f + 4, 1) : new Vector3(TheTileset.TileWidth * 2.15f + 4, TheTileset.TileHeight * 2.2f + 4, 1);
                    TheTileset.ColliderCenter = is4x ? new Vector3(1.0f, 0.5f, 0) : new Vector3(2.0f, 2.0f, 0);
                }
                break;

            case "classic5":
                SpriteCollectionDataFile = "ScTilesClassic5";

                TheTileset.TileWidth = is4x ? 14.25f : 18.0f;
                TheTileset.TileHeight = is4x ? 21.5f : 26.0f;
                TheTileset.TileLayerWidth = is4x ? 3.0f : 4.0f;
                TheTileset.TileLayerHeight = is4x ? 3.5f : 5.0f;
                TheTileset.NumTiles = 42;

                TheTileset.UndoScale = is4x ? 0.85f : 0.75f;
                TheTileset.MatchOffset = is4x ? 12.0f : 13.0f;
                TheTileset.UndoListHeight = is4x ? 42.0f : 44.0f;

                TheTileset.ColliderSize = is4x ? new Vector3(48.0f, 62.0f, 1) : new Vector3(60.0f, 78.0f, 1);
                TheTileset.ColliderCenter = is4x ? new Vector3(1.0f, 0.0f, 0) : new Vector3(1.0f, 0.0f, 0);

                TheTileset.ColorDarken = new Color(0.50f, 0.50f, 0.50f, 1.0f);

                if (isPc)
                {
                    TheTileset.ColliderSize = is4x ? new Vector3(TheTileset.TileWidth * 2.1f + 3, TheTileset.TileHeight * 2.0f + 4, 1) : new Vector3(TheTileset.TileWidth * 2.1f + 4, TheTileset.TileHeight * 2.0f + 4, 1);
                    TheTileset.ColliderCenter = is4x ? new Vector3(2.0f, 0.5f, 0) : new Vector3(4.0f, 0.0f, 0);
                }
                break;

            case "flags":

                SpriteCollectionDataFile = "ScTilesFlags";

                TheTileset.TileWidth = is4x ? 13.5f : 17.5f;
                TheTileset.TileHeight = is4x ? 20.0f : 26.5f;
                TheTileset.TileLayerWidth = is4x ? 4.0f : 4.0f;
                TheTileset.TileLayerHeight = is4x ? 3.5f : 5.0f;
                TheTileset.NumTiles = 42;

                TheTileset.UndoScale = is4x ? 0.9f : 0.75f;
                TheTileset.MatchOffset = is4x ? 12.0f : 13.0f;
                TheTileset.UndoListHeight = is4x ? 42.0f : 44.0f;

                TheTileset.ColliderSize = is4x ? new Vector3(45.0f, 59.0f, 1) : new Vector3(60f, 78, 1);
                TheTileset.ColliderCenter = is4x ? new Vector3(1.0f, 0.0f, 0) : new Vector3(1.0f, 0.0f, 0);

                // flags and colors darken tiles to 0.25; the other sets use 0.5.
                TheTileset.ColorDarken = new Color(0.25f, 0.25f, 0.25f, 1.0f);

                if (isPc)
                {
                    TheTileset.ColliderSize = is4x ? new Vector3(TheTileset.TileWidth * 2.0f + 4, TheTileset.TileHeight * 2.0f + 4, 1) : new Vector3(TheTileset.TileWidth * 2.1f + 4, TheTileset.TileHeight * 2.2f + 4, 1);
                    TheTileset.ColliderCenter = is4x ? new Vector3(2.5f, 1.0f, 0) : new Vector3(2.0f, 0.0f, 0);
                }
                break;


            case "alphabet":
                SpriteCollectionDataFile = "ScTilesAlphabet";

                TheTileset.TileWidth = is4x ? 14.5f : 18.0f;
                TheTileset.TileHeight = is4x ? 21.0f : 27.0f;
                TheTileset.TileLayerWidth = is4x ? 3.5f : 4.0f;
                TheTileset.TileLayerHeight = is4x ? 3.5f : 5.0f;
                TheTileset.NumTiles = 35;

                TheTileset.UndoScale = is4x ? 0.85f : 0.75f;
                TheTileset.MatchOffset = is4x ? 12.0f : 13.0f;
                TheTileset.UndoListHeight = is4x ? 42.0f : 44.0f;

                TheTileset.ColliderSize = is4x ? new Vector3(48.0f, 62.0f, 1) : new Vector3(60f, 78f, 1);
                TheTileset.ColliderCenter = is4x ? new Vector3(1.0f, 0.0f, 0) : new Vector3(1.0f, 0.0f, 0);

                TheTileset.ColorDarken = new Color(0.50f, 0.50f, 0.50f, 1.0f);

                if (isPc)
                {
                    TheTileset.ColliderSize = is4x ? new Vector3(TheTileset.TileWidth * 2.1f + 3, TheTileset.TileHeight * 2.0f + 4, 1) : new Vector3(TheTileset.TileWidth * 2.1f + 4, TheTileset.TileHeight * 2.0f + 4, 1);
                    TheTileset.ColliderCenter = is4x ? new Vector3(2.0f, 0.5f, 0) : new Vector3(4.0f, 0.0f, 0);
                }
                break;

            case "colors":

                SpriteCollectionDataFile = "ScTilesColors";

                TheTileset.TileWidth = is4x ? 14.5f : 17.5f;
                TheTileset.TileHeight = is4x ? 16.0f : 19.0f;
                TheTileset.TileLayerWidth = is4x ? 3.0f : 4.0f;
                TheTileset.TileLayerHeight = is4x ? 4.0f : 5.0f;
                TheTileset.NumTiles = 42;

                TheTileset.UndoScale = is4x ? 0.85f : 0.75f;
                TheTileset.MatchOffset = is4x ? 12.0f : 13.0f;
                TheTileset.UndoListHeight = is4x ? 32.0f : 34.0f;

                TheTileset.ColliderSize = is4x ? new Vector3(50.0f, 48.0f, 1) : new Vector3(60f, 58, 1);
                TheTileset.ColliderCenter = is4x ? new Vector3(1.0f, 1.0f, 0) : new Vector3(1.0f, 1.0f, 0);

                TheTileset.ColorDarken = new Color(0.25f, 0.25f, 0.25f, 1.0f);

                if (isPc)
                {
                    TheTileset.ColliderSize = is4x ? new Vector3(TheTileset.TileWidth * 2.0f + 4, TheTileset.TileHeight * 2.0f + 4, 1) : new Vector3(TheTileset.TileWidth * 2.0f + 4, TheTileset.TileHeight * 2.0f + 4, 1);
                    TheTileset.ColliderCenter = is4x ? new Vector3(3.0f, 1.0f, 0) : new Vector3(4.0f, 1.0f, 0);
                }
                break;
        }

        // The file name set in the switch is used twice. Example: "ScTilesClassic" loads
        // "tilesets/ScTilesClassic Data/ScTilesClassic".
        TheTileset.SpriteCollectionData = Resources.Load("tilesets/" + SpriteCollectionDataFile + " Data/" + SpriteCollectionDataFile, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        TheBoard.SetTileset(TheTileset.SpriteCollectionData);
        Resources.UnloadUnusedAssets();

        // For a board in play, the undo list is rebuilt with the new sprites before tile states
        // are refreshed, and the board is restarted last.
        if (TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
        {
            TheBoard.UpdateUndoList();
        }

        TheBoard.UpdateTilesetStates();

        if (TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
        {
            TheBoard.StartBoard();
        }
    }

    #endregion
    #endregion

    public void ShowPanelNoMoreMatches()
    {
        // Acts only when the panel is inactive. It snaps the panel to the small-bottom hide
        // position, then tweens it to the origin over 1 second with BackOut, keeping its z.
        if (!TransformPanelNoMoreMatches.gameObject.activeSelf)
        {
            TransformPanelNoMoreMatches.SetWithCurrentZ(POSITION_BOTTOM_SMALL_PANEL_HIDE);
            TransformPanelNoMoreMatches.gameObject.SetActive(true);
            Go.to(TransformPanelNoMoreMatches, 1.0f, new GoTweenConfig().localPosition(new Vector3(0, 0, TransformPanelNoMoreMatches.localPosition.z)).setEaseType(GoEaseType.BackOut));

            // Opens the game menu if it is hiding, then shows the undo list with the panel.
            if (TheGameMenuBehaviour.PanelState == NorvitiaPanel.PANEL_STATE.HIDING)
            {
                TheGameMenuBehaviour.Activate();
            }

            // Undo list
            ShowUndoList();
        }
    }

    public void ShowPanelFinished(bool[] newStars)
    {
        // Acts only when the panel is inactive. The panel enters from the right-hide position,
        // which is above the screen, while the screen is dimmed and the stars and banner ad are
        // shown.
        if (!TransformPanelFinished.gameObject.activeSelf)
        {
            TransformPanelFinished.SetWithCurrentZ(POSITION_RIGHT_PANEL_HIDE);
            TransformPanelFinished.gameObject.SetActive(true);

            // Move panel
            Go.to(TransformPanelFinished, 1.0f, new GoTweenConfig().localPosition(new Vector3(0, 0, TransformPanelFinished.localPosition.z)).setEaseType(GoEaseType.BackOut));

            // Fade out whole screen
            FadeInBlack();

            TheFinishedBehaviour.Show(newStars);

            // Show stars
            TheStarsBehaviour.Show(true);

            // Show banner ad
            ShowBannerAd();

            // Show time text
            TextTime.gameObject.SetActive(true);

            // Move finished window depending on if we got ads or not
            if (Instance.IsShowingBannerAd)
            {
                TransformPanelFinishedWindow.SetY(5.0f);
            }
            else
            {
                TransformPanelFinishedWindow.SetY(0.0f);
            }

            // Show Upsell panel
            if (Globals.HasLimitedStandardBoards() &&
                !Globals.TheOptions.KulKar &&
                Globals.TheGoalManager.NumCompletedBoards >= 2 &&
                Globals.TheGoalManager.NumCompletedBoards % 2 == 0)
            {
                TransformPanelUpsell.SetWithCurrentZ(POSITION_BOTTOM_SMALL_PANEL_HIDE);
                TransformPanelUpsell.gameObject.SetActive(true);
                Go.to(TransformPanelUpsell, 1.0f, new GoTweenConfig().localPosition(new Vector3(0, 0, TransformPanelUpsell.localPosition.z)).setEaseType(GoEaseType.BackOut));
            }
        }
    }
    /// <summary>
    /// Hides the panel at once rather than tweening. It parks both panels far off-screen and undoes
    /// the dimming, stars, banner and forced time text.
    /// </summary>
    public void HidePanelFinished()
    {
        // Deactivate panel, this is a standard behaviour
        TransformPanelFinished.gameObject.SetActive(false);
        TransformPanelFinished.SetWithCurrentZ(POSITION_COMPLETELY_HIDDEN);

        // Fade out black
        FadeOutBlack();

        // Hide stars
        TheStarsBehaviour.Hide();

        // Hide banner ad
        HideBannerAd();

        // Show time text again if enabled
        TextTime.gameObject.SetActive(Globals.TheOptions.ShowTime);

        // Upsell panel
        TransformPanelUpsell.gameObject.SetActive(false);
        TransformPanelUpsell.SetWithCurrentZ(POSITION_COMPLETELY_HIDDEN);
    }

    public void HidePanelNoMoreMatches(bool hideUndoList)
    {
        // Slides the panel back to the small-bottom hide position over 0.5 seconds. It is
        // deactivated only in the completion callback, so it stays visible while moving.
        if (TransformPanelNoMoreMatches.gameObject.activeSelf)
        {
            TransformPanelNoMoreMatches.gameObject.SetActive(true);
            Go.to(TransformPanelNoMoreMatches, 0.5f,
                new GoTweenConfig().localPosition(new Vector3(POSITION_BOTTOM_SMALL_PANEL_HIDE.x, POSITION_BOTTOM_SMALL_PANEL_HIDE.y, TransformPanelNoMoreMatches.localPosition.z))
                .setEaseType(GoEaseType.BackOut).onComplete(TweenCompletedHidePanelNoMoreMatches));

            if (hideUndoList)
            {
                HideUndoList();
            }
        }
    }
    public void TweenCompletedHidePanelNoMoreMatches(AbstractGoTween at)
    {
        TransformPanelNoMoreMatches.gameObject.SetActive(false);
    }

    // Black back when showing windows
    #region
    public void MakeScreenBlack()
    {
        // Opaque black, set instantly, unlike the half-transparent fade of FadeInBlack.
        SpriteBlackBackground.color = new Color(0, 0, 0, 1);
        SpriteBlackBackground.gameObject.SetActive(true);

    }
    /// <summary>
    /// Starts fully transparent and tweens to 0.5 alpha over 1 second.
    /// </summary>
    public void FadeInBlack()
    {
        SpriteBlackBackground.color = new Color(0, 0, 0, 0);
        SpriteBlackBackground.gameObject.SetActive(true);
        Go.to(SpriteBlackBackground, 1.0f, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0.5f)));
    }

    /// <summary>
    /// Tweens to transparent over 0.5 seconds. The completion callback then deactivates the sprite.
    /// </summary>
    public void FadeOutBlack()
    {
        Go.to(SpriteBlackBackground, 0.5f, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0.0f)).onComplete(TweenFadeOutBlackCompleted));
    }

    /// <summary>
    /// Starts solid black, waits 0.75 seconds, then fades over 1 second. Awake calls this first so
    /// the overlay covers scene setup.
    /// </summary>
    public void FadeOutOverlayBlack()
    {
        SpriteOverlayBlackBackground.color = Color.black;
        Go.to(SpriteOverlayBlackBackground, 1.0f, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0.0f)).setDelay(0.75f).onComplete(TweenFadeOutOverlayBlackCompleted));
    }

    public void TweenFadeOutBlackCompleted(AbstractGoTween tween)
    {
        SpriteBlackBackground.gameObject.SetActive(false);
    }
    public void TweenFadeOutOverlayBlackCompleted(AbstractGoTween tween)
    {
        // Once the overlay is gone, the HD popup appears only on 4x with all assets cached. The
        // flag is set first, so it appears only once.
        SpriteOverlayBlackBackground.gameObject.SetActive(false);

        // HD message
        if (Globals.Is4x &&
            Globals.TheAssetDownloadManager.AreAllCached() &&
            !Globals.TheOptions.ShownMessageHdEnabled)
        {
            Globals.TheOptions.ShownMessageHdEnabled = true;
            ThePopupMessageBehaviour.Show(
                Globals.TextManager.GetText("HD ACTIVATED"),
                "star-list-on");
        }
    }
    #endregion

    // The under list that shows you the stones you have picked
    // with the big cross to undo them
    #region
    public void ShowUndoList()
    {
        // Destroying the previous tween first keeps a show and a hide from moving the list at the
        // same time.
        if (TweenUndoList != null)
        {
            TweenUndoList.destroy();
            TweenUndoList = null;
        }

        IsShowingUndoList = true;
        TweenUndoList = Go.to(GoUndoList.transform, 0.5f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.BackOut));
    }

    public void HideUndoList()
    {
        // Refuses to hide while tile-match animations are pending, so the list stays visible until
        // they end.
        if (TheBoard.ListAnimationTileMatch.Count != 0)
        {
            return;
        }

        if (TweenUndoList != null)
        {
            TweenUndoList.destroy();
            TweenUndoList = null;
        }

        IsShowingUndoList = false;
        TweenUndoList = Go.to(GoUndoList.transform, 0.25f, new GoTweenConfig().localPosition(UNDO_LIST_HIDDEN).setEaseType(GoEaseType.BackOut));
    }
    #endregion


    // Sound
    #region
    public AudioSource PlaySoundClip(AudioClip theSound, bool loop = false)
    {
        // Takes the next source from the sound core and plays the clip on it. The source is
        // returned so the caller can stop a looping clip.
        AudioSource thisAudioSource = TheSoundCore.GetNextAudioSource();
        thisAudioSource.clip = theSound;
        thisAudioSource.loop = loop;
        TheSoundCore.PlaySound(thisAudioSource);

        return thisAudioSource;
    }

    #endregion






    // Logging
    #region
    public void FlurryLogEvent(string name)
    {
    }

    public void FlurryLogEventWithParameters(string name, Dictionary<string, string> theDictionary)
    {
    }

    public void ResizedWindow()
    {
        // Rescales for the new size and reruns LateStart with isStartup false. That recomputes the
        // layout and restarts a board in play, without reloading the save.
        Globals.SetGameResolutionScale(CameraGame, tk2dCameraGame);
        StopCoroutine("LateStart");
        StartCoroutine("LateStart", false);
        Globals.Log("Resized window.");
    }
    #endregion

    /// <summary>
    /// Sets the nag flags before activating. UpdateKeys blocks Escape while the nag is active with
    /// both flags set.
    /// </summary>
    public void ShowNag(bool isExiting)
    {
        TheUpgradeBehaviour.isExiting = isExiting;
        TheUpgradeBehaviour.isNag = true;
        TheUpgradeBehaviour.Activate();
    }



    void Update()
    {
        // Runs every frame in this order: download polling, keys, resize detection, then the trial
        // timer.
        UpdateAssetBundle();
        UpdateKeys();
        UpdateResize();
        UpdateRegistration();

    }

    public void UpdateRegistration()
    {
        // Check trial mode
        if (!TheUpgradeBehaviour.IsActive &&
            Globals.DemoTimer != null)
        {
            Globals.DemoTimer.Update();
            if (Globals.DemoTimer.IsFinished())
            {
                Globals.DemoTimer = null;
                Globals.TheOptions.HasExpired = true;
                Globals.TheOptions.DemoTimeLeft = 0.0f;
                Globals.TheSavegame.Save(true);
                ShowNag(true);
            }
        }
    }

    private void UpdateResize()
    {
        // Compares the camera's pixel size with the last recorded values. The first change after
        // startup is recorded only; later changes call ResizedWindow.
        if (CameraGame.pixelWidth != CurrentWindowWidth ||
            CameraGame.pixelHeight != CurrentWindowHeight)
        {
            CurrentWindowWidth = CameraGame.pixelWidth;
            CurrentWindowHeight = CameraGame.pixelHeight;

            if (firstResize)
            {
                firstResize = false;
            }
            else
            {
                ResizedWindow();
            }
        }

        // A fullscreen toggle restarts the wait coroutine by name. Rapid toggles therefore leave
        // only the last wait running.
        if (wasFullscreen != Screen.fullScreen)
        {
            wasFullscreen = Screen.fullScreen;

            StopCoroutine("ThreadWaitFullscreen");
            StartCoroutine("ThreadWaitFullscreen");
        }
    }

    IEnumerator ThreadWaitFullscreen()
    {
        // Waits 0.75 seconds after the toggle. Windowed mode then gets 1024×720, and fullscreen
        // gets the last entry of Screen.resolutions. The layout is rebuilt either way.
        yield return new WaitForSeconds(0.75f);

        if (!Screen.fullScreen)
        {
            Screen.SetResolution(1024, 720, false);
        }
        else
        {
            // Fullscreen native size
            Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, true);
        }
        ResizedWindow();
    }

    public void UpdateAssetBundle()
    {
        // New update thread
        if (LoadingAssetBundleBackground != null)
        {
            // Check for errors when downloading the background
            if (!string.IsNullOrEmpty(LoadingAssetBundleBackground.error))
            {
                Globals.Log("Error downloading background: " + LoadingAssetBundleBackground.error);
                UnloadAssetBundleBackground();
                IsDownloadingAssetBundleBackground = false;

                if (!Globals.IsPortalBuild())
                {
                    Instance.ThePopupMessageBehaviour.Show(
                        Globals.TextManager.GetText("background failed"),
                        "cross");
                }
            }
            else
            {
                // Background downloaded
                if (LoadingAssetBundleBackground.isDone)
                {
                    if (IsDownloadingAssetBundleBackground)
                    {
                        IsDownloadingAssetBundleBackground = false;

                        if (!Globals.IsPortalBuild())
                        {
                            Instance.ThePopupMessageBehaviour.Show(
                                Globals.TextManager.GetText("background finished"),
                                "check");
                        }
                    }

                    Instance.TheOptionsBehaviour.SelectLoadedBackground(LoadingAssetBundleBackgroundItem);
                }
            }
        }
    }

    void UpdateKeys()
    {
        // Check for android back key
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (TheMessageBoxBehaviour.IsActive)
            {
                TheMessageBoxBehaviour.ButtonBack();
            }
            else if (TheProfilesBehaviour.IsActive)
            {
                TheProfilesBehaviour.ButtonBack();
            }
            else if (CurrentRightPanel != null)
            {
                // The exit nag can't be closed with the back key
                if (!(TheUpgradeBehaviour.IsActive && TheUpgradeBehaviour.isExiting && TheUpgradeBehaviour.isNag))
                {
                    CurrentRightPanel.Activate();
                }
            }
            else if (Globals.IsPcBuild())
            {
                TheGameMenuBehaviour.Activate();
            }
            else
            {
                // Close application
                Application.Quit();
            }
        }


        // Show gamemenu
        if (Input.GetKeyUp(KeyCode.Menu))
        {
            // The menu key opens the game menu unless the tutorial is active or showing its touch
            // message.
            if (!TheTutorial.IsActive && !TheTutorial.TutorialTouchMessage)
            {
                TheGameMenuBehaviour.Activate();
            }
        }

    }

    /// <summary>
    /// Cache for Instance, filled on the first successful lookup.
    /// </summary>
    static SceneMain s_Instance = null;
}
