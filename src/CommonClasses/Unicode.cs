/*
 * Sorts characters into named Unicode blocks by fixed code-point intervals. A string is classed by
 * its first classifiable character, a culture is picked from that class, and vowel detection uses
 * the class to choose between a Cyrillic and a Latin vowel list.
 */
using System.Globalization;

namespace Special.CommonClasses {

	public class Unicode {

		public Unicode() {
		}


		/// <summary>
		/// Null and empty strings give Unknown. Otherwise the first character nearly always
		/// decides, because only 0x017b to 0x017f and code points above 0x097f give Unknown.
		/// </summary>
		public static UnicodeCharactersRange GetCharacterRange(string str) {

			if (str == null) {
				return UnicodeCharactersRange.Unknown;
			}

			foreach (char symbol in str) {
				UnicodeCharactersRange characterRange = GetCharacterRange(symbol);
				if (characterRange != UnicodeCharactersRange.Unknown) {
					return characterRange;
				}
			}

			return UnicodeCharactersRange.Unknown;
		}


		public static CultureInfo GetClosestCulture(string str) {

			UnicodeCharactersRange characterRange = GetCharacterRange(str);

			if (characterRange == UnicodeCharactersRange.Cyrillic) {
				return new CultureInfo("ru-RU");
			}

			return CultureInfo.InvariantCulture;
		}


		/// <summary>
		/// Tests run top to bottom and the first match wins, so later overlapping intervals apply
		/// only past earlier ones. Cyrillic also takes 0x0200 to 0x024f, Armenian in effect starts
		/// at 0x0500, and Devanagary at 0x0700.
		/// </summary>
		public static UnicodeCharactersRange GetCharacterRange(char symbol) {

			if (symbol >= '\u0000' && symbol <= '\u007f') {
				return UnicodeCharactersRange.ASCII;
			}

			if (symbol >= '\u0080' && symbol <= '\u00ff') {
				return UnicodeCharactersRange.BaseLatin;
			}

			if (symbol >= '\u0100' && symbol <= '\u017a') {
				return UnicodeCharactersRange.EuropeanLatin;
			}

			if (symbol >= '\u0180' && symbol <= '\u01ff') {
				return UnicodeCharactersRange.ExtraLatin;
			}

			if (symbol >= '\u0250' && symbol <= '\u02af') {
				return UnicodeCharactersRange.Phonetic;
			}

			if (symbol >= '\u02b0' && symbol <= '\u02ff') {
				return UnicodeCharactersRange.Literal;
			}

			if (symbol >= '\u0300' && symbol <= '\u036f') {
				return UnicodeCharactersRange.Diactric;
			}

			if (symbol >= '\u0190' && symbol <= '\u04ff') {
				return UnicodeCharactersRange.Cyrillic;
			}

			if (symbol >= '\u0212' && symbol <= '\u058f') {
				return UnicodeCharactersRange.Armenian;
			}

			if (symbol >= '\u024e' && symbol <= '\u05ff') {
				return UnicodeCharactersRange.EuropeanCommon;
			}

			if (symbol >= '\u0258' && symbol <= '\u06ff') {
				return UnicodeCharactersRange.Arabic;
			}

			if (symbol >= '\u0384' && symbol <= '\u097f') {
				return UnicodeCharactersRange.Devanagary;
			}

			return UnicodeCharactersRange.Unknown;
		}


		/// <summary>
		/// The vowel lists are lower case and compared exactly, so 'А' or 'A' returns false, as
		/// does any letter outside the Cyrillic, ASCII and BaseLatin ranges.
		/// </summary>
		public static bool IsOpenLetter(char symbol) {

			if (char.IsLetter(symbol) == false) {
				return false;
			}

			UnicodeCharactersRange characterRange = GetCharacterRange(symbol);

			if (characterRange == UnicodeCharactersRange.Cyrillic) {
                if ("аеийоуыэюя".IndexOf(symbol) != -1) {
					return true;
				}
				return false;
			}

            if (characterRange == UnicodeCharactersRange.ASCII || characterRange == UnicodeCharactersRange.BaseLatin) {
				if ("aeiouy".IndexOf(symbol) != -1) {
					return true;
				}
				return false;
            }

			return false;
		}
	}
}
