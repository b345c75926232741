using UnityEngine;

public class GameMenuBehaviour : NorvitiaPanel
{
    /// <summary>
    /// The vertical step between stacked buttons, in local units.
    /// </summary>
    public const float BUTTON_HEIGHT = 70.0f;

    public tk2dSprite SpriteButtonBoards;
    public tk2dSprite SpriteButtonUpgrade;
    public tk2dSprite SpriteButtonShuffle;
    public tk2dSprite SpriteButtonClose;

    private tk2dSprite activeButton;

    public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelLeftGameMenu; }
    public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.LEFT; }

    private void Awake()
    {
        // This order matters: RepositionButtons skips inactive buttons, so the upgrade button's
        // visibility must be set first.
        SetUpgradeButton();
        RepositionButtons();
    }

    //---------------------------------------------------------
    // Opens the board list.
    //---------------------------------------------------------
    public void ButtonBoards()
    {
        OpenRightPanel(SceneMain.Instance.TheBoardList, SpriteButtonBoards);
    }

    //---------------------------------------------------------
    // Opens the upgrade panel.
    //---------------------------------------------------------
    public void ButtonUpgrade()
    {
        OpenRightPanel(SceneMain.Instance.TheUpgradeBehaviour, SpriteButtonUpgrade);
    }

    private void OpenRightPanel(NorvitiaPanel panel, tk2dSprite button)
    {
        // If the panel is already showing, nothing changes, and activeButton and its colour stay
        // as they are.
        if (!panel.IsActive)
        {
            panel.Activate();
            activeButton = button;
            activeButton.color = BoardList.COLOR_ACTIVE;
        }
    }

    public void ButtonShuffle()
    {
        SceneMain.Instance.TheBoard.Shuffle();
    }

    //---------------------------------------------------------
    // Closes the menu and its right panel.
    //---------------------------------------------------------
    public void ButtonClose()
    {
        // Hiding the right panel clears CurrentRightPanel and resets the active button's colour
        // before the menu itself hides.
        if (SceneMain.Instance.CurrentRightPanel != null)
        {
            SceneMain.Instance.CurrentRightPanel.Hide(true);
        }
        // The menu hides only if it is showing, so a menu that is already hiding is not hidden
        // again.
        if (PanelState == PANEL_STATE.SHOWING)
        {
            Hide(true);
        }
        if (SceneMain.Instance.TheTutorial.TutorialCloseMessage)
        {
            SceneMain.Instance.TheTutorial.ClosingMenu();
        }
    }

    public void DeactivateActiveButton()
    {
        if (activeButton != null)
        {
            activeButton.color = BoardList.COLOR_NOTACTIVE;
            activeButton = null;
        }
    }

    //---------------------------------------------------------
    // No upgrade button once premium is bought.
    //---------------------------------------------------------
    public void SetUpgradeButton()
    {
        // After this changes, call RepositionButtons again, or a gap is left where the button was.
        SpriteButtonUpgrade.gameObject.SetActive(!Globals.TheOptions.KulKar);
    }

    //---------------------------------------------------------
    // Stacks the shown buttons from the top down.
    //---------------------------------------------------------
    public void RepositionButtons()
    {
        // For example, with upgrade hidden: Boards at 0, Shuffle at -70, Close at -140.
        float y = 0.0f;
        foreach (tk2dSprite button in new[] { SpriteButtonBoards, SpriteButtonUpgrade, SpriteButtonShuffle, SpriteButtonClose })
        {
            if (button.gameObject.activeSelf)
            {
                button.transform.SetY(y);
                y -= BUTTON_HEIGHT;
            }
        }
    }
}
