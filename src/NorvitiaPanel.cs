using UnityEngine;

/// <summary>
/// Each side holds at most one current panel, kept in SceneMain.
/// </summary>
public abstract class NorvitiaPanel : MonoBehaviour
{
    public enum PANEL_TYPE
    {
        LEFT,
        RIGHT
    }

    public enum PANEL_STATE
    {
        HIDING,
        SHOWING
    }

    public PANEL_STATE PanelState = PANEL_STATE.HIDING;

    private GoTween tweenPanel;

    /// <summary>
    /// True from the moment Show is called, not when the slide ends; false as soon as a hide
    /// starts.
    /// </summary>
    public bool IsActive
    {
        get { return PanelState == PANEL_STATE.SHOWING; }
    }

    public abstract Transform GetPanelTransform();
    public abstract PANEL_TYPE GetPanelType();

    public virtual void OnShow() { }
    public virtual void OnHide() { }

    //---------------------------------------------------------
    // Shows the panel when it is hidden, hides it when it is shown.
    //---------------------------------------------------------
    public void Activate()
    {
        if (PanelState == PANEL_STATE.SHOWING)
        {
            Hide(true);
        }
        else
        {
            Show();
        }
    }

    //---------------------------------------------------------
    // Slides the panel in from its side's hide position; one panel a side at a time.
    //---------------------------------------------------------
    public void Show()
    {
        bool isRight = GetPanelType() == PANEL_TYPE.RIGHT;
        NorvitiaPanel current = isRight ? SceneMain.Instance.CurrentRightPanel : SceneMain.Instance.CurrentLeftPanel;
        // Another panel on the same side slides out first.
        if (current != null && current != this)
        {
            current.Hide(true);
        }
        if (isRight)
        {
            SceneMain.Instance.CurrentRightPanel = this;
        }
        else
        {
            SceneMain.Instance.CurrentLeftPanel = this;
        }

        PanelState = PANEL_STATE.SHOWING;
        Transform panel = GetPanelTransform();
        Vector3 show = isRight ? SceneMain.POSITION_RIGHT_PANEL_SHOW : SceneMain.POSITION_LEFT_PANEL_SHOW;
        // It snaps to the hide position before sliding, so every show runs the full way, even when
        // called mid-hide. z is kept.
        panel.SetWithCurrentZ(isRight ? SceneMain.POSITION_RIGHT_PANEL_HIDE : SceneMain.POSITION_LEFT_PANEL_HIDE);
        panel.gameObject.SetActive(true);
        // MovePanel ends any running tween first.
        MovePanel(new GoTweenConfig().localPosition(new Vector3(show.x, show.y, panel.localPosition.z)).setEaseType(GoEaseType.SineOut));

        // OnShow runs as the slide starts, not when it ends.
        OnShow();
    }

    //---------------------------------------------------------
    // Slides the panel out (or at once) and deactivates it.
    //---------------------------------------------------------
    public void Hide(bool animate)
    {
        bool isRight = GetPanelType() == PANEL_TYPE.RIGHT;
        // Both sides are checked, and a reference is cleared only when it points at this panel.
        if (SceneMain.Instance.CurrentRightPanel == this)
        {
            SceneMain.Instance.CurrentRightPanel = null;
            // Any right panel hiding resets the menu button's colour.
            SceneMain.Instance.TheGameMenuBehaviour.DeactivateActiveButton();
        }
        if (SceneMain.Instance.CurrentLeftPanel == this)
        {
            SceneMain.Instance.CurrentLeftPanel = null;
        }

        PanelState = PANEL_STATE.HIDING;
        Transform panel = GetPanelTransform();
        Vector3 hide = isRight ? SceneMain.POSITION_RIGHT_PANEL_HIDE : SceneMain.POSITION_LEFT_PANEL_HIDE;
        if (animate)
        {
            MovePanel(new GoTweenConfig().localPosition(new Vector3(hide.x, hide.y, panel.localPosition.z)).setEaseType(GoEaseType.SineOut).onComplete(TweenCompleteHide));
        }
        else
        {
            // The running tween is destroyed first so an earlier slide cannot move the panel back.
            if (tweenPanel != null)
            {
                tweenPanel.destroy();
            }
            panel.SetWithCurrentZ(hide);
            // Called with null, since the handler ignores its argument.
            TweenCompleteHide(null);
        }

        // On an animated hide this runs before the panel is deactivated.
        OnHide();
    }

    private void MovePanel(GoTweenConfig config)
    {
        if (tweenPanel != null)
        {
            tweenPanel.destroy();
        }
        // Every slide takes 0.5 seconds.
        tweenPanel = Go.to(GetPanelTransform(), 0.5f, config);
    }

    private void TweenCompleteHide(AbstractGoTween at)
    {
        GetPanelTransform().gameObject.SetActive(false);
    }
}
