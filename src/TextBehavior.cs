using UnityEngine;

public class TextBehavior : MonoBehaviour
{
    public string TextID;

    private void Start()
    {
        SetText();
    }

    //---------------------------------------------------------
    // Sets the label from the text of TextID.
    //---------------------------------------------------------
    public void SetText()
    {
        tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
        // Without a text mesh or an id the label stays as it is; an unknown id shows the id
        // itself.
        if (textMesh != null && !string.IsNullOrEmpty(TextID))
        {
            textMesh.text = Globals.TextManager.GetText(TextID);
            textMesh.maxChars = textMesh.text.Length;
            textMesh.Commit();
        }
    }
}
