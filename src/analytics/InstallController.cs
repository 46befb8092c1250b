using System.Collections.Generic;
using Net;
using UnityEngine;

namespace analytics
{
	/// <summary>
	/// Reports the install to the installs server once; the flag in PlayerPrefs remembers the success.
	/// </summary>
	public class InstallController
	{
		public const string IS_DATA_SENT_SUCCESFULLY = "IS_DATA_SENT_SUCCESFULLY";

		public void tryToSendData(IServerFacade serverFacade)
		{
			if (PlayerPrefs.GetInt(IS_DATA_SENT_SUCCESFULLY, 0) == 1)
			{
				return;
			}
			Dictionary<string, string> data = new Dictionary<string, string>
			{
				{ "v", Application.version },
				{ "p", AppConstants.PLATFORM }
			};
			serverFacade.sendInstall(result =>
			{
				PlayerPrefs.SetInt(IS_DATA_SENT_SUCCESFULLY, 1);
				PlayerPrefs.Save();
			}, null, data);
		}
	}
}
