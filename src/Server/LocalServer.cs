/*
 * Simulates the game's remote server inside the client. init must run first. It publishes the
 * instance through the static field and creates the shared properties cache. It also binds the
 * SProgress and SUser services as container singletons and resolves them along with the XML
 * configuration wrappers. call then routes each request by its URL prefix: most go to a static
 * executer class that receives the completion callback, while the start request builds its
 * response locally and caches its sections in the fields exposed here. Progress updates that need
 * a view refresh reload the properties cache from stored response data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using externalLib;
using Server;
using utils;

using LitJson;
using Zenject;
using Engine.Net;
using Security;
using Facebook.Unity;

using app;
using UnityEngine;
using Xmls;

namespace Server
{
    // --------------------------------------------------
    // Local server realization class
    // --------------------------------------------------
    public class LocalServer : ILocalServer
    {
        /// <summary>
        /// Filled by Zenject field injection, not by init; unixTime reads it, so it must be
        /// injected before that property is used.
        /// </summary>
        [Inject]
        readonly Engine.Time.ITime _time;
        [Inject]
        readonly Social.ISocialManager _socManager;

        /// <summary>
        /// Set by init, so the most recent init wins; helpers such as SBaseTask reach the
        /// properties cache and the cached tasks through it.
        /// </summary>
        public static LocalServer instance;
        /// <summary>
        /// Cache of response values keyed either by a section name or by 'section_field' (e.g.
        /// 'u_ie'). init replaces it with an empty dictionary, PropModifyHelper refreshes its
        /// existing keys and SBaseTask keeps the tasks under 't'.
        /// </summary>
        public Dictionary<string, object> properties { get; set; }

        // IoC container
        private DiContainer _container;

        // Game data ( field getter/setter ) wrappdr
        private ISProgress _progress;
        public ISProgress progress
        {
            get { return _progress; }
        }

        private ISUser _user;
        public ISUser user
        {
            get { return _user; }
        }

        private ISItem _item;

        /// <summary>
        /// Section taken from the start response; this and the other JsonData fields below stay
        /// null until an '/a/i' call, and remain null afterwards when the response lacks their key.
        /// </summary>
        private JsonData _items;
        public JsonData items
        {
            get { return _items; }
        }

        private ISTask _task;
        private JsonData _tasks;
        public JsonData tasks
        {
            get { return _tasks; }
        }

        private JsonData _activeActions;
        public JsonData activeActions
        {
            get { return _activeActions;}
        }

        private JsonData _offers;
        public JsonData offers
        {
            get { return _offers; }
        }

        private JsonData _vq;
        public JsonData vq
        {
            get { return _vq; }
        }

        // xml wrappers
        private Xmls.DailyBonusXmlWrapper _dailyBonusXml;
        public Xmls.DailyBonusXmlWrapper dailyBonusXml { get { return _dailyBonusXml; } }


        private Xmls.TasksXmlWrapper _tasksXml;
        public Xmls.TasksXmlWrapper tasksXml { get { return _tasksXml; } }

        private QuestsXmlWrapper _questsXml;
        public QuestsXmlWrapper questsXml { get { return _questsXml; } }


        private GameXmlWrapper _gameXML;
        public GameXmlWrapper gameXML { get { return _gameXML; } }


        private ItemsXmlWrapper _itemXml;
        public ItemsXmlWrapper itemXml { get { return _itemXml; } }

        private TutorialXmlWrapper _tutorialXml;
        public TutorialXmlWrapper tutorialXml { get { return _tutorialXml;} }

        private OffersXmlWrapper _offersXML;
        public OffersXmlWrapper offersXML { get { return _offersXML; } }

        private ActionsXmlWrapper _actionsXML;
        public ActionsXmlWrapper actionsXML { get { return _actionsXML; } }

        private TournamentXmlWrapper _tourXML;
        public TournamentXmlWrapper tourXML { get { return _tourXML; } }

        /// <summary>
        /// Current Unix timestamp from the injected time service.
        /// </summary>
        public int unixTime
        {
            get { return _time.unixTimeStamp(); }
        }

        // --------------------------------------------------
        // --------------------------------------------------
        public void init(DiContainer container)
        {
        	// Instance and cache are set before anything else; the handler is added on every call,
        	// so calling init twice subscribes it twice.
        	instance = this;
        	properties = new Dictionary<string, object>();
        	SyncProgressManager.onProgressUpdate += onProgressUpdate;

            _container = container;

            // bind default services
            _container.Bind<ISProgress>().To<SProgress>().AsSingle();
            _container.Bind<ISUser>().To<SUser>().AsSingle();

            // resolve xml wrappers
            _gameXML = _container.Resolve<Xmls.GameXmlWrapper>();
            _itemXml = _container.Resolve<Xmls.ItemsXmlWrapper>();
            _tutorialXml = _container.Resolve<TutorialXmlWrapper>();
            _dailyBonusXml = _container.Resolve<Xmls.DailyBonusXmlWrapper>();
            _tasksXml = _container.Resolve<Xmls.TasksXmlWrapper>();
            _questsXml = _container.Resolve<Xmls.QuestsXmlWrapper>();
            _offersXML = _container.Resolve<Xmls.OffersXmlWrapper>();
            _actionsXML = _container.Resolve<Xmls.ActionsXmlWrapper>();
            _tourXML = _container.Resolve<Xmls.TournamentXmlWrapper>();

            // resolve service wrappers
            _progress = _container.Resolve<ISProgress>();
            _user = _container.Resolve<ISUser>();
        }
        // --------------------------------------------------
        // --------------------------------------------------
        // PROGRESS DATA WATCHER ( sync local data with progress updated field )
        private void onProgressUpdate(bool needViewUpdate){
        	
			// Updates that don't need a view refresh leave the properties cache as it is.
			if(!needViewUpdate){
				return;
			}
			
			PropModifyHelper.modify(this.properties);
		}
        // --------------------------------------------------
        // --------------------------------------------------
        // ILocalServer implementation
        /// LocalServer handle buisness logic requests
        /// then we need simulate server response

        public void call(URLRequest request, Action<object, URLRequest> completeHandler)
        {
            // local url controller with current url as switch
            string url = LocalDataManager.getRequestPrefix(request.url, true);

            // The prefix comes from LocalDataManager.getRequestPrefix; each case either calls
            // completeHandler itself or hands it, with the request, to an executer.
            switch (url)
            {
                // Start of a session: the response is built locally, parsed, and its sections are
                // cached. getData decodes the user's 'g' and 'm' in place and updateFirstOffer
                // writes 'fe' into the same tree, so re-serializing userData below sends those
                // changed values to completeHandler rather than the raw string.
                case "/a/i": // user starts game

                    LocalDataManager.logResource(request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.AUTORIZE);

                    string userDataResponse = LocalDataManager.getAIResponce(request);
                    JsonData userData = Json.ToObject(userDataResponse);
                    // Setting userObject and progressObject hands the sections to the shared SUser
                    // and SProgress services resolved in init.
                    this._user.userObject = this.getData(userData, "u");
                    this._progress.progressObject = this.getData(userData, "p");
                    this._items = this.getData(userData, "i");

                    this._tasks = this.getData(userData, "t");

                    this._activeActions = this.getData(userData, "aa");
                    this._offers = this.getData(userData, "of");
                    this._vq = this.getData(userData, "vq");
                    this.updateFirstOffer(userData);
                    userDataResponse = Json.ToJson(userData);

                    completeHandler( userDataResponse, request );

                    // The balance snapshot is taken only after completeHandler has returned.
                    LocalDataManager.logResource(this.logUserBalance(), LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.CURRENCY_BALANCE);

                    break;

                case "/l/s": // level start

                    // For level starts the balance and start are logged before the executer runs;
                    // for level completes below, the end is logged after it.
                    LocalDataManager.logResource(this.logUserBalance(), LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.CURRENCY_BALANCE);
                    LocalDataManager.logResource(request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.LEVEL_START);

                    LevelStartExecuter.execute( request, completeHandler );

                    break;

                case "/l/c": // level complete

                    LevelCompleteExecuter.execute( request, completeHandler );

                    LocalDataManager.logResource( request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.LEVEL_END );

                    break;
                // Bonus levels follow the same logging order as normal levels.
                case "/bl/s": // bonus level start
                    LocalDataManager.logResource(this.logUserBalance(), LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.CURRENCY_BALANCE);
                    LocalDataManager.logResource(request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.LEVEL_START);

                    BonusLevelStartExecuter.execute(request, completeHandler);

                    break;
                case "/bl/c": // bonus level complete
                    BonusLevelCompleteExecuter.execute(request, completeHandler);
                    LocalDataManager.logResource( request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.LEVEL_END );
                    break;
                    
                case "/i/b": // item buy

                    LocalDataManager.logResource( request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.ITEMS_BUY );

                    ItemsBuyExecuter.execute( request, completeHandler );

                    break;

                case "/i/u":

                    LocalDataManager.logResource( request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.ITEMS_USE );

                    ItemsUseExecuter.execute( request, completeHandler );

                    break;
                    
                // Cases without logging only delegate to their executer with the same request and
                // callback.
                case "/l/b":
                	
                	
                	PostOpenExecuter.execute( request, completeHandler);
                	
                	break;
                	
                case "/r/g": // reward give
                	
                	TaskRewardGiveExecuter.execute( request, completeHandler);

                	break;

                case "/r/c":
                    GetChestRewardExecuter.execute( request, completeHandler);
                    break;
                case "/r/h":
                    GetChiefRewardExecuter.execute(request, completeHandler);
                    break;

                case "/o/b":

                    LocalDataManager.logResource( request.data, LocalDataManager.ResourseType.NONE, LocalDataManager.OperationType.BUY_SECOND_OFFER );
                    BuyOfferExecuter.execute(request, completeHandler);
                    break;

                 case "/o/a":
                     GetActiveOffersExecuter.execute(request, completeHandler);
                    break;

                case "/o/i":
                    OfferInitExecuter.execute(request, completeHandler);
                    break;
                    
                case "/p/e":
                    UpdateProductsTimerExecuter.execute(request, completeHandler);
                    break;

                case "/i/o":
                     SaveFakeOpeningExecuter.execute(request, completeHandler);
                    break;

                case "/p/t":
                    TutorialUpdateExecuter.execute(request, completeHandler);
                    break;

                case "/v/p":
                     ViralQuestControllerExecuter.execute(request, completeHandler);
                    break;

                // Unknown prefixes still invoke completeHandler, with a null result.
                default:
                    completeHandler(null, request);
                    break;
            }
        }

        /// <summary>
        /// Snapshot of the client-side game user's balances for logging, keyed 'g' gold, 'm' money,
        /// 'k' star keys, 'e' energy and 'et' energy time.
        /// </summary>
        private object logUserBalance()
        {
            return new Dictionary<string, object>() {
                {"g", app.Game.instance.user.gold},
                {"m", app.Game.instance.user.money},
                {"k", app.Game.instance.user.starKeys},
                {"e", app.Game.instance.user.energy},
                {"et", app.Game.instance.user.energyTime}
            };
        }

        /// <summary>
        /// Writes the 'da' entry of the response: after SDailyLocation.checkBonus runs, a
        /// getDailyReceive value of 0 gives an object {'d': counter}, any other value gives false.
        /// </summary>
        private void updateDailyBonus(JsonData aiData)
        {
            JsonData dailyBonus = new JsonData();

            SDailyLocation dailyLgc = new SDailyLocation();
            dailyLgc.checkBonus();

            if (this.user.getDailyReceive() == 0)
            {
                dailyBonus.SetJsonType(JsonType.Object);
                dailyBonus["d"] = (this.user.getDailyCounter());
            }
            else
            {
                dailyBonus.SetJsonType(JsonType.Boolean);
                dailyBonus = false;
            }

            aiData["response"]["da"] = dailyBonus;
        }

        /// <summary>
        /// Sets response.fe to whether SNewFirstOfferLogic says the first offer should be shown.
        /// </summary>
        private void updateFirstOffer(JsonData response)
        {
            SNewFirstOfferLogic offerLogic = new SNewFirstOfferLogic();
            bool firstOfferIsOpen = offerLogic.needToShowFirstOffer();
            
            // Reassigning the parameter only moves the local reference; 'fe' is written into the
            // caller's inner 'response' object, which must exist.
            response = response["response"];

            if (response.hasOwnProperty("fe"))
            {
                response["fe"] = firstOfferIsOpen;
            } 
            else 
            {
                JsonData firstEntrance = new JsonData(firstOfferIsOpen);
                response["fe"] = firstEntrance;
            }
        }

        // get specific user data field
        private JsonData getData(JsonData response, string key)
        {
            // The user section is read without a presence check. Its 'g' and 'm' values have
            // hyphens removed, then are parsed as an int when only digits remain, otherwise passed
            // through SecureData.DecryptRijndael and parsed; the ints are written back into the
            // same node.
            if (key == "u")
            {
                JsonData userObject = response["response"][key]; 
                
                string cryptic1 = ((String) userObject["g"].ToString()).Replace("-", "");
                string cryptic2 = ((String) userObject["m"].ToString()).Replace("-", "");
                
                userObject["g"] = (JsonData) (cryptic1.All(char.IsDigit) ? int.Parse(cryptic1) : int.Parse(SecureData.DecryptRijndael(cryptic1)));
                userObject["m"] = (JsonData) (cryptic2.All(char.IsDigit) ? int.Parse(cryptic2) : int.Parse(SecureData.DecryptRijndael(cryptic2)));

                return userObject;
            }
            else
            {
                // Other sections are returned as the stored node, or null with a warning when the
                // key is missing.
                JsonData fieldResult = response["response"];

                if (fieldResult.hasOwnProperty(key))
                {
                    return fieldResult[key];
                }
                else
                {
                    UnityEngine.Debug.LogWarning("LOCAL SERVER :: not found key " + key);
                }

                return null;
            }
        }
    }
}
