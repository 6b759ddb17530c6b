namespace BrainO
{
    /// <summary>
    /// Stored in ScoreModel.Type: keep the values.
    /// </summary>
    public enum GameType
    {
        Math,
        Colors,
        Memory,
        Letter
    }

    /// <summary>
    /// Starts at 1, so 0 means no achievement. Stored in UserAchievement.Type: keep the values.
    /// </summary>
    public enum AchievementType
    {
        MathGladiator = 1,
        ColorRockStar,
        TrueDetective,
        EideticMaster,
        EliteGamer
    }

    public enum ScoreManagerType
    {
        LocalDB,
        GameCenter
    }

    public enum AchievementManagerType
    {
        LocalDB,
        GameCenter
    }

    public enum IconAlignEnum
    {
        Left,
        Center,
        Right
    }

    public enum LargeImageValidationType
    {
        Approval,
        Incorrect
    }
}
