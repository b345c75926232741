using System;

public class WindowsStoreConnection
{
    public static string Language = string.Empty;

    public static event EventHandler GetLanguageEvent;

    public static void GetLanguage()
    {
        if (GetLanguageEvent != null)
        {
            GetLanguageEvent(null, null);
        }
    }
}
