using System;
using app;
using Engine;
using Net;
using utils;

namespace Kitchen
{
	/// <summary>
	/// The "buy again" offer: while its coefficient is above 1 a bank purchase gives that many times the currency.
	/// </summary>
	public class TOfferBuyAgain
	{
		public static TOfferBuyAgain instance { get; private set; }

		private readonly IUIManager _uiManager;
		private readonly IServerFacade _serverFacade;

		public TOfferBuyAgain(IUIManager uiManager, IServerFacade serverFacade)
		{
			_uiManager = uiManager;
			_serverFacade = serverFacade;
			instance = this;
		}

		public static implicit operator bool(TOfferBuyAgain offer)
		{
			return offer != null;
		}

		public bool active
		{
			get
			{
				var offer = Game.instance.user.offerBuyAgain;
				return offer != null && offer.hasOwnProperty("c") && Convert.ToInt32(offer["c"].ToString()) > 1;
			}
		}

		public void show()
		{
			BankModel.show(1, _uiManager, -1, _serverFacade);
		}
	}
}
