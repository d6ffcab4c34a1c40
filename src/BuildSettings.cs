/// <summary>
/// flags of the build; the free build shows ads
/// </summary>
public static class BuildSettings
{
    public static bool _isPremium = false;
}
