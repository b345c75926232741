// Stand-ins for the servers and services that can't be had here: the online options server, the
// message server, the social sign-in service and the app store.
using System;

// Online options server: there is none to ask, so the options keep their values (no ads).
public static class OnlineOptions
{
    public static int showad1 = 0;
    public static int showad2 = 0;
    public static int showad3 = 0;

    public static void Update() { }
}

// Message server: there is none, so no message arrives.
public class NorvitiaNetwork
{
    public static NorvitiaNetwork Instance = new NorvitiaNetwork();

    public void CheckForNewMessage() { }
}

// Social sign-in service: not here, so there is no instance.
public class FacebookBehaviour
{
    public static FacebookBehaviour Instance = null;

    public bool IsFacebookEnabledOnDevice() { return false; }
    public void Startup() { }
    public void DoSetup() { }
}

// App store: a restore is answered at once, and nothing was ever bought here (unpaid).
public static class InAppStore
{
    public static void RestorePurchases(string item, Action<bool> onRestored)
    {
        onRestored(false);
    }
}
