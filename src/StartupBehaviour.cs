using UnityEngine;

public class StartupBehaviour : MonoBehaviour
{
    public tk2dTextMesh LabelMessage;

    public void Setup()
    {
        SetMessage("startup");
    }

    //---------------------------------------------------------
    // The tutorial's touch message.
    //---------------------------------------------------------
    public void ShowTutorialMessage()
    {
        SetMessage("tutorial touch");
    }

    private void SetMessage(string id)
    {
        // An id with no text gives an empty label, not the id itself as TextBehavior shows.
        LabelMessage.text = Globals.TextManager.GetText(id, string.Empty);
        LabelMessage.maxChars = LabelMessage.text.Length;
        LabelMessage.Commit();
    }
}
