/*
 * Keeps the unit set the app displays and the number format strings derived from it. Everything
 * starts from a fixed imperial native set. ApplyUnitSet swaps in a new set, recomputes the
 * pressure, flow, flow-per-area and leakage formats, and passes the old and new sets to each view
 * model already created.
 */
using System;
using AutoTestManagement;
using CommonCalcApp;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using rCloudMobile.Droid;

namespace rCloud.DataManagement
{
    public static class UnitsManager
    {
        private const string CLASSNAME = "UnitsManager";

        static readonly UnitSet _nativeUnitSet = new UnitSet(UnitType.ImperialMixed, Units.Pounds, Units.Feet, Units.SquareFeet, Units.SquareInches, Units.SquareFeet, Units.CubicFeet, Units.CFM, Units.Farenheit, Units.Pascals, Units.PoundsPerMinute, Units.CFMPerSqFt, Units.MilesPerHour);
        public static UnitSet RCloudNativeUnits { get { return _nativeUnitSet; } }

        /// <summary>
        /// Static fields initialize in text order, so the native set exists before this copy of it
        /// and before the format properties below read it.
        /// </summary>
        static UnitSet _originalUnitSet = RCloudNativeUnits;
        internal static UnitSet CurrentUnitSet { get; private set; } = _originalUnitSet;
        internal static string PressureNumberFormat { get; private set; } = _originalUnitSet.PressureUnit.GetNumericStringFormat(false, false);
        internal static string PressureAverageNumberFormat { get; private set; } = _originalUnitSet.PressureUnit.GetNumericStringFormat(true, false);
        internal static string FlowNumberFormat { get; private set; } = _originalUnitSet.FlowUnit.GetNumericStringFormat(false, false);
        internal static string FlowPerAreaNumberFormat { get; private set; } = _originalUnitSet.FlowPerAreaUnit.GetNumericStringFormat(false, false);
        internal static string SquareLeakageNumberFormat { get; private set; } = _originalUnitSet.SquareLeakageUnit.GetNumericStringFormat(false, false);
        internal static string AirChangesNumberFormat
        {
            get
            {
                // Fixed at up to three decimals whatever the unit set: 1.23456 shows as 1.235 and
                // 2.5 as 2.5.
                return "0.###";
            }
        }

        internal static void ApplyUnitSet(UnitSet unitSet)
        {
            // A null set is ignored, so the current set and formats stay as they are.
            if (unitSet == null)
            {
                return;
            }
            // From here _originalUnitSet holds the set being replaced, not the native one, so view
            // models receive the set in use just before this call. Applying the same set again
            // still notifies them, with both arguments equal.
            _originalUnitSet = CurrentUnitSet;
            CurrentUnitSet = unitSet;

            // Formats are recomputed before view models are notified, so any format read during
            // the notification already matches the new set.
            PressureNumberFormat = CurrentUnitSet.PressureUnit.GetNumericStringFormat(false, false);
            PressureAverageNumberFormat = CurrentUnitSet.PressureUnit.GetNumericStringFormat(true, false);
            FlowNumberFormat = CurrentUnitSet.FlowUnit.GetNumericStringFormat(false, false);
            FlowPerAreaNumberFormat = CurrentUnitSet.FlowPerAreaUnit.GetNumericStringFormat(false, false);
            SquareLeakageNumberFormat = CurrentUnitSet.SquareLeakageUnit.GetNumericStringFormat(false, false);

            UpdateViewModelUnits(_originalUnitSet, CurrentUnitSet);
        }

        static void UpdateViewModelUnits(UnitSet originalSet, UnitSet targetSet)
        {
            if(originalSet == null || targetSet == null)
            {
                return;
            }
            if (SimpleIoc.Default.ContainsCreated<rCloud.ViewModel.TestSetupViewModel>())
            {
                App.Locator.TestSetup?.SelectedUnitsChanged(originalSet, targetSet);
            }
            if (SimpleIoc.Default.ContainsCreated<rCloud.ViewModel.AutoTestViewModel>())
            {
                App.Locator.AutoTest?.SelectedUnitsChanged(originalSet, targetSet);
            }
            if (SimpleIoc.Default.ContainsCreated<rCloud.ViewModel.TestLocationViewModel>())
            {
                App.Locator.TestLocation?.SelectedUnitsChanged(originalSet, targetSet);
            }
            if (SimpleIoc.Default.ContainsCreated<rCloud.ViewModel.TestCategoryViewModel>())
            {
                // This view model is told only the new set.
                App.Locator.TestCategoryVM?.SelectedUnitsChanged(targetSet);
            }
            if (SimpleIoc.Default.ContainsCreated<rCloud.ViewModel.UserProfileViewModel>())
            {
                App.Locator.UserProfile?.SelectedUnitsChanged(originalSet, targetSet);
            }
            if (SimpleIoc.Default.ContainsCreated<rCloud.ViewModel.OfflineTestsViewModel>())
            {
                App.Locator.OfflineTests?.SelectedUnitsChanged(originalSet, targetSet);
            }
        }

        /// <summary>
        /// Converts, then rounds with Math.Round's default to-even rule at midpoints: 0.125 rounded
        /// to 2 decimals gives 0.12.
        /// </summary>
        public static double UnitConvertAndRound(double? nullableInputValue, Units inputUnits, Units targetUnits, int decimals)
        {
            return Math.Round(Conversion.UnitConvert(nullableInputValue, inputUnits, targetUnits), decimals);
        }
    }
}
