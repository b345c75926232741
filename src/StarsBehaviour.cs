using UnityEngine;
using System.Linq;

public class StarsBehaviour : MonoBehaviour
{
    public tk2dTextMesh LabelStars;

    //---------------------------------------------------------
    // Shows the stars of every board, sliding down from the top when animated.
    //---------------------------------------------------------
    public void Show(bool animate)
    {
        LabelStars.text = SceneMain.Instance.TheBoardList.ListAllBoardItems.Sum(b => b.GetNumCompletedStars()).ToString();
        // maxChars follows the text's length so no digit is cut off.
        LabelStars.maxChars = LabelStars.text.Length;
        LabelStars.Commit();

        Transform panel = SceneMain.Instance.TransformPanelStars;
        panel.gameObject.SetActive(true);
        if (animate)
        {
            // Moved to the hidden spot first, keeping z, so the slide starts above; BackOut
            // overshoots the end slightly.
            panel.SetWithCurrentZ(SceneMain.POSITION_TOP_SMALL_PANEL_HIDE);
            Go.to(panel, 1.0f, new GoTweenConfig().localPosition(new Vector3(0, 0, panel.localPosition.z)).setEaseType(GoEaseType.BackOut));
        }
    }

    public void Hide()
    {
        SceneMain.Instance.TransformPanelStars.gameObject.SetActive(false);
    }
}
