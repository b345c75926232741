using UnityEngine;

public class FinishedBehaviour : MonoBehaviour
{
    public tk2dTextMesh LabelTime;
    public tk2dSprite SpriteStar1;
    public tk2dSprite SpriteStar2;
    public tk2dSprite SpriteStar3;

    //---------------------------------------------------------
    // The time and the stars of the board just finished.
    //---------------------------------------------------------
    public void Show(bool[] newStars)
    {
        // Copies the in-game time label as it reads at this moment.
        LabelTime.text = SceneMain.Instance.TextTime.text;
        // maxChars is sized to the text so no character is cut off.
        LabelTime.maxChars = LabelTime.text.Length;
        LabelTime.Commit();

        // newStars needs at least three entries.
        SpriteStar1.SetSprite(newStars[0] ? "star-on" : "star-off");
        SpriteStar2.SetSprite(newStars[1] ? "star-on" : "star-off");
        SpriteStar3.SetSprite(newStars[2] ? "star-on" : "star-off");
    }

    public void ShowAdIfAny()
    {
        SceneMain.Instance.ShowFullscreenAd();
    }
}
