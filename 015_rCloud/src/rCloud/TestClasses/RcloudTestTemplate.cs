/*
 * Extends the shared AutoTestTemplate with rCloud-specific settings. These include the enclosure
 * and standard, compliance and pass/fail options, required site data, a required device and
 * passive-test pressure limits. The constructor gives most settings a default so a new template
 * starts in a known state. Two computed properties classify the template from EnclosureType and
 * Standard.
 */
using System.Collections.Generic;
using AutoTestManagement;
using Newtonsoft.Json;
using RalraRio.Enums;

namespace rCloud.TestClasses
{
    public class RcloudTestTemplate : AutoTestTemplate
    {
        public EnclosureType EnclosureType { get; set; }
        /// <summary>
        /// Starts as an empty list after construction. Its ComplianceRequirement entries update
        /// their own pass state as values are entered.
        /// </summary>
        public List<ComplianceRequirement> ComplianceRequirements { get; set; }

        public bool HasPassFailCriteria { get; set; }
        public List<PassFailResultUnit> PassFailResultUnitChoices { get; set; }

        public RCloudStandard Standard { get; set; }

        public bool RequiresClimateZone { get; set; }
        public bool IsPassFailAmountUserEntered { get; set; }
        public bool IsPassFailCriteriaRequired { get; set; }
        public bool RequiresPostTestDataCollection { get; set; }

        public bool RequiresBarometricPressure { get; set; }
        public bool RequiresEnvelopeArea { get; set; }
        public bool RequiresFloorArea { get; set; }
        public bool RequiresVolume { get; set; }

        public bool HasMultiplePassFailResultUnits { get; set; }
        public bool IsVariant { get; set; }
        public EnumTestStandardVariant StandardVariant { get; set; }

        public int RequiredDeviceId { get; set; }
        public string RequiredDeviceName { get; set; }

        public bool IsPassive { get; set; }
        public bool IsSemiAutomatic { get; set; }

        /// <summary>
        /// Not assigned in the constructor, so both limits start at 0.0 until a template sets them.
        /// </summary>
        public double MinPassivePressurePa { get; set; }
        public double MaxPassivePressurePa { get; set; }

        public bool DoComplianceRequirementsPreTest { get; set; }
        public bool IsComplianceRequired { get; set; }
        public bool IsTestFanInstallLocationRequired { get; set; }
        public bool IsNumberStoriesRequired { get; set; }
        public bool IsDualDirectionMultiPoint { get; set; }

        /// <summary>
        /// EnclosureType is not assigned here, so it keeps the enum's default value until set.
        /// </summary>
        public RcloudTestTemplate()
        {
            HasPassFailCriteria = false;
            PassFailResultUnitChoices = new List<PassFailResultUnit>(); ;
            Standard = RCloudStandard.Unknown;
            RequiresClimateZone = false;
            // The only flag that defaults to true: pass/fail amounts count as user entered unless
            // a template turns this off.
            IsPassFailAmountUserEntered = true;
            IsPassFailCriteriaRequired = false;
            RequiresPostTestDataCollection = false;
            this.ComplianceRequirements = new List<ComplianceRequirement>();
            RequiresBarometricPressure = false;
            RequiresEnvelopeArea = false;
            RequiresFloorArea = false;
            RequiresVolume = false;
            HasMultiplePassFailResultUnits = false;
            IsVariant = false;
            StandardVariant = EnumTestStandardVariant.Unknown;
            // Defaults to -1 with a null name rather than to 0.
            RequiredDeviceId = -1;
            RequiredDeviceName = null;
            IsPassive = false;
            IsSemiAutomatic = false;
            this.DoComplianceRequirementsPreTest = false;
            this.IsComplianceRequired = false;
            this.IsTestFanInstallLocationRequired = false;
            this.IsNumberStoriesRequired = false;
            this.IsDualDirectionMultiPoint = false;
        }


        /// <summary>
        /// Computed from EnclosureType on each read, not stored.
        /// </summary>
        public bool IsDuctTest
        {
            get { return EnclosureType == EnclosureType.Duct; }
        }

        /// <summary>
        /// True only for RCloudStandard.Generic, which RCloudStandardNames shows as the plain
        /// blower-door test name.
        /// </summary>
        public bool IsGenericStandard
        {
            get
            {
                return this.Standard == RCloudStandard.Generic;
            }
        }

    }
}
