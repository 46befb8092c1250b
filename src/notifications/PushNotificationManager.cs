/*
 * Schedules and cancels local notifications of three fixed kinds through NotificationController,
 * looking up title and body text in localization. Each kind's number serves both as the
 * notification id and as the key for choosing its text, so scheduling a kind again uses the same
 * id. init clears everything at startup.
 */
using Engine.Localization;

namespace notifications {
    /// <summary>
    /// Public ids that callers pass to clearNotificationById. Their values equal the private
    /// constants below, which clearAllNotifications cancels.
    /// </summary>
    public class PushNotification {
        public const int DAILY_INCOME_NID = 1;
        public const int DAILY_BONUS_NID = 2;
        public const int PRODUCTS_RESTORED_NID = 3;
    }

    public class PushNotificationManager : IPushNotificationManager {
        private const int DAILY_INCOME_ID = 1;
        private const int DAILY_BONUS_ID = 2;
        private const int PRODUCTS_RESTORED_ID = 3;

        private readonly ILocalization _localization;

        /// <summary>
        /// Delay for the two daily kinds, in seconds; send multiplies it by 1000.
        /// </summary>
        private int DAY_IN_SECONDS = Engine.Utils.Day;
        private int IMMEDIATELY = 1;

        private int[] notificationsIds = {DAILY_INCOME_ID, DAILY_BONUS_ID, PRODUCTS_RESTORED_ID};

        public PushNotificationManager(ILocalization localization) {
            _localization = localization;
        }

        public void init() {
            clearAllNotifications();
        }

        /// <summary>
        /// Calls ClearNotifications and then also cancels each of the three ids one by one.
        /// </summary>
        public void clearAllNotifications() {
            UnityEngine.Debug.LogFormat("[{0}] CLEAR ALL NOTIFICATIONS", GetType().Name);
            NotificationController.ClearNotifications();
            
            for (int i = 0; i < notificationsIds.Length; i++) {
                NotificationController.CancelNotification(notificationsIds[i]);
            }
        }

        public void clearNotificationById(int nId) {
            UnityEngine.Debug.LogFormat("[{0}] CLEAR NOTIFICATION {1}", GetType().Name, nId);
            NotificationController.CancelNotification(nId);
        }

        public void showDailyIncomeMessage() {
            send(getMessageById(PushNotification.DAILY_INCOME_NID), PushNotification.DAILY_INCOME_NID, DAY_IN_SECONDS);
        }

        public void showDailyBonusAvailable() {
            send(getMessageById(PushNotification.DAILY_BONUS_NID), PushNotification.DAILY_BONUS_NID, DAY_IN_SECONDS);
        }

        /// <summary>
        /// seconds is the delay before the notification shows; for example, 90 becomes 90000 ms in
        /// send.
        /// </summary>
        public void showProductsRestored(int seconds) {
            send(getMessageById(PushNotification.PRODUCTS_RESTORED_NID), PushNotification.PRODUCTS_RESTORED_NID, seconds);
        }

        void send(string message, int id, int delaySeconds) {
            UnityEngine.Debug.LogFormat("[{0}] send push | id={1}, time={2}, msg={3}", GetType().Name, id, delaySeconds, message);
            
            string title = getTitle();
            // The body is looked up again from the id, so the message argument is used only in the
            // log line.
            string bigTxt = getMessageById(id);
            UnityEngine.Color32 color = new UnityEngine.Color32(255, 255, 255, 255);
            // Alpha is zeroed after construction, so the color passed on is white with zero alpha.
            color.a = 0;

            // The delay is in milliseconds here. An int delay above 2147483 seconds overflows when
            // multiplied by 1000.
            NotificationController.SendNotification(id, delaySeconds * 1000, title, bigTxt, color, true, true, true, "notify_icon_big", null, "default");
        }

        string getTitle() {
            if (_localization == null) {
                return "";
            }
			
            return _localization["GAME_TITLE"];
        }

        string getMessageById(int notificationId) {
            // Only variant 1 exists, so each id always maps to one key, for example
            // PUSH_DAILY_INCOME_DESC_1.
            int maxVariants = 1;
            string txt = "";

            switch (notificationId) {
                case PushNotification.DAILY_INCOME_NID:
                    txt = string.Format("PUSH_DAILY_INCOME_DESC_{0}", maxVariants);
                    break;
                case PushNotification.DAILY_BONUS_NID:
                    txt = string.Format("PUSH_DAILYBONUS_DESC_{0}", maxVariants);
                    break;
                case PushNotification.PRODUCTS_RESTORED_NID:
                    txt = string.Format("PUSH_PRODUCTS_RESTORED_DESC_{0}", maxVariants);
                    break;
            }
            
            // Without localization the body is empty, just as the title is in getTitle.
            if (_localization == null) {
                return "";
            }
			
            return _localization[txt];
        }
    }
}
