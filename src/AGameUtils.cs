using UnityEngine;

/// <summary>
/// Opens the game's pages in the store
/// </summary>
public static class AGameUtils
{
    // Store id of this app and name of its maker there, as the store lists them
    public static string m_appId = "com.company.game";
    public static string m_developerName = "Company";

    /// <summary>
    /// Opens this app's page in the store, where the player can rate it
    /// </summary>
    public static void rateUsLink()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + m_appId);
    }

    /// <summary>
    /// Opens the maker's page in the store, with its other apps
    /// </summary>
    public static void moreAppsLink()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=" + m_developerName);
    }
}
