/*
 * Lists the platforms, report kinds and applications that an error report can name. Each enum
 * starts at zero with Unknown, so an unset field reads as Unknown; members count up by one, so
 * inserting one mid-list shifts every stored number after it.
 */
using System;

namespace IxlaNex.Enum
{
    public enum OSPlatform
    {
        Unknown,
        Windows,
        iOS,
        macOS,
        Android,
        WebApiNet,
        WebApiCore,
        ASPNet,
        ASPCore,
        WindowsPhone,
        UWP
    }

    public enum ReportType
    {
        Unknown,
        UnhandledException,
        HandledException,
        DebugInformation,
        StatisticalInformation,
        Error,
        LoggedError
    }

    public enum SelsatoApplication
    {
        Unknown,
        FanTestic5,
        FanTesticIntegrity5,
        FanTestic6,
        FanTesticIntegrity6,
        rCloudUWP,
        rCloudIOS,
        rCloudAndroid,
        rCloudService,
        SelsatoAuthService,
        Excalibur,
        ExcaliburWebService, 
        ProductionApp,
        ProductionWebService,
        DM32Configurator,
        DM32DataLogger,
        DM32Verification,
        DM32FirmwareChecker,
        DM32CalibrationUpdater,
        VirtualGauge,
        DM32FirmwareSetup,
        SelsatoPortal,
        SelsatoReportViewer,
        SystemChecker,
        /// <summary>
        /// These aliases reuse the values of the three earlier names, so the paired names compare
        /// equal, and ToString may return either name.
        /// </summary>
        rCloudAppUWP = rCloudUWP,
        rCloudAppIOS = rCloudIOS,
        rCloudAppAndroid = rCloudAndroid
    }
}
