/*
 * Turns a hex string such as "FF8000" into an opaque Color, with red 255, green 128 and blue 0.
 */
using UnityEngine;
using System.Globalization;


public static class ColorTransformUtils
{
	public static Color HexToColor(string hex)
	{
		byte r = byte.Parse(hex.Substring(0, 2),NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2),NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2),NumberStyles.HexNumber);
		return new Color32(r,g,b, 255);
	}
}
