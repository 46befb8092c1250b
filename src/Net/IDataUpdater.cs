/*
 * Contract for loading and restoring game data, exposing service addresses, tester accounts,
 * client version, signature key and reward.
 */
using Engine;

namespace Net
{
	public interface IDataUpdater
	{
		string logsUrl { get; }
		string installsUrl { get; }
		string[] testerAccounts { get; }
		string activeClientVersion { get; }
		string signatureKey { get; }
		object userReward { get; }
		bool succeeded { get; }
		AsyncProcess update();
		void restoreAll();
		void resetReward();
		void checkForEmptyCache();
		void removeXMLFromCache();
	}
}
