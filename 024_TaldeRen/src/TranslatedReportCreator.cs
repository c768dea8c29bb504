/*
 * Chooses a report creator from the test's type id, has it build the PDF and returns the stream,
 * falling back to an exception report when anything throws. The checks run in order and the first
 * match wins. Ids "24" and "27" are compared as literal strings, and any id that matches nothing
 * goes to OriginalTranslatedReportCreator. The out message collects text only when the creator or
 * its stream is null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Syncfusion.DocIO.DLS;
using RalraRio.DTO;
using RalraRio.Constants;
using PrivoMex;
using CommonCalcApp;

namespace TaldeRen
{
    public class TranslatedReportCreator : BasePDFCreator
    {
        /// <summary>
        /// Holds the result of the latest call; each call overwrites it before returning it.
        /// </summary>
        private MemoryStream memoryStream;


        public TranslatedReportCreator(CultureInfo cultureInfo, IDebugLogger debugLogger, FormatFor formatFor) : base(cultureInfo, debugLogger, "TranslatedReportCreator", formatFor)
        {
            memoryStream = null;
        }

        /// <summary>
        /// message starts empty and stays empty on success; it is not set when an exception is
        /// caught.
        /// </summary>
        public MemoryStream CreatePDFReport(rCloudTestDTO testDTO, MapImageProvider provider, UnitSet unitSet, bool includePhotos, bool downloadPhotos, out string message, IEnumerable<string> localPhotoUris = null)
        {

            BaseTranslatedReportCreator creator = null;
            message = "";

            // Null-conditional access lets these log lines run even when the test or its type is
            // missing.
            LogDebugMessage("CreatePDFReport", "test = null: " + (testDTO == null));
            LogDebugMessage("CreatePDFReport", "test.Id: " + testDTO?.Id);
            LogDebugMessage("CreatePDFReport", "test.TestType = null: " + (testDTO?.TestType == null));
            LogDebugMessage("CreatePDFReport", "test.TestType.Id: " + testDTO?.TestType?.Id);
            LogDebugMessage("CreatePDFReport", "cultureInfo = null: " + (_cultureInfo == null));

            try
            {
                string testTypeID = testDTO?.TestType?.Id;

                if (SelsatoConstants.ATTMABlowerDoorTestTypes.Contains(testTypeID))
                {
                    creator = new ATTMATranslatedReportCreator(unitSet, _cultureInfo, provider, DebugLogger, FormatFor);
                }
                else if (SelsatoConstants.ISO9971BlowerDoorTestTypes.Contains(testTypeID))
                {
                    creator = new ISO9972TranslatedReportCreator(unitSet, _cultureInfo, provider, DebugLogger, FormatFor);
                }
                else if ("24" == testTypeID)
                {
                    creator = new ExhaustFanTranslatedReportCreator(unitSet, _cultureInfo, provider, DebugLogger, FormatFor);
                }
                else if (SelsatoConstants.RESNET380BlowerDoorTests.Contains(testTypeID))
                {
                    creator = new Resnet380BlowerDoorTranslatedReportCreator(unitSet, _cultureInfo, provider, DebugLogger, FormatFor);
                }
                else if (SelsatoConstants.RESNET380_2019BlowerDoorTests.Contains(testTypeID))
                {
                    // Both RESNET380 id sets are served by the same blower door creator.
                    creator = new Resnet380BlowerDoorTranslatedReportCreator(unitSet, _cultureInfo, provider, DebugLogger, FormatFor);
                }
                else if ("27" == testTypeID)
                {
                    creator = new Resnet380DuctTranslatedReportCreator(unitSet, _cultureInfo, provider, DebugLogger, FormatFor);
                }
                else
                {
                    creator = new OriginalTranslatedReportCreator(unitSet, _cultureInfo, provider, DebugLogger, FormatFor);
                }

                if (creator != null)
                {
                    // SetFlags is given the test before CreatePDFReport builds the report.
                    creator.SetFlags(testDTO);
                    memoryStream = creator.CreatePDFReport(testDTO, includePhotos, downloadPhotos, localPhotoUris);
                } else
                {
                    message += "Creator is null";
                    memoryStream = CreateExceptionReportPDF(new Exception("PDF Creator- creator was null"), QATitle, testDTO.TestType?.Name, testDTO.Technician?.FullName, "CreatePDFReport");
                }
                // A null stream from the creator is still returned as is; only the message records
                // it.
                if (memoryStream == null) 
                {
                   message += "MemoryStream is null";
                }
            }
            catch (Exception ex)
            {
                // Exceptions from constructing a creator, from SetFlags or from building the
                // report end up here; only the stream is replaced, and message is left unchanged.
                memoryStream = CreateExceptionReportPDF(ex, QATitle, testDTO?.TestType?.Name, testDTO?.Technician?.FullName, "CreatePDFReport");
            }
            return memoryStream;
        }
    }
}
