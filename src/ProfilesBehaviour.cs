using UnityEngine;

public class ProfilesBehaviour : MonoBehaviour
{
    public bool IsActive
    {
        // The panel's own flag; an inactive parent still counts as active here.
        get { return SceneMain.Instance.TransformPanelProfiles.gameObject.activeSelf; }
    }

    public void ButtonBack()
    {
        SceneMain.Instance.TransformPanelProfiles.gameObject.SetActive(false);
    }
}
