using System.Globalization;
using PrilaVel;

namespace PrilaVel.Tests
{
    // One class: LocalizationManager and the key tables keep process-wide state.
    public class LocalizationTests
    {
        public LocalizationTests()
        {
            LocalizationManager.InitializeLocalizationProvider();
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        public void KeyWithParameters_TranslatesInEnglish_AndOtherCulturesFallBackToIt(string language)
        {
            LocalizationManager.SetCultureBasedOnStringName(language);
            Assert.Equal(language, LocalizationManager.CurrentCulture.Name);

            Assert.True(RC_TwoParamKey.TryTranslate("RangeLessThanNPressureUnits", "50", "Pa", out string text));
            Assert.Equal("Range less than 50 Pa", text);

            // The reports ask for their own culture and pass the values by name.
            string prompt = LocalizationManager.Translate(new CultureInfo(language), "FanPressureByModelRangeUnits",
                parms: new[] { "Model 3", "Open", "Pa" });
            Assert.Equal("Fan pressure, Model 3 range Open (Pa)", prompt);
        }

        [Fact]
        public void ChosenLanguage_GivesItsNumberFormat()
        {
            LocalizationManager.SetCultureBasedOnStringName("de-DE");

            // German writes 1234.5 as 1.234,5.
            Assert.Equal("1.234,5", 1234.5.ToString("#,0.0", LocalizationManager.CurrentNumberConversionProvider));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(5)]
        public void KeyTable_RefusesAnotherNumberOfValues(int count)
        {
            string[] values = count == 0 ? null : new[] { "1", "2", "3", "4", "5" };
            Assert.False(RC_FourParamKey.TryTranslate("BaselineAvgNRangeNRangeCalcPressureUnits", values, out string text));
            Assert.Equal(LocalizationManager.BadParams, text);
        }

        [Theory]
        [InlineData("NoSuchKey", 0, "Unknown key: NoSuchKey")]
        [InlineData(" ", 0, "badkey")]
        [InlineData("RangeLessThanNPressureUnits", 8, "Unknown key: RangeLessThanNPressureUnits")]
        public void MissingKey_OrUnsupportedCount_IsNotTranslated(string key, int count, string expected)
        {
            bool translated = true;
            string text = LocalizationManager.TranslateWithParams(ref translated, key, count == 0 ? null : new string[count]);

            Assert.False(translated);
            Assert.Equal(expected, text);
        }

        [Fact]
        public void MissingKey_InAReport_IsNotFormatted_AndTooFewValuesThrow()
        {
            CultureInfo french = new CultureInfo("fr-FR");
            Assert.Equal("Unknown key: NoSuchKey {0}", LocalizationManager.Translate(french, "NoSuchKey {0}", parms: "x"));
            Assert.Throws<System.FormatException>(() => LocalizationManager.Translate(french, "AirChangesAt50", parms: "50"));
        }
    }
}
