/*
 * Drives the application's whole lifetime as one object resolved from a Zenject container: the
 * constructor resolves services and XML wrappers, wires static event handlers and seeds
 * PlayerPrefs defaults, and start() launches two coroutines, a per-frame timer pump and
 * gameProcess. gameProcess loads the intro scene, configures the HTTP and server layers from flash
 * vars, downloads and parses the XML data, authorizes, and then loops forever over a FIFO command
 * list. Public methods such as startGame or startShop only enqueue command objects, and
 * gameProcess runs each one to completion as a nested coroutine before taking the next. The
 * resulting scene and window flows (kitchen, shop, world map, win and lose popups) enqueue
 * follow-up commands themselves, and server time is derived from a start offset plus the local
 * timer.
 */
using Engine.DataUpdater;
using UnityEngine;
using System.Collections;
using Server;
using Engine;
using Engine.Time;
using Models;
using shop;
using utils;
using LogSupport;
using Social;
using UnityEngine.SceneManagement;
using Object = System.Object;
using Kitchen;
using analytics;
using Engine.Localization;
using Engine.Net;
using Net;
using Animations;
using buy;
using externalLib;
using itemsLib;
using kitchenLib;
using mapLib;
using notifications;
using Payments;
using Purchases;
using sound;
using LitJson;
using System;
using System.Collections.Generic;
using System.Xml;
using tutorialLib;
using Zenject;
using Debug = UnityEngine.Debug;
using ui;

namespace app {
    public class Game : IGame, ITickable {
		
        /// <summary>
        /// Change notifications raised through WindowModelHelper.safeCall with a key string such as
        /// the field_ constants below or "INGAME_START"/"INGAME_END", plus optional payloads.
        /// </summary>
        public Action<string, Object, Object> OnChanged { get; set; }

        public const string field_friendsProgressUpdate = "friendsProgressUpdate";
        public const string field_flashVarsUpdated = "flashVarsUpdated";
		public const string field_levelEnd = "onLevelEnd";
        public const string field_startWindowsEnded = "startWindowsEnded";
		
		public bool transitionAnimationComplete { get; set; } = true;

		public Dictionary<string, XmlNode> products { get; private set; }
        public Dictionary<string, DishXmlData> dishesRecipes { get; private set; }

		public bool unlockProcess;
        public JsonData[] dataRemarketing;
        /// <summary>
        /// Set in the constructor to the most recently built Game, giving static access to it.
        /// </summary>
        public static Game instance;

        private readonly ISceneManager _sceneManager;
        private readonly ISyncProgressManager _syncProgressManager;
        private ICheckConnectionHelper _checkConnectionHelper;
        private readonly IGameEventsManager _gEventsManager;
        private readonly DiContainer _container;
        private readonly ICoroutineHost _coroutineHost;
        private readonly IUIManager _uiManager;
		private readonly ILog _log;
		private readonly ISocialNetwork _socialNetwork;
		private readonly IHTTPService _httpService;
		private readonly IServerFacade _serverFacade;
		private readonly FlashVars _flashVars;
		private readonly ITime _time;
		private readonly Xmls.GameXmlWrapper _gameXML;
		private readonly Xmls.OffersXmlWrapper _offersXML;
		private readonly Xmls.DailyBonusXmlWrapper _dailyBonusXml;
		private readonly Xmls.TasksXmlWrapper _tasksXml;
		private readonly Xmls.QuestsXmlWrapper _questsXml;
		private readonly Xmls.ItemsXmlWrapper _itemsXml;
		private readonly Xmls.DishesXmlWrapper _dishesXml;
		private readonly Xmls.ShopXmlWrapper _shopXml;
		private readonly TutorialXmlWrapper _tutorialXml;
		private readonly Xmls.ActionsXmlWrapper _actionsXML;
		private readonly Xmls.TournamentXmlWrapper _tourXML;
		private readonly Xmls.SpecialOffersWrapper _specialOffersXML;
		private readonly Xmls.BannersXmlWrapper _bannersXML;
		private readonly Xmls.PaymentsXmlWrapper _paymentsXML;
		private readonly Xmls.LangsXmlWrapper _langsXML;
		private readonly Xmls.BuildingsUpgradeXmlWrapper _buildingsXml;
		private readonly ISocialManager _sManager;
		private readonly TSounds _tSounds;
        private readonly IUnlocksAll _unlocksAll;
        private readonly IPurchasesManager _purchasesManager;
        private readonly TutorialManager _tutorialManager;
        private readonly SoundController _soundController;
        private readonly RewardsAnimationHelper _rewardsAnimationHelper;
        private readonly IPushNotificationManager _pushNotificationManager;

        private TMapNavigator _mapNavigator;		
        /// <summary>
        /// Resolved lazily on first access rather than in the constructor, then cached in
        /// _mapNavigator for all later calls.
        /// </summary>
        public TMapNavigator mapNavigator => _mapNavigator ?? (_mapNavigator = _container.Resolve<TMapNavigator>());
		
		private readonly Tutorial _tutorial;
		private IMUser _user;
        public IMUser user => _user;

        public Xmls.GameXmlWrapper gameXML => _gameXML;
        public Xmls.DailyBonusXmlWrapper dailyBonusXml => _dailyBonusXml;
        public Xmls.TasksXmlWrapper tasksXml => _tasksXml;
        public Xmls.QuestsXmlWrapper questsXml => _questsXml;
        public Xmls.ItemsXmlWrapper itemsXml => _itemsXml;
        public Xmls.DishesXmlWrapper dishesXml => _dishesXml;
        public Xmls.ShopXmlWrapper shopXml => _shopXml;
        public TutorialXmlWrapper tutorialXml => _tutorialXml;
        public Xmls.OffersXmlWrapper offersXML => _offersXML;
        public Xmls.ActionsXmlWrapper actionsXML => _actionsXML;
        public Xmls.TournamentXmlWrapper tourXML => _tourXML;
        public Xmls.SpecialOffersWrapper specialOffersXML => _specialOffersXML;
        public Xmls.BannersXmlWrapper bannersXML => _bannersXML;
        public Xmls.LangsXmlWrapper langsXML => _langsXML;
        public Xmls.BuildingsUpgradeXmlWrapper buildingsXml => _buildingsXml;
        private IQuestsManager _questsManager;
        private ILocalization _localization;

        /// <summary>
        /// Becomes true only after gameProcess has finished its first authorization; onLoginHandler
        /// ignores logins until then.
        /// </summary>
        private bool _isInitializationPassed;
        /// <summary>
        /// Set by the purchases manager's init callback; once true, initProducts returns without
        /// re-registering products.
        /// </summary>
        private bool _productsInitilized;
        private IRateUSPopup _rateUSPopup;
        /// <summary>
        /// Compared with Application.version by VersionComparer to decide whether the forced update
        /// box is shown; filled from the data updater or from flash vars.
        /// </summary>
        private string _activeClientVersion;
        /// <summary>
        /// Friends grouped by level, keyed by the level number as a string, filled by
        /// initFriendsProgress.
        /// </summary>
        public Dictionary<string, List<BaseUser>> friendsMapProgress;
        /// <summary>
        /// Both start at -1 and are set together by initFormAuth or initializationAdapter;
        /// serverTime is meaningful only after one of them has run.
        /// </summary>
        private long _serverTimeAtStart = -1;
        private long applicationStartTime = -1;
        /// <summary>
        /// FIFO command list: addCommand appends, getCommand removes from the front, and
        /// gameProcess polls it once per frame.
        /// </summary>
        private List<object> _commands = new List<object>();
        /// <summary>
        /// Holds the last gift payload between sendGift and its success callback, which appends
        /// this same object to user.sendGift.
        /// </summary>
        private JsonData _giftData;

        public bool _isOnline;
        public bool isOnline {
            get { return _isOnline; }
            // Logs only on an actual change, but always forwards the value to the server facade,
            // even when it is unchanged.
            set {
                if (_isOnline != value) {
                    Debug.Log("IS_ONLINE: " + value);
                }
                _isOnline = value;
                _serverFacade.setOnlineMode(_isOnline);
            }
        }

        public IUnlocksAll getUnlockAll => _unlocksAll;

        public bool isLoggedIn { get { return _socialNetwork.isLoggedIn(); } }

        private bool _paused;
		public bool paused {
			get { return _paused; }
			set { _paused = value; }
		}

        /// <summary>
        /// Stored in PlayerPrefs as 1 or 0; the constructor seeds it to 1 on first launch, so the
        /// tutorial starts enabled by default.
        /// </summary>
        public bool enableTutorial {
            get { return PlayerPrefs.GetInt("tutorialStatus") == 1; }
            // The setter writes the preference first and then reads it back, so the
            // restart-or-stop choice always matches what was stored.
            set {
                PlayerPrefs.SetInt("tutorialStatus", value ? 1 : 0);
                if (enableTutorial) {
                    _tutorialManager.Restart();
                } else {
                    _tutorialManager.Stop();
                }
            }
        }

        /// <summary>
        /// Order matters here: instance is set before any Resolve call, and the install time is
        /// recorded before anything else runs.
        /// </summary>
        public Game(DiContainer container) {
            instance                =   this;            
            _container              =   container;

            friendsMapProgress      =   new Dictionary<string, List<BaseUser>>();
            updateInstallTime();

            container.Resolve<ProgressTransfer>();
            container.Resolve<ILocalServer>().init(container);

            container.Resolve<IResourcesAccruingController>();
            container.Resolve<ITFriends>();
			// Subscribes to static SocialManager events, so these handlers stay attached to this
			// instance for as long as the events exist.
			Social.SocialManager.OnLogin += onLoginHandler;
			Social.SocialManager.OnLoginError += onLoginErrorHandler;
			Social.SocialManager.OnLogout += onLogoutHandler;

			_syncProgressManager = _container.Resolve<ISyncProgressManager>();
			_sManager = _container.Resolve<ISocialManager>();
			_sceneManager = _container.Resolve<ISceneManager>();
			_gEventsManager = _container.Resolve<IGameEventsManager>();
			_coroutineHost = _container.Resolve<ICoroutineHost>();
			_uiManager = _container.Resolve<IUIManager>();
			_log = _container.Resolve<ILog>();
			_socialNetwork = _container.Resolve<ISocialNetwork>();
			_httpService = _container.Resolve<IHTTPService>();
			_serverFacade = _container.Resolve<IServerFacade>();
			_flashVars = _container.Resolve<FlashVars>();
			_time = _container.Resolve<ITime>();
			_gameXML = _container.Resolve<Xmls.GameXmlWrapper>();
			_offersXML = _container.Resolve<Xmls.OffersXmlWrapper>();
			_dailyBonusXml = _container.Resolve<Xmls.DailyBonusXmlWrapper>();
			_tasksXml = _container.Resolve<Xmls.TasksXmlWrapper>();
			_questsXml = _container.Resolve<Xmls.QuestsXmlWrapper>();
			_itemsXml = _container.Resolve<Xmls.ItemsXmlWrapper>();
			_dishesXml = _container.Resolve<Xmls.DishesXmlWrapper>();
			_shopXml = _container.Resolve<Xmls.ShopXmlWrapper>();
			_tutorialXml = _container.Resolve<TutorialXmlWrapper>();
			_actionsXML = _container.Resolve<Xmls.ActionsXmlWrapper>();
			_tourXML = _container.Resolve<Xmls.TournamentXmlWrapper>();
			_specialOffersXML = _container.Resolve<Xmls.SpecialOffersWrapper>();
			_bannersXML = _container.Resolve<Xmls.BannersXmlWrapper>();
            _paymentsXML = _container.Resolve<Xmls.PaymentsXmlWrapper>();
			_langsXML = _container.Resolve<Xmls.LangsXmlWrapper>();
			_buildingsXml = _container.Resolve<Xmls.BuildingsUpgradeXmlWrapper>();
			_localization = _container.Resolve<ILocalization>();
			_tSounds = _container.Resolve<TSounds>();
            _unlocksAll = _container.Resolve<IUnlocksAll>();
            _tutorial = _container.Resolve<Tutorial>();
            _soundController = _container.Resolve<SoundController>();
            _rewardsAnimationHelper = _container.Resolve<RewardsAnimationHelper>();
            _pushNotificationManager = _container.Resolve<IPushNotificationManager>();
            
            // Also subscribes to the concrete PurchasesManager's init event so _productsInitilized
            // tracks whether store products were registered.
            _purchasesManager = _container.Resolve<IPurchasesManager>();
            ((_purchasesManager as PurchasesManager)).onInitManager += onPurchasesManagerInitHandler;

            _container.Resolve<IPurchaseResponsesManager>();
            _container.Resolve<TOfferBuyAgain>();
            
            _tutorialManager = _container.Resolve<TutorialManager>();

			// SyncProgressManager events are static too; a progress update that needs a view
			// refresh leads to re-authorization via onProgressUpdate.
			SyncProgressManager.onProgressUpdate += onProgressUpdate;
			SyncProgressManager.onError += onProgressUpdateError;
			_httpService.onError += onHttpServiceError;

            #region initialize static fields

            // TItem reads its dependencies from static fields, so these must be assigned before
            // any TItem is created.
            TItem._itemsXml = _itemsXml;
			TItem._library = _container.Resolve<ILibrary>();
			TItem._log = _log;
			TItem.tSounds = _tSounds;
			TItem._container = _container;
			TItem._uiManager = _uiManager;
            OnlineChecker.init(_uiManager, _container.Resolve<IReachability>());
            #endregion

            // Built directly rather than resolved from the container.
            _rateUSPopup = new RateUSPopup();

            // First-launch defaults: tutorial on, replay message not yet shown.
            // CheckForReplayerMessage compares against 1, so only an explicit 1 suppresses that
            // message.
            if (!PlayerPrefs.HasKey("tutorialStatus")) {
                PlayerPrefs.SetInt("tutorialStatus", 1);
            }

            if (!PlayerPrefs.HasKey("replayMessageStatus")) {
                PlayerPrefs.SetInt("replayMessageStatus", 0);
            }
        }

		/// <summary>
		/// Records the outcome, so a failed init leaves the flag false and a later initProducts
		/// call tries again.
		/// </summary>
		void onPurchasesManagerInitHandler(bool isSuccess) {
			_productsInitilized = isSuccess;
		}

		/// <summary>
		/// Written only once, so the install timestamp keeps its first-run value across launches.
		/// </summary>
		void updateInstallTime() {
			if(!PlayerPrefs.HasKey(AppConstants.INSTALL_TIME))
				PlayerPrefs.SetInt(AppConstants.INSTALL_TIME, Utils.unixTime());
		}

		void updateLoginTime() {
			if(PlayerPrefsModifyHelper.HasKey("lastLoginTime")) {
				string lastLoginTime = PlayerPrefsModifyHelper.GetString("lastLoginTime", "");
				var currentTime = DateTime.Now.Date;
				var lastLoginUnixTime = Utils.UnixTimeStampToDateTime(int.Parse(lastLoginTime)).Date;
				if(currentTime > lastLoginUnixTime) {
					user.updateTask(TaskType.daysCombo, 1, true);
				}
			}
		}
		
		void logInstall() {
			InstallController installController = _container.Resolve<InstallController>();
			installController.tryToSendData(_serverFacade);
		}

		/// <summary>
		/// Reads the attribute named by productID (for example "purchase_id") from the payment
		/// node; an empty or missing value returns null. The same attribute value is used for the
		/// Unity, App Store and Play Market ids.
		/// </summary>
		Purchases.ProductID GetProduct(string productID, XmlNode prodNode) {
			if(!string.IsNullOrEmpty(XmlDataAdapter.attrAsString(prodNode, productID))) {
				var product = new Purchases.ProductID()
					{
						unityID = XmlDataAdapter.attrAsString(prodNode, productID),
						appStoreID = XmlDataAdapter.attrAsString(prodNode, productID),
						playMarketID = XmlDataAdapter.attrAsString(prodNode, productID)
					};

				// purchase_type "c", "nc" and "s" map to Consumable, NonConsumable and
				// Subscription; a missing attribute means Consumable, and any other value leaves
				// type unset here.
				if(!string.IsNullOrEmpty(XmlDataAdapter.attrAsString(prodNode, "purchase_type"))) {
					switch(XmlDataAdapter.attrAsString(prodNode, "purchase_type")) {
						case "c":
							product.type = global::UnityEngine.Purchasing.ProductType.Consumable;
							break;
						
						case "nc":
							product.type = global::UnityEngine.Purchasing.ProductType.NonConsumable;
							break;
						
						case "s":
							product.type = global::UnityEngine.Purchasing.ProductType.Subscription;
							break;
					}
				} else {
					product.type = global::UnityEngine.Purchasing.ProductType.Consumable;
				}
				return product;
			}
			return null;
		}

		/// <summary>
		/// Skips the call when products are already registered or the payments XML gives no payment
		/// list, for example before the XML has loaded.
		/// </summary>
		void initProducts() {
            if (_productsInitilized || _paymentsXML?.getPayments() == null) {
                return;
            }

			var paymentNodes = _paymentsXML.getPayments();
			List<Purchases.ProductID> prodIds = new List<Purchases.ProductID>();
			Purchases.ProductID prodId = null;

			// Each payment node can add up to two products, one from purchase_id and one from
			// old_purchase_id, so a node with both attributes registers two entries.
			foreach(XmlNode paymentNode in paymentNodes) {
				prodId = GetProduct("purchase_id", paymentNode);
				if(prodId != null) {
					prodIds.Add(prodId);
				}

				prodId = GetProduct("old_purchase_id", paymentNode);
				if(prodId != null) {
					prodIds.Add(prodId);
				}
			}

            // The purchases manager is initialized only if at least one id was found, using the
            // user id and the request URL with "/mo/vp" appended.
            if (prodIds.Count > 0) {
                Debug.Log("Try init products... ");
                _purchasesManager.init(_flashVars.getVar(FlashVars.USER_ID, null).ToString(), prodIds.ToArray(),
                    _flashVars.getVar(FlashVars.REQUEST_URL, null).ToString() + "/mo/vp");
            }
		}

        private void onLogoutHandler() {
            _log.log("[ Game :: onLogoutHandler ]");
           
			ShowLogOutFBPopup();
		}

		/// <summary>
		/// Before gameProcess has finished its first authorization this does nothing; gameProcess
		/// calls it itself once initialization has passed.
		/// </summary>
		private void onLoginHandler() {
            if (!_isInitializationPassed) {
                return;
			}

			_log.log("[ Game ::onLoginHandler ]");
			
            var new_user = _flashVars.getVar(FlashVars.USER_ID, null).ToString();
            var old_user = _flashVars.getVar(FlashVars.OWNER_ID, null).ToString();
            // A different account logged in, so per-user state is wiped (coroutines, cached XML
            // state, local data, flash vars, map, windows, quests) and the "app" scene is reloaded
            // with the new user id as the only flash var kept.
            if (new_user != old_user) {
                _coroutineHost.StopAllCoroutines();
                AutoFBLogin = true;
                _dailyBonusXml.Reset();
                _shopXml.Reset();
                LocalDataManager.reset();
                _flashVars.reset();
                _flashVars.setVar(FlashVars.USER_ID, new_user);
                mapNavigator.reset();
                _uiManager.closeAll(null);
                (_questsManager ?? (_questsManager = _container.Resolve<IQuestsManager>())).QuestsManagerReset(false);
                _sceneManager.loadScene("app", LoadSceneMode.Single);
            } else {
                // Same account: refresh flash vars from the server when online. The connect popup
                // is shown only when AutoFBLogin is false.
                OnlineChecker.checkOnline(() => {
                    _serverFacade.flashvarsGet(onGetFlashVarsComplete, onGetFlashVarsError, _flashVars.getVar(FlashVars.USER_ID, null).ToString(), LocalDataManager.getOneTimeOffersIds());
                }, false, null);

                if (!AutoFBLogin) {
                    ShowAdditionalFBPopups();
                }
            }
        }

        /// <summary>
        /// Shows the connect/disconnect window with false as its data; ShowAdditionalFBPopups shows
        /// the same window with true.
        /// </summary>
        private void onLoginErrorHandler()
        {
            var data = new object[] { false };
            var win = _uiManager.showWindow(typeof(TFBConnectDiscconectWindow), WINDOW_DEPTH.WINDOW_4);
            win.setData(data);
        }

        private void ShowLogOutFBPopup()
        {
            _uiManager.showWindow(typeof(TFBLogOutWindow), WINDOW_DEPTH.WINDOW_4);
        }

        public void ShowAdditionalFBPopups() {
            var data = new object[] {true};
            var win = _uiManager.showWindow(typeof(TFBConnectDiscconectWindow), WINDOW_DEPTH.WINDOW_4);
            win.setData(data);
        }

        /// <summary>
        /// Calls back false on null input or when star keys are short. When affordable, the
        /// analytics purchase event is sent before the server call, and keys are deducted only in
        /// the success callback.
        /// </summary>
        public void byePost(Post postData, Action<bool> onResultCallback) {
            if(postData == null) {
                _log.logError("byePost error!");
                onResultCallback(false);
                return;
            }
            // Example: with 10 keys and a price of 7 the request goes out and success leaves 3;
            // with 5 keys the callback gets false and nothing is sent.
            if(user.starKeys >= postData.GetPrice()) {
                DevToDevController.instance.inAppPurchase("idBlockpost_" + postData.Id, "posts", 1, new Dictionary<string, int> { { "keys", postData.GetPrice() } });
                _serverFacade.postOpen((result) => {
                    _user.starKeys -= postData.GetPrice();
                    onResultCallback(true);
                }, (error) => {
                    onResultCallback(false);
                }, postData.Id);
            } else {
                onResultCallback(false);
                _log.log("Не хватает ключей!");
            }
        }

        /// <summary>
        /// The third argument of OnChanged is cast to bool and becomes isOnline; each switch to
        /// online retries product registration, which initProducts skips once products are
        /// registered.
        /// </summary>
        private void initConnectionChecker() {
            _checkConnectionHelper = _container.Resolve<ICheckConnectionHelper>();
            _checkConnectionHelper.OnChanged += (t,a,s) =>
            {
                isOnline = (bool)s;
                if (isOnline)
                    initProducts();
            };
            _checkConnectionHelper.init();
        }

        /// <summary>
        /// Called once after construction; it starts the connection checker, the per-frame timers
        /// and the main gameProcess coroutine, then attaches window open and close sounds.
        /// </summary>
        public void start() {
			// changing this value to -1 from 30 (default) fixes sleeping issue
			Screen.sleepTimeout = -1;
			initConnectionChecker();
            _coroutineHost.StartCoroutine(updateTimers());			
            _coroutineHost.StartCoroutine(gameProcess());            
            _sManager.init();

            _uiManager.onShowWindow += window => { _tSounds.PlaySound(SoundConstants.POPUP_DOWN); };
			_uiManager.onCloseWindow += window => { _tSounds.PlaySound(SoundConstants.POPUP_UP); };
        }
        
        public IUIManager UiManager => _uiManager;

        #region flashVars and server methods

        private void onGetFlashVarsError(string obj) {
			_log.logWarning("onGetFlashVarsError" + obj);
		}

		/// <summary>
		/// Applies fresh flash vars and returns early when the client version is outdated, leaving
		/// the HTTP and server layers untouched. Otherwise server time is re-derived and both
		/// layers are re-initialized with the new auth key and URLs before listeners get
		/// field_flashVarsUpdated.
		/// </summary>
		private void onGetFlashVarsComplete(Object obj ) {
			bool isReady = _flashVars.update((JsonData) obj );
			_activeClientVersion = _flashVars.getVar(FlashVars.ACTIVE_CLIENT_VERSION, null).ToString();

			if(checkForToUpdateClient()) {
				return;
			}

			initializationAdapter();

			_httpService.init(_flashVars.getVar(FlashVars.AUTH_KEY, null).ToString(), HTTPService.REQUEST_ATTEMPTS);
			_serverFacade.initialization(
				_socialNetwork.getUserId(),
				_flashVars.getVar(FlashVars.AUTH_KEY, null).ToString(),
				_flashVars.getVar(FlashVars.REQUEST_URL, null).ToString(),
				_flashVars.getVar(FlashVars.URL_FOR_LOGGING, null).ToString(),
                _httpService.session );
			
			WindowModelHelper.safeCall(OnChanged, field_flashVarsUpdated, isReady);
		}
		
		/// <summary>
		/// When the synced progress requires a view refresh, the current map in the main menu view
		/// is dropped and the user is re-authorized and rebuilt through viewLiteUpdate.
		/// </summary>
		private void onProgressUpdate(bool needViewUpdate) {
			if(needViewUpdate) {
				Window window = _uiManager.findWindow(typeof (MainMenuWindow));
				IMainMenuView view = window?.view as IMainMenuView;
				view?.deleteCurrentMap();
				viewLiteUpdate();
			}
		}

        private void onProgressUpdateError(string error) {

		}

		/// <summary>
		/// Code 112 shows the multisession box only when the client version is current; its button
		/// re-fetches flash vars once online. Code 112 with an outdated client does nothing here,
		/// and every other code is logged.
		/// </summary>
		private void onHttpServiceError(string error) {
			int errorCode = parseErrorCode(error);

			if(errorCode == 112) {
				if(VersionComparer.isCurrentVersionActual(_activeClientVersion, Application.version)) {
                    _uiManager.showWindow(typeof (TMessageBoxWindow), WINDOW_DEPTH.WINDOW_4,
                        (wnd, res) => OnlineChecker.checkOnline(() =>
                        {
                            _serverFacade.flashvarsGet(onGetFlashVarsComplete, onGetFlashVarsError,
                                _flashVars.getVar(FlashVars.USER_ID, null).ToString(),
                                LocalDataManager.getOneTimeOffersIds());
                        }, false, null)).setData(_localization["ERROR"] + ": " + errorCode, _localization["MULTISESSION_MESSAGE"], _localization["MULTISESSION_BUTTON"]);
                }
			} else {
				_log.logErrorFormat("HTTP_SERVICE_ERROR: {0}", errorCode);
			}
		}

		/// <summary>
		/// Example: "errorCode: 112" gives Substring(11) = "112", which parses to 112; a message
		/// without that prefix gives -1, and a prefix followed by non-numeric text gives -2.
		/// </summary>
		private int parseErrorCode(string errorMsg) {
			string errorCode = "-1";
			if( errorMsg.StartsWith("errorCode: ") ) {
				errorCode = errorMsg.Substring(11);
			}

			int val;
			if( !int.TryParse(errorCode, out val) ) {
				val = -2;
			}

			return val;
		}

		/// <summary>
		/// Re-authorizes, then resets the default map page, re-initializes the navigator, user and
		/// tutorial in that order once the server answers.
		/// </summary>
		private void viewLiteUpdate() {
			_coroutineHost.StartCoroutine(authorizeClient(() =>
			{
				mapNavigator.defaultPage = -1;
				mapNavigator.init();
				initUser();
                _tutorialManager.Reset();
				_tutorialManager.Initialization();
            }));
		}

		#endregion

		/// <summary>
		/// Pumps the timers manager once per frame for the whole app lifetime; it is started from
		/// start() and never exits.
		/// </summary>
		private IEnumerator updateTimers() {
			ITimersManager timersManager = _container.Resolve<ITimersManager>();
			while(true) {
				timersManager.update();
				yield return null;
			}
        }

		/// <summary>
		/// Gives the user every shop item of the current map that the server item data lacks or
		/// lists with count "c" equal to 0, each as count 1 and upgrade 0, and records it through
		/// addItem with -1.
		/// </summary>
		public void initPlayerLocationItems() {
			SItem serverItem = new SItem();
			List<MItem> itemsList = new List<MItem>();

			JsonData itemData = serverItem.getItems();
			List<XmlNode> list = _shopXml.GetItemsByLocation(mapNavigator.currentMapId);
            for (int i = 0; i < list.Count; i++) {
				string id = XmlDataAdapter.attrAsString(list[i], "id");

				if(!itemData.hasOwnProperty(id) || (itemData.hasOwnProperty(id) && (int) itemData[id]["c"] == 0)) {
					var item = new MItem(int.Parse(id), _itemsXml, _gameXML) { count = 1, upgrade = 0 };
					itemsList.Add(item);
					serverItem.addItem(item.code.ToString(), -1, false);
				}
			}
			// All qualifying items are added to the user in one batch after the loop.
			_user.items.add(itemsList);       
        }

        /// <summary>
        /// Startup sequence: localization and audio, intro scene, HTTP and server setup, URLs, XML
        /// update and load, products, logs, install report, resources, date strings, server-time
        /// adapter, authorization. It then enters the command loop.
        /// </summary>
        private IEnumerator gameProcess() {
            _localization.load();
            _tSounds.UpdateAudioPreferences();
            var ap = _sceneManager.loadScene("intro", LoadSceneMode.Single);
            while (ap.isDone == false) {
				yield return null;
			}
            var introWindow = _uiManager.showWindow(typeof (IntroWindow), 0);
			IIntroModel introModel = (IIntroModel) introWindow.model;

			_httpService.init(_flashVars.getVar(FlashVars.AUTH_KEY, null).ToString(), HTTPService.REQUEST_ATTEMPTS);
			
			_serverFacade.initialization(
				_socialNetwork.getUserId(),
				_flashVars.getVar(FlashVars.AUTH_KEY, null).ToString(),
				_flashVars.getVar(FlashVars.REQUEST_URL, null).ToString(),
				_flashVars.getVar(FlashVars.URL_FOR_LOGGING, null).ToString(),
                _httpService.session );

            configureUrls();

            // Each nested coroutine is awaited, so the XML data is loaded before products, logs or
            // authorization are touched.
            yield return _coroutineHost.StartCoroutine(updateData(introModel));

            yield return null;

            if (isOnline)
                initProducts();
            
            yield return null;

            yield return _coroutineHost.StartCoroutine(sendLogs(introModel));

            logInstall();
			initResoursesController();				
			init();

			initializationAdapter();
			yield return null;
			
			yield return _coroutineHost.StartCoroutine(authorizeClient());
			yield return null;

            // Set only after authorization has produced _user, which onLoginHandler and the quests
            // manager rely on.
            _isInitializationPassed = true;

            if (_socialNetwork.isLoggedIn()) {
                onLoginHandler();
            }

            _syncProgressManager.init();
			_questsManager  =   _container.Resolve<IQuestsManager>();
            // A level-0 user gets the start screen and agreement popup directly; anyone else is
            // sent to the world map through the command queue, reusing the intro's load process.
            if (_user.level == 0) {
                introModel.closeByTap();
                _uiManager.showWindow(typeof (TStartScreenWindow), WINDOW_DEPTH.DEFAULT);

                AgreementPopupWindow.show(_uiManager);
            }
            else {
                addCommand(new StartWorldMapData {ap = ap, model = introModel});
            }

            // Waits at least one frame before each poll, and each command's coroutine is awaited,
            // so commands queued while one runs are handled afterwards in FIFO order.
            while (true) {
                object command = null;
                while (command == null) {
                    yield return null;
                    command = getCommand();
                }

                if (command is StartMenuData) {
                    yield return _coroutineHost.StartCoroutine(processStartLoadMenu((StartMenuData) command, introModel));
                } else if (command is StartKitchenData) {
                    yield return _coroutineHost.StartCoroutine(processStartKitchenWindow((StartKitchenData) command));
                } else if (command is StartGameData) {
                    StartGameData startGameData = (StartGameData) command;
                    // A null tryRecipe means a normal level and sends ingame sound data; otherwise
                    // training sound data is sent.
                    SoundVO soundData = startGameData.startKitchenData.tryRecipe == null
                        ? new SoundVO { ingame = true }
                        : new SoundVO { training = true };
                    WindowModelHelper.safeCall(OnChanged, "INGAME_START", soundData);
                    yield return _coroutineHost.StartCoroutine(processKitchen(startGameData));
                } else if (command is StartShopData) {
                    WindowModelHelper.safeCall(OnChanged, "INGAME_START", new SoundVO { shop = true });
                    yield return _coroutineHost.StartCoroutine(processShop((StartShopData) command));
                } else if (command is StartWorldMapData) {
                    yield return _coroutineHost.StartCoroutine(processWorldMap((StartWorldMapData) command, introModel));
                } else if (command is LoadWorldMapData) {
                    yield return _coroutineHost.StartCoroutine(processWorldMapLoad((LoadWorldMapData) command));
                } else if (command is ShowWinWnd) {
                    WindowModelHelper.safeCall(OnChanged, "INGAME_END");
                    yield return _coroutineHost.StartCoroutine(processWin((ShowWinWnd) command));
                } else if (command is ShowLoseWnd) {
                    WindowModelHelper.safeCall(OnChanged, "INGAME_END");
                    yield return _coroutineHost.StartCoroutine(processLose((ShowLoseWnd) command));
                } else if (command is ShowQuestWnd) {
                    yield return _coroutineHost.StartCoroutine(processQuestsWnd((ShowQuestWnd) command));
                } else if (command is ShowMessageBox) {
                    yield return _coroutineHost.StartCoroutine(processMessageBox((ShowMessageBox) command));
                } else if (command is StartUpgradeBuildingData) {
                    yield return _uiManager.showWindow(typeof (TransitionScreenWindow), WINDOW_DEPTH.WINDOW_5).setData("buildingupgrade", null, null, null);
                }
            }
        }

        /// <summary>
        /// Loads the menu scene while feeding its progress to the intro model, then runs the client
        /// version check once loading is done.
        /// </summary>
        private IEnumerator processStartLoadMenu(StartMenuData menuData, IIntroModel introModel) {
            menuData.ap = _sceneManager.loadScene("menu", LoadSceneMode.Single);
            while (menuData.ap.isDone == false) {
                introModel.setProgressSource(menuData.ap, 0.66f, menuData.ap.progress);
                yield return null;
            }
            while (menuData.ap.isDone == false) {
                yield return null;
            }

            checkForToUpdateClient();
            yield return null;
        }

		/// <summary>
		/// Returns true and shows a box that cannot be closed when the running version is not the
		/// active one; both "ok" and "cancel" open the store page for the bundle id.
		/// </summary>
		private bool checkForToUpdateClient() {
            if (!VersionComparer.isCurrentVersionActual(_activeClientVersion, Application.version)) {
                IMessageBoxModel messageBox = (IMessageBoxModel) _uiManager.showWindow(typeof(TMessageBoxWindow), WINDOW_DEPTH.WINDOW_4, (wnd, res) =>
                {
                    if ("ok".Equals(res) || "cancel".Equals(res)) {
                        Application.OpenURL(AppConstants.STORE_PREFFIX + AppConstants.BUNDLE_ID);
                    }
                }).setData(_localization["UPDATE_TITLE"], _localization["UPDATE_TEXT"], _localization["UPDATE_BUTTON"]).model;
                messageBox.disableClose = true;
                return true;
			}

			return false;
		}

        /// <summary>
        /// Adds unlock ids 0 through 14. Users past level 0, or with the tutorial disabled, go
        /// through the start windows; a level-0 user with the tutorial on is sent straight into the
        /// kitchen for the current map's level.
        /// </summary>
        public void showStartWindowClosed(IWindowModel winModel) {
            for (int i = 0; i < 15; i++) {
                _unlocksAll.addUnlock(i);
            }

            if (_user.level > 0) {
                _coroutineHost.StartCoroutine(processStartWindows());
                if (winModel != null) {
                    _uiManager.closeWindow(winModel, null);
                }
            } else {
                if (!enableTutorial) {
                    _coroutineHost.StartCoroutine(processStartWindows());
                    if (winModel != null) {
                        _uiManager.closeWindow(winModel, null);
                    }
                    return;
                }

                // The StartKitchenData built here has empty booster and premium arrays and the
                // location for the user's level on the current map; introModel stays null when no
                // intro window is open.
                _user.getChestId();
                IIntroModel introModel = null;
                Window introWindow = _uiManager.findWindow(typeof (IntroWindow));
                if(introWindow != null) {
                    introModel = (IIntroModel) introWindow.model;
                }
                StartKitchenData startKitchenData = new StartKitchenData
                {
                    boosters = new XmlNode[0],
                    map = mapNavigator.currentMap,
                    mapId = mapNavigator.currentMapId,
                    premium = new XmlNode[0],
                    location = mapNavigator.currentMap.getLevel(_user.level)
                };
                addCommand(new StartGameData {startKitchenData = startKitchenData, introModel = introModel });
            }

            // Here enableTutorial is read again, so the tutorial is reset and reinitialized for
            // any level whenever it is enabled.
            if (enableTutorial) {
                _tutorialManager.Reset();
                _tutorialManager.Initialization();
            }
        }

        /// <summary>
        /// Waits for the StartWindowsStack to report completion, notifies field_startWindowsEnded,
        /// then queues a world map load unless the active scene is already "worldmap".
        /// </summary>
        private IEnumerator processStartWindows() {
			StartWindowsStack windows = _container.Resolve<StartWindowsStack>();
			bool finished = false;
			_coroutineHost.StartCoroutine(windows.start(() =>
			{
				finished = true;
			}));

			while(!finished) {
				yield return null;
			}
            
			WindowModelHelper.safeCall(OnChanged, field_startWindowsEnded, null);

			if (!UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("worldmap")) {
				loadWorldMap(null);
			}
		}

        /// <summary>
        /// A hero value of 0 is replaced with 2 and sent to the server, and the birthday is sent
        /// only after that call succeeds; otherwise the birthday is sent immediately. Analytics
        /// receives the level shifted by one, so level 0 is reported as 1.
        /// </summary>
        private void initUser() {
            if (_user.hero == 0) {
                _user.hero           =   2;
                _serverFacade.selectHero(res => sendBirthDayonFB(), null, _user.hero.ToString());
            }else{
                sendBirthDayonFB();
            }

			DevToDev.Analytics.ActiveUser.SetUserData(new Dictionary<string, object> { { "currentLevel", _user.level + 1 }, { "age", _user.age }, { "photo", _user.imageUrl }, { "gender", (_user.genderInt == 0 ? DevToDev.Gender.Male : DevToDev.Gender.Female)} });
        }

        private void sendBirthDayonFB() {
            // Only for the FB social network, and only when the server has no birthday yet but the
            // user has a local one.
            if (_flashVars.getVar("SOCIAL_NETWORK", null).ToString() == "FB" && string.IsNullOrEmpty(user.serverBirthDay) && !string.IsNullOrEmpty(user.birthday)) {
                _serverFacade.sendBirthday(null, null, user.birthday);
            }
        }

        /// <summary>
        /// Shows a message box whose result callback runs onOk when one was supplied; there is no
        /// message-box button label.
        /// </summary>
        private IEnumerator processMessageBox(ShowMessageBox showMessageBoxData) {
			yield return _uiManager.showWindow(typeof (TMessageBoxWindow), WINDOW_DEPTH.DEFAULT, (sender, result) =>
			{
                if (showMessageBoxData.onOk != null) {
                    showMessageBoxData.onOk();
				}
			}, true).setData(showMessageBoxData.title, showMessageBoxData.message, null);
        }

        /// <summary>
        /// A non-negative shopAfterLocID moves currentLevelId one past it, for example 4 becomes 5,
        /// and recomputes the shop's kitchen map id for that level.
        /// </summary>
        private IEnumerator processShop(StartShopData startShopData) {
            if (startShopData.startKitchenData.shopAfterLocID >=0) {
                _user.currentLevelId = startShopData.startKitchenData.shopAfterLocID + 1;

                startShopData.startKitchenData.mapId = ShopHelper.checkNeedKitchen(_gameXML, _user.currentLevelId);
            }

            KitchenResult shopResult = null;

            yield return _uiManager.showWindow(typeof (TransitionScreenWindow), WINDOW_DEPTH.WINDOW_5).setData("shop", typeof(ShopWindow), null, null);

            Window shopWindow = _uiManager.findWindow(typeof (ShopWindow));

            // The close handler clears onClosed after its first run, so the result is taken once
            // and listeners get INGAME_END.
            shopWindow.onClosed += (sender, result) => {
                WindowModelHelper.safeCall(OnChanged, "INGAME_END");
                shopResult = (KitchenResult) result;
                shopWindow.onClosed = null;
            };

            // Waits first until the shop model is initialized and then until the window closes,
            // before the transition back to the menu.
            while (!((IShopModel) shopWindow.model).initialized) {
                yield return null;
			}

			while(shopResult == null) {
				yield return null;
			}

            yield return _uiManager.showWindow(typeof (TransitionScreenWindow), WINDOW_DEPTH.WINDOW_5).setData("menu", null, null, null);
        }

        /// <summary>
        /// Runs the transition to the world map window, then calls the optional completion
        /// callback.
        /// </summary>
        private IEnumerator processWorldMapLoad(LoadWorldMapData worldMapData) {
            yield return _uiManager.showWindow(typeof (TransitionScreenWindow), WINDOW_DEPTH.WINDOW_5).setData("worldmap",
                typeof(WorldMapWindow), null, null);

            worldMapData.loadWorldMapCallback?.Invoke();
        }

        /// <summary>
        /// Scene progress is shown on the intro model only when one is given; the second loop
        /// covers the case without one.
        /// </summary>
        private IEnumerator processWorldMap(StartWorldMapData worldMapData, IIntroModel introModel) {
            worldMapData.ap = _sceneManager.loadScene("worldmap", LoadSceneMode.Single);
            if(introModel != null) {
                while (worldMapData.ap.isDone == false) {
                    introModel.setProgressSource(worldMapData.ap, 0.66f, worldMapData.ap.progress);
                    yield return null;
                }
            }
            while (worldMapData.ap.isDone == false) {
                yield return null;
            }

            // Read before initUser, which can turn a hero of 0 into 2, so this records the hero
            // state the scene was entered with.
            var isAgreementAccepted = user.hero != 0;
            initUser();
            _tSounds.UpdateAudioPreferences();
            if (isAgreementAccepted) {
                _uiManager.showWindow(typeof (TStartScreenWindow), WINDOW_DEPTH.DEFAULT);
                AgreementPopupWindow.show(_uiManager);
            }
            checkForToUpdateClient();
            ((IWorldMapModel) (_uiManager.findWindow(typeof (WorldMapWindow)).model)).InitModule();
            
            yield return null;
        }

        #region Ingame     

        /// <summary>
        /// Shows the game window through a transition, then polls every frame until the window
        /// closes, handling kitchen events from kitchenCallback meanwhile and closing any start
        /// screen window that appears.
        /// </summary>
        private IEnumerator processKitchen(StartGameData startGameData) {
			_log.logFormat("START KITCHEN: mapId={0}, locationId = {1}", startGameData.startKitchenData.map.id, startGameData.startKitchenData.location.id);
            
			if(_tutorial != null && _tutorial.Visible == true) {
				_tutorial.Visible = false;
			}

			var wnd = _uiManager.showWindow(typeof (TransitionScreenWindow), WINDOW_DEPTH.WINDOW_5).setData("game", typeof(MainGameWindow), startGameData.startKitchenData, null);
			yield return wnd;

            KitchenResult kitchenResult = null;
            KitchenResult kitchenEvent = null;
            startGameData.startKitchenData.kitchenCallback = evt => kitchenEvent = evt;

            Window kitchenWindow = _uiManager.findWindow(typeof (MainGameWindow));
            kitchenWindow.onClosed += (sender, result) => {
                kitchenResult = (KitchenResult) result;
                kitchenWindow.onClosed = null;
            };

            while (kitchenResult == null) {
                if (kitchenEvent != null) {
                    string kitchenEventType = kitchenEvent.type;
                    switch (kitchenEventType) {
                        // Need-item events are copied and cleared before buying, so each is
                        // handled once. A purchase shows the needed items in the kitchen; a
                        // failure ends the kitchen with RESULT_EXIT and queues a message box
                        // naming the missing item.
                        case "RESULT_NEED_ITEM":
                            Buy buy = _container.Resolve<Buy>();
                            KitchenResult eventCopy = kitchenEvent;
                            kitchenEvent = null;
                            buy.item(eventCopy.needItemData, () => {
                                kitchenLib.TKitchen.instance.showNeedItems(eventCopy.needItemData.item);
                                eventCopy = null;
                            }, () => {
                                kitchenResult = new KitchenResult { type = "RESULT_EXIT" };
                                kitchenWindow.onClosed = null;
                                addCommand(new ShowMessageBox {
                                    title = _localization["NO_TECHNIK"],
                                    message = _localization["NEED_TECHNIK"] + eventCopy.needItemData.name,
                                    onOk = () => {
                                        _log.logWarning("NOT IMPLEMENTED");
                                    }
                                });
                            }, true, false);
                            break;
                    }
                }

                Window startScreenWindow = _uiManager.findWindow(typeof(TStartScreenWindow));
                if(startScreenWindow != null) {
                    _uiManager.closeWindow(startScreenWindow, null);
                }

                yield return null;
            }

			// Kitchen state is released before the result is acted on, with a flag that is true
			// only for a loss.
			kitchenLib.TKitchen.instance.free(kitchenResult != null && kitchenResult.type == "RESULT_LOSE") ;
            switch (kitchenResult.type) {
                case "RESULT_WIN":
                    // On winning level 1, the player zone's floor and start location are moved to
                    // the location at level index 0.
                    if (user.level == 1) {
                        TPlayerZonesController.isTutorialLevelEnded = true;
                        TLocation LastLocationTutorial = kitchenResult.map.getLevel(user.level - 1);

                        kitchenResult.map.playerZone.playerFloorID =
                            kitchenResult.map.playerZone.getFloorByLevel(LastLocationTutorial).id;
                        kitchenResult.map.playerZone.startLocation = LastLocationTutorial;
                    }

                    // The quest window is queued before the win or lose window, so completed
                    // quests are shown first.
                    if (_questsManager.CompletedQuests.Count > 0) {
                        addCommand(new ShowQuestWnd());
                    }

                    addCommand(new ShowWinWnd { startGameData = startGameData, kitchenResult = kitchenResult });
                    break;
                case "RESULT_LOSE":
                    if (_questsManager.CompletedQuests.Count > 0) {
                        addCommand(new ShowQuestWnd());
                    }

                    addCommand(new ShowLoseWnd {
						startGameData = startGameData,
						kitchenResult = kitchenResult
					});
                    break;
                case "RESULT_EXIT":
                    WindowModelHelper.safeCall(OnChanged, "EXIT_TRAINING_MODE");
                    break;
                case "EXIT_FROM_LEVEL":
                    WindowModelHelper.safeCall(OnChanged, "INGAME_END");
                    break;
                // This result skips the menu transition below; every other result, including
                // unlisted ones, goes back to the menu.
                case "RESULT_WIN_AND_GO_TO_NEXT":
                    yield break;
            }
            var menuTransition = _uiManager.showWindow(typeof (TransitionScreenWindow), WINDOW_DEPTH.WINDOW_5)
                .setData("menu", null, null, null);
            
            yield return menuTransition;
        }

        #endregion

        private IEnumerator delayAfterLevel(float delayTime, Action callback) {
			_tutorial.blockUserInput(true);
			yield return new WaitForSeconds(delayTime);
			_tutorial.blockUserInput(false);

            callback();
        }

        /// <summary>
        /// Shows the start-level popup for the chosen level and waits until it returns a result,
        /// then maps that result to the next command.
        /// </summary>
        private IEnumerator processStartKitchenWindow(StartKitchenData startKitchenData) {
            StartLevelModel.Result popupResult = null;
            Window window = _uiManager.showWindow(typeof (StartLevelWindow), WINDOW_DEPTH.DEFAULT, (sender, result) =>
                                                                    popupResult = (StartLevelModel.Result)result);
            window.setData(startKitchenData);
            StartLevelModel model = (StartLevelModel) window.model;

            while (popupResult == null) {
				yield return null;
			}
			switch (popupResult.type)
            {
				// Play and try-recipe share one path; the chosen item, boosters and premium items
				// are copied onto the kitchen data before the game command is queued.
				case "RESULT_PLAY":
				case "RESULT_TRY_RECIPE":
					startKitchenData.tryRecipe = popupResult.item;
					startKitchenData.boosters = popupResult.boosters;
					startKitchenData.premium = popupResult.premium;
					addCommand(new StartGameData {startKitchenData = startKitchenData});
					break;
                case "RESULT_CHALLANGE":
                    // The challenged friend id is kept in _friendID because giveFriendHandler
                    // reads it after the notification completes.
                    OnlineChecker.checkOnline(() =>
                    {
                        string[] data = {model.challengeUid};
                        _friendID = model.challengeUid;
                        _socialNetwork.sendNotification("", getText("FRIEND_ENERGY_GIFT"), data, "", giveFriendHandler);
                    });
                    break;
                case "RESULT_SHOP":
                    startKitchenData.isShop = true;
                    startKitchenData.mapId = startKitchenData.map.id;
                    // On a bonus level, currentLevelId is taken from the location's "openingLevel"
                    // attribute before the shop starts.
                    if (startKitchenData.location.isBonusLevel) {
                        _user.currentLevelId = XmlDataAdapter.attrAsInt(startKitchenData.location.location.xml, "openingLevel", false);
                    }
                    addCommand(new StartShopData {startKitchenData = startKitchenData});
                    break;
                case "RESULT_CANCEL":
                    break;
                case "RESULT_INVITE":
                    break;
			}
        }

        private string _friendID;

        /// <summary>
        /// Sends an analytics event, then once online sends the server a one-element array of {"i":
        /// friend id, "t": 1}. _giftData is shared, so a second send before the first succeeds
        /// replaces the object later stored.
        /// </summary>
        private void giveFriendHandler(string arg1, string[] arg2) {
            DevToDevController.instance.postEvent("typeFbPost1");
            OnlineChecker.checkOnline(() =>
            {
                _giftData = new JsonData();
                _giftData.SetJsonType(JsonType.Object);
                _giftData["i"] = _friendID;
                _giftData["t"] = 1;

                JsonData[] dataForGift = { _giftData };

                _serverFacade.sendGift(onSuccessGiftSendHandler, onFaultGiftSendHandler,
                    Json.ToJson(dataForGift, false, false));
            });

        }


        private void onFaultGiftSendHandler(string obj) {
			_log.logWarning("Gift send Error" + obj);
		}
		
		private void onSuccessGiftSendHandler(Object obj) {	
			user.sendGift.Add(_giftData);
		}

		/// <summary>
		/// Blocks the command loop until the quests manager signals that it has finished with the
		/// completed quests.
		/// </summary>
		private IEnumerator processQuestsWnd(ShowQuestWnd questData)
		{
			bool finished = false;
			_questsManager.CheckCompletedQuests(() =>
			{
				finished = true;
			});

			while(!finished) {
				yield return null;
			}
		}

        /// <summary>
        /// Shows the finish-level popup with the kitchen data and result. A popup result that is
        /// still null after the yield is treated as RESULT_CANCEL.
        /// </summary>
        private IEnumerator processWin(ShowWinWnd winData) {
            FinishLevelModel.Result popupResult = null;
            Window window = _uiManager.showWindow(typeof (FinishLevelWindow), WINDOW_DEPTH.DEFAULT, (sender, result) => popupResult = result as FinishLevelModel.Result);
            IFinishLevelModel model = (IFinishLevelModel) window.model;
			StartKitchenData kData = winData.startGameData.startKitchenData;
			model.setLevelData(kData, winData.kitchenResult);
			yield return window;
            
			switch(popupResult != null ? popupResult.type : "RESULT_CANCEL") {
                case "RESULT_CANCEL":
                    // During the tutorial on level id 0, the character is moved on the map to the
                    // level after it.
                    if (_tutorial.Visible && user.currentLevelId == 0) {
                        kData.map.getLevel(user.currentLevelId + 1)
                            .MoveCharacterInBackground();
                    }

                    CheckForReplayerMessage(true);
                    break;

				case "RESULT_NEXT":
                    // Next level stops here when the replay message was shown or the level just
                    // won was a bonus level; otherwise the map advances.
                    if (CheckForReplayerMessage(true) || kData.location.isBonusLevel) {
                        yield break;
                    }

                    checkWallPosts(kData.map);
                    break;

				case "RESULT_SHOP":
					// The player is placed at the user's level location before the shop is queued
					// with the popup's afterLocId.
					kData.map.playerZone.setStartPlayerPosition(kData.map.getLevel(user.level));
					startShop(popupResult.afterLocId);
					break;

                case "RESULT_CHALLANGE":
                    OnlineChecker.checkOnline(() =>
                    {
                        string[] data = {model.challengeUid};
                        _friendID = model.challengeUid;
                        _socialNetwork.sendNotification("", getText("FRIEND_ENERGY_GIFT"), data, "", giveFriendHandler);
                    });
		            break;                
            }
		}

        /// <summary>
        /// Shown only while the replay flag is not 1 and no tutorial is visible. Thresholds differ
        /// by outcome: with maxOpenLevelId 17, a win returns false but a loss shows the message and
        /// returns true.
        /// </summary>
        private bool CheckForReplayerMessage(bool won) {
            if (PlayerPrefs.GetInt("replayMessageStatus") != 1 && !_tutorial.Visible) {
                if ((won && user.maxOpenLevelId > 17) || (!won && user.maxOpenLevelId > 16)) {
                    _uiManager.showWindow(typeof(TReplayMessageBoxWindow), WINDOW_DEPTH.DEFAULT);
                    return true;
                }
            }

            return false;
        }

        private void showRateUsPopup(StartKitchenData kData) {
            _rateUSPopup.Show(kData.location.id + 1, (b) => {
                _uiManager.showWindow(typeof(TRateUSWindow), WINDOW_DEPTH.DEFAULT);
            });
        }

        /// <summary>
        /// Null map or missing location is logged and ignored, and bonus levels never move the
        /// player. Otherwise the target level is the location code plus one, for example code 5
        /// gives 6, stored in both static fields before the maps are refreshed.
        /// </summary>
        private void checkWallPosts(TMap map) {
            if (map == null) {
                Debug.LogError("Map is null");
                return;
            }

            TLocation nextLocation = map.getLevel(_user.currentLevelId);
            if (nextLocation == null) {
                Debug.LogError("Location not found on map " + _user.currentLevelId);
                return;
            }

            if (nextLocation.isBonusLevel) {
                return;
            }

            TPlayerZonesController.goToLevel = nextLocation.location.code + 1;
            TMap.startLevel = TPlayerZonesController.goToLevel;
            updateMapsLocations(true);
        }

        private void OpenBlockPostWindow(TMap map) {
        }

		/// <summary>
		/// Like processWin, but waits every frame for a non-null popup result before acting on it.
		/// </summary>
		private IEnumerator processLose(ShowLoseWnd loseData) {
			FailLevelModel.Result popupResult = null;
            Window window = _uiManager.showWindow(typeof(FailLevelWindow), WINDOW_DEPTH.DEFAULT, (sender, result) => popupResult = (FailLevelModel.Result) result);
            IFailLevelModel model = (IFailLevelModel) window.model;
			model.setLevelData(loseData.startGameData.startKitchenData, loseData.kitchenResult);
			
			while(popupResult == null) {
				yield return null;
			}
			switch (popupResult.type) {
                case "RESULT_CANCEL":
                    CheckForReplayerMessage(false);
                    break;

				// Replay goes back to the start-level popup for the same map and location, unless
				// the replay message was shown instead.
				case "RESULT_REPLAY":
                    if (CheckForReplayerMessage(false)) {
                        break;
                    }

					addCommand(new StartKitchenData {map = loseData.startGameData.startKitchenData.map, location = loseData.startGameData.startKitchenData.location});
                    break;
                case "RESULT_CHALLANGE":
                    OnlineChecker.checkOnline(() =>
                    {
                        string[] data = {model.challengeUid};
                        _friendID = model.challengeUid;
                        _socialNetwork.sendNotification("", getText("FRIEND_ENERGY_GIFT"), data, "", giveFriendHandler);
                    });
                    break;
				case "RESULT_SHOP":
					startShop();
					break;
                case "RESULT_INVITE":
                    break;
			}

        }
		
		/// <summary>
		/// Passes localized time-unit strings to DateFormater; it runs after the XML and
		/// localization load in gameProcess.
		/// </summary>
		private void init() {
			ILocalization localization = _container.Resolve<ILocalization>();
            
            DateFormater.setStrings(localization["SECONDS"], localization["MINETS"], localization["HOUR"],
                localization["DAY"], localization["YEAR"]);
        }

		private void configureUrls() {
            _container.Resolve<OfferLoader>()
                .setServerUrl(_flashVars.getVar(FlashVars.STAT_URL, null).ToString());
		}
        
        /// <summary>
        /// Sends the full log set and reports progress to the intro model, starting at 0.33 and
        /// scaling progress by 0.66.
        /// </summary>
        private IEnumerator sendLogs(IIntroModel introModel) {
			LogManager logManager = _container.Resolve<LogManager>();
			AsyncProcess ap = logManager.sendLogs(SendLogController.SendLogType.FULL);
			while(ap.isDone == false) {
				introModel.setProgressSource(ap, 0.33f, ap.progress * 0.66f);
				yield return null;
			}

			while(ap.isDone == false) {
				yield return null;
			}
        }
		
		private void initResoursesController() {
			IResourcesAccruingController resoursesController = _container.Resolve<IResourcesAccruingController>();
			resoursesController.init();
		}
		
		/// <summary>
		/// First runs the data updater with progress scaled into 0 to 0.33, then parses
		/// localization and every XML wrapper in a fixed order within one try block.
		/// </summary>
		private IEnumerator updateData(IIntroModel introModel) {
			IDataUpdater dataUpdater = _container.Resolve<IDataUpdater>();
			var ap = dataUpdater.update();
			while(ap.isDone == false) {
				introModel.setProgressSource(ap, 0, ap.progress * 0.33f);
				yield return null;
			}

			while(ap.isDone == false) {
				yield return null;
			}

			Debug.Log("Start loading xmls...");
			ILocalization localization = _container.Resolve<ILocalization>();
			// On failure the whole set is reloaded from the start: the first failure restores the
			// updater's backup, the second also clears cached XML and checks for an empty cache,
			// and a third failure ends the loop with nothing more tried.
			for(int i = 0; i < 3; ++i) { // 3 - количество попыток загрузить Xml
				try {
					localization.load();
				    Debug.Log("localization -> loaded");
				    
				    _gameXML.load();
				    Debug.Log("_gameXML -> loaded");

                    _paymentsXML.load();
                    Debug.Log("_paymentsXML -> loaded");

                    _offersXML.load();
				    Debug.Log("_offersXML -> loaded");
				    
				    _dailyBonusXml.Load();
				    Debug.Log("_dailyBonusXml -> loaded");
				    
				    _tasksXml.Load();
				    Debug.Log("_tasksXml -> loaded");
				    
				    _itemsXml.Load();
				    Debug.Log("_itemsXml -> loaded");
				    
				    _dishesXml.Load();
				    Debug.Log("_dishesXml -> loaded");
				    
				    _shopXml.Load();
				    Debug.Log("_shopXml -> loaded");
                    
				    _tutorialXml.Load();
				    Debug.Log("_tutorialXml -> loaded");

					_specialOffersXML.load();
				    Debug.Log("_specialOffersXML -> loaded");
				    
				    _actionsXML.load();
				    Debug.Log("_actionsXML -> loaded");
					
					_tourXML.load();
					Debug.Log("_tourXML -> loaded");
					
					_bannersXML.load();
				    Debug.Log("_bannersXML -> loaded");

				    _langsXML.load();
				    Debug.Log("_langsXML -> loaded");

				    _buildingsXml.Load();
				    Debug.Log("_buildingsXml -> loaded");
				    
				    _questsXml.Load();
				    Debug.Log("_questsXml -> loaded");
				} catch(Exception e) {
					_log.logErrorFormat("cannot load model: {0} / error : {1}", i, e);
					_log.logException(e);
					if(i == 0) {
						// if we have an error probably models have bad xml
						// try to restore backup
						try {
							dataUpdater.restoreAll();
						} catch(Exception e2) {
							_log.logErrorFormat("cannot restore backup: {0}", i);
							_log.logException(e2);
						}
					}

					if(i == 1) {
						dataUpdater.removeXMLFromCache();
						dataUpdater.checkForEmptyCache();
					}
					continue;
				}
				break;
			}

			// Only a successful update supplies log and install URLs, signatures, tester accounts
			// and the active version; otherwise the running version counts as active, so the
			// update check passes.
			if(dataUpdater.succeeded) {
				_serverFacade.updateUrls(dataUpdater.logsUrl, dataUpdater.installsUrl);
				_httpService.updateSignature(dataUpdater.signatureKey);
				_purchasesManager.updateSignature(dataUpdater.signatureKey);
				_activeClientVersion = dataUpdater.activeClientVersion;
				var testerAccounts = dataUpdater.testerAccounts;
				_purchasesManager.setTesterAccounts(testerAccounts);
                _sManager.init();
			} else {
				_activeClientVersion = Application.version;
			}
		}

		/// <summary>
		/// An empty JSON array is logged and dropped; any other value goes to the resources
		/// controller.
		/// </summary>
		private void setUserReward(Object rewardData) {
			JsonData userReward = (JsonData)rewardData;
			if(userReward != null && userReward.IsArray && userReward.Count == 0) {
				Debug.LogError("User reward is empty!");
				return;
			}

			IResourcesAccruingController resourcesController = _container.Resolve<IResourcesAccruingController>();
			resourcesController.processResponse(userReward);
		}
		
		/// <summary>
		/// Waits every frame until the server callback sets result. If authorization fails, result
		/// stays null, so this coroutine keeps waiting and succeeded never runs.
		/// </summary>
		private IEnumerator authorizeClient(Action succeeded = null) {
			object result = null;

			_serverFacade.authorize(res =>
			{
				authorizationSucceeded(res);
				result = res;
			}, authorizationFailed, _flashVars.getVar(FlashVars.USER_ID, null).ToString());

			while(result == null) {
				yield return null;
			}
            
	        succeeded?.Invoke();
        }

        /// <summary>
        /// Server time is taken from the response before the user model is initialized from the
        /// same JSON. A pending reward from the data updater is applied once and then reset.
        /// </summary>
        private void authorizationSucceeded(object result) {
			JsonData json = (JsonData) result;
			
			initFormAuth(json);

			_user = _container.Resolve<IMUser>();
            _user.init(json);

			IDataUpdater dataUpdater = _container.Resolve<IDataUpdater>();
			object rewardData =  dataUpdater.userReward;
			if(rewardData != null) {
				setUserReward(rewardData);
				dataUpdater.resetReward();
			}
        }
		
		/// <summary>
		/// Reads "st" under "u" as the server start time and stores the current timer divided by
		/// 1000 as the matching local start, which serverTime subtracts later.
		/// </summary>
		private void initFormAuth(JsonData serverObj) {
			if(serverObj.hasOwnProperty("u")) {
				JsonData userData = serverObj["u"];
				if(userData.hasOwnProperty("st")) {
					_serverTimeAtStart = (int)userData["st"];
					applicationStartTime = _time.getTimer() / 1000;
				}
			}
		}
		
		/// <summary>
		/// Logs the error and shows it in an error popup.
		/// </summary>
		private void authorizationFailed(string error) {
			_log.logErrorFormat("AUTH_ERROR: {0}", error);
			_uiManager.showWindow(typeof (ErrorPopupWindow), WINDOW_DEPTH.DEFAULT).setData(error);
        }
		
		#region game commands--------------------------------------------------------
		
		/// <summary>
		/// These public entry points only enqueue commands; the game loop runs them later, after
		/// anything already queued.
		/// </summary>
		public void startGame(TMap map, TLocation location) {
			addCommand(new StartKitchenData {map = map, location = location});
		}

		/// <summary>
		/// The default afterLocID of -1 leaves currentLevelId unchanged in processShop; the kitchen
		/// map id is computed now from the current level.
		/// </summary>
		public void startShop(int afterLocID = -1) {
            addCommand(new StartShopData {
				startKitchenData = new StartKitchenData {
					isShop = true, 
					shopAfterLocID = afterLocID,
					mapId = ShopHelper.checkNeedKitchen(_gameXML, _user.currentLevelId)}
			});
		}

        public void startWorldMap() {
            addCommand(new StartWorldMapData {startKitchenData = new StartKitchenData()});
        }

        public void loadWorldMap(Action onWorldMapLoadFinish = null) {
            addCommand(new LoadWorldMapData {loadWorldMapCallback = onWorldMapLoadFinish});
        }

        public void startUpgradeBuilding() {
            addCommand(new StartUpgradeBuildingData());
        }

		public int getCommandCount => _commands.Count;

        private void addCommand(object cmd) {
            _commands.Add(cmd);
        }

        /// <summary>
        /// Returns null on an empty queue, which makes gameProcess wait another frame.
        /// </summary>
        private object getCommand() {
            if (_commands.Count > 0) {
                object result = _commands[0];
                _commands.RemoveAt(0);
                return result;
            }
            return null;
        }
		
		/// <summary>
		/// Returns an empty string when no localization has been resolved.
		/// </summary>
		public string getText(string name) {
			if(_localization == null) {
				return "";
			}

			return _localization[name];
		}

        #endregion

        #region settings

        public bool playGameAnimations = true;
        /// <summary>
        /// Read during a same-user login: when false, the extra connect popup is shown. A login as
        /// a different user sets it back to true.
        /// </summary>
        public bool AutoFBLogin = true;

        #endregion

        /// <summary>
        /// Adds each app friend to the list for their level, creating the list on first use; lists
        /// from earlier calls are kept and added to, and listeners are notified when done.
        /// </summary>
        public void initFriendsProgress() {
            
            if (user.appFriends == null) return;
            foreach (var friend in user.appFriends) {
                
                List<BaseUser> users;
                if (!friendsMapProgress.TryGetValue(friend.level.ToString(), out users)) {
                    friendsMapProgress.Add(friend.level.ToString(), new List<BaseUser>());
                    friendsMapProgress[friend.level.ToString()].Add(friend);
                }
                else {
                    friendsMapProgress[friend.level.ToString()].Add(friend);
                }

            }
            WindowModelHelper.safeCall(OnChanged, field_friendsProgressUpdate, null);
            
        }

        /// <summary>
        /// Uses the flash var server time when it is positive and otherwise the local unix
        /// timestamp, pairing it with the current timer divided by 1000.
        /// </summary>
        private void initializationAdapter() {
			int serverTimer = int.Parse(_flashVars.getVar(FlashVars.HTTP_SERVER_UNIXTIME, 0).ToString());
			_serverTimeAtStart = serverTimer > 0 ? serverTimer : _time.unixTimeStamp();
            applicationStartTime = _time.getTimer() / 1000;
		}
		
		/// <summary>
		/// Start server time plus local time elapsed since then. Example: start 1000, timer 5000 at
		/// start (stored as 5) and 65000 now (65) gives 1000 + 65 - 5 = 1060.
		/// </summary>
		public int serverTime {
			get{
				return (int)(_serverTimeAtStart + _time.getTimer() / 1000 - applicationStartTime);
			}
		}

        public XmlNode getLocation(string locationId, bool isBonusLevel = false) {
			return gameXML.getLocation(locationId, isBonusLevel);
		}
		
		public void updateMapsLocations(bool levelComplete = false) {
			mapNavigator.updateMapsLocations(levelComplete);
		}

        /// <summary>
        /// Once online, opens the bank window with data 1 for gold or 0 otherwise.
        /// </summary>
        public void showNoValuteAlert(bool valuteIsGold = true) {
            OnlineChecker.checkOnline(() =>
            {
                _uiManager.showWindow(typeof(TBank), WINDOW_DEPTH.DEFAULT).setData(valuteIsGold ? 1 : 0);
            });
        }
        
        #region Implementation of ITickable

        public void Tick() {
        }

        #endregion

        public const string field_updateMapsLocations = "updateMapsLocations";

        /// <summary>
        /// Only offer id "1008" has an effect: it hides the start offer if one exists.
        /// </summary>
        public void updateOffersVisability(string offerId) {
            if(offerId == "1008") {
				if (ui.TStartOffer.instance)
					ui.TStartOffer.instance.hide();
            }
        }

        /// <summary>
        /// Command payloads; gameProcess dispatches on their runtime type, and each one's fields
        /// carry what its handler coroutine needs.
        /// </summary>
        private class StartMenuData {
            public AsyncProcess ap;
            public IIntroModel model;
        }

        /// <summary>
        /// introModel may be null when the game is started without an intro window open.
        /// </summary>
        private class StartGameData {
            public IIntroModel introModel;
            public StartKitchenData startKitchenData;
        }

        private class StartUpgradeBuildingData {
        }

        private class StartShopData {
            public StartKitchenData startKitchenData;
        }

        private class StartWorldMapData {
            public IIntroModel model;
            public AsyncProcess ap;
            public StartKitchenData startKitchenData;
        }

        private class LoadWorldMapData {
            public AsyncProcess ap;
            public Action loadWorldMapCallback;
        }

        private class ShowWinWnd {
            public StartGameData startGameData;
            public KitchenResult kitchenResult;
        }

        private class ShowLoseWnd {
            public StartGameData startGameData;
            public KitchenResult kitchenResult;
        }

        private class ShowQuestWnd {
        }

        /// <summary>
        /// onOk is optional and runs from the message box result callback.
        /// </summary>
        private class ShowMessageBox {
            public string title;
            public string message;
            public Action onOk;
        }
    }
}
