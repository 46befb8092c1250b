/*
 * Difficulty levels; Medium aliases Normal, and Endless is set explicitly to 3.
 */
namespace mapLib
{
    public enum LevelDifficulty
    {
        Easy, 
        Normal,
        Hard,
        /// <summary>
        /// Alias of Normal, value 1, so (LevelDifficulty)1 equals both and ToString may give either
        /// name.
        /// </summary>
        Medium = Normal,
        Endless = 3
    }
}
