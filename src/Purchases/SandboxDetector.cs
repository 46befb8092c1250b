/*
 * Two SandboxDetector implementations decide whether a receipt came from a sandbox purchase: the
 * editor one always says yes, and the iOS one base64-decodes the receipt and looks for the ASCII
 * bytes of "Sandbox" near its start. The tester-account methods do nothing in both.
 */
using Engine;

namespace Purchases {
	public class SandboxDetectorEditor : SandboxDetector {
		public bool isSnadbox(string receipt) {
			return true;
		}
		
		public void setTesterAccount(string[] accounts) {
			
		}
		
		public void addTesterAccount(string account) {
			
		}
		
	}
	
	public class SandboxDetectorIOS : SandboxDetector {
		
		private readonly ILog _log;

		private readonly byte[] _sandbox = new byte[] {(byte)'S', (byte)'a', (byte)'n', (byte)'d', (byte)'b', (byte)'o', (byte)'x'};

		public SandboxDetectorIOS(ILog log) {
			_log = log;
		}

		/// <summary>
		/// Tries start offsets 0 to 1023 at most; isMatch rejects any offset where the 7-byte
		/// pattern would run past the end. A receipt that is not valid base64 makes
		/// FromBase64String throw, which is logged and read as not sandbox.
		/// </summary>
		public bool isSnadbox(string receipt) {
			try {
				var dataBytes = System.Convert.FromBase64String(receipt);
				int length = dataBytes.Length;
				if (length < _sandbox.Length) {
					return false;
				}
				if (length > 1024) {
					length = 1024;
				}
				for (int a = 0; a < length; a++) {
					if (isMatch(dataBytes, a)) {
						return true;
					}
				}
				return false;
			} catch (System.Exception ex) {
				_log.logException(ex);
				return false;
			}
		}
		
		public void setTesterAccount(string[] accounts) {
			
		}
		
		public void addTesterAccount(string account) {
			
		}
		
		
		private bool isMatch(byte[] data, int offset) {
			int length = _sandbox.Length;
			if (offset + length > data.Length) {
				return false;
			}
			for (int a = 0; a < length; a++) {
				if (data[offset + a] != _sandbox[a]) {
					return false;
				}
			}
			return true;
		}
	}
}
