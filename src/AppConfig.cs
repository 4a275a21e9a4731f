public static class AppConfig
{
    /// <summary>
    /// The release path starts the LG SDK; a start without it opens the main screen directly.
    /// </summary>
    public static bool USE_SDK = true;

    /// <summary>
    /// Each further level of an upgrade costs this many times the last.
    /// </summary>
    public const double COST_DEFINE = 1.1;
}
