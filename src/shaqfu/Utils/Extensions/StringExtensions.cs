using System.Collections.Generic;

namespace com.lordazo.shaqfu.Utils.Extensions
{
	/// <summary>
	/// Parsing of config strings.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// Reads "key=value" entries split by separator, e.g. "attack=power;jump=super". A null or
		/// empty string gives an empty dictionary; empty entries are skipped and a repeated key
		/// keeps its last value.
		/// </summary>
		public static Dictionary<string, string> ToStringDictionary(this string value, char separator = ';')
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			if (string.IsNullOrEmpty(value))
			{
				return dictionary;
			}

			foreach (string entry in value.Split(separator))
			{
				if (entry.Length == 0)
				{
					continue;
				}

				string[] pair = entry.Split('=');
				dictionary[pair[0]] = pair.Length > 1 ? pair[1] : string.Empty;
			}

			return dictionary;
		}
	}
}
