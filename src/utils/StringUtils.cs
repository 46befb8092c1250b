/*
 * Provides text helpers: one swaps custom brackets for angle brackets, and one fills a localized
 * template's %VALUE% and %ENDING% placeholders based on the number's last digit.
 */
using System;

namespace utils
{
	public class StringUtils
	{
		public StringUtils()
		{
		
		}

		public static string getHtmlText(string text, string openBracket = "[", string closeBracket = "]")
		{
			// Replace already swaps every occurrence, so each loop ends after one pass; for
			// example, [b]hi[/b] becomes <b>hi</b>.
			while (text.IndexOf(openBracket) != -1)
			{
				text = text.Replace(openBracket, "<");
			}
			
			while (text.IndexOf(closeBracket) != -1)
			{
				text = text.Replace(closeBracket, ">");
			}
			
			return text;
		}
		
		public static string getTextWithEndingOvA(string textKey, int value)
		{
			// A last digit of 1 gives no ending and 2 to 4 give ENDING_A; anything else gives
			// ENDING_OV. So 21 gets none, 12 gets ENDING_A, and 15 and -1 get ENDING_OV.
			switch (value % 10)
			{
				case 1:
					return app.Game.instance
						.getText(textKey)
						.Replace("%VALUE%", value.ToString())
						.Replace("%ENDING%", "");
				case 2:
				case 3:
				case 4:
					return app.Game.instance
						.getText(textKey)
						.Replace("%VALUE%", value.ToString())
						.Replace("%ENDING%", app.Game.instance.getText("ENDING_A"));
			}
			
			return app.Game.instance
				.getText(textKey)
				.Replace("%VALUE%", value.ToString())
				.Replace("%ENDING%", app.Game.instance.getText("ENDING_OV"));
		}
		
	}
}
