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
    }
}
