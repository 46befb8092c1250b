/*
 * Collects string constants naming UI windows, icons, prefabs and other elements, so code refers
 * to a member instead of repeating a literal. The compiler catches a misspelled member name, but
 * each value must still match exactly the name it is compared against, including case. Being
 * const, the values are compiled into referencing code.
 */
namespace utils
{
	public static class Symbols
	{
        /// <summary>
        /// Most Pic constants hold a value identical to their member name, so renaming the member
        /// alone leaves the string unchanged.
        /// </summary>
        public const string PicBank = "PicBank";
        public const string PicDailyBonus = "PicDailyBonus";
        public const string PicBonusFriend = "PicBonusFriend";
        public const string PicBonusIcon = "PicBonusIcon";
        public const string PicFriendScore = "PicFriendScore";
        public const string PicItemIcon = "PicItemIcon";
        public const string PicMessageBox = "PicMessageBox";
        public const string PicPremiumIcon = "PicPremiumIcon";
        public const string PicRecipeIcon = "PicRecipeIcon";
        public const string PicBoosterIcon = "PicBoosterIcon";
        public const string PicWinGoals = "PicWinGoals";
        public const string PicAskByeWin = "PicAskByeWin";
        public const string PicGuestNeed = "PicGuestNeed";
        /// <summary>
        /// The value is plural, guestWords, unlike the singular member name.
        /// </summary>
        public const string GuestWord = "guestWords";

        public const string PicRewardInf = "PicRewardInf";
        public const string PicWinGate = "PicWinGate";
        public const string PicUnlockMain = "PicUnlockMain";
        public const string PicAllFriendList = "PicAllFriendList";
        public const string PicWinLevelEnd = "PicWinLevelEnd";
        public const string PicWinLevelStart = "PicWinLevelStart";
        public const string PicWinPause = "PicWinPause";

        public const string UI = "UI";

        public const string FriendMapIcon = "FriendMapIcon";
        public const string PicOffer1 = "PicOffer1";
        public const string PicOffer2 = "PicOffer2";
        public const string PicBeatFriend = "PicBeatFriend";
        public const string PicWinOffer = "PicWinOffer";
        public const string PicInviteFriends = "PicInviteFriends";
        public const string BuyInNewShop = "BuyInNewShop";
        public const string MaxItem = "MaxItem";
        public const string PicErrorWindow = "PicErrorWindow";
        public const string PicCell = "PicCell";

        /// <summary>
        /// BACK maps to MainBack, not Back; the member name does not predict the value.
        /// </summary>
        public const string BACK = "MainBack";
        public const string WinOffer1010 = "WinOffer1010";
        public const string WinResultTourney = "WinResultTourney";

        /// <summary>
        /// picHeart and picHeartGuest start with a lower-case p while their neighbours use Pic;
        /// string comparison is case-sensitive by default in .NET.
        /// </summary>
        public const string picHeart = "picHeart";
        public const string picHeartGuest = "picHeartGuest";
        public const string PicKitchen = "PicKitchen";
        public const string PicMoney = "PicMoney";
        public const string PicCrystal = "PicCrystal";
        public const string PicCrystalSmall = "PicCrystalSmall";
        public const string PicGold = "PicGold";

        public const string PicGoldBig = "PicGoldBig";
        public const string PicGoldSmall = "PicGoldSmall";

        public const string TipsIcon = "TipsIcon";
        public const string PicProgressBar = "PicProgressBar";
        /// <summary>
        /// PicRecipe0 to PicRecipe3 differ only in the trailing digit, so a value such as
        /// "PicRecipe" + 2 equals PicRecipe2.
        /// </summary>
        public const string PicRecipe0 = "PicRecipe0";
        public const string PicRecipe1 = "PicRecipe1";
        public const string PicRecipe2 = "PicRecipe2";
        public const string PicRecipe3 = "PicRecipe3";
        public const string ChoiceHero = "ChoiceHero";
        public const string HeroContent = "HeroContent";
        /// <summary>
        /// checkmark and topPanel are lower camel case, unlike the Pic names above.
        /// </summary>
        public const string checkmark = "checkmark";
        public const string topPanel = "topPanel";
        public const string CLIENT = "Client";
        public const string REQUEST_PROGRESS = "RequestProgress";
        public const string LOADER = "Loader";

        // PICS
        public const string RED_CIRCLE_BUTTON = "RedCircleButton";
        public const string BIG_BUTTON_BASE = "BigButtonBase";
        public const string USE_PREMIUM = "UsePremium";
        public const string USE_BOOSTER = "UseBooster";
        public const string BYE_BUTTON_KEY = "ByeButtonKey";
        public const string PIC_ICON_KEY = "PicIconKey";

        //для кругляшков
        public const string FRIEND_TOOLTIP = "FriendTooltip";
        public const string ITEM_TOOLTIP = "ItemTooltip";
        public const string FRIEND_BIG_ICON = "FriendBigIcon";
        public const string FRIEND_CHEKER = "FriendCheker";
        public const string CHECK_BOX = "checkBox";
        /// <summary>
        /// FRIEND_NAME holds justTextField, a value unrelated to its member name.
        /// </summary>
        public const string FRIEND_NAME = "justTextField";
        public const string MESSAGE_WINDOW = "MessageWindow";
        public const string MESSAGE_ITEM = "MessageItem";
        public const string BONUS_LEVEL_START_WINDOW = "BonusLevelStartWindow";
        public const string TASK_ITEM = "TaskItem";
        public const string TUTORIAL_COMPLETE = "TutorialComplete";
        public const string NEW_TECHNICS = "NewTechnics";
        public const string OPEN_ROADBLOCK = "OpenRoadblock";
        public const string BONUS_LEVEL_REWARD = "BonusLevelReward";
        /// <summary>
        /// Client11 equals CLIENT followed by ItemIds.MONSTER_GUEST, which is 11.
        /// </summary>
        public const string CLIENT_MONSTER = "Client11";
        /// <summary>
        /// From here several values differ from their member names: this is PicContinuation, and
        /// OFFER_START_WINDOW is PicWinOfferStart.
        /// </summary>
        public const string CONTINUATION_WINDOW = "PicContinuation";
        public const string BOOSTER_TOOLTIP = "boosterTooltip";
        public const string LOADING_RING = "loadingRing";
        public const string ALIEN_ABDUCTION_FRONT = "alienAbductionFront";
        /// <summary>
        /// ALIEN_ABDUCTION_BACK uses alienVortexBack, not alienAbductionBack, unlike its front
        /// counterpart.
        /// </summary>
        public const string ALIEN_ABDUCTION_BACK = "alienVortexBack";
        public const string OFFER_START_WINDOW = "PicWinOfferStart";

        public const string LEVEL_GOALS_POPUP = "LevelGoalsAnimation";

        /// <summary>
        /// Window constants in this group are named by role but hold Pic-style values, for example
        /// NEW_BANK_WINDOW is PicBankNew and FREE_MONEY_WINDOW is PicPromoWin.
        /// </summary>
        public const string NEW_WINDOW_BUY_ENERGY = "PicNewBuyEnergyWin";
        public const string FREE_MONEY_WINDOW = "PicPromoWin";
        public const string NEW_BANK_WINDOW = "PicBankNew";
        public const string LOBBY_ARROW = "LobbyArrow";
        public const string COOKIES_SHAPE_POPUP = "CookiesShapePopup";
        public const string CHIEF_BONUS_WINDOW = "ChiefBonusWindow";
        public const string WARNING_UPDATE_WINDOW = "WarningUpdateWindow";
        public const string CHEST_OPEN_WINDOW = "ChestOpenWindow";
        /// <summary>
        /// The value spells the count as a digit: Pic3ItemCarryWin.
        /// </summary>
        public const string WND_THREE_ITEM_CARRY = "Pic3ItemCarryWin";
        public const string LABEL_NEW_DISH = "labelNewDish";
        /// <summary>
        /// MESSAGE_TOOLTIP reverses the word order: tooltipMessages.
        /// </summary>
        public const string MESSAGE_TOOLTIP = "tooltipMessages";

        public const string HINT_WINDOW = "HintWindow";

        public const string START_OFFER_BTN = "startOfferButton";
        public const string BEGINNERS_KIT_BTN = "beginnersKitButton";
        /// <summary>
        /// POPUP_LEVEL_COMPLETE is PicLevelComplete and ENERGY_DECREMENT is
        /// PicStartEnergyDecrement, so search by value, not member name, when tracing an asset.
        /// </summary>
        public const string POPUP_LEVEL_COMPLETE = "PicLevelComplete";
        public const string ENERGY_DECREMENT = "PicStartEnergyDecrement";
        public const string REMARKETING_WINDOW = "RemarketingWin";
        /// <summary>
        /// SOUND_PANEL_TUTOR holds only soundPanel, without any tutorial marker.
        /// </summary>
        public const string SOUND_PANEL_TUTOR = "soundPanel";

        /// <summary>
        /// PLAYER_TOURNEY is PlayerItem, with no tournament word in the value.
        /// </summary>
        public const string PLAYER_TOURNEY = "PlayerItem";
        public const string TOURNAMENT_INFO = "PicTournamentInfo";

        /// <summary>
        /// These two share the tournamentIncrement prefix, so a prefix match on the shorter one
        /// also matches the Wnd one.
        /// </summary>
        public const string TOURNAMENT_INCREMENT = "tournamentIncrement";
        public const string TOURNAMENT_INCREMENT_WND = "tournamentIncrementWnd";
        public const string TOURNAMENT_LOBBY = "tournamentLobby";
    }
}
