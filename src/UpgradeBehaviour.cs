using UnityEngine;
using System;

public class UpgradeBehaviour : NorvitiaPanel
{
    public const string IAP_PREMIUM = "premium";

    public GameObject GoUpgrade;
    public GameObject GoUpsell;
    public GameObject GoPromocode;
    public tk2dBaseSprite SpriteUpgrade;
    public tk2dBaseSprite SpriteUpsell;

    public tk2dTextMesh LabelMessage;
    public tk2dTextMesh LabelHeader;

    public tk2dTextMesh LabelButtonUpgrade;

    public tk2dTextMesh LabelUpsellMessage;
    public tk2dTextMesh LabelUpsellHeader;
    public tk2dTextMesh LabelUpsellButtonUpgrade;    

    public GameObject GoButtonUpgrade;
    public GameObject GoButtonRestore;

    public bool wasFullscreen = false;
    public bool attemptingPurchase = false;
    public bool silentRestore = false;
    private bool didFinishPurchase = false;

    public GameObject GoButtonContinue;
	public tk2dTextMesh LabelButtonContinue;
    public GuiAnchor AnchorControls;
    public GuiAnchor AnchorBackground;
    public bool isExiting = false;
    public bool isNag = false;
    
    public GameObject PanelWaiting;
    public tk2dTextMesh LabelWaiting;
    public tk2dBaseSprite SpriteWaiting;
    public Transform TransformSpriteWaiting;
    public bool RotatingWaiting = false;

    public tk2dTextMesh[] LabelButtons;

    public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelRightUpgrade; }
    public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.RIGHT; }
    //------------------------------------------------------------
    // called on start.
    //------------------------------------------------------------
    public void Awake()
    {
        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.ChromeWebStore ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Kongregate || 
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Facebook ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Web ||
            Globals.IsNookDemo())
        {            
            GoUpsell.SetActive(true);
        }
        else
        {
            GoUpgrade.SetActive(true);            
        }

        GoPromocode.SetActive(NorvitiaPlatform.IsPromoBuild);

        
        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung)
        {
            GoButtonRestore.SetActive(false);
        }
    }

    //------------------------------------------------------------
    // Called when hiding the panel.
    //------------------------------------------------------------
    public override void OnHide()
    {
    }

    //------------------------------------------------------------
    // Called when showing the panel.
    //------------------------------------------------------------
    public override void OnShow()
    {
        if (isNag)
        {
            AnchorControls.anchorOffset = new Vector2(0, 0);
            AnchorBackground.anchorOffset = new Vector2(0, 0);
            AnchorBackground.slicedSpriteSubtractDimensions = new Vector2(0, 0);

            ExtensionTransform.SetX(GoButtonUpgrade.transform, -80);
            ExtensionTransform.SetX(GoButtonContinue.transform, 80);
        }
        else
        {
            AnchorControls.anchorOffset = new Vector2(40, 0);
            AnchorBackground.anchorOffset = new Vector2(40, 0);
            AnchorBackground.slicedSpriteSubtractDimensions = new Vector2(80, 0);

            ExtensionTransform.SetX(GoButtonUpgrade.transform, 0);
            ExtensionTransform.SetX(GoButtonContinue.transform, 0);
        }
        AnchorControls.Setup();
        AnchorBackground.Setup();

        LabelButtonContinue.text = Globals.TextManager.GetText(isExiting ? "EXIT" : "PLAY", string.Empty);
        LabelButtonContinue.Commit();
        GoButtonContinue.SetActive(Globals.IsTrialMode() && isNag);

        int minutesLeft = 0;
        if (Globals.IsTrialMode() && Globals.DemoTimer != null)
        {
            int seconds = (int)(Globals.DemoTimer.GetCurrentPhaseLength() - Globals.DemoTimer.GetElapsedTime());
            minutesLeft = seconds / 60;

            if (seconds >= 1 && seconds <= 59)
            {
                minutesLeft = 1;
            }
        }

        string header = "premium edition";
        if (Globals.IsTrialMode())
        {
            header = "full version";
        }

        if (Globals.IsLinux())
        {
            header = "full version";
        }

        LabelHeader.text = Globals.TextManager.GetText(header, string.Empty);
        LabelHeader.maxChars = LabelHeader.text.Length;
        LabelHeader.Commit();

        string messageId = (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsStore ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore) ?
            "upgrade message no ads" : "upgrade message";

        if (Globals.IsTrialMode())
        {
            messageId = "upgrade message trial";
        }

        if (Globals.IsLinux())
        {
            messageId = "upgrade message no ads no backgrounds";
        }

        LabelMessage.text = Globals.TextManager.GetText(messageId, string.Empty).Replace("#", (Globals.IsTrialMode() || Globals.IsLinux()) ? "$9.95" : "$2.99").Replace("%", minutesLeft.ToString());
        LabelMessage.maxChars = LabelMessage.text.Length;
        LabelMessage.Commit();
        
        LabelButtonUpgrade.text = Globals.TextManager.GetText((Globals.IsTrialMode() || Globals.IsLinux()) ? "button buy" : "button upgrade", string.Empty);
        LabelButtonUpgrade.maxChars = LabelButtonUpgrade.text.Length;
        LabelButtonUpgrade.Commit();

        if (Globals.IsNookDemo())
        {
            TextBehavior textBehavior = LabelUpsellHeader.GetComponent<TextBehavior>();
            if (textBehavior != null) textBehavior.enabled = false;
            textBehavior = LabelUpsellMessage.GetComponent<TextBehavior>();
            if (textBehavior != null) textBehavior.enabled = false;
            textBehavior = LabelUpsellButtonUpgrade.GetComponent<TextBehavior>();
            if (textBehavior != null) textBehavior.enabled = false;

            LabelUpsellHeader.text = Globals.TextManager.GetText("premium edition", string.Empty);
            LabelUpsellHeader.maxChars = LabelUpsellHeader.text.Length;
            LabelUpsellHeader.Commit();

            LabelUpsellMessage.text = Globals.TextManager.GetText("upgrade message no ads", string.Empty).Replace("#", "$2.99");
            LabelUpsellMessage.maxChars = LabelUpsellMessage.text.Length;
            LabelUpsellMessage.Commit();

            LabelUpsellButtonUpgrade.text = Globals.TextManager.GetText("button upgrade", string.Empty);
            LabelUpsellButtonUpgrade.maxChars = LabelUpsellButtonUpgrade.text.Length;
            LabelUpsellButtonUpgrade.Commit();
        }


        if (Globals.IsAspectRatio43andSmall())
        {
            SpriteUpgrade.scale = new Vector3(0.85f, 0.85f, 0.85f);
            SpriteUpsell.scale = new Vector3(0.85f, 0.85f, 0.85f);
        }
        else
        {
            SpriteUpgrade.scale = Vector3.one;
            SpriteUpsell.scale = Vector3.one;
        }

        SetFont();
    }

    //------------------------------------------------------------
    // Called when the user decides to silently restores purchases.
    //------------------------------------------------------------
    public void SilentRestore()
    {
        GoButtonRestore.SetActive(false);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        if (Globals.TheOptions.KulKar)
        {
            return;
        }

        silentRestore = true;
        RestorePurchases();
    }

    public bool IsShowingNag()
    {
        if (Globals.IsTrialMode() && isNag && IsActive) return true;

        return false;
    }

    public void ButtonRestore()
    {
        if (Globals.IsMahjongEpic2Build())
        {
            SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.KEY,
                header: Globals.TextManager.GetText("ENTER KEY", string.Empty),
                button0: Globals.TextManager.GetText("OK", string.Empty),
                button1: Globals.TextManager.GetText("Cancel", string.Empty), 
                button2: string.Empty,
                cleanupFunction: MessageBoxKeyReply);
        }
        else
        {
            StartWaiting(Globals.TextManager.GetText("please wait", string.Empty));
            RestorePurchases();
        }
    }

    //------------------------------------------------------------
    // Asks the store what was bought; its answer ends the restore.
    //------------------------------------------------------------
    private void RestorePurchases()
    {
        InAppStore.RestorePurchases(GetPurchaseItem(), bought =>
        {
            if (bought)
            {
                PurchaseWasSuccessful(true);
            }
            FinishThePurchase();
        });
    }

    public void ButtonContinue()
    {
        if (isExiting)
        {
            Application.Quit();
        }
        else
        {
            Activate();
            if (SceneMain.Instance.TheTutorial.TutorialTouchMessage)
            {
                SceneMain.Instance.GoButtonMenu.SetActive(false);
            }
        }
    }

    //------------------------------------------------------------
    // Called when the user decides to upgrade.
    //------------------------------------------------------------
    public void ButtonUpgrade()
    {        
        PurchasePremium();        
    }

    //------------------------------------------------------------
    // Called when the user decides to check out the paid version.
    //------------------------------------------------------------
    public void ButtonCheckOut()
    {
        if (Globals.IsNookDemo())
        {
            return;
        }
        else
        {
            Application.OpenURL("http://www.gamestudio.example/mahjongsolitaireepic/?" + NorvitiaPlatform.platformType.ToString().ToLower());
        }
    }
    
    //------------------------------------------------------------
    // Set the font to use.
    //------------------------------------------------------------
    public void SetFont()
    {
        tk2dFontData theFontData = (Globals.GameLanguage != eLanguage.eENGLISH && NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Trial) ? SceneMain.Instance.FontNormal26 : SceneMain.Instance.FontNormal;

        foreach (tk2dTextMesh label in LabelButtons)
        {
            if (label == null) continue;
            if (label.font != theFontData)
            {
                label.font = theFontData;
                label.Commit();
            }
        }
    }

    //------------------------------------------------------------
    // Start the waiting panel.
    //------------------------------------------------------------
    public void StartWaiting(string message)
    {
        LabelWaiting.text = message;
        LabelWaiting.maxChars = LabelWaiting.text.Length;
        LabelWaiting.Commit();

        TransformSpriteWaiting.localRotation = Quaternion.identity;
        RotatingWaiting = true;
        PanelWaiting.SetActive(true);
    }

    //------------------------------------------------------------
    // Stop the waiting panel.
    //------------------------------------------------------------
    public void StopWaiting()
    {
        PanelWaiting.SetActive(false);
        RotatingWaiting = false;
    }

    //------------------------------------------------------------
    // Called when a purchase was successful.
    //------------------------------------------------------------
    public void PurchaseWasSuccessful(bool restoring)
    {
        didFinishPurchase = true;

        Globals.TheOptions.KulKar = true;
        Globals.TheSavegame.Save(false);

        if (!Globals.IsTrialMode())
        {
            SceneMain.Instance.TheBoardList.AddPremiumBoards();
        }

        SceneMain.Instance.HideBannerAd();
        SceneMain.Instance.TheGameMenuBehaviour.SetUpgradeButton();
        SceneMain.Instance.TheGameMenuBehaviour.RepositionButtons();

        if (!restoring)
        {
            if (Globals.IsTrialMode() || Globals.IsLinux())
            {
                SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,
                header: Globals.TextManager.GetText("thanks for your purchase trial", string.Empty).Replace("#", string.Format("{0}-{1}", SceneMain.Instance.TheBoardList.ListAllBoardItems.Count - BoardList.NUM_PREMIUM, SceneMain.Instance.TheBoardList.ListAllBoardItems.Count - 1)),
                button0: Globals.TextManager.GetText("ok", string.Empty),
                button1: string.Empty,
                button2: string.Empty,
                cleanupFunction: MessageBoxPurchasedReply);
            }
            else
            {
                SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,
                header: Globals.TextManager.GetText("thanks for your purchase", string.Empty).Replace("#", string.Format("{0}-{1}", SceneMain.Instance.TheBoardList.ListAllBoardItems.Count - BoardList.NUM_PREMIUM, SceneMain.Instance.TheBoardList.ListAllBoardItems.Count - 1)),
                button0: Globals.TextManager.GetText("ok", string.Empty),
                button1: string.Empty,
                button2: string.Empty,
                cleanupFunction: MessageBoxPurchasedReply);
            }
            
            SceneMain.Instance.PlaySoundClip(SceneMain.Instance.TheSoundCore.SoundBuy, false);
        }
        else
        {
            if (!silentRestore)
            {
                Hide(true);

                SceneMain.Instance.PlaySoundClip(SceneMain.Instance.TheSoundCore.SoundBuy, false);
            }            
        }
    }

    //------------------------------------------------------------
    // Called when a purchase is finished.
    //------------------------------------------------------------
    public void FinishThePurchase()
    {
        StopWaiting();

        if (didFinishPurchase)
        {
            didFinishPurchase = false;
        }
        
        attemptingPurchase = false;
        silentRestore = false;
    }

    //------------------------------------------------------------
    // Returns the item available for purchase.
    //------------------------------------------------------------
    public string GetPurchaseItem() { return IAP_PREMIUM; }

    //------------------------------------------------------------
    // Called when player wants to attempt a purchase.
    //------------------------------------------------------------
    public void PurchasePremium()
    {
        if (Globals.IsMahjongEpic2Build())
        {
            if (Screen.fullScreen) Screen.fullScreen = false;
            Application.OpenURL("http://www.gamestudio.example/redirect.php?f=PL-ME0GB&t=HP-ME&" + NorvitiaPlatform.platformType.ToString().ToLower());
        }
        else
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,
                header: Globals.TextManager.GetText("internet unavailable", string.Empty),
                button0: Globals.TextManager.GetText("OK", string.Empty),
                button1: string.Empty,
                button2: string.Empty,
                cleanupFunction: null);
                return;
            }
            if (!attemptingPurchase)
            {
                Debug.Log("Attempting purchase.");

                attemptingPurchase = true;
                StartWaiting(Globals.TextManager.GetText("please wait", string.Empty));

                PurchaseWasSuccessful(false);
                FinishThePurchase();
            }
        }
    }

    //------------------------------------------------------------
    // Called when the purchase message box closes.
    //------------------------------------------------------------
    public void MessageBoxPurchasedReply(MessageBoxBehaviour.MSGBOX_RESULT result)
    {
        Hide(true);
    }

    //------------------------------------------------------------
    // Called each frame.
    //------------------------------------------------------------
    void Update()
    {
        if (RotatingWaiting && TransformSpriteWaiting != null)
        {
            TransformSpriteWaiting.Rotate((-Vector3.forward) * 360 * Time.deltaTime);
        }
    }

    //------------------------------------------------------------
    // Called when a message box closes with the key entry buttons.
    //------------------------------------------------------------
    public void MessageBoxKeyReply(MessageBoxBehaviour.MSGBOX_RESULT result)
    {
        if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
        {
            if (Globals.CutVerticalPlane(SceneMain.Instance.TheMessageBoxBehaviour.TextInput.Text))
            {
                Globals.DemoTimer = null;
                Globals.TheOptions.RegistrationKey = SceneMain.Instance.TheMessageBoxBehaviour.TextInput.Text;
                Globals.TheOptions.HasExpired = false;

                PurchaseWasSuccessful(false);
            }
            else
            {
                SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,
                header: Globals.TextManager.GetText("KEY WRONG", string.Empty),
                button0: Globals.TextManager.GetText("OK", string.Empty),
                button1: string.Empty,
                button2: string.Empty,
                cleanupFunction: null);
            }
        }
    }
}
