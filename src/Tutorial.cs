using UnityEngine;
using System;

public class Tutorial : MonoBehaviour
{
    public static Vector3 HINT_HIDDEN = new Vector3(0, 120, 0);
    public bool IsActive;
    public bool TutorialTouchMessage;
    public bool TutorialMatchMessage;
    public bool TutorialMenuMessage;
    public bool TutorialCloseMessage;
    public bool TutorialUndoMessage;
    public bool TutorialLastMessage;
    public bool TutorialHintMessage;

    public tk2dBaseSprite SpriteTutorialBackground;
    public tk2dBaseSprite SpriteTutorialUndoBackground;

    public GameObject GoTutorialMessage;
    public tk2dTextMesh LabelTutorialMessage;
    public tk2dTextMesh LabelTutorialMessageShadow;

    public GameObject GoTutorialUndoMessage;
    public tk2dTextMesh LabelTutorialUndoMessage;
    public tk2dTextMesh LabelTutorialUndoMessageShadow;

    public GameObject GoTutorialHintMessage;
    public tk2dTextMesh LabelTutorialHintMessage;
    public tk2dTextMesh LabelTutorialHintMessageShadow;

    public GoTween TweenHint;
    public GoTween TweenButtonMenuBounce;

    private int MatchesLeft = 2;

    public void CloseTutorial()
    {
        if (IsActive)
        {
            IsActive = false;
            TutorialTouchMessage = false;
            TutorialMatchMessage = false;
            TutorialMenuMessage = false;
            TutorialCloseMessage = false;
            TutorialUndoMessage = false;
            TutorialLastMessage = false;
            TutorialHintMessage = false;

            GoTutorialMessage.SetActive(false);
            CleanupTweenMenuBounce();
            SceneMain.Instance.GoButtonMenu.SetActive(true);
        }
    }

    public void CleanupTweenMenuBounce()
    {
        if (TweenButtonMenuBounce != null)
        {
            TweenButtonMenuBounce.destroy();
            TweenButtonMenuBounce = null;
            SceneMain.Instance.GoButtonMenu.transform.localScale = Vector3.one;
        }
    }
    
    public void StartTutorialMatchMessage()
    {
        IsActive = true;
        MatchesLeft = 2;

        GoTutorialMessage.SetActive(true);

        LabelTutorialMessage.text = Globals.TextManager.GetText("tutorial match", string.Empty);
        LabelTutorialMessage.maxChars = LabelTutorialMessage.text.Length;

        LabelTutorialMessageShadow.text = LabelTutorialMessage.text;
        LabelTutorialMessageShadow.maxChars = LabelTutorialMessageShadow.text.Length;

        LabelTutorialMessage.colorCommit = new Color(1, 1, 1, 0);
        LabelTutorialMessageShadow.colorCommit = new Color(0, 0, 0, 0);

        Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(1, 1, 1, 1)));
        Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0, 0, 0, 1)));
        
        Go.to(SpriteTutorialBackground, 0.5f, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0.50f)));

        SceneMain.Instance.GoButtonMenu.SetActive(false);
    }

    public void Match()
    {
        MatchesLeft--;
        if (MatchesLeft <= 0)
        {
            StartTutorialLastMessage();
        }       
    }

    public void LastMatch()
    {
        MatchesLeft--;
        if (MatchesLeft <= 0)
        {
            TutorialLastMessage = false;

            Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(1, 1, 1, 0)));
            Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0, 0, 0, 0)).onComplete(TweenCompleteLastFadeOut));

            Go.to(SpriteTutorialBackground, 0.5f, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0)));
        }       
    }

    public void ShowingMenu()
    {
        CleanupTweenMenuBounce();

        Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(1, 1, 1, 0)));
        Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0, 0, 0, 0)).onComplete(TweenCompleteMenuFadeOut));

        TutorialMenuMessage = false;
        TutorialCloseMessage = true;
    }

    public void ClosingMenu()
    {
        Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(1, 1, 1, 0)));
        Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0, 0, 0, 0)).onComplete(TweenCompleteCloseFadeOut));

        TutorialCloseMessage = false;
        TutorialLastMessage = true;
    }
    
    public void ShowUndoMessage()
    {
        if (SceneMain.Instance.TheBoard.UndoList.Count <= 0) return;

        TutorialUndoMessage = true;

        LabelTutorialUndoMessage.text = Globals.TextManager.GetText("tutorial undo", string.Empty);
        LabelTutorialUndoMessage.maxChars = LabelTutorialUndoMessage.text.Length;
        LabelTutorialUndoMessage.Commit();

        LabelTutorialUndoMessageShadow.text = LabelTutorialUndoMessage.text;
        LabelTutorialUndoMessageShadow.maxChars = LabelTutorialUndoMessageShadow.text.Length;
        LabelTutorialUndoMessageShadow.Commit();

        if (NorvitiaPlatform.platformType != NorvitiaPlatform.PlatformType.WindowsStore)
        {
            GoTutorialUndoMessage.SetActive(true);
        }
    }

    public void ShowHintMessage()
    {
        if (SceneMain.Instance.TheBoard.BoardState != Board.BOARD_STATE.PLAYING) return;

        if (TweenHint != null)
        {
            TweenHint.destroy();
        }

        TweenHint = Go.to(GoTutorialHintMessage.transform, 0.5f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.SineOut));

        TutorialHintMessage = true;

        LabelTutorialHintMessage.text = Globals.TextManager.GetText("tutorial hint", string.Empty);
        LabelTutorialHintMessage.maxChars = LabelTutorialHintMessage.text.Length;
        LabelTutorialHintMessage.Commit();

        LabelTutorialHintMessageShadow.text = LabelTutorialHintMessage.text;
        LabelTutorialHintMessageShadow.maxChars = LabelTutorialHintMessageShadow.text.Length;
        LabelTutorialHintMessageShadow.Commit();

        GoTutorialHintMessage.SetActive(true);
    }

    public void HideUndoMessage()
    {
        GoTutorialUndoMessage.SetActive(false);
    }

    public void HideHintMessage()
    {
        if (TweenHint != null)
        {
            TweenHint.destroy();
        }

        TweenHint = Go.to(GoTutorialHintMessage.transform, 0.5f, new GoTweenConfig().localPosition(HINT_HIDDEN).setEaseType(GoEaseType.SineOut).onComplete(TweenCompleteHintHide));
    }

    public void TweenCompleteHintHide(AbstractGoTween at)
    {
        GoTutorialHintMessage.SetActive(false);
    }

    public void Hinted()
    {
        Globals.TheOptions.TutorialHintShown = true;
    }

    public void Undoed()
    {
        Globals.TheOptions.TutorialUndoShown = true;
        TutorialUndoMessage = false;

        Go.to(LabelTutorialUndoMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(1, 1, 1, 0)));
        Go.to(LabelTutorialUndoMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0, 0, 0, 0)).onComplete(TweenCompleteUndoFadeOut));
        Go.to(SpriteTutorialUndoBackground, 0.5f, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0)));
    }

    public void StartTutorialLastMessage()
    {
        Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(1, 1, 1, 0)));
        Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0, 0, 0, 0)).onComplete(TweenCompleteMatchFadeOut));
    }

    public void StartTutorialMenuMessage()
    {
        Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(1, 1, 1, 0)));
        Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0, 0, 0, 0)).onComplete(TweenCompleteMatchFadeOut));

        SceneMain.Instance.GoButtonMenu.SetActive(true);
    }

    public void TweenCompleteUndoFadeOut(AbstractGoTween at)
    {
        GoTutorialUndoMessage.SetActive(false);
    }

    public void TweenCompleteLastFadeOut(AbstractGoTween at)
    {
        GoTutorialMessage.SetActive(false);
        IsActive = false;
        SceneMain.Instance.GoButtonMenu.SetActive(true);
    }

    public void TweenCompleteMenuFadeOut(AbstractGoTween at)
    {
        LabelTutorialMessage.text = Globals.TextManager.GetText("tutorial close", string.Empty);
        LabelTutorialMessage.maxChars = LabelTutorialMessage.text.Length;

        LabelTutorialMessageShadow.text = LabelTutorialMessage.text;
        LabelTutorialMessageShadow.maxChars = LabelTutorialMessageShadow.text.Length;

        LabelTutorialMessage.colorCommit = new Color(1, 1, 1, 0);
        LabelTutorialMessageShadow.colorCommit = new Color(0, 0, 0, 0);

        Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(1, 1, 1, 1)));
        Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0, 0, 0, 1)));
    }

    public void TweenCompleteCloseFadeOut(AbstractGoTween at)
    {
        LabelTutorialMessage.text = Globals.TextManager.GetText("tutorial last", string.Empty);
        LabelTutorialMessage.maxChars = LabelTutorialMessage.text.Length;

        LabelTutorialMessageShadow.text = LabelTutorialMessage.text;
        LabelTutorialMessageShadow.maxChars = LabelTutorialMessageShadow.text.Length;

        LabelTutorialMessage.colorCommit = new Color(1, 1, 1, 0);
        LabelTutorialMessageShadow.colorCommit = new Color(0, 0, 0, 0);

        Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(1, 1, 1, 1)));
        Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0, 0, 0, 1)));
    }

    public void TweenCompleteMatchFadeOut(AbstractGoTween at)
    {
        TutorialMatchMessage = false;
        TutorialLastMessage = true;

        LabelTutorialMessage.text = Globals.TextManager.GetText("tutorial last", string.Empty);
        LabelTutorialMessage.maxChars = LabelTutorialMessage.text.Length;

        LabelTutorialMessageShadow.text = LabelTutorialMessage.text;
        LabelTutorialMessageShadow.maxChars = LabelTutorialMessageShadow.text.Length;

        LabelTutorialMessage.colorCommit = new Color(1, 1, 1, 0);
        LabelTutorialMessageShadow.colorCommit = new Color(0, 0, 0, 0);

        Go.to(LabelTutorialMessage, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(1, 1, 1, 1)));
        Go.to(LabelTutorialMessageShadow, 0.5f, new GoTweenConfig().colorProp("colorCommit", new Color(0, 0, 0, 1)));
    }
}
