/// <summary>
/// The tabs in the scene's order, as TabsManager indexes them.
/// </summary>
public enum Tabs
{
    Upgrades,
    Booster,
    Settings
}
