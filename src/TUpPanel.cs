/*
 * Drives the top HUD: currency, key and energy counts, the messages badge, the shop back button,
 * bank and window shortcuts, and reward fly-in animations. InitPanel is the entry point. It stores
 * shop mode and the optional dynamic offer, refreshes everything once, subscribes to user, social
 * and progress events that repeat those refreshes later, and finally publishes itself as instance.
 * OnDestroy removes those subscriptions. Counts are read from app.Game.instance.user, while reward
 * animations use the injected user and helper.
 */
using System;
using Engine;
using Engine.Localization;
using Kitchen;
using Models;
using Net;
using UnityEngine;
using UnityEngine.UI;
using app;
using Server;
using ui;
using UnityEngine.Purchasing;
using Zenject;
using Animations;

public class TUpPanel : MonoBehaviour, IObservable
{
	[SerializeField]
	private Button _btMoney;

	[SerializeField]
	private Button _btKeys;

	[SerializeField]
	private Button _btMessages;

	[SerializeField]
	private Button _btSettings;

	[SerializeField]
	private Button _btBack;

	[SerializeField]
	private Text _messagesCountText;


	[SerializeField]
	private Text _goldCountText;

	[SerializeField]
	private Text _moneyCountText;

	[SerializeField]
	private Text _keysCountText;

	[SerializeField]
	private TEnergy _energyPanel;

	[SerializeField]
	private GameObject _iconBadge;
	[SerializeField]
	private GameObject _messagesCountPanel;

	[Inject]
	readonly IUIManager _uiManager;

	[Inject]
	readonly ILanguageSource _languageSource;

	[Inject]
	readonly Social.ISocialManager _socialManager;

	[Inject]
	readonly IServerFacade _serverFacade;

	[Inject]
	readonly ITFriends _friends;

	[Inject]
	readonly IMUser _user;

	[Inject]
	readonly RewardsAnimationHelper _rewardsAnimationHelper;

	[SerializeField] private Transform _goldRewardHolder;

	[SerializeField] private Animator _goldRewardAnimation;

	[SerializeField] private Transform _moneyRewardHolder;

	[SerializeField] private Animator _moneyRewardAnimation;

	[SerializeField] private Transform _energyRewardHolder;

	[SerializeField] private Animator _energyRewardAnimation;

	public Action<string, object, object> OnChanged { get; set; }

	public Button BtBack {
		get {
			return _btBack;
		}
	}

	public GameObject iconBadge {
		get {
			return _iconBadge;
		}
	}

	public bool IsInShop { get; private set; }

	/// <summary>
	/// Static handle set at the end of InitPanel; each panel's Awake resets it to null.
	/// </summary>
	public static TUpPanel instance;

	private TDynamicOffer _dynamicOffer;

	/// <summary>
	/// Keeps instance null until this panel has finished InitPanel.
	/// </summary>
	void Awake(){
		instance = null;
	}

	private void onFriendsLoaded(){
		Debug.Log("Friends Loaded Successfully");
	}

	/// <summary>
	/// Each call adds another subscription to every event, and OnDestroy removes one of each, so
	/// several calls leave handlers that run more than once.
	/// </summary>
	public void InitPanel(bool isInShop, TDynamicOffer dynOffer = null)
	{
		IsInShop = isInShop;
		_dynamicOffer = dynOffer;
		updateTexts();
		startDynamicOffer();
		checkBuyAgain();
		updateMessage();
		checkBankNPay();
		SetBackButton();
		app.Game.instance.user.OnChanged += onUserDataChange;
		Social.SocialManager.OnLogin += onSocialLogin;
		Social.SocialManager.OnLogout += onSocialLogout;
		Social.SocialManager.OnFriendsLoaded += onFriendsLoaded;
		SyncProgressManager.onProgressUiUpdate += onProgressUiUpdate;
		instance = this;
	}

	private void SetBackButton()
	{
		// In shop mode the back button is shown, along with the object of the first Image found
		// from the button upward; outside the shop both are hidden.
		if (IsInShop)
		{
			_btBack.gameObject.SetActive(true);
			_btBack.gameObject.GetComponentInParent<Image>().gameObject.SetActive(true);
		}
		else
		{
			_btBack.gameObject.SetActive(false);
			_btBack.gameObject.GetComponentInParent<Image>().gameObject.SetActive(false);
		}
	}

	private void onProgressUiUpdate(ProgressUpdateType type)
	{
		// Only TopPanel progress updates refresh the counts; other types are ignored.
		if( type == ProgressUpdateType.TopPanel)
			updateTexts();
	}

	private void onSocialLogin(){
		updateMessage();
	}

	private void onSocialLogout(){
		updateMessage();
		// Logging out also destroys the BankNPay icon, if one exists.
		if(Kitchen.BankNPayIcon.instance != null)
			Kitchen.BankNPayIcon.instance.destroy();
	}

	private void onUserDataChange (string field, object o, object arg3) {
		// Message events refresh the badge and counts, "userUpdated" rechecks both offers, and
		// "rewardAnimations" queues animations; other fields are ignored.
		switch (field) {	
        case "notifyMessages":
        case "updateMessagesCount":
			updateMessage();
            updateTexts();
            break;
        case "userUpdated":
			startDynamicOffer();
			checkBankNPay();
			break;
		case "rewardAnimations":
			CheckRewardAnimation();
			break;
        }
	}

	/// <summary>
	/// Hides the animator object that the gold FinishCallback activated; the money and energy
	/// handlers do the same for their own animators.
	/// </summary>
	public void OnGoldAnimationEnd()
	{
		_goldRewardAnimation.gameObject.SetActive(false);
	}
	
	public void OnMoneyAnimationEnd()
	{
		_moneyRewardAnimation.gameObject.SetActive(false);
	}

	public void OnEnergyAnimationEnd()
	{
		_energyRewardAnimation.gameObject.SetActive(false);
	}

	private void CheckRewardAnimation()
	{
		// Each pending reward goes to the helper with the holder for its type, and types other
		// than gold, money and energy are skipped. animationInfo is declared inside the loop, so
		// each FinishCallback captures its own entry. On finish, the callback calls
		// UpdateRewardAnimations on that entry and activates the matching animator.
		for (var i = 0; i < _user.RewardAnimations.Count; i++)
		{
			var animationInfo = _user.RewardAnimations[i];
			switch (animationInfo.RewardType)
			{
				case RewardAnimationType.Gold:
					_rewardsAnimationHelper.AddRewardAnimation(new RewardAnimationData
					{
						RewardType = animationInfo.RewardType,
						ParentHolder = _goldRewardHolder,
						From = animationInfo.From,
						FinishCallback = () =>
						{
							_user.UpdateRewardAnimations(animationInfo, true);
							_goldRewardAnimation.gameObject.SetActive(true);
						}
					});
					break;
				case RewardAnimationType.Money:
					_rewardsAnimationHelper.AddRewardAnimation(new RewardAnimationData
					{
						RewardType = animationInfo.RewardType,
						ParentHolder = _moneyRewardHolder,
						From = animationInfo.From,
						FinishCallback = () =>
						{
							_user.UpdateRewardAnimations(animationInfo, true);
							_moneyRewardAnimation.gameObject.SetActive(true);
						}
					});
					break;
				case RewardAnimationType.Energy:
					_rewardsAnimationHelper.AddRewardAnimation(new RewardAnimationData
					{
						RewardType = animationInfo.RewardType,
						ParentHolder = _energyRewardHolder,
						From = animationInfo.From,
						FinishCallback = () =>
						{
							_user.UpdateRewardAnimations(animationInfo, true);
							_energyRewardAnimation.gameObject.SetActive(true);
						}
					});
					break;
			}
		}
	}

	public void goldBankPressed(){
		// The three bank handlers differ only in the first BankModel.show argument: 1 for gold, 0
		// for money and 2 for boosters.
		BankModel.show(1, _uiManager, -1, _serverFacade, null);
	}
	
	public void moneyBankPressed(){
		BankModel.show(0, _uiManager, -1, _serverFacade, null);
	}

	public void boosterBankPressed() {
		BankModel.show(2, _uiManager, -1, _serverFacade, null);
	}

	public void buyEnergyPressed(){
		_uiManager.showWindow(typeof(TBuyEnergy), -1, null, true);
	}

	public void buyKeysPressed(){
		_uiManager.showWindow(typeof(KeyInfoPopupWindow), -1, null, true);
	}

	public void messagesPressed()
	{
		_uiManager.showWindow(typeof(MessageWindow), -1, null, true);
	}
	
	public void settingsPressed()
	{
		showSettingsWindow();
	}

	private void showSettingsWindow()
	{
		_uiManager.showWindow(typeof(SettingsWindow), -1, null, true);
	}

	public void updateTexts() {
		// Counts come from the global game user, not the injected _user.
		_goldCountText.text = app.Game.instance.user.gold.ToString();
		_moneyCountText.text = app.Game.instance.user.money.ToString();
		_keysCountText.text = app.Game.instance.user.starKeys.ToString();
		_energyPanel.updateUnlimitedEnergy();
		_energyPanel.update();
	}

	private void updateMessage(){
		int messagesCount = app.Game.instance.user.countMessages;
		_messagesCountText.text = messagesCount.ToString();
		// The badge shows only when there is at least one message and the player is logged in.
		_messagesCountPanel.gameObject.SetActive(messagesCount > 0 && _socialManager.isLoggedIn);
	}

	public void checkBuyAgain(){
		if (IsInShop)
		{
			return;
		}
		// The buy-again offer is skipped in the shop. Otherwise it shows only when the offer
		// exists, is active and the game is online.
		if (TOfferBuyAgain.instance && TOfferBuyAgain.instance.active && app.Game.instance.isOnline){
			TOfferBuyAgain.instance.show();
		}
	}

	public void checkBankNPay(){
		// The icon is initialized only when the player is logged in and the nPay offer is active.
		if(_socialManager.isLoggedIn && app.Game.instance.user.nPayOfferModel.active()){
			Kitchen.BankNPayIcon.instance.initialize(_languageSource);
		}
	}
	
	public void startDynamicOffer(){
		if (IsInShop)
		{
			return;
		}
		// Unity's bool conversion skips both a missing offer and a destroyed one.
		if (_dynamicOffer){
			_dynamicOffer.initDynamicOffer();
		}
	}

	private void OnDestroy()
	{
		// The game instance may already be gone during teardown, so only that handler is guarded.
		// The static events must always drop this panel, or they would keep calling a destroyed
		// component.
		if (app.Game.instance != null)
		{
			app.Game.instance.user.OnChanged -= onUserDataChange;
		}
		Social.SocialManager.OnLogin -= onSocialLogin;
		Social.SocialManager.OnLogout -= onSocialLogout;
		Social.SocialManager.OnFriendsLoaded -= onFriendsLoaded;
		SyncProgressManager.onProgressUiUpdate -= onProgressUiUpdate;
	}
}
