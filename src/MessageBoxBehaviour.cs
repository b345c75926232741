using UnityEngine;
using System;

public class MessageBoxBehaviour : MonoBehaviour
{
    public enum MSGBOX_TYPE
    {
        OK,
        YES_NO,
        KEY
    }

    public enum MSGBOX_RESULT
    {
        CONFIRM,
        CANCEL
    }

    public tk2dTextMesh LabelHeader;
    public tk2dTextMesh LabelButton0;
    public tk2dTextMesh LabelButton1;
    public tk2dUITextInput TextInput;

    public bool IsActive = false;

    private Action<MSGBOX_RESULT> cleanup;

    //---------------------------------------------------------
    // Shows the box; cleanupFunction gets the result of the button that closes it.
    //---------------------------------------------------------
    public void Show(MSGBOX_TYPE type, string header, string button0, string button1, string button2, Action<MSGBOX_RESULT> cleanupFunction)
    {
        SetLabel(LabelHeader, header);
        SetLabel(LabelButton0, button0);
        SetLabel(LabelButton1, button1);
        // An OK box shows only the first button.
        LabelButton1.gameObject.SetActive(type != MSGBOX_TYPE.OK);

        // The input is cleared on every show and shown only for KEY.
        TextInput.Text = string.Empty;
        TextInput.gameObject.SetActive(type == MSGBOX_TYPE.KEY);

        // Showing again before a close replaces the earlier callback, which is then never called.
        cleanup = cleanupFunction;
        IsActive = true;
        SceneMain.Instance.TransformPanelMessageBox.gameObject.SetActive(true);
    }

    private void SetLabel(tk2dTextMesh label, string text)
    {
        label.text = text;
        // text must not be null, since its Length is read.
        label.maxChars = text.Length;
        label.Commit();
    }

    public void Button0()
    {
        Close(MSGBOX_RESULT.CONFIRM);
    }

    public void Button1()
    {
        Close(MSGBOX_RESULT.CANCEL);
    }

    /// <summary>
    /// Back counts as cancel, even on an OK box.
    /// </summary>
    public void ButtonBack()
    {
        Close(MSGBOX_RESULT.CANCEL);
    }

    //---------------------------------------------------------
    // The box closes before the result is handed on, so the caller may show another.
    //---------------------------------------------------------
    private void Close(MSGBOX_RESULT result)
    {
        IsActive = false;
        SceneMain.Instance.TransformPanelMessageBox.gameObject.SetActive(false);

        // The callback is cleared before it runs, so a Show inside it keeps its new callback and a
        // second Close calls nothing.
        Action<MSGBOX_RESULT> cleanupFunction = cleanup;
        cleanup = null;
        if (cleanupFunction != null)
        {
            cleanupFunction(result);
        }
    }
}
