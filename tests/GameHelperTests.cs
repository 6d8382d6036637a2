/*
 * Checks GameHelper's text formats for times, whole numbers and dates, and the round trip of a
 * Guid through its short text form.
 */
using System;
using Xunit;

public class GameHelperTests
{
	[Fact]
	public void FormatsTimeCurrencyAndDate()
	{
		Assert.Equal("02:05", GameHelper.FormatTime(125));
		Assert.Equal("100:00", GameHelper.FormatTime(6000));
		Assert.Equal("1,234,567", GameHelper.FormatCurrency(1234567));
		Assert.Equal("0", GameHelper.FormatCurrency(0));
		Assert.Equal("12/31/2026 18:05", GameHelper.FormatDateTime(new DateTimeOffset(2026, 12, 31, 18, 5, 30, TimeSpan.Zero)));
	}

	[Fact]
	public void GuidEncodesTo22UrlSafeCharactersAndBack()
	{
		Guid guid = new Guid("fbffffff-ffff-ffff-ffff-ffffffffffff");

		string encoded = GameHelper.EncodeGuid(guid);

		// Sixteen bytes give 24 Base64 characters, the last two of them padding, so a length of 22
		// means the padding is dropped.
		Assert.Equal(22, encoded.Length);
		Assert.DoesNotContain("/", encoded);
		Assert.DoesNotContain("+", encoded);
		Assert.Equal(guid, GameHelper.DecodeGuid(encoded));
	}
}
