/*
 * Holds one table that maps two-letter word endings to lists of three-letter words, and picks
 * random endings and words from it. The table is static and built once by the static constructor,
 * so every instance shares it. Clear empties it for all instances, after which each key lookup
 * throws.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BennyBarn
{
	public class WordCreator
	{
		private static Dictionary<string, List<string>> typeDictionary;
		
		static WordCreator()
		{
			Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
			dictionary.Add("AN", new List<string>( new string[] { "CAN", "FAN", "MAN", "PAN", "TAN" } ) );
			dictionary.Add("AP", new List<string>( new string[] { "CAP", "MAP_AP", "NAP", "RAP", "TAP" } ) );
			dictionary.Add("AR", new List<string>( new string[] { "BAR", "CAR", "FAR", "JAR" } ) );
			dictionary.Add("AT", new List<string>( new string[] { "BAT", "FAT", "HAT", "MAT", "PAT", "SAT" } ) );
			dictionary.Add("AY", new List<string>( new string[] { "HAY", "LAY", "MAY", "PAY", "SAY" } ) );
			dictionary.Add("EN", new List<string>( new string[] { "DEN", "HEN", "MEN", "PEN", "TEN" } ) );
			dictionary.Add("IN", new List<string>( new string[] { "BIN", "FIN", "PIN", "TIN", "WIN" } ) );
			dictionary.Add("IP", new List<string>( new string[] { "DIP", "HIP", "LIP", "RIP", "SIP" } ) );
			dictionary.Add("IT", new List<string>( new string[] { "BIT", "FIT", "HIT", "KIT", "PIT", "SIT" } ) );
			dictionary.Add("OG", new List<string>( new string[] { "DOG", "FOG", "HOG", "JOG", "LOG" } ) );
			dictionary.Add("OP", new List<string>( new string[] { "BOP", "COP", "HOP", "MOP", "POP", "TOP" } ) );
			dictionary.Add("OW", new List<string>( new string[] { "BOW", "LOW", "ROW", "TOW" } ) );
			dictionary.Add("OT", new List<string>( new string[] { "COT", "DOT", "GOT", "HOT", "LOT", "NOT" } ) );
			dictionary.Add("UG", new List<string>( new string[] { "DUG", "HUG", "JUG", "MUG", "RUG", "TUG" } ) );
			dictionary.Add("UN", new List<string>( new string[] { "BUN", "FUN", "RUN", "SUN" } ) );
			WordCreator.typeDictionary = dictionary;
		}
		
		public WordCreator ()
		{
		}
		
		
		public bool IsWordOfType( string word, string type )
		{
			// The dictionary indexer throws if type is not a key.
			return WordCreator.typeDictionary[type].Contains( word );
		}
		
		/// <summary>
		/// Starts from all keys and removes the given types. With differentVowel, the given types
		/// are first replaced by every key that shares a first letter with any of them. For
		/// example, ["AN"] expands to AN, AP, AR, AT and AY, so the pick comes only from the E, I,
		/// O and U keys. Returns string.Empty when no key remains.
		/// </summary>
		public string GetRandomTypeDifferentFrom( List<string> types, bool differentVowel )
		{
			Dictionary<string, List<string>>.KeyCollection keys = WordCreator.typeDictionary.Keys;
			
			List<string> list = new List<string>();
			
			foreach ( string key in keys )
			{
				list.Add( key );
			}
			
			if ( differentVowel && types != null && types.Count > 0 )
			{
				List<string> newTypes = new List<string>();
				
				foreach ( string type in types )
				{
					foreach ( string goodType in list )
					{
						// Empty strings are skipped, because TypeHasSameVowelAs reads character 0.
						if ( goodType != string.Empty && type != string.Empty && this.TypeHasSameVowelAs( type, goodType ) )
						{
							newTypes.Add( goodType );
						}
					}
				}
				types = newTypes;
			}
			
			foreach ( string type in types )
			{
				list.Remove( type );
			}
			
			if ( list.Count > 0 )
			{
				// Random.Range with int arguments excludes the upper bound, so every index from 0
				// to Count-1 can be picked.
				return list[ Random.Range( 0, list.Count ) ];
			} 
			else 
			{
				return string.Empty;
			}
		}
		
		public string GetRandomWordOfType( string type, List<string> excludeWords )
		{
			// Works on a copy, so the removals below leave the shared table intact.
			List<string> list = new List<string>( WordCreator.typeDictionary[type].ToArray() );
			
			foreach ( string word in excludeWords )
			{
				list.Remove( word );
			}
			
			// If every word was excluded, it falls back to the full list and returns a repeat
			// instead of failing.
			if ( list.Count <= 0 )
			{
				list = WordCreator.typeDictionary[type];
			}
			
			return list[ Random.Range( 0, list.Count ) ];
			
		}
		
		public bool TypeHasSameVowelAs( string type1, string type2 )
		{
			// Compares only the first character, the vowel in these keys; an empty string throws
			// here.
			return type1[0] == type2[0];
		}
		
		public void Clear()
		{
			WordCreator.typeDictionary.Clear();
		}
	}
}
