namespace Server
{
    /// <summary>
    /// Daily visit bonus: on the first visit of a new day the bonus may be taken again,
    /// and the visit counter grows on consecutive days or starts again at 1.
    /// </summary>
    public class SDailyLocation
    {
        private const int DAY = 24 * 60 * 60;

        public void checkBonus()
        {
            ISUser user = LocalServer.instance.user;
            int today = LocalServer.instance.unixTime / DAY;
            int lastDay = user.getDailyReceiveDate() / DAY;
            if (user.getDailyReceive() == 0 || lastDay >= today)
            {
                return;
            }
            user.setDailyCounter(lastDay == today - 1 ? user.getDailyCounter() + 1 : 1);
            user.setDailyReceive(0);
        }
    }
}
