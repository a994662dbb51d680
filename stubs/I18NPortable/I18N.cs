// Stand-in for the I18NPortable package, which no registry here serves: the texts of the app's
// embedded Locales/<code>.txt file ("key = value" lines) for the device's language, else the fallback.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace I18NPortable
{
    public class I18N
    {
        public static I18N Current { get; } = new I18N();

        readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        string fallbackLocale;

        public I18N SetFallbackLocale(string locale)
        {
            fallbackLocale = locale;
            return this;
        }

        public I18N Init(Assembly hostAssembly)
        {
            var names = hostAssembly.GetManifestResourceNames();
            var name = names.FirstOrDefault(n => n.EndsWith(".Locales." + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".txt"))
                ?? names.FirstOrDefault(n => n.EndsWith(".Locales." + fallbackLocale + ".txt"));
            texts.Clear();
            if (name != null)
                foreach (var line in new StreamReader(hostAssembly.GetManifestResourceStream(name)).ReadToEnd().Split('\n').Where(l => l.Contains('=')))
                    texts[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            return this;
        }

        // A key without text reads as itself.
        public string this[string key] => texts.TryGetValue(key, out var text) ? text : key;

        public string Translate(string key, params object[] args) => string.Format(this[key], args);
    }
}
