/*
 * Describes one pressure gauge: its model, user-given name, serial, calibration date, firmware,
 * channel roles and the door fan it is linked to. The model can only be set inside the class, so
 * instances with a model come from ReturnDefaultPrimaryGauge or ReturnDefaultNonPrimaryGauge,
 * which fill a default description for DM2, DM32 or DM32X. Copy then yields a separate object with
 * the same values.
 */
using CommonCalcApp;
using System;

namespace MelveNix
{
    public class GaugeDescriptionBase : IGaugeDescriptor
    {
        private GaugeModelEnum _GaugeModel;
        public  GaugeModelEnum GaugeModel
        {
            get { return _GaugeModel; }
        }   // end of GaugeModel


        public Placement GaugeLocation { get; set; }
        public string GaugeModelName { get; set; }
        public string GaugeNameFromUser { get; set; }
        public bool IsPrimary { get; set; }
        /// <summary>
        /// The -1 serial and the DateTimeOffset.MinValue date on the next line mark values that
        /// have not been entered.
        /// </summary>
        public int GaugeSerialNumber { get; set; } = -1;
        public DateTimeOffset GaugeCalibrationDate { get; set; } = System.DateTimeOffset.MinValue; 
        public string GaugeFirmware { get; set; }
        public string GaugeCertificateURL { get; set; }

        /// <summary>
        /// Channel A defaults to Room, and channel B to Fan, the first GaugeChannelRole member.
        /// These role and door-fan association properties can be written from outside but not read.
        /// </summary>
        private GaugeChannelRole _GaugePrARole = GaugeChannelRole.Room;
        public GaugeChannelRole GaugePrARole
        {
            set { _GaugePrARole = value; }
        }   // end of GaugePrARole
        private GaugeChannelRole _GaugePrBRole;
        public GaugeChannelRole GaugePrBRole
        {
            set { _GaugePrBRole = value; }
        }   // end of GaugePrBRole

        /// <summary>
        /// -1 means no associated door fan; the factory also sets both numbers to -1 explicitly.
        /// </summary>
        private int _AssociatedDoorFanNumber = -1;
        public int AssociatedDoorFanNumber
        {
            set { _AssociatedDoorFanNumber = value; }
        }   // end of AssociatedDoorFanNumber
        private int _AssociatedDoorFanGroupNumber = -1;
        public int AssociatedDoorFanGroupNumber
        {
            set { _AssociatedDoorFanGroupNumber = value; }
        }   // end of AssociatedDoorFanGroupNumber

        /// <summary>
        /// Reads AssociatedLiveGauge, so it is false while the field still holds its initial null.
        /// </summary>
        public bool HasAssociatedLiveGauge
        {
            get { return AssociatedLiveGauge != null; }
        }   // end of HasAssociatedLiveGauge

        private ILiveGaugeDescriptor _AssociatedLiveGauge = null;
        public ILiveGaugeDescriptor AssociatedLiveGauge
        {
            get { return _AssociatedLiveGauge; }
        }   // end of AssociatedLiveGauge


        /// <summary>
        /// A separate description with the same values, for a door fan cloned from another.
        /// </summary>
        public GaugeDescriptionBase Copy()
        {
            // MemberwiseClone is shallow: fields are copied one by one, so the clone refers to the
            // same AssociatedLiveGauge object as the original.
            return (GaugeDescriptionBase)MemberwiseClone();
        }   // end of Copy


        //Get default PRIMARY gauge based on kind we want (dm2, dm32, dm32x) 
        public static GaugeDescriptionBase ReturnDefaultPrimaryGauge(GaugeModelEnum gaugeModel)
        {
            GaugeDescriptionBase theNewGauge = new GaugeDescriptionBase();
            theNewGauge.IsPrimary = true;
            theNewGauge._GaugeModel = gaugeModel;
            theNewGauge.AssociatedDoorFanGroupNumber = -1;
            theNewGauge.AssociatedDoorFanNumber = -1;
            theNewGauge.GaugeLocation = Placement.Indoors;
            theNewGauge.GaugeSerialNumber = -1;
            theNewGauge.GaugeNameFromUser = "My Gauge";
            theNewGauge.GaugeCalibrationDate = DateTimeOffset.MinValue;
            // GaugeModelEnum.Unknown matches no case, which leaves GaugeModelName and
            // GaugeFirmware null while the other defaults still apply.
            switch (gaugeModel)
            {
                case GaugeModelEnum.DM2:
                    // The DM2 and DM32X names map back to their model through
                    // GaugeConstants.GetGaugeModelFromString, but the DM32 name "DM32-10A" maps to
                    // Unknown.
                    theNewGauge.GaugeModelName = "DM-2";
                    theNewGauge.GaugeFirmware = GaugeConstants.DefaultDM2FirmwareString;
                    break;
                case GaugeModelEnum.DM32:
                    theNewGauge.GaugeModelName = GaugeConstants.DefaultDM32GaugeModelString;
                    theNewGauge.GaugeFirmware = GaugeConstants.DefaultDM32GaugeFirmwareString;
                    break;
                case GaugeModelEnum.DM32X:
                    theNewGauge.GaugeModelName = "DM32X";
                    theNewGauge.GaugeFirmware = GaugeConstants.DefaultDM32XGaugeFirmwareString;
                    break;
            }//switch
            return theNewGauge;
        }   // end of ReturnDefaultPrimaryGauge


        public static GaugeDescriptionBase ReturnDefaultNonPrimaryGauge(GaugeModelEnum gaugeModel)
        {
            // Builds the primary default and only clears IsPrimary, so both factories agree on
            // every other field.
            GaugeDescriptionBase theNewGauge = GaugeDescriptionBase.ReturnDefaultPrimaryGauge(gaugeModel);
            theNewGauge.IsPrimary = false;
            return theNewGauge;
        }   // end of ReturnDefaultNonPrimaryGauge

    }   // end of GaugeDescriptionBase class
}
