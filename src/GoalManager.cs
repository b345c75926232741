using System.Linq;

public class GoalManager
{
    public int NumCompletedBoards
    {
        // Counts over every board item, so SceneMain.Instance and its list must exist.
        get { return SceneMain.Instance.TheBoardList.ListAllBoardItems.Count(b => b.Completed); }
    }
}
