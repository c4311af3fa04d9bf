/*
 * Unit tests for localization: resource names take the form "shortname:key", names without a colon
 * pass through as plain text, ResourceAdmin objects look up keys in their resource files in order,
 * and registered admins serve the global Localization lookups. Default resources are a fallback by
 * requested type, first per admin and then global.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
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

			// A colon with no short name before it is a format error.
			ArgumentException format = Assert.Throws<ArgumentException>(() => Localization.GetString(":x"));
			Assert.StartsWith(Localization.ResourceManager.GetString("ParametrFormatException"), format.Message);
			Assert.StartsWith("The resource name must have", format.Message);

			// The format is valid, but no admin is registered under "nobody".
			ArgumentOutOfRangeException unknown = Assert.Throws<ArgumentOutOfRangeException>(() => Localization.GetString("nobody:key"));
			Assert.StartsWith("No resource admin is registered", unknown.Message);

			Assert.Throws<ArgumentOutOfRangeException>(() => Localization.SetCurrentCulture("not a culture!"));
		}

		private static ResourceAdmin NewAdmin(string shortName, bool registrate)
		{
			// Resource files are searched in the order given: First, then Second.
			return new ResourceAdmin(shortName, Assembly.GetExecutingAssembly(), registrate, "Special.Tests.First", "Special.Tests.Second");
		}

		[Fact]
		public void ResourceAdminSearchesItsFilesInOrder()
		{
			ResourceAdmin admin = NewAdmin("files", false);
			Assert.Equal("Hello", admin.GetString("Greeting"));
			Assert.Equal("Goodbye", admin.GetString("Farewell"));
			// The key exists in both files, and the first file's value wins.
			Assert.Equal("from the first file", admin.GetString("Shared"));

			ArgumentOutOfRangeException missing = Assert.Throws<ArgumentOutOfRangeException>(() => admin.GetString("Missing"));
			Assert.StartsWith(Localization.ResourceManager.GetString("ResourceNotFoundException"), missing.Message);
		}

		[Fact]
		public void RegisteredAdminServesLocalization()
		{
			ResourceAdmin admin = NewAdmin("registered", true);
			Assert.True(Localization.RegisteredAdmins.Contains(admin));
			Assert.False(Localization.RegisteredAdmins.Contains(NewAdmin("other", false)));
			ResourceAdmin[] admins = new ResourceAdmin[Localization.RegisteredAdmins.Count];
			Localization.RegisteredAdmins.CopyTo(admins, 0);
			Assert.Contains(admin, admins);
			Assert.Equal("Goodbye", Localization.GetString("registered:Farewell"));
			Assert.Equal("Hello", Localization.GetObject("registered:Greeting"));
			// A second admin may not register under a short name already taken.
			Assert.Throws<ArgumentException>(() => NewAdmin("registered", true));

			admin.DefaultResources.Add(typeof(Point), new Point(1, 2));
			Localization.DefaultResources.Add(typeof(Size), new Size(3, 4));
			// A missing name falls back to the admin's default resource for the requested type.
			Assert.Equal(new Point(1, 2), admin.GetObject("NoPoint", typeof(Point)));
			// With no admin default for Size, the global defaults supply it.
			Assert.Equal(new Size(3, 4), admin.GetObject("NoSize", typeof(Size)));
			// No default exists for Rectangle, so the lookup fails.
			Assert.Throws<ArgumentOutOfRangeException>(() => admin.GetObject("Nothing", typeof(Rectangle)));
		}
	}
}
