/*
 * Treats the device as a sandbox when its advertising identifier exactly matches a configured
 * tester id. The identifier is fetched asynchronously, so the tester flag is set in a callback and
 * not during the call.
 */
using Engine;
using Engine.Guid;
using Purchases;
using UnityEngine;

namespace Payments
{
	public class SandboxDetectorIDFABased: SandboxDetector
	{
		private readonly ILog _log;
		private readonly IAdvertisingIdentifierProvider _advertisingIdentifierProvider;
		
		private bool _isTester;
		
		public SandboxDetectorIDFABased(ILog log, IAdvertisingIdentifierProvider advertisingIdentifierProvider)
		{
			_log = log;
			_advertisingIdentifierProvider = advertisingIdentifierProvider;
		}
		
		public bool isSnadbox(string receipt)
		{
			// Returns false until an asynchronous lookup has found a match.
			return _isTester;
		}
		
		public void setTesterAccount(string[] accounts)
		{
			// The flag is cleared immediately. A match can only set it again once the identifier
			// arrives.
			_isTester = false;
			int count = accounts != null ? accounts.Length : 0;
			// A match requires no error and tracking to be enabled. Otherwise the flag stays
			// false. The accounts array is read in the callback, so it must stay unchanged until
			// then.
			_advertisingIdentifierProvider.getGuidAsync((advertisingId, trackingEnabled, error) =>
			{
				if (string.IsNullOrEmpty(error))
				{
					if (trackingEnabled)
					{
						for (int i = 0; i < count; ++i)
						{
							if (advertisingId == accounts[i])
							{
								_log.logFormat("TESTER DETECTED: {0}", accounts[i]);
								_isTester = true;
								break;
							}
						}
					}
				}
			});
		}
		
		public void addTesterAccount(string account)
		{
			// Only ever sets the flag, and does so only if the fetched identifier equals this
			// account exactly.
			_advertisingIdentifierProvider.getGuidAsync((advertisingId, trackingEnabled, error) =>
			{
				if (string.IsNullOrEmpty(error))
				{
					if (trackingEnabled && advertisingId == account)
					{
						_log.logFormat("TESTER DETECTED: {0}", account);
						_isTester = true;
					}
				}
			});
		}
	}
}
