/// <summary>
/// Holds the game's state that lives on from one scene to the next
/// </summary>
public static class GlobalScripts
{
    // Level the GamePlay scene loads; the mission selection screens set it
    public static int CurrLevelIndex;
}
