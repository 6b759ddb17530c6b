/*
 * Fetches ApResources strings for a locale read once from an injected ILocale; Setup must run
 * before Localize.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Resources;
using Brain_O.Localization.Dependency;

namespace Brain_O.Localization
{
    public class Localizator
    {
        private static string _currentLocale { get; set; }

        private static ILocale _locale { get; set; }

        public static void Setup(ILocale locale)
        {
            _locale = locale;
            // Only the first Setup call fixes the locale; later calls swap the provider but keep
            // the cached value.
            if (_currentLocale == null)
                _currentLocale = _locale.GetCurrent();
        }

        public static string Locale => _currentLocale;

        public static string Localize(string key)
        {
            var lang = Locale;

            var manager = new ResourceManager(typeof(ApResources));
            var response = string.Empty;
            try { response = manager.GetString(key, new CultureInfo(lang)); }
            catch (Exception) { try { response = manager.GetString(key, new CultureInfo(lang.Split('-').FirstOrDefault())); } catch {} }

            return response;
        }
    }
}
