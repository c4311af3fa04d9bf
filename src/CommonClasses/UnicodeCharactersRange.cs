namespace Special.CommonClasses {

	/// <summary>
	/// The character ranges that Unicode.GetCharacterRange tells apart.
	/// </summary>
	public enum UnicodeCharactersRange {
		Unknown,
		ASCII,
		BaseLatin,
		EuropeanLatin,
		ExtraLatin,
		Phonetic,
		Literal,
		Diactric,
		Cyrillic,
		Armenian,
		EuropeanCommon,
		Arabic,
		Devanagary
	}
}
