/*
 * Contract for showing game push notifications and clearing them all or by id.
 */
namespace notifications
{
	public interface IPushNotificationManager
	{
		void init();
		void showDailyIncomeMessage();
		void showDailyBonusAvailable();
		void showProductsRestored(int seconds);
		void clearAllNotifications();
		void clearNotificationById(int nId);
	}
}
