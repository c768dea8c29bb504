/*
 * Turns the pass/fail settings on an AppToAppDTO into what the test screens use: a DM32 unit for a
 * custom blower door test, and a localized condition string from App.AppStrings for the custom,
 * Resnet blower door, Resnet duct and both Resnet380 blower door tests. Each method reads one
 * parameter object on the DTO and accepts a null DTO through the ?. check. Each returns null when
 * that parameter object is null or its value has no mapping, so callers must handle null. Nothing
 * is cached or shared between calls.
 */
using DM32SDKBase;
using RalraRio.DTO;
using rCloudMobile.Droid;

namespace rCloud.Model
{
    public static class HelperExtensions
    {
        /// <summary>
        /// Maps PassingUnit onto the DM32Units value of the same name, except that FT2FT2 and
        /// Percent both give DM32Units.FT2FT2. Any other enum value falls to the default branch and
        /// yields null, just like a null DTO or null parameters.
        /// </summary>
        public static DM32Unit GetDM32UnitForCustomBlowerFoorTest(this AppToAppDTO appToAppDTO)
        {
            if (appToAppDTO?.CustomBlowerDoorTestParameters != null)
            {
                switch (appToAppDTO.CustomBlowerDoorTestParameters.PassingUnit)
                {
                    case RalraRio.Enums.EnumTestTypePassFailResultUnit.ACH:
                        return DM32Units.ACH;
                    case RalraRio.Enums.EnumTestTypePassFailResultUnit.CFM:
                        return DM32Units.CFM;
                    case RalraRio.Enums.EnumTestTypePassFailResultUnit.CFM100:
                        return DM32Units.CFM100;
                    case RalraRio.Enums.EnumTestTypePassFailResultUnit.CFMFT2:
                        return DM32Units.CFMFT2;
                    case RalraRio.Enums.EnumTestTypePassFailResultUnit.M3HM2:
                        return DM32Units.M3HM2;
                    // An empty case label falls through, so a Percent unit gets the same FT2FT2
                    // unit as FT2FT2 itself.
                    case RalraRio.Enums.EnumTestTypePassFailResultUnit.FT2FT2:              
                    case RalraRio.Enums.EnumTestTypePassFailResultUnit.Percent: 
                        return DM32Units.FT2FT2;
                    default:
                        break;
                }
            }
            // Reached for a null DTO, null parameters or an unmapped unit, and the caller cannot
            // tell these cases apart.
            return null;
        }

        /// <summary>
        /// Picks the string from two inputs. The unit picks the family: ACH gives the Ach50
        /// strings, CFM the corrected flow strings and CFM100 the leak percentage strings.
        /// PassingResult then picks strict or inclusive wording. CFMFT2, M3HM2, FT2FT2 and Percent
        /// have no case here and return null, even though GetDM32UnitForCustomBlowerFoorTest gives
        /// them a unit.
        /// </summary>
        public static string GetPassFailDeterminerStringForCustomBlowerFoorTest(this AppToAppDTO appToAppDTO)
        {
            if (appToAppDTO?.CustomBlowerDoorTestParameters != null)
            {
                switch (appToAppDTO.CustomBlowerDoorTestParameters.PassingUnit)
                {
                    case RalraRio.Enums.EnumTestTypePassFailResultUnit.ACH:
                        // Only LessThanOrEqualTo selects the inclusive string. Every other
                        // comparison value falls into the else branch and gets the strict LessThan
                        // string. The same rule holds in the two cases below.
                        if (appToAppDTO.CustomBlowerDoorTestParameters.PassingResult == RalraRio.Enums.EnumTestTargetComparison.LessThanOrEqualTo)
                        {
                            return App.AppStrings.AutoTest.Ach50LessThanOrEqualTo;
                        }
                        else
                        {
                            return App.AppStrings.AutoTest.Ach50LessThan;
                        }
                    case RalraRio.Enums.EnumTestTypePassFailResultUnit.CFM:
                        if (appToAppDTO.CustomBlowerDoorTestParameters.PassingResult == RalraRio.Enums.EnumTestTargetComparison.LessThanOrEqualTo)
                        {
                            return App.AppStrings.AutoTest.CorrectedFlowLessThanOrEqualTo;
                        }
                        else
                        {
                            return App.AppStrings.AutoTest.CorrectedFlowLessThan;
                        }
                    case RalraRio.Enums.EnumTestTypePassFailResultUnit.CFM100:
                        if (appToAppDTO.CustomBlowerDoorTestParameters.PassingResult == RalraRio.Enums.EnumTestTargetComparison.LessThanOrEqualTo)
                        {
                            return App.AppStrings.AutoTest.LeakPercentageLessThanOrEqualTo;
                        }
                        else
                        {
                            return App.AppStrings.AutoTest.LeakPercentageLessThan;
                        }
                    default:
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads only PassingResult and always answers with an Ach50 string. For example,
        /// LessThanOrEqualTo returns AutoTest.Ach50LessThanOrEqualTo, and any other comparison
        /// returns AutoTest.Ach50LessThan.
        /// </summary>
        public static string GetPassFailDeterminerStringForResnetBlowerDoorTest(this AppToAppDTO appToAppDTO)
        {
            if (appToAppDTO?.ResnetBlowerDoorTestParameters != null)
            {
                if (appToAppDTO.ResnetBlowerDoorTestParameters.PassingResult == RalraRio.Enums.EnumTestTargetComparison.LessThanOrEqualTo)
                {
                    return App.AppStrings.AutoTest.Ach50LessThanOrEqualTo;
                }
                else
                {
                    return App.AppStrings.AutoTest.Ach50LessThan;
                }
            }
            return null;
        }

        /// <summary>
        /// Same two-way choice as the Resnet blower door method, but always with the leak
        /// percentage strings.
        /// </summary>
        public static string GetPassFailDeterminerStringForResnetDuctTest(this AppToAppDTO appToAppDTO)
        {
            if (appToAppDTO?.ResnetDuctTestParameters != null)
            {
                if (appToAppDTO.ResnetDuctTestParameters.PassingResult == RalraRio.Enums.EnumTestTargetComparison.LessThanOrEqualTo)
                {
                    return App.AppStrings.AutoTest.LeakPercentageLessThanOrEqualTo;
                }
                else
                {
                    return App.AppStrings.AutoTest.LeakPercentageLessThan;
                }
            }
            return null;
        }

        /// <summary>
        /// Each of the ten listed PassingResult values maps straight to one string. The Ach50 and
        /// corrected flow wording comes from AppStrings.AutoTest, and the ELA, NLA and SLA wording
        /// from AppStrings.Template. A value outside these ten returns null.
        /// </summary>
        public static string GetPassFailDeterminerStringForResnet380BlowerFoorTest(this AppToAppDTO appToAppDTO)
        {
            if (appToAppDTO?.Resnet380BlowerDoorTestParameters != null)
            {
                switch (appToAppDTO.Resnet380BlowerDoorTestParameters.PassingResult)
                {
                    case RalraRio.Enums.EnumResnet380BlowerDoorTestPassingResult.Ach50LessThan:
                        return App.AppStrings.AutoTest.Ach50LessThan;
                    case RalraRio.Enums.EnumResnet380BlowerDoorTestPassingResult.Ach50LessThanOrEqualTo:
                        return App.AppStrings.AutoTest.Ach50LessThanOrEqualTo;
                    case RalraRio.Enums.EnumResnet380BlowerDoorTestPassingResult.CorretedFlowLessThan:
                        return App.AppStrings.AutoTest.CorrectedFlowLessThan;
                    case RalraRio.Enums.EnumResnet380BlowerDoorTestPassingResult.CorretedFlowLessThanOrEqualTo:
                        return App.AppStrings.AutoTest.CorrectedFlowLessThanOrEqualTo;
                    case RalraRio.Enums.EnumResnet380BlowerDoorTestPassingResult.ELALessThanOrEqualTo:
                        return App.AppStrings.Template.ELALessThanOrEqualTo;
                    case RalraRio.Enums.EnumResnet380BlowerDoorTestPassingResult.ELALessThan:
                        return App.AppStrings.Template.ELALessThan;
                    case RalraRio.Enums.EnumResnet380BlowerDoorTestPassingResult.NLALessThan:
                        return App.AppStrings.Template.NLALessThan;
                    case RalraRio.Enums.EnumResnet380BlowerDoorTestPassingResult.NLALessThanOrEqualTo:
                        return App.AppStrings.Template.NLALessThanOrEqualTo;
                    case RalraRio.Enums.EnumResnet380BlowerDoorTestPassingResult.SLALessThan:
                        return App.AppStrings.Template.SLALessThan;
                    case RalraRio.Enums.EnumResnet380BlowerDoorTestPassingResult.SLALessThanOrEqualTo:
                        return App.AppStrings.Template.SLALessThanOrEqualTo;
                    default:
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// Same ten-way mapping as GetPassFailDeterminerStringForResnet380BlowerFoorTest, but read
        /// from the Resnet380_2019 parameters and their own enum type. The two tables must be
        /// edited together if both tests are to show the same wording.
        /// </summary>
        public static string GetPassFailDeterminerStringForResnet380_2019BlowerFoorTest(this AppToAppDTO appToAppDTO)
        {
            if (appToAppDTO?.Resnet380_2019BlowerDoorTestParameters != null)
            {
                switch (appToAppDTO.Resnet380_2019BlowerDoorTestParameters.PassingResult)
                {
                    case RalraRio.Enums.EnumResnet380_2019BlowerDoorTestPassingResult.Ach50LessThan:
                        return App.AppStrings.AutoTest.Ach50LessThan;
                    case RalraRio.Enums.EnumResnet380_2019BlowerDoorTestPassingResult.Ach50LessThanOrEqualTo:
                        return App.AppStrings.AutoTest.Ach50LessThanOrEqualTo;
                    case RalraRio.Enums.EnumResnet380_2019BlowerDoorTestPassingResult.CorretedFlowLessThan:
                        return App.AppStrings.AutoTest.CorrectedFlowLessThan;
                    case RalraRio.Enums.EnumResnet380_2019BlowerDoorTestPassingResult.CorretedFlowLessThanOrEqualTo:
                        return App.AppStrings.AutoTest.CorrectedFlowLessThanOrEqualTo;
                    case RalraRio.Enums.EnumResnet380_2019BlowerDoorTestPassingResult.ELALessThanOrEqualTo:
                        return App.AppStrings.Template.ELALessThanOrEqualTo;
                    case RalraRio.Enums.EnumResnet380_2019BlowerDoorTestPassingResult.ELALessThan:
                        return App.AppStrings.Template.ELALessThan;
                    case RalraRio.Enums.EnumResnet380_2019BlowerDoorTestPassingResult.NLALessThan:
                        return App.AppStrings.Template.NLALessThan;
                    case RalraRio.Enums.EnumResnet380_2019BlowerDoorTestPassingResult.NLALessThanOrEqualTo:
                        return App.AppStrings.Template.NLALessThanOrEqualTo;
                    case RalraRio.Enums.EnumResnet380_2019BlowerDoorTestPassingResult.SLALessThan:
                        return App.AppStrings.Template.SLALessThan;
                    case RalraRio.Enums.EnumResnet380_2019BlowerDoorTestPassingResult.SLALessThanOrEqualTo:
                        return App.AppStrings.Template.SLALessThanOrEqualTo;
                    default:
                        break;
                }
            }
            return null;
        }
    }
}
