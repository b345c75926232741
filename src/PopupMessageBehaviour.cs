using UnityEngine;
using System.Collections;

/// <summary>
/// Only one popup shows at a time; a new Show replaces the text and restarts the timer.
/// </summary>
public class PopupMessageBehaviour : MonoBehaviour
{
    public const float SHOW_SECONDS = 3.0f;

    public tk2dTextMesh LabelMessage;
    public tk2dSprite SpriteIcon;

    //---------------------------------------------------------
    // Shows the popup; it hides itself after a few seconds.
    //---------------------------------------------------------
    public void Show(string text, string spriteName)
    {
        LabelMessage.text = text;
        LabelMessage.maxChars = text.Length;
        LabelMessage.Commit();
        SpriteIcon.SetSprite(spriteName);

        SceneMain.Instance.TransformPanelPopupMessage.gameObject.SetActive(true);
        // Stop then start, so each new message gets the full 3 seconds. The string overload is
        // needed so StopCoroutine finds it.
        StopCoroutine("HideLater");
        StartCoroutine("HideLater");
    }

    private IEnumerator HideLater()
    {
        yield return new WaitForSeconds(SHOW_SECONDS);
        SceneMain.Instance.TransformPanelPopupMessage.gameObject.SetActive(false);
    }
}
