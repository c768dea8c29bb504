/*
 * Builds the display item for one test location, showing its formatted address as the heading, a
 * map image and the time of the most recent test. Title, MostRecent and TestCount are not declared
 * here, so they come from the FanTestCategory base. CreateFanTestLocationCategory returns a new
 * object rather than filling the one it is called on, so the caller must use its return value.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using rCloud.DataManagement;
using rCloud.Displayable;
using rCloudMobile.Droid;
using rCloudServiceClient.DataModel;
using ZennoLia;
using PeldaRel;
using System;

namespace rCloud.Model
{
    public class FanTestLocationCategory : FanTestCategory, IDisplayable
    {
        private const string CLASSNAME = "FanTestLocationCategory";

        public Uri ImagePath { get; set; }

        public UnitConvertedTestLocation Location { get; set; }

        public FanTestLocationCategory() 
        { 
          
        }
        /// <summary>
        /// Formats the address from the location's parts; the empty string and false are fixed
        /// values passed in place of the remaining parameters.
        /// </summary>
        private string GetTitle(TestLocation location)
        {
            return AddressHelper.DisplayFullAddress(location.SuiteNumber, location.Address1, location.Address2, location.City, location.State, location.Zip, "", false);
        }

        /// <summary>
        /// The location is wrapped with the unit set that is current at creation time, so a later
        /// change of units does not update an item that already exists.
        /// </summary>
        public FanTestLocationCategory CreateFanTestLocationCategory(TestLocation location, DateTimeOffset mostRecent, int testCount)
        {            
            var ftc = new FanTestLocationCategory()
            {                
                Title = GetTitle(location),
                Location = new UnitConvertedTestLocation(location, UnitsManager.CurrentUnitSet),
                MostRecent = mostRecent,
                TestCount = testCount
            };

            // An empty or null map path leaves ImagePath null instead of building a Uri; a
            // non-empty path must be an absolute URI, or the Uri constructor throws.
            string imagePath = ModelExtensions.GetMapImage(location, null);            
            if (!string.IsNullOrEmpty(imagePath)) 
            {
                ftc.ImagePath = new Uri(imagePath);
            }
            else 
            {					
                ftc.ImagePath = null;
            }

            return ftc;
        }

        #region IDisplayable

        public string Heading => Title;
        /// <summary>
        /// Returns the Uri's text exactly as it was created, or null when there is no map image.
        /// </summary>
        public string ImageUri
        {
            get 
            { 
                string result = null;
                if (this.ImagePath != null) 
                {
                    result = this.ImagePath.OriginalString;
                }
                return result;
            }
        }

        public string SubHeading1
        {
            get
            {
                // Uses the same date-time format as FanTest, so both kinds of item show their
                // times alike.
                return App.AppStrings.TestCategory.Last + ": " + this.MostRecent.ToString("yyyy-MM-dd h:mm tt");
            }
        }
        public string SubHeading2 => string.Empty;
        public string SubHeading3 => string.Empty;
        #endregion //IDisplayable
    }
}
