/*
 * Formats times, amounts and dates in culture-independent text, and turns Guids into 22-character
 * Base64 strings without slashes or pluses.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class GameHelper
{
	public static string FormatTime(int seconds)
	{
		// Minutes do not wrap into hours: 125 gives "02:05" and 6000 gives "100:00".
		int min = seconds / 60;
		int sec = seconds % 60;
		return (min < 10 ? "0" + min : min.ToString()) + ":" + (sec < 10 ? "0" + sec : sec.ToString());
	}

	public static string FormatCurrency(int value)
	{
		return value.ToString("#,#0", CultureInfo.InvariantCulture);
	}

	public static string FormatDateTime(DateTimeOffset date)
	{
		return date.ToString("g", DateTimeFormatInfo.InvariantInfo);
	}

	public static string EncodeGuid(Guid guid)
	{
		// A Guid's 16 bytes give 24 Base64 characters ending in "==". The padding is cut here and
		// added back by DecodeGuid.
		string encoded = Convert.ToBase64String(guid.ToByteArray());
		encoded = encoded.Replace("/", "_");
		encoded = encoded.Replace("+", "-");
		return encoded.Substring(0, 22);
	}

	public static Guid DecodeGuid(string encoded)
	{
		encoded = encoded.Replace("_", "/");
		encoded = encoded.Replace("-", "+");
		byte[] guid = Convert.FromBase64String(encoded + "==");
		return new Guid(guid);
	}
}
