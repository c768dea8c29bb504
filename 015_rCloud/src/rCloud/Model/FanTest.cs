/*
 * Wraps one server Test for list display. CreateFanTestAsync fills the title, image path and test
 * type name on this same instance and returns it, so calls can be chained after construction. The
 * IDisplayable members are computed from Test on every read, so they must be read only after Test
 * has been set. Type and accuracy-level names come from the translation table for the current
 * culture and fall back to the server-supplied name when no translation is found.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using PrilaVel;
using rCloud.Displayable;
using rCloudMobile.Droid;
using rCloudServiceClient.DataModel;
using PeldaRel;
using System;
using System.Threading.Tasks;

namespace rCloud.Model
{
    public class FanTest : ObservableObject, IDisplayable
    {
        #region Properties

        public string Title { get; set; }
        public string Subtitle { get; set; }

        public Test Test { get; set; }

        public string TestTypeName { get; set; }

        private string _imagePath = "";

        public const string ImagePathPropertyName = "ImagePath";
        /// <summary>
        /// Raises a change notification only when the value actually differs, so bound views
        /// refresh just once per real change.
        /// </summary>
        public string ImagePath
        {
            get
            {
                return _imagePath;
            }

            set
            {
                if (_imagePath == value)
                    return;
                _imagePath = value;
                RaisePropertyChanged(() => ImagePath);
            }
        }

        public FanTest() 
        {
           
        }

        /// <summary>
        /// Sets Test first because the other steps and the display members read it; the image
        /// lookup is awaited, so the returned instance is complete only after the task finishes.
        /// </summary>
        public async Task<FanTest> CreateFanTestAsync(Test test, string defaultImagePath = null)
        {
            Test = test;        
            Title = test.LocationName;
            ImagePath = await ModelExtensions.GetImageAsync(test, defaultImagePath);
            TestTypeName = GetTestTypeName(test?.TestType);
            return this;
        }
        
        #endregion //Properties

        #region IDisplayable

        public string Heading => Title;
        public string ImageUri => ImagePath;
        public string SubHeading1
        {
            get
            {
                // The custom format gives a four-digit year, month and day, then a 12-hour clock
                // with no leading zero on the hour and an AM/PM designator.
                string dateString = Test.TestDate.ToString("yyyy-MM-dd h:mm tt");
                return dateString + " " + App.AppStrings.FanTest.ExportId + ": " + Test.ExportId;
            }
        }
        public string SubHeading2 => GetTestTypeName(Test.TestType);
        public string SubHeading3
        {
            get
            {
                // A missing accuracy level yields an empty name, so the label still shows with
                // nothing after the colon.
                string accuracyLevel = Test.AccuracyLevel != null ? GetTestAccuracyLevelName(Test.AccuracyLevel) : string.Empty;
                return App.AppStrings.AutoTest.AccuracyLevel + ": " + accuracyLevel;
            }
        }



        /// <summary>
        /// Returns an empty string for a null type; a translation that is null or empty falls back
        /// to testType.Name.
        /// </summary>
        protected string GetTestTypeName(TestType testType)
        {
            string name = "";
            if (testType != null)
            {
                name = TranslationHelper.GetTranslatedTestTypeNameForId(LocalizationManager.CurrentCulture, testType.Id);
                if (string.IsNullOrEmpty(name))
                {
                    name = testType.Name;
                }
            }

            return name;
        }
        
        protected string GetTestAccuracyLevelName(AccuracyLevel accuracyLevel)
        {
            string name = "";
            if (accuracyLevel != null)
            {
                name = TranslationHelper.GetTranslatedAccuracyLevelNameById(LocalizationManager.CurrentCulture, accuracyLevel.Id);
                if (string.IsNullOrEmpty(name))
                {
                    name = accuracyLevel.Name;
                }
            }
            return name;
        }
        #endregion //IDisplayable


    }
}
