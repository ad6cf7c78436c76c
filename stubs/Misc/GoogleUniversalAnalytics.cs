// Stand-in of the Google Universal Analytics plugin: prints each hit instead of sending it.
using UnityEngine;

public class GoogleUniversalAnalytics
{
    public string appVersion;
    public string clientId;

    public GoogleUniversalAnalytics() { }

    public void sendEventHit(string category, string action, string label, int value)
    {
        Engine.Print("Analytics: " + category + " | " + action + " | " + label + " | " + value);
    }
}
