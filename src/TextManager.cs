using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class TextManager
{
    private Dictionary<string, string> texts = new Dictionary<string, string>();

    //---------------------------------------------------------
    // Loads the texts of the game's language (one id=text a line, \n for a line break) and sets
    // every label.
    //---------------------------------------------------------
    public void Refresh()
    {
        texts.Clear();
        // The file is the language's name without its first letter, lower case: eDUTCH loads
        // texts/dutch.
        TextAsset asset = Resources.Load("texts/" + Globals.GameLanguage.ToString().Substring(1).ToLower(), typeof(TextAsset)) as TextAsset;
        foreach (string line in asset.text.Split('\n'))
        {
            int split = line.IndexOf('=');
            // Lines with no '=' or starting with it are skipped; a repeated id keeps the last
            // text.
            if (split > 0)
            {
                // Only the id is trimmed; spaces after '=' stay part of the text.
                texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }
        SetLabels();
    }

    //---------------------------------------------------------
    // Rewrites every text, then sets every label again.
    //---------------------------------------------------------
    public void Replace(Func<string, string> rewrite)
    {
        // The keys are copied so the dictionary isn't changed while its own keys are walked.
        foreach (string id in texts.Keys.ToList())
        {
            texts[id] = rewrite(texts[id]);
        }
        SetLabels();
    }

    private void SetLabels()
    {
        foreach (TextBehavior tb in UnityEngine.Object.FindObjectsOfType(typeof(TextBehavior)))
        {
            if (tb.enabled)
            {
                tb.SetText();
            }
        }
    }

    public string GetText(string id)
    {
        return GetText(id, id);
    }

    public string GetText(string id, string fallback)
    {
        string text;
        return texts.TryGetValue(id, out text) ? text : fallback;
    }
}
