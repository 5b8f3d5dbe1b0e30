/*
 * Rewrites every string a TextMeshPro text receives while the game's current language is the
 * configured Russian slot. Install runs Load once, which merges ru/names.json into the built-in
 * name table and compiles a whole-word regex from all its keys. Install then attaches Prefix to
 * the text setter and to each SetText overload whose first parameter is a string. Localize first
 * replaces known names through that regex. It then finds locker labels whose name is still Latin
 * and not a listed game word, and transliterates those names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace Saturnalia.Russian
{
    // Патчим вывод текста: в русской культуре латинские имена персонажей заменяются кириллическими
    // по таблице (ru/names.json дополняет и перекрывает её), а имена в номерах шкафчиков,
    // которых нет в таблице, транслитерируются.
    internal static class NameLocalizer
    {
        /// <summary>
        /// Keys match case-sensitively, both here and in the regex built from them, so "anita" is
        /// not replaced.
        /// </summary>
        private static readonly Dictionary<string, string> Map = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            { "Anita", "Анита" }, { "Paul", "Пол" }, { "Claudia", "Клаудия" }, { "Sergio", "Серджио" },
            { "Tecla", "Текла" }, { "Umberto", "Умберто" }, { "Damiano", "Дамиано" }, { "Gabriele", "Габриэле" },
            { "Mara", "Мара" }, { "Bruno", "Бруно" }, { "Leone", "Леоне" }, { "Firmadu", "Фирмаду" },
            { "Daddai", "Даддай" }, { "Giose", "Джозе" }, { "Dilgu", "Дильгу" }, { "Tomasu", "Томасу" },
        };
        private static Regex _nameRegex;

        private static void Load()
        {
            try
            {
                string path = System.IO.Path.Combine(Plugin.BaseDirectory ?? string.Empty, "ru", "names.json");
                if (System.IO.File.Exists(path))
                {
                    Dictionary<string, object> root = SimpleJson.ParseObject(System.IO.File.ReadAllText(path, Encoding.UTF8));
                    foreach (KeyValuePair<string, object> kv in root)
                    {
                        // Keys beginning with an underscore are skipped, so the file can hold
                        // entries that are not names.
                        if (kv.Key.StartsWith("_", StringComparison.Ordinal)) continue;
                        string value = kv.Value as string;
                        // A file entry with the same key replaces the built-in Cyrillic form.
                        if (value != null && value.Length > 0) Map[kv.Key] = value;
                    }
                    Plugin.Log.LogInfo(string.Format("[NameLocalizer] names.json loaded; {0} name(s).", Map.Count));
                }
            }
            catch (Exception ex)
            {
                Plugin.Log.LogWarning("[NameLocalizer] names.json failed: " + ex.Message);
            }
            // The regex is built after the merge, even when reading the file failed, so it always
            // covers the built-in names plus whatever was loaded.
            List<string> alts = new List<string>();
            foreach (string k in Map.Keys) alts.Add(Regex.Escape(k));
            // The word boundaries stop a name inside a longer word from being replaced; for
            // example, "Paul" in "Paula" is left alone.
            _nameRegex = new Regex(@"\b(" + string.Join("|", alts.ToArray()) + @")\b",
                RegexOptions.Compiled);
        }

        internal static string Localize(string text)
        {
            // Strings shorter than four characters pass through unchanged, as does every string
            // before Load has built the regex.
            if (string.IsNullOrEmpty(text) || text.Length < 4 || _nameRegex == null) return text;
            try
            {
                LocalizationManager lm = LocalizationManager.Instance;
                // The language enum is compared as an integer with the configured slot number.
                if (lm == null || (int)lm.CurrentLanguage != Plugin.CfgSlot.Value) return text;
                // текст с <size=125%> не трогаем
                if (text.IndexOf("<size=125%>", StringComparison.Ordinal) >= 0) return text;
                // Every match is a key of Map, because the regex alternatives are exactly its
                // escaped keys.
                string r = _nameRegex.Replace(text, match => Map[match.Value]);
                r = LockerRegex.Replace(r, match =>
                {
                    string nm = match.Groups[3].Value;
                    // Names that the table already knows and listed game words keep their original
                    // form.
                    if (NotNames.Contains(nm) || Map.ContainsKey(nm)) return match.Value;
                    string t = Transliterate(nm);
                    // Each transliterated name is logged only the first time, with a prompt to add
                    // it to names.json.
                    if (Logged.Add(nm))
                        Plugin.Log.LogInfo("[NameLocalizer] '" + nm + "' -> '" + t + "' (транслитерация; добавьте в ru/names.json, чтобы задать вручную)");
                    // For "12 Marco" at the start of a line, the groups are "", "12 ", "Marco" and
                    // "", which gives "12 Марко".
                    return match.Groups[1].Value + match.Groups[2].Value + t + match.Groups[4].Value;
                });
                return r;
            }
            catch
            {
                return text;
            }
        }

        // Простая фонетическая латинско-кириллическая транслитерация имени (с заглавной).
        private static string Transliterate(string name)
        {
            // Each letter is read together with its neighbours p1, n1 and n2; past either end of
            // the name these are '\0', which matches no letter.
            string s = name.ToLowerInvariant();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                char n1 = i + 1 < s.Length ? s[i + 1] : '\0';
                char p1 = i > 0 ? s[i - 1] : '\0';
                char n2 = i + 2 < s.Length ? s[i + 2] : '\0';
                bool front = n1 == 'e' || n1 == 'i';
                // Letters not listed in the switch, such as a lone h, add nothing to the result.
                switch (c)
                {
                    case 'a': sb.Append('а'); break;
                    case 'e': sb.Append('е'); break;
                    case 'o': sb.Append('о'); break;
                    case 'u': sb.Append('у'); break;
                    // An i that follows a vowel and does not precede one becomes й, so "Daddai"
                    // gives "Даддай".
                    case 'i': sb.Append(("aeiou".IndexOf(p1) >= 0 && "aeiou".IndexOf(n1) < 0) ? 'й' : 'и'); break;
                    case 'b': sb.Append('б'); break;
                    case 'd': sb.Append('д'); break;
                    case 'f': sb.Append('ф'); break;
                    case 'k': sb.Append('к'); break;
                    case 'l': sb.Append('л'); break;
                    case 'm': sb.Append('м'); break;
                    case 'n': sb.Append('н'); break;
                    case 'p': sb.Append('п'); break;
                    case 'r': sb.Append('р'); break;
                    case 't': sb.Append('т'); break;
                    case 'v': sb.Append('в'); break;
                    case 'w': sb.Append('в'); break;
                    case 'x': sb.Append("кс"); break;
                    case 'y': sb.Append('и'); break;
                    case 'z': sb.Append('ц'); break;
                    case 'j': sb.Append('й'); break;
                    case 'q': sb.Append('к'); if (n1 == 'u') { sb.Append('в'); i++; } break;
                    case 's':
                        if (n1 == 'c' && (n2 == 'e' || n2 == 'i')) { sb.Append('ш'); i++; break; }
                        // An s between two vowels is voiced, so "Rosa" gives "Роза"; sc before e
                        // or i becomes ш and the c is skipped.
                        sb.Append(("aeiou".IndexOf(p1) >= 0 && "aeiou".IndexOf(n1) >= 0) ? 'з' : 'с');
                        break;
                    case 'c':
                        if (n1 == 'h') { sb.Append('к'); i++; }
                        else if (front) sb.Append('ч');
                        else sb.Append('к');
                        break;
                    case 'g':
                        if (n1 == 'h') { sb.Append('г'); i++; }
                        else if (n1 == 'n') { sb.Append("нь"); i++; }
                        else if (front) sb.Append("дж");
                        else sb.Append('г');
                        break;
                }
                // A c or g followed by i and a vowel has already been softened, so the i is
                // skipped. For example, "Gianni" yields "дж", then "а", and ends as "Джанни".
                if ((c == 'c' || c == 'g') && n1 == 'i' && "aeiou".IndexOf(n2) >= 0) i++;
            }
            string r = sb.ToString();
            // If no letter produced anything, the original Latin name is returned.
            return r.Length == 0 ? name : (char.ToUpperInvariant(r[0]) + r.Substring(1));
        }

        internal static void Install(Harmony harmony)
        {
            try
            {
                // Load runs before any patch is attached, so the regex already exists when Prefix
                // first runs.
                Load();
                HarmonyMethod pre = new HarmonyMethod(typeof(NameLocalizer).GetMethod("Prefix", BindingFlags.Static | BindingFlags.NonPublic));
                // сеттер свойства text
                MethodInfo setter = AccessTools.PropertySetter(typeof(TMP_Text), "text");
                if (setter != null) harmony.Patch(setter, prefix: pre);
                // плюс перегрузки SetText, первый параметр которых — строка
                foreach (MethodInfo mi in typeof(TMP_Text).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != "SetText") continue;
                    ParameterInfo[] pi = mi.GetParameters();
                    // Only these overloads are patched, because Prefix rewrites the first argument
                    // as a string.
                    if (pi.Length >= 1 && pi[0].ParameterType == typeof(string))
                        harmony.Patch(mi, prefix: pre);
                }
            }
            catch (Exception ex)
            {
                Plugin.Log.LogWarning("[NameLocalizer] install failed: " + ex.Message);
            }
        }

        private static void Prefix(ref string __0)
        {
            // __0 is Harmony's name for the first argument: the value for the setter and the text
            // for SetText.
            __0 = Localize(__0);
        }

        // Номера шкафчиков: 1–3 цифры + латинское имя, в начале строки или после тега
        // и до конца строки или следующего тега.
        private static readonly Regex LockerRegex = new Regex(
            @"(^|>)(\s*\d{1,3}\s+)([A-Z][a-z]{2,})(\s*)(?=<|$)",
            RegexOptions.Compiled | RegexOptions.Multiline);

        // Игровые слова, которые формой совпадают с именами — не транслитерируем.
        private static readonly HashSet<string> NotNames = new HashSet<string>(StringComparer.Ordinal)
            { "Items", "Item", "Tools", "Tool", "Save", "Load", "Slot", "Slots", "Mbps", "Level", "Lives" };

        private static readonly HashSet<string> Logged = new HashSet<string>(StringComparer.Ordinal);
    }
}
