/*
 * Turns rCloud test-setup enums into display text taken from AppStrings. Each named standard
 * property reads its string when accessed rather than caching it. The conversion methods map
 * enclosure types, standards, point modes and standard variants to those strings, with a default
 * text for unmapped values. StandardWithEnclosureString and StandardVariantWithEnclosureString
 * return an empty string for any combination they do not list, so callers must handle empty
 * output.
 */
using AutoTestManagement;
using RalraRio.Enums;
using static rCloudMobile.Droid.App;

namespace rCloud.TestClasses
{
    public static class RCloudStandardNames
    {
        /// <summary>
        /// Each of these properties forwards to an AppStrings template entry, read afresh on every
        /// access.
        /// </summary>
        public static string RESNETChapter8
        {
            get { return AppStrings.Template.RESNETChapter8; }
        }

        public static string RESNET3802016
        {
            get { return AppStrings.Template.RESNET3802016; }
        }

        public static string RESNET3802019
        {
            get { return AppStrings.Template.RESNET3802019; }
        }

        public static string IECC
        {
            get { return AppStrings.Template.IECC; }
        }

        /// <summary>
        /// Named IECC380 but returns the IECC3802016 template text.
        /// </summary>
        public static string IECC380
        {
            get { return AppStrings.Template.IECC3802016; }
        }

        public static string Title24
        {
            get { return AppStrings.Template.Title24; }
        }

        public static string Weatherization
        {
            get { return AppStrings.Template.Weatherization; }
        }

        public static string ATTMA
        {
            get { return AppStrings.Template.ATTMA; }
        }

        public static string BlowerDoorTest
        {
            get { return AppStrings.Template.BlowerDoorTest; }
        }

        public static string ISO9972
        {
            get { return AppStrings.Template.ISO9972; }
        }
        public static string ISO9972EU
        {
            get { return AppStrings.Template.ISO9972EU; }
        }

        public static string ISO9972FR
        {
            get { return AppStrings.Template.ISO9972FR; }
        }


        /// <summary>
        /// Only Duct and ExhaustFan have their own texts; House and every other value fall to the
        /// blower-door text.
        /// </summary>
        public static string EnclosureTypeToString(EnclosureType enclosure)
        {
            switch (enclosure)
            {
                case EnclosureType.Duct:
                    return AppStrings.TestSetup.DuctTest;
                case EnclosureType.ExhaustFan:
                    return AppStrings.TestSetup.ExhaustFan;
                default:
                    return AppStrings.TestSetup.BlowerDoor;
            }
        }

        /// <summary>
        /// Starts from the unknown text, so RCloudStandard.Unknown and any value without a case
        /// keep it.
        /// </summary>
        public static string StandardTypeToString(RCloudStandard standard)
        {
            var retVal = AppStrings.AutoTest.Unknown;
            switch (standard)
            {
                case RCloudStandard.IECC:
                    retVal = IECC;
                    break;
                case RCloudStandard.IECC380:
                    retVal = IECC380;
                    break;
                case RCloudStandard.RESNET3802016:
                    retVal = RESNET3802016;
                    break;
                case RCloudStandard.RESNET3802019:
                    retVal = RESNET3802019;
                    break;
                case RCloudStandard.RESNETChapter8:
                    retVal = RESNETChapter8;
                    break;
                case RCloudStandard.Title24:
                    retVal = Title24;
                    break;
                case RCloudStandard.Weatherization:
                    retVal = Weatherization;
                    break;
                case RCloudStandard.ATTMA:
                    retVal = ATTMA;
                    break;
                // Generic maps to the plain blower-door test name rather than a standard-specific
                // one.
                case RCloudStandard.Generic:
                    retVal = BlowerDoorTest;
                    break;
                case RCloudStandard.ISO9972:
                    retVal = ISO9972;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// SinglePoint is the fallback for every value other than MultiPoint and
        /// RepeatedSinglePoint.
        /// </summary>
        public static string PointsTypeToString(TestPoints points)
        {
            var retVal = AppStrings.AutoTest.SinglePoint;
            if (points == TestPoints.MultiPoint)
            {
                retVal = AppStrings.AutoTest.MultiPoint;
            }
            else if (points == TestPoints.RepeatedSinglePoint)
            {
                retVal = AppStrings.AutoTest.RepeatedSinglePoint;
            }

            return retVal;
        }

        /// <summary>
        /// Picks a template title for a standard and enclosure pair. Unlisted pairs return an empty
        /// string: (Title24, Duct) gives CATitle24DuctTest, but (ATTMA, Duct) and any ExhaustFan
        /// pair give "". Unknown is the only standard whose text ignores the enclosure.
        /// </summary>
        public static string StandardWithEnclosureString(RCloudStandard standard, EnclosureType enclosureType)
        {
            string retVal = "";
            switch (standard)
            {
                // IECC and IECC380 share the same pair of titles.
                case RCloudStandard.IECC:
                    switch (enclosureType)
                    {
                        case EnclosureType.House:
                            retVal = AppStrings.Template.IECCBlowerDoorTest;
                            break;
                        case EnclosureType.Duct:
                            retVal = AppStrings.Template.IECCDuctTest;
                            break;
                    }

                    break;
                case RCloudStandard.IECC380:
                    switch (enclosureType)
                    {
                        case EnclosureType.House:
                            retVal = AppStrings.Template.IECCBlowerDoorTest;
                            break;
                        case EnclosureType.Duct:
                            retVal = AppStrings.Template.IECCDuctTest;
                            break;
                    }

                    break;
                case RCloudStandard.RESNET3802016:
                    switch (enclosureType)
                    {
                        case EnclosureType.House:
                            retVal = AppStrings.Template.RESNET380BlowerDoorTest;
                            break;
                        case EnclosureType.Duct:
                            retVal = AppStrings.Template.RESNET380DuctTest;
                            break;
                    }

                    break;
                // RESNET3802019, Weatherization, ATTMA, Generic and ISO9972 have a title only for
                // House; any other enclosure leaves the empty string.
                case RCloudStandard.RESNET3802019:
                    switch (enclosureType)
                    {
                        case EnclosureType.House:
                            retVal = AppStrings.Template.RESNET3802019BlowerDoorTest;
                            break;
                    }

                    break;
                case RCloudStandard.RESNETChapter8:
                    switch (enclosureType)
                    {
                        case EnclosureType.House:
                            retVal = AppStrings.Template.RESNETBlowerDoorTest;
                            break;
                        case EnclosureType.Duct:
                            retVal = AppStrings.Template.RESNETDuctTest;
                            break;
                    }

                    break;
                case RCloudStandard.Title24:
                    switch (enclosureType)
                    {
                        case EnclosureType.House:
                            retVal = AppStrings.Template.CATitle24BlowerDoorTest;
                            break;
                        case EnclosureType.Duct:
                            retVal = AppStrings.Template.CATitle24DuctTest;
                            break;
                    }

                    break;
                case RCloudStandard.Unknown:
                    retVal = AppStrings.AutoTest.Unknown;
                    break;
                case RCloudStandard.Weatherization:
                    switch (enclosureType)
                    {
                        case EnclosureType.House:
                            retVal = AppStrings.Template.WeatherizationBlowerDoorTest;
                            break;
                    }

                    break;
                case RCloudStandard.ATTMA:
                    switch (enclosureType)
                    {
                        case EnclosureType.House:
                            retVal = AppStrings.Template.ATTMABlowerDoorTest;
                            break;
                    }

                    break;
                case RCloudStandard.Generic:
                    switch (enclosureType)
                    {
                        case EnclosureType.House:
                            retVal = AppStrings.Template.BlowerDoorTest;
                            break;
                    }

                    break;
                case RCloudStandard.ISO9972:
                    switch (enclosureType)
                    {
                        case EnclosureType.House:
                            retVal = AppStrings.Template.ISO9972BlowerDoorTest;
                            break;
                    }

                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Covers only the ISO9972EU and ISO9972FR variants with a House enclosure. Other variants,
        /// including Unknown, and any other enclosure return an empty string.
        /// </summary>
        public static string StandardVariantWithEnclosureString(EnumTestStandardVariant variant, EnclosureType enclosureType)
        {
            string retVal = "";
            switch (variant)
            {
                case EnumTestStandardVariant.ISO9972EU:
                    switch (enclosureType)
                    {
                        case EnclosureType.House:
                            retVal = AppStrings.Template.ISO9972EUBlowerDoorTest;
                            break;
                    }

                    break;
                case EnumTestStandardVariant.ISO9972FR:
                    switch (enclosureType)
                    {
                        case EnclosureType.House:
                            retVal = AppStrings.Template.ISO9972FRBlowerDoorTest;
                            break;
                    }

                    break;
            }

            return retVal;
        }
    }
}
