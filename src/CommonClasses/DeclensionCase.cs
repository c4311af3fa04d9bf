namespace Special.CommonClasses {

	/// <summary>
	/// The grammatical cases that Declension can build.
	/// </summary>
	public enum DeclensionCase {
		Nominative,
		Genitive,
		Dative
	}
}
