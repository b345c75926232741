using UnityEngine;
using System;
using System.Globalization;
using System.Reflection;
using Norvitia;

public class Savegame
{
    public NorvitiaSave save = new NorvitiaSave();

    //---------------------------------------------------------
    // Reads the options ("o.<field>") and, with loadBoards, the board list's records.
    //---------------------------------------------------------
    public void Load(bool fromCloud, bool loadBoards)
    {
        foreach (FieldInfo f in typeof(Options).GetFields())
        {
            // A missing key gives null and leaves the field at its current value.
            string value = save.GetString("o." + f.Name, null, fromCloud);
            if (value != null)
            {
                // Invariant culture both ways, so a saved 0.5 reads back as 0.5 on any locale.
                f.SetValue(Globals.TheOptions, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
            }
        }

        if (loadBoards)
        {
            SceneMain.Instance.TheBoardList.Load(fromCloud);
        }
    }

    //---------------------------------------------------------
    // Writes the options (the trial's time left from the timer), the records and, with
    // saveBoard, the board in play.
    //---------------------------------------------------------
    public void Save(bool saveBoard = true)
    {
        if (Globals.DemoTimer != null)
        {
            // Time left is phase length minus elapsed, e.g. 600 - 150 = 450 seconds.
            Globals.TheOptions.DemoTimeLeft = Globals.DemoTimer.GetCurrentPhaseLength() - Globals.DemoTimer.GetElapsedTime();
        }

        foreach (FieldInfo f in typeof(Options).GetFields())
        {
            save.SetString("o." + f.Name, Convert.ToString(f.GetValue(Globals.TheOptions), CultureInfo.InvariantCulture));
        }

        SceneMain.Instance.TheBoardList.Save();

        if (saveBoard)
        {
            SceneMain.Instance.TheBoard.Save(save);
        }

        // Called last, once every value above is set.
        save.Save();
    }
}
