namespace Server
{
    /// <summary>
    /// Keys of a bonus level in the progress bonus map: "b&lt;id&gt;" -> {s, t, g}.
    /// </summary>
    public static class SBonusLevelProgress
    {
        public const string ID_KEY_PREFIX = "b";
        public const string KEY_STAR_RECORD = "s";
        public const string KEY_EXPIRED_TIME = "t";
        public const string KEY_GOLD_RECORD = "g";
    }
}
