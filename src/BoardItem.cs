using UnityEngine;
using System.Linq;

/// <summary>
/// One board's row in the list, with its record. The record is loaded and saved under a key built
/// from BoardFile.
/// </summary>
public class BoardItem : MonoBehaviour
{
    public string BoardFile;
    public int BoardNumber;
    public bool IsNew;
    public bool IsDailyExclusive;

    // Record
    public bool Completed;
    public int CompletedTime = -1;
    public bool[] CompletedStars = new bool[3];

    public Transform trans;

    public tk2dBaseSprite SpriteBoard;
    public tk2dBaseSprite SpriteBackground;
    public tk2dBaseSprite SpriteClock;
    public tk2dBaseSprite SpriteStar1;
    public tk2dBaseSprite SpriteStar2;
    public tk2dBaseSprite SpriteStar3;
    public tk2dTextMesh TextBoardNumber;
    public tk2dTextMesh TextBestTime;

    private void Awake()
    {
        trans = transform;
    }

    //---------------------------------------------------------
    // The row's button: picks this board.
    //---------------------------------------------------------
    public void ButtonSelect()
    {
        SceneMain.Instance.TheBoardList.SelectedBoard(this, false);
    }

    // The record's key: "s.b." and the file with dashes for slashes.
    private string Key
    {
        // For example, BoardFile "classic/turtle" gives the key "s.b.classic-turtle".
        get { return "s.b." + BoardFile.Replace("/", "-"); }
    }

    //---------------------------------------------------------
    // Reads the record: completed, best time in seconds, three stars.
    //---------------------------------------------------------
    public void Load(bool fromCloud)
    {
        string[] record = Globals.TheSavegame.save.GetString(Key, string.Empty, fromCloud).Split(',');
        // A missing key gives the default, which splits into one field, so the fields keep their
        // values. int.Parse throws if the second field is not a number.
        if (record.Length == 5)
        {
            Completed = record[0] == "1";
            CompletedTime = int.Parse(record[1]);
            for (int i = 0; i < 3; i++)
            {
                CompletedStars[i] = record[2 + i] == "1";
            }
        }
    }

    public void Save()
    {
        // Only a completed board writes. For example, 95 seconds with the first and third stars
        // gives "1,95,1,0,1". An uncompleted board leaves any earlier record in place.
        if (Completed)
        {
            Globals.TheSavegame.save.SetString(Key, string.Format("1,{0},{1},{2},{3}", CompletedTime, CompletedStars[0] ? 1 : 0, CompletedStars[1] ? 1 : 0, CompletedStars[2] ? 1 : 0));
        }
    }

    public void ClearSave()
    {
        Globals.TheSavegame.save.DeleteKey(Key);
    }

    public void ClearBoard()
    {
        Completed = false;
        // These are the same values as the field initializers.
        CompletedTime = -1;
        CompletedStars[0] = false;
        CompletedStars[1] = false;
        CompletedStars[2] = false;
    }

    public int GetNumCompletedStars()
    {
        // Counts the true entries, from 0 to 3.
        return CompletedStars.Count(s => s);
    }
}
