/*
 * Lists view states for a daily bonus item; with no explicit values, members number upward from
 * zero in the order declared.
 */
namespace Kitchen
{
    public enum DailyBonusItemViewStatus
    {
        AvailableCasual,
        AvailablePrem,
        UsedPrem,
        UsedCasual,

        currentCasual,
        currentPrem,
        WideCurrentFuture, HighCurrentFuture, WideUsed, HighUsed, WideNotUsed, HighNotUsed,
    }
}
