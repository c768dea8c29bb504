/*
 * Wraps a service-side Test as a FanTest for local display. It adds a file name, a data-corruption
 * flag with an exception message, and found locations converted to the current unit set.
 * CreateLocalFanTest fills the current instance in place and returns it, so calling it again
 * overwrites the earlier fields. Found locations sit in a private ObservableCollection exposed
 * read-only, and each change is made under a lock and handed to
 * DispatcherHelper.CheckBeginInvokeOnUI. SetUnits re-converts every found location to a new unit
 * set.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using PeldaRel;
using MvvmLightAppCompat.Threading;
using rCloudMobile.Droid;
using rCloud.DataManagement;
using CommonCalcApp;

namespace rCloud.Model
{
    public class LocalFanTest : FanTest
    {
        /// <summary>
        /// Only this class writes to the collection; FoundLocations wraps this same instance, so
        /// views see each change.
        /// </summary>
        private readonly ObservableCollection<UnitConvertedFoundLocation> _foundLocations;
        private readonly object _foundLocationsLocker = new object();

        public bool IsDataCorrupt { get; private set; }

        public string FileName { get; private set; }

        public string ExceptionMessage { get; private set; }

        public ReadOnlyObservableCollection<UnitConvertedFoundLocation> FoundLocations { get; }

        public LocalFanTest() : base()
        {
            _foundLocations = new ObservableCollection<UnitConvertedFoundLocation>();
            FoundLocations = new ReadOnlyObservableCollection<UnitConvertedFoundLocation>(_foundLocations);
        }

        /// <summary>
        /// Delegates to the three-argument overload, which returns this same instance, then
        /// replaces its found locations with wrappers built for UnitsManager.CurrentUnitSet. It
        /// passes false for the corruption flag there and sets IsDataCorrupt and ExceptionMessage
        /// afterwards, which works only because result and this are one object.
        /// </summary>
        public LocalFanTest CreateLocalFanTest(rCloudServiceClient.DataModel.Test test, string fileName, IEnumerable<FoundLocation> foundLocations, bool isDataCorrupt = false,
            string exceptionMessage = "")
        {
            LocalFanTest result = CreateLocalFanTest(test, fileName, false);
            result.ClearFoundLocations();
            foreach (FoundLocation foundLocation in foundLocations)
            {
                UnitConvertedFoundLocation uCFL = new UnitConvertedFoundLocation(foundLocation, UnitsManager.CurrentUnitSet);
                result.AddFoundLocation(uCFL);
            }
            IsDataCorrupt = isDataCorrupt;
            ExceptionMessage = exceptionMessage;
            return result;
        }

        public LocalFanTest CreateLocalFanTest(rCloudServiceClient.DataModel.Test test, string fileName, bool isDataCorrupt = false)
        {
            Test = test;
            IsDataCorrupt = isDataCorrupt;
            FileName = fileName;
            TestTypeName = GetTestTypeName(test?.TestType);
            if (test != null)
            {
                Title = test.LocationName;
                if (Test.TestLocation == null)
                    App.LogDebugMessage("Where my location is at??");
                ImagePath = GetPendingImage(test);
            }

            return this;
        }

        public string GetPendingImage(rCloudServiceClient.DataModel.Test test)
        {
            if (test == null)
            {
                return string.Empty;
            }

            string result = string.Empty;
            // A local picture needs both a picture name and an OfflineId, because the file path is
            // the OfflineId plus the picture's extension. Otherwise the test location's map URL is
            // used.
            if (!string.IsNullOrWhiteSpace(test.Picture) && !string.IsNullOrEmpty(test.OfflineId))
            {
                string path = UserDataManager.TryGetUserPhotoUploadsFolderPath();

                if (!string.IsNullOrEmpty(path))
                {
                    // Keeps everything from the first dot on. For example, "a.b.jpg" gives
                    // ".b.jpg". A picture name with no dot gives an empty extension.
                    int dotIndex = test.Picture.IndexOf('.');
                    string extension = dotIndex >= 0 ? test.Picture.Substring(dotIndex) : string.Empty;
                    result = System.IO.Path.Combine(path, test.OfflineId + extension);
                }
            }
            else
            {
                if (test.TestLocation != null
                    && !string.IsNullOrWhiteSpace(test.TestLocation.MapImageUrl))
                {
                    // A map URL that already contains &key= is used as is; otherwise the key
                    // resource is appended after an ampersand.
                    if (!test.TestLocation.MapImageUrl.Contains("&key="))
                    {
                        result = string.Format("{0}&key={1}", test.TestLocation.MapImageUrl, App.GetResourceString("BingMapsKey"));
                    }
                    else
                    {
                        result = test.TestLocation.MapImageUrl;
                    }
                }
            }

            return result;
        }

        public void SetUnits(UnitSet unitSet)
        {
            foreach (UnitConvertedFoundLocation foundLocation in FoundLocations)
            {
                foundLocation.SetUnits(unitSet);
            }
        }

        public void ClearFoundLocations()
        {
            lock (_foundLocationsLocker)
            {
                // The lock covers only the scheduling of the change; the Clear itself runs inside
                // the dispatched action.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    _foundLocations.Clear();
                });
            }
        }

        public void AddFoundLocation(UnitConvertedFoundLocation foundLocation)
        {
            lock (_foundLocationsLocker)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    _foundLocations.Add(foundLocation);
                });
            }
        }
    }
}
