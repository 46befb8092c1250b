using System.Xml;
using Animations;
using app;
using buy;
using Engine;
using Engine.Cache;
using Engine.DataUpdater;
using Engine.FileSystem;
using Engine.Guid;
using Engine.Localization;
using Engine.Net;
using Engine.Purchases;
using Engine.Time;
using Facebook.Unity;
using itemsLib;
using Kitchen;
using kitchenLib;
using LitJson;
using LogSupport;
using LogSupport.PlayerLog;
using mapLib;
using Models;
using Net;
using notifications;
using Payments;
using play_games;
using Player;
using Purchases;
using Purchases.Validators;
using Server;
using shop;
using Social;
using sound;
using stat;
using tutorialLib;
using ui;
using utils;
using Xmls;
using Zenject;
using Guid = Engine.Guid;

public class ProjectInstaller : MonoInstaller
{
	public override void InstallBindings()
	{
		Container.Bind<ICoroutineHost>().To<CoroutineHost>().FromNewComponentOn(gameObject)
			.AsSingle();
		Container.Bind<ISocialManager>().To<SocialManager>().AsSingle();
		Container.Bind<IQuestsManager>().To<QuestsManager>().AsSingle();
		Container.Bind<ISyncProgressManager>().To<SyncProgressManager>().AsSingle();
		Container.Bind<ICheckConnectionHelper>().To<CheckConnectionHelper>().AsSingle();
		Container.Bind<IGameEventsManager>().To<GameEventsManager>().AsSingle();
		Container.Bind<IBaseSocialNetwork>().To<BaseSocialNetwork>().AsSingle();
		Container.Bind<ITFriends>().To<TFriends>().AsSingle();
		Container.Bind<Engine.ILog>().To<Engine.Log>().AsSingle();
		bindLoaders();
		Container.Bind<IResourceManager>().To<ResourceManager>().AsSingle()
			.WithArguments("config/resourceManager.json", "Assets/ResourcesForAssetBundles/");
		Container.Bind<ISceneLoader>().To<SceneLoader>().AsSingle();
		Container.Bind<ISceneManager>().To<SceneManager>().AsSingle()
			.WithArguments("config/sceneManager.json");
		Container.Bind<IUIView>().FromComponentInNewPrefabResource("UI/UIView").AsSingle();
		Container.Bind<IUIManager>().To<UIManager>().AsSingle();
		Container.Bind<UIBinder>().AsSingle().WithArguments("config/ui.json");
		Container.Bind<TutorialManager>().AsSingle();
		Container.Bind<Tutorial>().AsSingle();
		Container.Bind<TOfferBuyAgain>().AsSingle();
		Container.Bind<IFileSystem>().To<StdFileSystem>().AsSingle();
		Container.Bind<ILanguageSource>().To<LanguageSource>().AsSingle();
		Container.Bind<IFileCache>().To<FileCache>().AsSingle()
			.WithArguments("");
		Container.Bind<ILocalization>().To<Localization>().AsSingle()
			.WithArguments("config/");
		Container.Bind<IRandom>().To<Engine.Random>().AsSingle();
		Container.Bind<NetConfig>().AsSingle().WithArguments("config/networkConfiguration.json");
		Container.Bind<IReachability>().To<Reachability>().AsSingle();
		Container.Bind<IDataUpdater>().To<DataUpdater>().AsSingle()
			.WithArguments("config/updatableFiles.json");
		Container.Bind<FlashVars>().AsSingle();
		bindAdapters();
		Container.Bind<IUserGuidProvider>().To<UserGuidProvider>().AsSingle();
		Container.Bind<IAdvertisingIdentifierProvider>().To<AdvertisingIdentifierProvider>().AsSingle();
		Container.Bind<IURLRequestExecutor>().To<URLRequestExecutor>().AsSingle()
			.WithArguments(true);
		Container.Bind<IURLLoader>().To<URLLoader>().AsSingle();
		Container.Bind<IHTTPService>().To<HTTPService>().AsSingle();
		Container.Bind<Net.IServerFacade>().To<Net.ServerFacade>().AsSingle();
		Container.Bind<ILocalServer>().To<LocalServer>().AsSingle();
		Container.Bind<IDownloadManager>().To<DownloadManager>().AsSingle();
		Container.BindInterfacesTo<Game>().AsSingle();
		Container.Bind<ITime>().To<Engine.Time.Time>().AsSingle();
		Container.Bind<ITimersManager>().To<TimersManager>().AsSingle();
		Container.Bind<GameXmlWrapper>().AsSingle();
		Container.Bind<OffersXmlWrapper>().AsSingle();
		Container.Bind<DailyBonusXmlWrapper>().AsSingle();
		Container.Bind<TasksXmlWrapper>().AsSingle();
		Container.Bind<QuestsXmlWrapper>().AsSingle();
		Container.Bind<ItemsXmlWrapper>().AsSingle();
		Container.Bind<DishesXmlWrapper>().AsSingle();
		Container.Bind<ShopXmlWrapper>().AsSingle();
		Container.Bind<TutorialXmlWrapper>().AsSingle();
		Container.Bind<ActionsXmlWrapper>().AsSingle();
		Container.Bind<TournamentXmlWrapper>().AsSingle();
		Container.Bind<BannersXmlWrapper>().AsSingle();
		Container.Bind<PaymentsXmlWrapper>().AsSingle();
		Container.Bind<SpecialOffersWrapper>().AsSingle();
		Container.Bind<LangsXmlWrapper>().AsSingle();
		Container.Bind<BuildingsUpgradeXmlWrapper>().AsSingle();
		Container.Bind<FakeOpeningItemUtil>().AsSingle();
		Container.Bind<InteractWithQuiz>().AsSingle();
		Container.Bind<TMapNavigator>().AsSingle().WithArguments(15);
		Container.Bind<TBuildingNavigation>().AsSingle();
		Container.BindFactory<int, TMap, TMapFactory>();
		Container.BindFactory<TMap, int, bool, TLocation, TLocationFactory>();
		Container.BindFactory<int, XmlNode, Post, PostFactory>();
		Container.BindFactory<JsonData, MMap, MMapFactory>();
		Container.BindFactory<int, BaseUser.MapProgressData, bool, MLocation, MLocationFactory>();
		Container.BindFactoryCustomInterface<int, TMapView, MapViewViewFactory, ITMapViewFactory>();
		Container.BindFactory<TPlayerZonesController, TMap, int, TFloor, TFloorFactory>();
		Container.Bind<TItem>().AsTransient();
		Container.Bind<TItemDevice>().AsTransient();
		Container.Bind<IUnlocksAll>().To<UnlocksAll>().AsSingle();
		Container.Bind<ILibrary>().To<Library>().AsSingle().WithArguments("config/library.json");
		Container.Bind<TPlayerZonesController>().AsTransient();
		Container.Bind<IMUser>().To<MUser>().AsSingle();
		Container.Bind<TSounds>().AsSingle();
		Container.Bind<SoundController>().AsSingle();
		Container.Bind<ISoundManager>().FromComponentInNewPrefabResource("Sound/SoundManager").AsSingle();
		Container.Bind<RewardsAnimationHelper>().AsSingle();
		Container.Bind<StatisticsManagerBriviRio>().AsSingle();
		Container.Bind<mwUtils>().AsSingle();
		Container.Bind<TKitchen>().AsTransient();
		Container.Bind<TPlayer>().AsSingle();
		Container.Bind<TMyPers>().AsTransient();
		Container.Bind<TGuest>().AsTransient();
		Container.Bind<UnlockLocation>().AsTransient();
		Container.Bind<Buy>().AsTransient();
		Container.Bind<StartWindowsStack>().AsSingle();
		Container.Bind<OfferLoader>().AsSingle();
		Container.Bind<TNewShop>().AsTransient();
		Container.Bind<TShopDevice>().AsTransient();
		Container.Bind<ProgressTransfer>().AsSingle();
		Container.Bind<analytics.InstallController>().AsSingle();
		Container.Bind<IPushNotificationManager>().To<PushNotificationManager>().AsSingle();
		bindLogSystem();
		bindPurchases();
	}

	private void bindPurchases()
	{
		Container.Bind<IPurchasesManager>().FromComponentInNewPrefabResource("payments/aip").AsSingle();
		Container.Bind<IPurchaseResponsesManager>().To<PurchaseResponsesManager>().AsSingle();
		Container.Bind<IValidationQueue>().To<ValidationQueue>().AsSingle().WithArguments("");
		Container.Bind<IValidationQueueProcessor>().To<ValidationQueueProcessor>().AsSingle();

		Container.Bind<RewardParser>().WithId("offers").To<OffersRewardParser>().AsSingle();
		Container.Bind<RewardParser>().WithId("actions").To<ActionsRewardParser>().AsSingle();
		Container.Bind<RewardParser>().WithId("game").To<ChestsRewardParser>().AsSingle();
		Container.Bind<RewardParser>().WithId("purchase").To<PurchaseRewardParser>().AsSingle();

		#if UNITY_ANDROID
		Container.Bind<IPurchaseValidator>().To<AndroidPurchaseValidator>().AsSingle();
		#elif UNITY_IPHONE
		Container.Bind<IPurchaseValidator>().To<IOSPurchaseValidator>().AsSingle();
		#else
		Container.Bind<IPurchaseValidator>().To<StubPurchaseValidator>().AsSingle();
		#endif

		#if UNITY_ANDROID && !APPLE && !APPLE_STORE
		Container.Bind<SandboxDetector>().To<SandboxDetectorAndroid>().AsSingle();
		#else
		Container.Bind<SandboxDetector>().To<SandboxDetectorIDFABased>().AsSingle();
		#endif
	}

	private void bindLogSystem()
	{
		Container.Bind<LogManager>().FromComponentInNewPrefabResource("logManager").AsSingle();

		Container.Bind<LogSupport.Logger>().WithId("fullLogsLogger").AsTransient().WithArguments("logs");
		Container.Bind<LogSupport.Logger>().WithId("resLogsLogger").AsTransient().WithArguments("resLogs");

		System.Type logCodecImplementation = (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android ||
		                               UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ?
			typeof(LogCodecZ) : typeof(LogCodecText));

		Container.Bind<LogCodec>().To(logCodecImplementation).AsTransient();

		Container.Bind<SendLogController>().To<SendLogController>().AsSingle();
		Container.Bind<IResourcesAccruingController>().To<ResourcesAccruingController>().AsSingle();
	}

	private void bindAdapters()
	{
		Container.Bind<ISocialNetwork>().To<FacebookAdapter>().AsSingle();
	}

	private void bindLoaders()
	{
		Container.Bind<IResourceLoader>().To<ResourceLoader>().AsSingle();
		Container.Bind<IBundleLoader>().To<BundleLoader>().AsSingle();
	}
}
