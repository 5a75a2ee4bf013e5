/*
 * Gathers conversion helpers: JSON string escaping, XML serialization through a per-type
 * serializer cache, Rijndael encryption of strings into Base64, building alphanumeric keys,
 * BinaryFormatter cloning and Base64 packing, MD5 and byte hex digests, and JSON through JsonFx.
 * The XML methods all get their serializer from GetSerializer under a lock on the shared cache.
 * The XML read paths go through readers built with one shared settings method. Encrypt and Decrypt
 * must be called with the same key and padding mode. GenKey and MakeKey use the same 62-character
 * alphabet of ASCII letters and digits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using JsonFx.Json;
using UnityEngine;

namespace com.lordazo.DRAROLOR.Utils.Serialize
{
    public static class SerializeUtility
    {
        /// <summary>
        /// One XmlSerializer per type, shared by every thread; all reads and writes happen inside
        /// lock(_cache).
        /// </summary>
        private static readonly Dictionary<Type, XmlSerializer > _cache = new Dictionary<Type, XmlSerializer >();
        private static readonly JsonWriterSettings _jsonWriterSettings = new JsonWriterSettings()
                                                                {
                                                                   MaxDepth = 30
                                                                };
        /// <summary>
        /// The allowed key characters: the 26 upper-case and 26 lower-case ASCII letters and the 10
        /// digits, 62 in all.
        /// </summary>
        private static readonly char[] _stringForKey = "QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm0123456789".ToCharArray();

        /// <summary>
        /// Escapes a string according to the JSON specification.
        /// </summary>
        /// <param name="text">The string to be escaped.</param>
        /// <returns>The escaped string.</returns>
        public static string ToJSONString (string text)
        {
            // A null input gives the four letters null, and an empty input gives an empty string;
            // neither result gets surrounding quotes.
            if ( null==text ) { return "null"; }
            if ( string.Empty==text ) { return string.Empty; }

            // The builder is created only at the first character that needs escaping, seeded with
            // the text before it, so unescaped input is returned unchanged; for a/b, the builder
            // starts with a at i=1, gets the escaped slash, then b.
            string escaped = null;
            StringBuilder sb = null;
            for ( int i=0 ; i<text.Length ; i++ )
            {
                char c = text[i];
                switch ( c )
                {
                    case '\"':
                    case '\\':
                    case '\'':
                    case '/':
                        escaped = "\\"+c;
                        break;
                    case '\b': escaped = "\\b" ; break;
                    case '\f': escaped = "\\f" ; break;
                    case '\n': escaped = "\\n" ; break;
                    case '\r': escaped = "\\n" ; break;
                    case '\t': escaped = "\\t" ; break;
                    default: escaped = null ; break;
                }
                if ( null!=escaped )
                {
                    if ( null==sb )
                    {
                        sb = new StringBuilder(text.Substring(0,i));
                    }
                    sb.Append(escaped);
                }
                else
                {
                    if ( null!=sb )
                    {
                        sb.Append(c);
                    }
                }
            }
            return (null==sb) ? text : sb.ToString();
        }

        public static XmlSerializer GetSerializer(Type type)
        {
            XmlSerializer ser; 
            // The lock is reentrant, so callers that already hold lock(_cache) can call this
            // without deadlock.
            lock (_cache)
            {
                // A type is built and added only on a miss, so each type gets one serializer for
                // the lifetime of the cache.
                if (_cache.Count <= 0 || !_cache.TryGetValue(type, out ser))
                {
                    ser = new XmlSerializer(type);
                    _cache.Add(type, ser);
                }
            }
            return ser;
        }

        public static void ClearCache()
        {
            lock (_cache)
            {
                _cache.Clear();
            }
        }

        /// <summary>
        /// Maps the empty prefix to nameSpace, so elements are written in that default namespace
        /// without a prefix.
        /// </summary>
        public static string Obj2XmlStr(object obj, string nameSpace)
        {
            if (obj == null) return string.Empty;
            XmlSerializer ser;
            lock (_cache)
            {
                ser = GetSerializer(obj.GetType());
            }
            StringBuilder builder = new StringBuilder();
			// The invariant culture keeps culture-sensitive formatting fixed; because the writer
			// is string-based, the XML declaration names UTF-16.
			StringWriter writer = new StringWriter(builder, CultureInfo.InvariantCulture);
            ser.Serialize(writer, obj, new XmlSerializerNamespaces(new XmlQualifiedName [] { new XmlQualifiedName(string.Empty, nameSpace) }));
            return builder.ToString();
        } 

        public static string Obj2XmlStr(object obj)
        {
            if (obj == null) return string.Empty;
            XmlSerializer ser;
            lock (_cache)
            {
                ser = GetSerializer(obj.GetType());
            }
            StringBuilder builder = new StringBuilder();
            StringWriter writer = new StringWriter(builder, CultureInfo.InvariantCulture);
            // Passing only an empty prefix and namespace keeps XmlSerializer from adding its
            // default xsi and xsd declarations to the root.
            ser.Serialize(writer, obj, new XmlSerializerNamespaces(new XmlQualifiedName[] { new XmlQualifiedName(string.Empty) }));
            return builder.ToString();
        }

        public static T XmlStr2Obj<T>(string xml)
        {
            if (xml == null) return default(T);
            // An empty string yields a fresh instance from the parameterless constructor, which T
            // must have, instead of a parse error.
            if (xml == string.Empty) return (T)Activator.CreateInstance(typeof(T));

            TextReader reader = new StringReader(xml);
            XmlSerializer ser;
            lock (_cache)
            {
                ser = GetSerializer(typeof(T));
            }
            return (T)(ser.Deserialize(CreateSafeXmlReader(reader)));
        }

        public static object XmlStr2Obj(string xml, Type targetType)
        {
            if (xml == null) return null;
            if (xml == string.Empty) return Activator.CreateInstance(targetType);

            TextReader reader = new StringReader(xml);
            XmlSerializer ser;
            lock (_cache)
            {
                ser = GetSerializer(targetType);
            }
            return (ser.Deserialize(CreateSafeXmlReader(reader)));
        }

        public static T XmlFS2Obj<T>(FileStream fs)
        {
            if (fs == null) return default(T);
            // Reading starts at the stream's current position; fs is not closed here and stays
            // owned by the caller.
            if (fs.Length == 0) return (T)Activator.CreateInstance(typeof(T));
            XmlSerializer ser;
            lock (_cache)
            {
                ser = GetSerializer(typeof(T));
            }
            return (T)(ser.Deserialize(CreateSafeXmlReader(fs)));
        }

        private static XmlReaderSettings CreateSafeXmlReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are skipped and, with no resolver, no external entities or resources are
            // fetched during parsing.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            return settings;
        }

        private static XmlReader CreateSafeXmlReader(TextReader reader)
        {
            return XmlReader.Create(reader, CreateSafeXmlReaderSettings());
        }

        private static XmlReader CreateSafeXmlReader(Stream stream)
        {
            return XmlReader.Create(stream, CreateSafeXmlReaderSettings());
        }

        /// <summary>
        /// Encrypts a string with a key, using the RijndaelManaged algorithm.
        /// </summary>
        /// <param name="toEncrypt">The string to be encrypted.</param>
        /// <param name="key">The key to use.</param>
        /// <returns>The encrypted string.</returns>
        public static string Encrypt(string toEncrypt, string key)
        {
            return Encrypt(toEncrypt, key, PaddingMode.PKCS7);
        }

        public static string Encrypt(string toEncrypt, string key, PaddingMode paddingMode)
        {
            // The UTF-8 bytes of the key become the Rijndael key as they are, so their length must
            // be 16, 24 or 32 bytes; for example, a 32-character key from GenKey(32) gives 32
            // bytes.
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            byte[] toEncryptBytes = Encoding.UTF8.GetBytes(toEncrypt);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyBytes;
            // ECB uses no IV, so the same text and key always give the same Base64 output.
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = paddingMode;

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] encrypted = cTransform.TransformFinalBlock(toEncryptBytes, 0, toEncryptBytes.Length);

            return Convert.ToBase64String(encrypted, 0, encrypted.Length);
        }

        /// <summary>
        /// Decrypts a string with a key, using the RijndaelManaged algorithm.
        /// </summary>
        /// <param name="toDecrypt">The string to be decrypted.</param>
        /// <param name="key">The key to use.</param>
        /// <returns>The decrypted string.</returns>
        public static string Decrypt(string toDecrypt, string key)
        {
            return Decrypt(toDecrypt, key, PaddingMode.PKCS7);
        }

        public static string Decrypt(string toDecrypt, string key, PaddingMode paddingMod)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            // Input must be the Base64 text from Encrypt, with the same key and padding mode, or
            // decryption fails or returns wrong bytes.
            byte[] toEncryptBytes = Convert.FromBase64String(toDecrypt);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyBytes;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = paddingMod;

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] decrypted = cTransform.TransformFinalBlock(toEncryptBytes, 0, toEncryptBytes.Length);

            return Encoding.UTF8.GetString(decrypted);
        }

        /// <summary>
        /// Drops every character outside the 62-letter alphabet; for example, a-b c! becomes abc,
        /// and null or empty becomes empty.
        /// </summary>
        public static string NormalizeStrForKey(string source)
        {
            if (string.IsNullOrEmpty(source)) return string.Empty;

            char[] charArray = new char[source.Length];
            int count = 0;
            foreach (char c in source)
            {
                if (_stringForKey.Contains(c))
                {
                    charArray[count] = c;
                    ++count;
                }
            }

            if (count == 0) return string.Empty;

            return new string(charArray, 0, count);
        }

        public static string GenKey(int size)
        {
            var charArray = new char[size];
            var randomBytes = new byte[4];
            using (var rng = new RNGCryptoServiceProvider())
            {
                for (var i = 0; i < size; ++i)
                {
                    rng.GetBytes(randomBytes);
                    // Each character draws four fresh random bytes, read as an unsigned int and
                    // taken modulo 62 to index the alphabet.
                    charArray[i] = _stringForKey[(int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)_stringForKey.Length)];
                }
            }
            return new string(charArray, 0, charArray.Length);
        }

        /// <summary>
        /// Normalizes each source in turn and appends it until size characters are reached, then
        /// pads with padding; for example, MakeKey(8, '0', "ab-c", "de") gives abcde000, and
        /// MakeKey(4, 'x', "abc", "def") cuts abcdef down to abcd.
        /// </summary>
        public static string MakeKey(int size, char padding, params string[] sources)
        {
            var ret = string.Empty;

            foreach (var source in sources) 
            {
                var normalizeSource = NormalizeStrForKey(source);

                // Sources that normalize to nothing add nothing and do not trigger the size check.
                if (string.IsNullOrEmpty(normalizeSource)) continue;

                ret += normalizeSource;
                if (ret.Length > size) ret = ret.Substring(0, size);
                if (ret.Length == size) return ret;
            }
            if (ret.Length < size)
                ret += new string(padding, size - ret.Length);

            return ret;
        }

        /// <summary>
        /// Round-trips the whole object graph through BinaryFormatter in memory, so every type in
        /// the graph must be marked serializable.
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, obj);
                // The stream must be rewound, or Deserialize would start reading at the end.
                ms.Position = 0;

                return (T) formatter.Deserialize(ms);
            }
        }

        /// <summary>
        /// Same binary form as DeepClone, returned as Base64 text; UnpackObjectFromBase64String
        /// reverses it.
        /// </summary>
        public static string PackObjectToBase64String<T>(T obj)
        {
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, obj);
                ms.Position = 0;
                var serializedObj = new byte[ms.Length];
                ms.Read(serializedObj, 0, (int)ms.Length);

                return Convert.ToBase64String(serializedObj);
            }
        }

        public static T UnpackObjectFromBase64String<T>(string base64)
        {
            using (var ms = new MemoryStream())
            {
                var serializedObj = Convert.FromBase64String(base64);
                ms.Write(serializedObj, 0, serializedObj.Length);
                var formatter = new BinaryFormatter();
                // The bytes were just written, which leaves the position at the end, so it is
                // reset before reading.
                ms.Position = 0;
             
                return (T)formatter.Deserialize(ms);
            }
        }

        /// <summary>
        /// Returns 32 lower-case hex characters; this gives the same result as the byte overload
        /// applied to the UTF-8 bytes of input.
        /// </summary>
        public static string GetMd5Hash(string input)
        {
            {
                using (MD5 md5Hash = MD5.Create())
                {
                    // Convert the input string to a byte array and compute the hash.
                    byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

                    // Create a new Stringbuilder to collect the bytes
                    // and create a string.
                    StringBuilder sBuilder = new StringBuilder();

                    // Loop through each byte of the hashed data 
                    // and format each one as a hexadecimal string.
                    for (int i = 0; i < data.Length; i++)
                    {
                        sBuilder.Append(data[i].ToString("x2"));
                    }

                    // Return the hexadecimal string.
                    return sBuilder.ToString();
                }
            }
        }

        public static string GetMd5Hash(Byte [] input)
        {
            // Create a new instance of the MD5CryptoServiceProvider object.
            {
                using (MD5CryptoServiceProvider md5Hash = new MD5CryptoServiceProvider())
                {
                    // Compute the hash.
                    byte[] data = md5Hash.ComputeHash(input);

                    // Create a new Stringbuilder to collect the bytes
                    // and create a string.
                    StringBuilder sBuilder = new StringBuilder();

                    // Loop through each byte of the hashed data 
                    // and format each one as a hexadecimal string.
                    for (int i = 0; i < data.Length; i++)
                    {
                        sBuilder.Append(data[i].ToString("x2"));
                    }

                    // Return the hexadecimal string.
                    return sBuilder.ToString();
                }
            }
        }

        public static T JsonStr2Obj<T>(string json)
        {
            return JsonReader.Deserialize<T>(json);
        }

        public static object JsonStr2Obj(string json, Type targetType)
        {
            return JsonReader.Deserialize(json, targetType);
        }

        /// <summary>
        /// The writer settings cap nesting at 30 levels.
        /// </summary>
        public static string Obj2JsonStr(object obj)
        {
            StringBuilder sb = new StringBuilder();
            using (JsonWriter jw = new JsonWriter(sb, _jsonWriterSettings))
            {
                jw.Write(obj);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Two lower-case hex digits per byte; for example, bytes 0x0A and 0xFF give 0aff.
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            var hex = new StringBuilder(ba.Length * 2);
            foreach (var b in ba)
                hex.AppendFormat("{0:x2}", b);

            return hex.ToString();
        }
    }
}
