/*
 * Grammatical number; the dative builder picks its endings by it.
 */
namespace Special.CommonClasses {

	public enum NumberForm {
		Singular,
		Plural
	}
}
