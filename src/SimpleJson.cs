/*
 * The plug-in's own JSON reader for its ru/ files. ParseObject reads one object: objects become
 * Dictionary<string, object>, arrays List<object>, strings have their escapes (\uXXXX too)
 * resolved, numbers are double, true and false bool, and null null. Malformed input throws
 * FormatException; the callers catch and log it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Saturnalia.Russian
{
    internal static class SimpleJson
    {
        /// <summary>
        /// Reads the whole input as one object and allows only white space after it. A root that is
        /// an array or a scalar comes back from the `as` cast as null and throws. So does anything
        /// left over: for "{} {}", i stops at 3 with 5 characters, so it throws.
        /// </summary>
        internal static Dictionary<string, object> ParseObject(string json)
        {
            int i = 0;
            Dictionary<string, object> root = ParseValue(json, ref i) as Dictionary<string, object>;
            SkipSpace(json, ref i);
            if (root == null || i < json.Length) throw Error("one object", i);
            return root;
        }

        /// <summary>
        /// Dispatches on the first non-space character and leaves i just past the value it read, so
        /// callers can go straight on with Take.
        /// </summary>
        private static object ParseValue(string s, ref int i)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length) throw Error("a value", i);
            if (s[i] == '{')
            {
                i++;
                Dictionary<string, object> obj = new Dictionary<string, object>();
                // Take skips white space first, so "{ }" is also an empty object.
                if (Take(s, ref i, '}')) return obj;
                // After each comma a key must follow, so a trailing comma, as in {"a": 1,}, fails
                // in ParseString on the '}'.
                do
                {
                    SkipSpace(s, ref i);
                    string key = ParseString(s, ref i);
                    if (!Take(s, ref i, ':')) throw Error("':'", i);
                    // A repeated key keeps the later value.
                    obj[key] = ParseValue(s, ref i);
                } while (Take(s, ref i, ','));
                if (!Take(s, ref i, '}')) throw Error("',' or '}'", i);
                return obj;
            }
            if (s[i] == '[')
            {
                i++;
                List<object> list = new List<object>();
                if (Take(s, ref i, ']')) return list;
                // Unlike an object, an array needs no key, so the same do-while takes values until
                // no comma follows.
                do list.Add(ParseValue(s, ref i)); while (Take(s, ref i, ','));
                if (!Take(s, ref i, ']')) throw Error("',' or ']'", i);
                return list;
            }
            if (s[i] == '"') return ParseString(s, ref i);
            // Tried only after the first character has ruled out object, array and string. A word
            // like "nope" matches none of the three words and no number characters, so it throws
            // "a value".
            if (Word(s, ref i, "true")) return true;
            if (Word(s, ref i, "false")) return false;
            if (Word(s, ref i, "null")) return null;

            // Collects the run of number characters and lets double.TryParse with the invariant
            // culture judge it, so "-1.5e1" gives -15.0 and every number is a double.
            int start = i;
            while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
            double number;
            if (i == start || !double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                throw Error("a value", start);
            return number;
        }

        /// <summary>
        /// i must be on the opening quote; on return it sits just past the closing quote.
        /// </summary>
        private static string ParseString(string s, ref int i)
        {
            if (i >= s.Length || s[i] != '"') throw Error("a string", i);
            StringBuilder sb = new StringBuilder();
            for (i++; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"')
                {
                    i++;
                    return sb.ToString();
                }
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                // At the end of the input e becomes '\0', which is no escape letter and so throws
                // below.
                char e = ++i < s.Length ? s[i] : '\0';
                // The index picks the character at the same place in the second string, e.g. 'n'
                // at index 5 gives '\n'.
                int simple = "\"\\/bfnrt".IndexOf(e);
                int code;
                if (simple >= 0) sb.Append("\"\\/\b\f\n\r\t"[simple]);
                else if (e == 'u' && i + 4 < s.Length
                         && int.TryParse(s.Substring(i + 1, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                {
                    sb.Append((char)code);
                    // i now rests on the last hex digit; the loop's i++ steps past it.
                    i += 4;
                }
                else throw Error("an escape", i);
            }
            // Reached when the input ends before a closing quote, as in {"a": "b}.
            throw Error("'\"'", i);
        }

        private static bool Word(string s, ref int i, string word)
        {
            // Compares ordinally the characters at i with the word; i moves only on a match.
            if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0) return false;
            i += word.Length;
            return true;
        }

        // Skips white space, then takes c if it comes next.
        private static bool Take(string s, ref int i, char c)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length || s[i] != c) return false;
            i++;
            return true;
        }

        private static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        /// <summary>
        /// `at` is the character index where the parse stopped.
        /// </summary>
        private static FormatException Error(string expected, int at)
        {
            return new FormatException(string.Format("JSON: {0} expected at {1}", expected, at));
        }
    }
}
