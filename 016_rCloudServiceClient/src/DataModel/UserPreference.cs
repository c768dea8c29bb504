using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using CommonCalcApp;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Per-technician preferences synced with the service.
    /// </summary>
    public class UserPreference
    {
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        public string TechnicianId { get; set; }

        public string MainPageView { get; set; }

        public string MainPageSort { get; set; }

        public string SelectedFanId { get; set; }
        public string SelectedGaugeId { get; set; }

        /// <summary>
        /// Only the view and sort get defaults here; the unit enums keep their default enum value.
        /// </summary>
        public UserPreference()
        {
            MainPageView = "Grid";  // default - possible views: grid, locations, tests, map
            MainPageSort = "DateDescending"; // default - possible sort options: date (asc/desc), alphabetically (asc/desc)
        }

        /// <summary>
        /// Holds the label-style language code for now; no format is enforced here.
        /// </summary>
        public string PreferredLanguageCode { get; set; }  //translation code.  Eventually 4 digit code but using the label code in meantime

        /// <summary>
        /// Unit type is IP vs SI
        /// </summary>
        public UnitType UnitsTypeEnum { get; set; }
        public Units MassUnitEnum { get; set; }
        public Units LinearUnitEnum { get; set; }
        public Units SquareInputUnitEnum { get; set; }
        public Units SquareLeakageUnitEnum { get; set; }
        public Units SquarePermeabilityUnitEnum { get; set; }
        public Units CubicUnitEnum { get; set; }
        public Units FlowUnitEnum { get; set; }
        public Units TemperatureUnitEnum { get; set; }
        public Units PressureUnitEnum { get; set; }
        public Units MassFlowUnitEnum { get; set; }
        public Units FlowPerAreaUnitEnum { get; set; }
        public Units VelocityUnitEnum { get; set; }
    }
}
