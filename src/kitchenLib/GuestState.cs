/*
 * Guest states valued -1 to 6; angry through happy run 0 to 5, so states can be compared
 * numerically.
 */
namespace kitchenLib
{
    public enum GuestState
    { 
        None = -1,
        angry = 0,
        impatience = 1,
        tension = 2,
        meditative = 3,
        satisfied = 4,
        happy = 5,
        /// <summary>
        /// abduction is 6, above happy, so a check such as state &gt;= satisfied also matches it.
        /// </summary>
        abduction = 6
    }
}
