namespace Special.CommonClasses {

	public sealed partial class Declension {

		/// <summary>
		/// Expects a trimmed, non-empty word; DeclaneRussian guarantees this. Singular: a final
		/// 'й' becomes 'ю', another vowel becomes 'е' ("книга" gives "книге"), a final 'ь' becomes
		/// 'и', and anything else gets 'у' ("стол" gives "столу"). Plural: a soft ending ('я', 'ь',
		/// 'й') becomes "ям" ("неделя" gives "неделям"), another vowel becomes "ам", and anything
		/// else gets "ам".
		/// </summary>
		private static string DeclaneRussianDative(string word, NumberForm form) {
			char postFixLetter = word[word.Length - 1];

			if (form == NumberForm.Singular) {
				if (postFixLetter == 'й') {
					return word.Substring(0, word.Length - 1) + 'ю';
				}
				if (Unicode.IsOpenLetter(postFixLetter)) {
					return word.Substring(0, word.Length - 1) + 'е';
				}
				else {
					if (postFixLetter == 'ь') {
						return word.Substring(0, word.Length - 1) + 'и';
					}
					else {
						return word + 'у';
					}
				}
			}
			else {
				if ("яьй".IndexOf(postFixLetter) != -1) {
					return word.Substring(0, word.Length - 1) + "ям";
				}
				else {
					if (Unicode.IsOpenLetter(postFixLetter)) {
						return word.Substring(0, word.Length - 1) + "ам";
					}
					else {
						return word + "ам";
					}
				}
			}
		}
	}
}
