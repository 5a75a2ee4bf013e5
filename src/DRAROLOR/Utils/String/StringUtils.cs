/*
 * Provides string helpers: case-insensitive ordinal equality, lookup of a loaded type by short
 * name with a cache, conversion between HTML-style markup and Unity rich text, and comma
 * splitting.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace com.lordazo.DRAROLOR.Utils.String
{
	public static class StringUtils
	{
		private const string METHOD_FLOOR = "floor";
		private const string METHOD_CEIL = "ceil";

		private static Dictionary<string, Type> assembliesTypeCache = new Dictionary<string, Type>();
		
		private static Assembly[] assembliesCache;
		
		public static bool EqualsIgnoreCase(this string strA, string strB)
		{
			return string.Equals(strA, strB, StringComparison.OrdinalIgnoreCase);
		}

		public static Type  GetTypeByName(string className)
		{
			// Only hits are cached; a name that is not found rescans every assembly on each call.
			if(assembliesTypeCache.ContainsKey(className))
			{
				return assembliesTypeCache[className];
			}
			
			if(null==assembliesCache)
			{
				// The assembly list is taken once, so assemblies loaded after the first lookup are
				// never searched.
				assembliesCache = AppDomain.CurrentDomain.GetAssemblies();
			}
			
			foreach (Assembly assemblyInstance in assembliesCache)
			{
				Type[] assemblyTypes = assemblyInstance.GetTypes();
				for (int j = 0; j < assemblyTypes.Length; j++)
				{
					// Matches the short name without namespace, so the first match in assembly
					// order wins.
					if (assemblyTypes[j].Name == className)
					{
						assembliesTypeCache.Add(className, assemblyTypes[j]);
						return assemblyTypes[j];
					}
				}
			}
			return null;
		}
		
		public static string ConvertHTMLToRich(string text)
		{
			// Entities are decoded first, so text from tagsReplace round-trips; for example, "\n"
			// becomes &lt;br&gt;, then <br>, then a newline again.
			return text.Replace("&gt;", ">")
				.Replace("&lt;", "<")
				.Replace("&quot;", "\"")
				.Replace("&apos;", "'")
				.Replace("<br>", "\n")
				.Replace("<font color","<color")
				.Replace("</font>","</color>");
		}

		public static string [] ParseToArray(string  stringArray)
		{
			if (string.IsNullOrEmpty(stringArray)) {
				return null;
			}

			// Empty input gives null, not an empty array; parts are not trimmed, so "a, b" yields
			// "a" and " b".
			string [] results = stringArray.Split (',');
			return results;
		}

		public static string tagsReplace(string str)
		{
			return str.Replace("<", "&lt;")
				.Replace(">", "&gt;")
				.Replace("\"", "&quot;")
				.Replace("'", "&apos;")
				.Replace("\n", "&lt;br&gt;");
		}
	}
}
