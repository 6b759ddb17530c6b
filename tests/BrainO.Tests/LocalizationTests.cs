/*
 * Sets up localization with a locale that always reports "es-ES" and checks that the wifi alert
 * key still reads the embedded English text.
 */
using Brain_O.Localization;
using Brain_O.Localization.Dependency;
using Xunit;

namespace BrainO.Tests
{
    public class LocalizationTests
    {
        private class RegionLocale : ILocale
        {
            public string GetCurrent()
            {
                return "es-ES";
            }
        }

        [Fact]
        public void LocalizeReadsTheEmbeddedTextUnderARegionCulture()
        {
            Localizator.Setup(new RegionLocale());

            Assert.Equal("No internet connection", Localizator.Localize("MsjAlertTagWifi"));
        }
    }
}
