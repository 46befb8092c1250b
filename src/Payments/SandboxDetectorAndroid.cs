/*
 * Treats the device as a sandbox when one of the configured tester accounts occurs in the device's
 * account string. That string is read once at construction through a Java helper class, called
 * with the current Unity activity.
 */
using Engine;
using Purchases;
using UnityEngine;

namespace Payments
{
	public class SandboxDetectorAndroid: SandboxDetector
	{
		private readonly ILog _log;
		private readonly string _deviceAccounts;
		
		private bool _isTester;
		
		public SandboxDetectorAndroid(ILog log)
		{
			_log = log;
			AndroidJavaObject obj = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass jc = new AndroidJavaClass ("com.ixtatia.utils.AccountsAccess");
			_deviceAccounts = jc.CallStatic<string>("getAccounts", obj);
		}
		
		/// <summary>
		/// The receipt is ignored. The answer depends only on the tester flag set by the calls
		/// below.
		/// </summary>
		public bool isSnadbox(string receipt)
		{
			return _isTester;
		}
		
		public void setTesterAccount(string[] accounts)
		{
			// Reset first, so a null or empty list leaves the device marked as not a tester.
			_isTester = false;
			int count = accounts != null ? accounts.Length : 0;
			for (int i = 0; i < count; ++i)
			{
				addTesterAccount(accounts[i]);
				if (_isTester) break;
			}
		}
		
		public void addTesterAccount(string account)
		{
			// This is a substring match on the account string, not an exact match. It only ever
			// sets the flag and never clears it.
			if (_deviceAccounts.Contains(account))
			{
				_log.logFormat("TESTER DETECTED: {0}", account);
				_isTester = true;
			}
		}
	}
}
