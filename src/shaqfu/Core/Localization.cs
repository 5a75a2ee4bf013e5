/*
 * Loads one language column of a comma-separated table into a key-to-text dictionary and answers
 * lookups from it. SetLanguage reads the table through Parse and treats the header row as the
 * language list. It then fills the dictionary from the chosen column and fires OnChangeLanguage.
 * GetValue prefers a platform-suffixed key, formats the text and turns image tags into rich-text
 * quads, and GetValues and Substitute reuse it. Before the first SetLanguage, GetValue returns
 * empty strings and GetKeys throws, because the dictionary is still null.
 */
namespace com.lordazo.shaqfu.Core {
    using System;
    using System.Linq;
    using UnityEngine;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.IO;
    using System.Text;
    using com.lordazo.DRAROLOR.RMS;

    public static class Localization {

        /// <summary>
        /// GetValue tries this suffix first, so a row "JUMP_XB" overrides "JUMP" on XBOX. Once the
        /// dictionary is loaded, any other PLATFORM value, such as AUTO, makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<PLATFORM, string> SUFFIX = new Dictionary<PLATFORM, string>() {
                { PLATFORM.PC, "_PC" },
                { PLATFORM.XBOX, "_XB" },
                { PLATFORM.PLAY_STATION, "_PS" }
        };

        private static Dictionary<string, string> values;

        public static string CurrentLanguage { get; private set; }
        public static string[] Languages { get; private set; }
        public static Action OnChangeLanguage;

        public static void SetLanguage(string language) {
            if (values == null) {
                values = new Dictionary<string, string>();
            } else {
                values.Clear();
            }
            // CurrentLanguage is set before loading, so it changes even when the language is
            // missing and the dictionary stays empty.
            CurrentLanguage = language;
            var textAsset = ResourceManager.LoadUnityResource(ShaqFuGame.Instance.GetConfigString("localizationRes"), typeof(TextAsset)) as TextAsset;
            StringReader reader = new StringReader(textAsset.text);
            bool first = true;
            int index = -1;
            foreach (IList<string> record in Parse(reader, ',', '\"')) {
                if (first) {
                    // A header "key,en,fr" gives Languages ["en","fr"] and, for "fr", index 2. An
                    // unknown language returns below without firing OnChangeLanguage.
                    index = record.IndexOf(language);
                    Languages = new string[record.Count - 1];
                    for (int i = 1; i < record.Count; i++) {
                        Languages[i - 1] = record[i];
                    }
                    first = false;
                    if (index < 0) {
                        return;
                    }
                } else {
                    // A repeated key keeps its first text and only logs an error. A new key on a
                    // row with fewer than index + 1 cells makes record[index] throw.
                    if (!values.ContainsKey(record[0])) {
                        values.Add(record[0], record[index]);
                    } else {
                        Debug.LogError("Localization: \"" + record[0] + "\" exists");
                    }
                }
            }
            if (OnChangeLanguage != null) {
                OnChangeLanguage();
            }
        }

        /// <summary>
        /// Every value passes through string.Format even with no arguments. Table text must
        /// therefore write literal braces as {{ and }}, and a {0} reached through this overload
        /// throws FormatException.
        /// </summary>
        public static string GetValue(string key) {
            return GetValue(key, ShaqFuGame.Instance.currentPlatform);
        }

        public static string GetValue(string key, PLATFORM platform, params object[] args) {
            if (values == null || (!values.ContainsKey(key + SUFFIX[platform]) && !values.ContainsKey(key))) {
                return string.Empty;
            } else {
                string value = string.Format(values.ContainsKey(key + SUFFIX[platform]) ? values[key + SUFFIX[platform]] : values[key], args);
                // "[image:btnA,1.2]" becomes <quad w=1.2 name=btnA/> inside a fully transparent
                // color tag, and a tag with no width gets w=1.0. A width that is not digits leaves
                // the tag as text. This runs after formatting, so arguments can carry tags too.
                value = Regex.Replace(value, @"\[image\:([^:,\]]*)(?:,(\d+(?:\.\d+)?))?\]", delegate(Match match) {
                    return string.Format(@"<color=#00000000><quad w={1} name={0}/></color>", match.Groups[1].ToString(), !string.IsNullOrEmpty(match.Groups[2].ToString()) ? match.Groups[2].ToString() : "1.0");
                });
                return value;
            }
        }

        public static string[] GetKeys(string keyPattern) {
            // Matches by plain, case-sensitive substring, not by regex, and the order follows
            // dictionary enumeration.
            return values.Where(_ => _.Key.Contains(keyPattern)).Select(_ => _.Key).ToArray();
        }

        public static string[] GetValues(string keyPattern, PLATFORM platform, params object[] args) {
            return values.Where(_ => _.Key.Contains(keyPattern)).Select(_ => GetValue(_.Key, platform, args)).ToArray();
        }

        public static string Substitute(string value, PLATFORM platform = PLATFORM.AUTO) {
            if (ShaqFuGame.Instance == null) {
                return value;
            }
            if (platform == PLATFORM.AUTO) {
                platform = ShaqFuGame.Instance.currentPlatform;
            }
            if (string.IsNullOrEmpty(value)) {
                return string.Empty;
            } else {
                // Works in a single pass: each {word} becomes its platform-resolved text with no
                // arguments, and unknown keys become empty. Inserted text is not scanned again.
                return Regex.Replace(value, @"\{(\w*)\}", delegate(Match match) {
                    return GetValue(match.Groups[1].ToString(), platform);
                });
            }
        }

        /// <summary>
        /// Yields one list of cells per line, ending lines at \n or \r\n and skipping blank lines.
        /// A qualifier opens a quote only at the start of a cell. Inside a quote, delimiters and
        /// line breaks are kept and a doubled qualifier becomes one. Unquoted cells lose only their
        /// leading whitespace. Example: a, "x ""y"" z" yields a and x "y" z.
        /// </summary>
        private static IEnumerable<IList<string>> Parse(TextReader reader, char delimiter, char qualifier) {
            bool inQuote = false;
            List<string> record = new List<string>();
            StringBuilder sb = new StringBuilder();
            while (reader.Peek() != -1) {
                char readChar = (char)reader.Read();
                // A lone \r, including one at the very end of input, is kept as ordinary text,
                // because the char cast of Peek's -1 never equals \n.
                if (readChar == '\n' || (readChar == '\r' && (char)reader.Peek() == '\n')) {
                    if (readChar == '\r') {
                        reader.Read();
                    }
                    if (inQuote) {
                        if (readChar == '\r') {
                            sb.Append('\r');
                        }
                        sb.Append('\n');
                    } else {
                        // A trailing delimiter still adds a final empty cell, so "a," yields ["a",
                        // ""].
                        if (record.Count > 0 || sb.Length > 0) {
                            record.Add(sb.ToString());
                            sb.Length = 0;
                        }
                        if (record.Count > 0) {
                            yield return record;
                        }
                        // Each line gets a fresh list, so lists already yielded to the caller
                        // never change.
                        record = new List<string>(record.Count);
                    }
                } else if (sb.Length == 0 && !inQuote) {
                    if (readChar == qualifier) {
                        inQuote = true;
                    } else if (readChar == delimiter) {
                        record.Add(sb.ToString());
                        sb.Length = 0;
                    } else if (!char.IsWhiteSpace(readChar)) {
                        sb.Append(readChar);
                    }
                } else if (readChar == delimiter) {
                    if (inQuote) {
                        sb.Append(delimiter);
                    } else {
                        record.Add(sb.ToString());
                        sb.Length = 0;
                    }
                } else if (readChar == qualifier) {
                    // Inside a quote, a doubled qualifier is an escaped qualifier and a single one
                    // closes the quote. Any text after the closing quote joins the same cell.
                    if (inQuote) {
                        if ((char)reader.Peek() == qualifier) {
                            reader.Read();
                            sb.Append(qualifier);
                        } else {
                            inQuote = false;
                        }
                    } else {
                        sb.Append(readChar);
                    }
                } else {
                    sb.Append(readChar);
                }
            }
            if (record.Count > 0 || sb.Length > 0) {
                record.Add(sb.ToString());
            }
            if (record.Count > 0) {
                yield return record;
            }
        }

        private static string pattern = @"\[action:([^\]]*)\]";

        /// <summary>
        /// Regex.Split keeps captured groups, so "Go [action:Jump] now" gives ["Go ", "Jump", "
        /// now"]: text sits at even indices and action names at odd ones.
        /// </summary>
        public static string[] SplitByAction(string value) {
            return Regex.Split(value, pattern);
        }
    }
}
