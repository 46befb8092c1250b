namespace mapLib
{
    public enum LevelDifficulty
    {
        Easy, 
        Normal,
        Hard
    }
}
