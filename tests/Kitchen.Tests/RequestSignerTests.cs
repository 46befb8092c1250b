/*
 * Checks RequestSigner against an md5 computed here, in lowercase hex to match the signer's
 * output.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Engine.Net;
using Xunit;

namespace Kitchen.Tests
{
	// The md5 signature every online request carries: the secret and the values, their characters sorted.
	public class RequestSignerTests
	{
		private static string md5(string text)
		{
			return System.Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		[Fact]
		public void signatureIsTheMd5OfTheSortedCharactersOfSecretAndValues()
		{
			var data = new Dictionary<string, object> { { "sid", "ba" }, { "counter", 3 } };
			// Example: the values "ba" and 3 plus the secret "key" give the characters b, a, 3, k,
			// e, y, which sort to "3abeky".
			Assert.Equal(md5("3abeky"), RequestSigner.getRequestSignature(data, "key"));
			Assert.Equal(md5("abc"), RequestSigner.simpleSignature("cab"));
		}

		[Fact]
		public void longValuesCountOnlyTheirFirstHundredCharacters()
		{
			var longValue = new string('a', 100);
			// The 103-character value is cut to 100, so "zzz" adds nothing, and the empty secret
			// adds nothing either.
			var signed = RequestSigner.getRequestSignature(new Dictionary<string, object> { { "log", longValue + "zzz" } }, "");
			Assert.Equal(md5(longValue), signed);
		}
	}
}
