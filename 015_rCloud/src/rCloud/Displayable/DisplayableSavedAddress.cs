/*
 * Wraps a saved-address record for list display. It copies the record's fields and derives from
 * them a display address, a comparison key and a map-query string. A shared static None entry with
 * its own Id stands for "no address" in selection lists.
 */
using System;
using Newtonsoft.Json;
using rCloudMobile.Droid;

using DataModel = rCloudServiceClient.DataModel;

namespace rCloud.Displayable
{
    public class DisplayableSavedAddress : DataModel.SavedAddress, IDisplayable
    {
        #region public properties

        /// <summary>
        /// Built once at type initialization from localized strings and shared by every caller, so
        /// any change to its properties is visible everywhere it is used. Its Id is how it can be
        /// told apart from real addresses.
        /// </summary>
        public static DisplayableSavedAddress None = new DisplayableSavedAddress
        {
            Address = App.AppStrings.UserProfile.None,
            Address2 = string.Empty,
            SuiteNumber = string.Empty,
            City = string.Empty,
            State = string.Empty,
            Zipcode = string.Empty,
            Country = string.Empty,
            Id = "SavedAddressNone",
            Name = App.AppStrings.UserProfile.None
        };
        #endregion

        #region constructors
        public DisplayableSavedAddress()
        {
        }

        /// <summary>
        /// Copies fields one by one, and Clone relies on this constructor. A field added to
        /// SavedAddress is therefore dropped from copies unless it is listed here.
        /// </summary>
        public DisplayableSavedAddress(DataModel.SavedAddress savedAddress)
        {
            Deleted = savedAddress.Deleted;
            Id = savedAddress.Id;
            Address = savedAddress.Address;
            Address2 = savedAddress.Address2;
            SuiteNumber = savedAddress.SuiteNumber;
            City = savedAddress.City;
            Country = savedAddress.Country;
            ElevationFt = savedAddress.ElevationFt;
            EnvelopeSurfaceAreaSqFt = savedAddress.EnvelopeSurfaceAreaSqFt;
            FloorAreaSqFt = savedAddress.FloorAreaSqFt;
            Name = savedAddress.Name;
            State = savedAddress.State;
            TechnicianId = savedAddress.TechnicianId;
            Version = savedAddress.Version;
            VolumeCuFt = savedAddress.VolumeCuFt;
            YearBuilt = savedAddress.YearBuilt;
            Zipcode = savedAddress.Zipcode;
        }
        #endregion

        #region public properties
        /// <summary>
        /// This is an exact, case-sensitive comparison. For example, "USA" or "united states" gives
        /// false.
        /// </summary>
        public bool IsUSAddress => Country == "United States";

        public string DisplayAddress
        {
            get
            {
                return ZennoLia.AddressHelper.DisplayFullAddress(SuiteNumber, Address, Address2, City,
                    State, Zipcode, Country, false);
            }
        }

        public string AddressCompareString
        {
            get
            {
                // An empty string is passed in the second address position, so Address2 and
                // SuiteNumber never affect the comparison key.
                return DataModel.TestLocation.GetAddressCompareString(
                    Address,
                    "",
                    City,
                    State,
                    Zipcode,
                    Country);
            }
        }

        public string BingMapsFormattedAddress
        {
            get
            {
                // The country is appended only for non-US addresses, so "A, C, S Z" becomes "A, C,
                // S Z, Canada" when Country is "Canada". A null part concatenates as empty, which
                // leaves the separators in place.
                if (Country == "United States")
                {
                    return Address + ", " + City + ", " + State + " " + Zipcode;
                }
                else
                {
                    return Address + ", " + City + ", " + State + " " + Zipcode + ", " + Country;
                }
            }
        }
        #endregion

        #region public methods
        public new DisplayableSavedAddress Clone()
        {
            // Hides the base Clone with new; the base copy is wrapped through the copying
            // constructor.
            return new DisplayableSavedAddress(base.Clone());
        }
        #endregion
        #region IDisplayable
        public string Heading => Name;

        public string ImageUri => null;

        /// <summary>
        /// An empty country is passed here because the country is shown on its own in SubHeading2.
        /// </summary>
        public string SubHeading1 => ZennoLia.AddressHelper.DisplayFullAddress(SuiteNumber, Address, Address2, City,
                    State, Zipcode, "", false);
        public string SubHeading2 => Country;
        public string SubHeading3 => Id;

        #endregion IDisplayable
    }
}
