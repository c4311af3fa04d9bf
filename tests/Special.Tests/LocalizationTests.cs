using System;
using Special.LocalizationService;
using Xunit;

namespace Special.Tests
{
	public class LocalizationTests
	{
		[Fact]
		public void GetStringPassesPlainTextAndReportsBadNames()
		{
			Assert.Equal("plain", Localization.GetString("plain"));

			ArgumentException format = Assert.Throws<ArgumentException>(() => Localization.GetString(":x"));
			Assert.StartsWith(Localization.ResourceManager.GetString("ParametrFormatException"), format.Message);
			Assert.StartsWith("The resource name must have", format.Message);

			ArgumentOutOfRangeException unknown = Assert.Throws<ArgumentOutOfRangeException>(() => Localization.GetString("nobody:key"));
			Assert.StartsWith("No resource admin is registered", unknown.Message);
		}
	}
}
