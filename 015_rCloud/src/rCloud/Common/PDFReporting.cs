using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using rCloud.DataManagement;
using rCloudServiceClient.DataModel;
using rCloudServiceClient.Utils;
using rCloudMobile.Droid;

namespace rCloud.Common
{
    /// <summary>
    /// Provides methods to generate a pdf report, so that it does not need to apply to internal
    /// core class that has code specific to android.
    /// </summary>
    internal static class PDFReporting
    {
        #region << PROPERTIES >>
        const string CLASSNAME = nameof(PDFReporting);
        #endregion

        #region METHODS
        /// <summary>
        /// Method to create a pdf for a given test using the test report creator.
        /// </summary>
        /// <param name="test">The test to create the report for.</param>
        /// <param name="showPhotos">Whether the photos of the test are included in the report.</param>
        /// <param name="testPhotoUris">The uris of the photos of the test.</param>
        /// <returns>
        /// The memorystream of the pdf report.
        /// </returns>
        internal static MemoryStream CreatePDFReport(Test test, bool showPhotos,
            IEnumerable<string> testPhotoUris = null)
        {
            //Create the test report pdf stream
            var testDTO = ConversionHelpers.TestToDTO(test);
            TaldeRen.MapImageProvider mapImageProvider;
            var logger = App.Logger;
            var reportFormat = TaldeRen.FormatFor.A4;
            reportFormat = TaldeRen.FormatFor.A4_TABLET;
            // Map images for the report come from Google static maps, using the API key read from
            // app resources.
            mapImageProvider = new TaldeRen.MapImageProvider(
                TaldeRen.MapsSiteProvider.GoogleMaps,
                App.GetResourceString("GoogleStaticMapsApiKey"));

            var testReportCreator =
                new TaldeRen.TranslatedReportCreator(PrilaVel.LocalizationManager.CurrentCulture,
                logger, reportFormat);

            //Get list of photos
            List<string> photoList = null;
            // Photos are passed only when requested, the test has pictures and URIs were given.
            // Otherwise photoList stays null.
            if (showPhotos && test.HasPictures && testPhotoUris != null)
            {
                photoList = testPhotoUris.ToList();
            }

            // Online state is read once here and handed to the report creator for this report.
            bool isOnline = rCloudMobile.Droid.App.IsOnline;

            MemoryStream testReportStream = null;

            // Any exception during creation is logged and swallowed. The method then returns null,
            // so callers must handle a null stream.
            try
            {
                testReportStream = testReportCreator.CreatePDFReport(
                    testDTO,
                    mapImageProvider,
                    UnitsManager.CurrentUnitSet,
                    showPhotos,
                    isOnline,
                    out string detectedLocalSystemLocationKey,
                    photoList);
            }
            catch (Exception ex)
            {
                rCloudMobile.Droid.App.LogAppException(ex);
                rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.CreatePDFReport - EXCEPTION CAUGHT: {ex}");
            }

            rCloudMobile.Droid.App.LogDebugMessage($"{CLASSNAME}.CreatePDFReport - Completed");

            return testReportStream;
        }
        #endregion
    }
}
