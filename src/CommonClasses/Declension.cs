/*
 * Builds inflected forms of a noun. A word whose first classifiable character is Cyrillic goes to
 * the Russian suffix rules, and any other word gets an English plural suffix. A count can be
 * passed instead of a case; it is turned into the case and number used after a numeral.
 */
using System;

namespace Special.CommonClasses {

	public sealed partial class Declension {

		/// <summary>
		/// The constructor is private, so callers reach the class only through its static methods.
		/// </summary>
		private Declension() {
		}


		public static string Declane(string word, DeclensionCase declensionCase, NumberForm form) {

			if (word == null) {
				throw new ArgumentNullException("word");
			}

			word = word.Trim();

			if (word.Length == 0) {
				throw new ArgumentEmptyStringException("word");
			}

			// The first character with a known range decides, so a leading digit makes the word
			// ASCII: "5 кот" takes the English path.
			UnicodeCharactersRange characterRange = Unicode.GetCharacterRange(word);

			if (characterRange == UnicodeCharactersRange.Cyrillic) {
				return DeclaneRussian(word, declensionCase, form);
			}
			else {
				return DeclaneEnglish(word, declensionCase, form);
			}
		}


		/// <summary>
		/// Counts 11 to 20 give genitive plural. Otherwise the last digit decides: 1 returns the
		/// word as given, with no trim or empty check; 2 to 4 give genitive singular; 0 and 5 to 9
		/// give genitive plural. So 23 gives genitive singular and 111 gives the word itself; "-7"
		/// ends in 7, so negative counts also work.
		/// </summary>
		public static string Declane(string word, int count) {
			
			if (word == null) {
				throw new ArgumentNullException("word");
			}

			string text = count.ToString();
			int lastDigit = int.Parse(text[text.Length - 1].ToString());

			if (count >= 11 && count <= 20) {
				return Declane(word, DeclensionCase.Genitive, NumberForm.Plural);
			}
			else {
				if (lastDigit == 1) {
					return word;
				}
				else {
					if (lastDigit >= 2 && lastDigit <= 4) {
						return Declane(word, DeclensionCase.Genitive, NumberForm.Singular);
					}
					else {
						return Declane(word, DeclensionCase.Genitive, NumberForm.Plural);
					}
				}
			}
		}


		public static string DeclaneEnglish(string word, DeclensionCase declensionCase, NumberForm form) {

			if (word == null) { 
				throw new ArgumentNullException("word");
			}

			word = word.Trim();

			if (word.Length == 0) {
				throw new ArgumentEmptyStringException("word");
			}

			// Case and number are not read, and only the last character decides: "cat" gives
			// "cats" and "bus" gives "buses".
			if (word[word.Length - 1] != 's') {
				return word + "s";
			}
			else {
				return word + "es";
			}
		}


		public static string DeclaneRussian(string word, DeclensionCase declensionCase, NumberForm form) {

			if (word == null) { 
				throw new ArgumentNullException("word");
			}

			word = word.Trim();

			if (word.Length == 0) {
				throw new ArgumentEmptyStringException("word");
			}

			string complexWord;

			switch (declensionCase) {
				case DeclensionCase.Nominative:
					return DeclaneRussianNominative(word, form);
				case DeclensionCase.Genitive:
					complexWord = DeclaneRussianGenitive(word, form);
					// A closing pair of two different non-vowels gets "е" inserted between them:
					// plural "сумка" first becomes "сумк", then "сумек". A doubled consonant is
					// left as is.
					if (
						(complexWord.Length > 1) &&
						!Unicode.IsOpenLetter(complexWord[complexWord.Length - 1]) && 
						!Unicode.IsOpenLetter(complexWord[complexWord.Length - 2]) && 
						(complexWord[complexWord.Length - 1] != complexWord[complexWord.Length - 2])
					) { 
						return complexWord.Insert(complexWord.Length - 1, "е");
					} 

					return complexWord;

				case DeclensionCase.Dative:
					return DeclaneRussianDative(word, form);
				default:
					throw new ArgumentOutOfRangeException("declensionCase");
			}
		}


		/// <summary>
		/// Singular returns the word. In the plural a final vowel becomes 'ы', 'ь' is kept, 'л',
		/// 'м' and 'н' take "ья", letters of the second list take 'и', and other endings take 'ы',
		/// as in "кот" to "коты".
		/// </summary>
		private static string DeclaneRussianNominative(string word, NumberForm form) {

			if (form == NumberForm.Singular) {
				return word;
			}

			char letter = word[word.Length - 1];

			if (Unicode.IsOpenLetter(letter)) {
				return word.Substring(0, word.Length - 1) + 'ы';
			}
			else {
				if (letter == 'ь') {
					return word;
				}
				else {
					if ("лмн".IndexOf(letter) != -1) {
						return word + "ья";
					}
					else {
						if ("кглчшщж".IndexOf(letter) != -1) {
							return word + 'и';
						}
						else {
							if (letter == 'ы') {
								return word + 'и';
							}
							else {
								return word + 'ы';
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// In the singular, after a final vowel the letter before it picks 'и' or 'ы' ("книга" to
		/// "книги", "лампа" to "лампы"); 'ь' becomes 'и', and listed consonants take 'а' ("лес" to
		/// "леса"). In the plural a final vowel is dropped, 'ь' becomes "ей", and other endings
		/// append "ов" ("кот" to "котов").
		/// </summary>
		private static string DeclaneRussianGenitive(string word, NumberForm form) {
			char postFixLetter = word[word.Length - 1];

			if (form == NumberForm.Singular) {
				if (Unicode.IsOpenLetter(postFixLetter)) {
					// A one-letter word has no letter before it to inspect, so it becomes 'ы'.
					if (word.Length < 2) {
						return word.Substring(0, word.Length - 1) + 'ы';
					}
					postFixLetter = word[word.Length - 2];
					if ("кглчшщж".IndexOf(postFixLetter) != -1) {
						return word.Substring(0, word.Length - 1) + 'и';
					}
					else {
						if (postFixLetter == 'ы') {
							return word.Substring(0, word.Length - 1) + 'и';
						}
						else {
							return word.Substring(0, word.Length - 1) + 'ы';
						}
					}
				}
				else {
					if (postFixLetter == 'ь') {
						return word.Substring(0, word.Length - 1) + 'и';
					}
					else {
						if ("смкглчшщж".IndexOf(postFixLetter) != -1) {
							return word + 'а';
						}
						else {
							if (postFixLetter == 'ы') {
								return word + 'а';
							}
								else {
									return word + 'ы';
								}
						}
					}
				}
			}
			else {
				if (Unicode.IsOpenLetter(postFixLetter)) {
					return word.Substring(0, word.Length - 1);
				}
				else {
					if (postFixLetter == 'ь') {
						return word.Substring(0, word.Length - 1) + "ей";
					}
					else {
						return word + "ов";
					}
				}
			}
		}
	}
}
