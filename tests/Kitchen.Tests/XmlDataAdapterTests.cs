/*
 * Parses small XML snippets and checks the extension readers for attributes and children that the
 * game's XML wrappers use.
 */
using System.Xml;
using utils;
using Xunit;

namespace Kitchen.Tests
{
	// The attribute readers every XML wrapper of the game data rests on.
	public class XmlDataAdapterTests
	{
		private static XmlNode node(string xml)
		{
			return XmlDataAdapter.nodeFromText(xml);
		}

		[Fact]
		public void missingOrBadNumbersReadAsZeroOrMinusOne()
		{
			var n = node("<level id=\"7\" stars=\"x\"/>");
			Assert.Equal(7, n.attrAsInt("id"));
			Assert.Equal(0, n.attrAsInt("stars"));
			// A bad number such as "x" reads 0, and a missing one also reads 0 unless the second
			// argument is true, which makes it -1.
			Assert.Equal(-1, n.attrAsInt("absent", true));
			Assert.Equal("", n.attrAsString("absent"));
			Assert.False(n.hasOwnProperty("absent"));
		}

		[Fact]
		public void boolsReadAsWordsOrNumbers()
		{
			var n = node("<a t=\"true\" one=\"1\" zero=\"0\"/>");
			Assert.True(n.attrAsBool("t"));
			Assert.True(n.attrAsBool("one"));
			Assert.False(n.attrAsBool("zero"));
			// "1" counts as true, as "true" does, and a missing attribute reads false.
			Assert.False(n.attrAsBool("absent"));
		}

		[Fact]
		public void childrenAreFoundByTypeAndKeyedByAttribute()
		{
			var n = node("<map><loc id=\"a\"/><post/><loc id=\"b\"/></map>");
			Assert.Equal(2, n.countChildrenOfType("loc"));
			var byId = n.getChildrenOfType("loc").asDictionary("id");
			// Keys keep document order, and the post child is skipped because only loc children
			// are keyed.
			Assert.Equal(new[] { "a", "b" }, byId.Keys);
			Assert.Equal("post", n.findChild(c => c.Name == "post").Name);
		}
	}
}
