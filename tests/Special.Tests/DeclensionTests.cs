/*
 * Checks count-based forms of Russian and English nouns, explicit Russian case and number forms,
 * and that a whitespace-only word is rejected as empty.
 */
using Special.CommonClasses;
using Xunit;

namespace Special.Tests
{
	public class DeclensionTests
	{
		[Fact]
		public void DeclinesForCountsAndCases()
		{
			Assert.Equal("файлов", Declension.Declane("файл", 5));
			Assert.Equal("ручек", Declension.Declane("ручка", 5));
			Assert.Equal("книги", Declension.Declane("книга", 2));
			Assert.Equal("files", Declension.Declane("file", 3));
			Assert.Equal("книге", Declension.DeclaneRussian("книга", DeclensionCase.Dative, NumberForm.Singular));
			Assert.Equal("столам", Declension.DeclaneRussian("стол", DeclensionCase.Dative, NumberForm.Plural));
			// A single space counts as an empty word.
			Assert.Throws<ArgumentEmptyStringException>(() => Declension.Declane(" ", 2));
		}
	}
}
