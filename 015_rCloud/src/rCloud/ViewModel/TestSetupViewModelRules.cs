/*
 * Validates the compliance values typed on the test setup screen: floor area, volume, envelope
 * area, measurement accuracies and the pass/fail maximum amount. Each one is parsed with the
 * current UI culture and checked against the class's min/max bounds. A check records each failure
 * by adding a localized message to the shared ComplianceValidationErrors list, and returns true
 * only when every field it covers passed. IsISO9972Validated clears that list before it runs the
 * dimension and accuracy checks. The generic and ATTMA checks leave existing messages in place,
 * and the generic check skips any message already present, so repeated checks show each message
 * once.
 */
using DM32SDKBase;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.TestClasses;
using System;
using System.Globalization;
using System.Linq;

namespace rCloud.ViewModel
{
    partial class TestSetupViewModel
    {
        /// <summary>
        /// Checks the generic compliance fields. The three flags only decide whether a blank floor
        /// area, volume or envelope area counts as a failure; a field that is filled in is always
        /// parsed and range-checked, whatever its flag says. The results go into four success flags
        /// that start true and are only ever set false within their own section. The method returns
        /// false if any branch flagged a failure, and ComplianceValidationErrors then holds one
        /// message for each kind of failure.
        /// </summary>
        private bool IsGenericComplianceDataValidated(bool validateFloorArea, bool validateVolume, bool validateEnvelopeArea)
        {
            var floorAreaErrorText = string.Empty;
            // Duct enclosures get the duct-system wording for the floor-area message, but both
            // wordings use the same _floorAreaMin and _floorAreaMax bounds.
            if (AutoTestTemplate?.EnclosureType == EnclosureType.Duct)
            {
                floorAreaErrorText = ErrorStrings.TwoParameter
                    .DuctSystemAreaRangeError(
                    _floorAreaMin.ToString(_squareNumberFormat,
                    TranslationManager.CurrentCulture.NumberFormat),
                    _floorAreaMax.ToString(_squareNumberFormat,
                    TranslationManager.CurrentCulture.NumberFormat));
            }
            else
            {
                floorAreaErrorText = ErrorStrings.TwoParameter.ConditionedFloorAreaRangeError(
                    _floorAreaMin.ToString(_squareNumberFormat,
                    TranslationManager.CurrentCulture.NumberFormat),
                    _floorAreaMax.ToString(_squareNumberFormat,
                    TranslationManager.CurrentCulture.NumberFormat));
            }
            // Bounds are formatted with the current UI culture's number format, so the message
            // shows numbers the way the user types them. Volume has its own format string, while
            // floor and envelope areas share the square format.
            var testedVolumeErrorText = ErrorStrings.TwoParameter.TestedAreaVolumeRangeError(_volumeMin.ToString(_volumeNumberFormat, TranslationManager.CurrentCulture.NumberFormat),
                _volumeMax.ToString(_volumeNumberFormat, TranslationManager.CurrentCulture.NumberFormat));
            var testedEnvelopeAreaErrorText = ErrorStrings.TwoParameter.EnvelopeAreaRangeError(
                    _envelopeMin.ToString(_squareNumberFormat,
                    TranslationManager.CurrentCulture.NumberFormat),
                    _envelopeMax.ToString(_squareNumberFormat, TranslationManager.CurrentCulture.NumberFormat));
            // Stays empty when no result unit is selected. Otherwise the message names the
            // selected unit, so the user sees which quantity must be positive.
            var testPassMaxErrorText = "";
            if (SelectedPassFailResultUnit?.ResultUnit != null)
            {
                testPassMaxErrorText = VMStrings.OneParameter.ResultUnitXMustBePositiveNumber(SelectedPassFailResultUnit.ResultUnit.Name);
            }

            // Shared out target for every maximum-amount parse below. Each parse overwrites it,
            // and only its sign is ever tested.
            double testPassMaxForComplianceException;

            // The in-range branches assign true again, but nothing later in a section sets a flag
            // back to true after a failure. A passing check therefore cannot undo an earlier
            // failure.
            var floorSuccess = true;
            var volumeSuccess = true;
            var envelopeSuccess = true;
            var maxAmountSuccess = true;

            // Pass/fail compliance is required when the template demands it or the view model's
            // own flag is set. A null template counts as not requiring it, because the
            // null-conditional result is compared with true.
            var requiredPassFailCriteria = AutoTestTemplate?.IsPassFailCriteriaRequired == true || IsPassFailComplianceRequired;

            // ----= FLOOR AREA CHECKS =----
            // Conditioned area inputs
            if (!string.IsNullOrWhiteSpace(ConditionedFloorArea))
            {
                double floorAreaVal;
                // NumberStyles.Number accepts the culture's group and decimal separators plus a
                // leading or trailing sign. Text that fails to parse gets the same message as an
                // out-of-range value.
                if (DoubleHelper.TryParseIfNotEmpty(ConditionedFloorArea,
                    NumberStyles.Number,
                    TranslationManager.CurrentCulture.NumberFormat,
                    out floorAreaVal))
                {
                    // Both bounds are inclusive. For example, with a range of 10 to 100, an input
                    // of 100 passes and 100.5 fails.
                    if (floorAreaVal >= _floorAreaMin && floorAreaVal <= _floorAreaMax)
                    {
                        floorSuccess = true;
                    }
                    else
                    {
                        floorSuccess = false;
                        // The message is added only if it is absent. This method never clears the
                        // list, and the same text can be produced again by the other branches or
                        // by an earlier call.
                        if (!ComplianceValidationErrors.Any(v => v == floorAreaErrorText))
                        {
                            ComplianceValidationErrors.Add(floorAreaErrorText);
                        }
                    }
                }
                else
                {
                    floorSuccess = false;
                    if (!ComplianceValidationErrors.Any(v => v == floorAreaErrorText))
                    {
                        ComplianceValidationErrors.Add(floorAreaErrorText);
                    }
                }
                // check max amount if checking pass fail criteria
                if (PassFailResultRequiresFloorArea)
                {
                    // When PassFailResultRequiresFloorArea is set, the maximum amount must parse
                    // and be strictly positive. Zero or a negative number fails with the
                    // unit-specific message.
                    if (!DoubleHelper.TryParseIfNotEmpty(TestPassMaxAmount,
                        NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat,
                        out testPassMaxForComplianceException))
                    {
                        maxAmountSuccess = false;
                        if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                        {
                            ComplianceValidationErrors.Add(testPassMaxErrorText);
                        }
                    }
                    else
                    {
                        if (testPassMaxForComplianceException <= 0)
                        {
                            maxAmountSuccess = false;
                            if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                            {
                                ComplianceValidationErrors.Add(testPassMaxErrorText);
                            }
                        }
                    }
                }
            }
            // Floor area check if no dimensions, but required as a result -- for things like duct systems
            else
            {
                // A blank floor area fails here only when pass/fail criteria are required and the
                // caller asked for floor-area validation.
                if (requiredPassFailCriteria && validateFloorArea)
                {
                    floorSuccess = false;
                    if (!ComplianceValidationErrors.Any(v => v == floorAreaErrorText))
                    {
                        ComplianceValidationErrors.Add(floorAreaErrorText);
                    }
                }

                // check max amount needs to be set to something
                if (!string.IsNullOrWhiteSpace(TestPassMaxAmount))
                {
                    // A filled-in maximum amount is validated even when pass/fail is not required.
                    // Any value the user entered must parse and be greater than zero.
                    if (!DoubleHelper.TryParseIfNotEmpty(TestPassMaxAmount,
                        NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat,
                        out testPassMaxForComplianceException))
                    {
                        maxAmountSuccess = false;
                        if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                        {
                            ComplianceValidationErrors.Add(testPassMaxErrorText);
                        }
                    }
                    else
                    {
                        if (testPassMaxForComplianceException <= 0)
                        {
                            maxAmountSuccess = false;
                            if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                            {
                                ComplianceValidationErrors.Add(testPassMaxErrorText);
                            }
                        }
                    }
                    // ConditionedFloorArea is already known to be blank in this branch, so this
                    // test reduces to validateFloorArea. Entering a maximum amount makes a blank
                    // floor area fail whenever the flag is set, even if pass/fail is not required.
                    // Example: validateFloorArea true, requiredPassFailCriteria false, area blank
                    // and maximum "5" gives floorSuccess false and adds the floor-area message.
                    if (string.IsNullOrWhiteSpace(ConditionedFloorArea) && validateFloorArea)
                    {
                        floorSuccess = false;
                        if (!ComplianceValidationErrors.Any(v => v == floorAreaErrorText))
                        {
                            ComplianceValidationErrors.Add(floorAreaErrorText);
                        }
                    }
                }
            }

            // ----= VOLUME AREA CHECKS =----
            // Tested volume inputs
            if (!string.IsNullOrWhiteSpace(TestedAreaVolume))
            {
                double testedVolumeVal;
                // Same parsing rules as the floor area. An unparseable volume and an out-of-range
                // volume produce the same message.
                if (DoubleHelper.TryParseIfNotEmpty(TestedAreaVolume,
                    NumberStyles.Number,
                    TranslationManager.CurrentCulture.NumberFormat,
                    out testedVolumeVal))
                {
                    // Inclusive range check against _volumeMin and _volumeMax. A value equal to
                    // either bound passes.
                    if (testedVolumeVal >= _volumeMin && testedVolumeVal <= _volumeMax)
                    {
                        volumeSuccess = true;
                    }
                    else
                    {
                        volumeSuccess = false;
                        if (!ComplianceValidationErrors.Any(v => v == testedVolumeErrorText))
                        {
                            ComplianceValidationErrors.Add(testedVolumeErrorText);
                        }
                    }
                }
                else
                {
                    volumeSuccess = false;
                    if (!ComplianceValidationErrors.Any(v => v == testedVolumeErrorText))
                    {
                        ComplianceValidationErrors.Add(testedVolumeErrorText);
                    }
                }
                // check max amount if checking pass fail criteria
                if (PassFailResultRequiresVolume)
                {
                    // Runs when PassFailResultRequiresVolume is set. Deduplication keeps a single
                    // maximum-amount message even if the floor section already added it.
                    if (!DoubleHelper.TryParseIfNotEmpty(TestPassMaxAmount,
                        NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat,
                        out testPassMaxForComplianceException))
                    {
                        maxAmountSuccess = false;
                        if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                        {
                            ComplianceValidationErrors.Add(testPassMaxErrorText);
                        }
                    }
                    else
                    {
                        if (testPassMaxForComplianceException <= 0)
                        {
                            maxAmountSuccess = false;
                            if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                            {
                                ComplianceValidationErrors.Add(testPassMaxErrorText);
                            }
                        }
                    }
                }
            }
            // volume check if no dimensions, but required as a result -- for things like duct systems
            else
            {
                // A blank volume fails only when pass/fail criteria are required and volume
                // validation was requested.
                if (requiredPassFailCriteria && validateVolume)
                {
                    volumeSuccess = false;
                    if (!ComplianceValidationErrors.Any(v => v == testedVolumeErrorText))
                    {
                        ComplianceValidationErrors.Add(testedVolumeErrorText);
                    }
                }


                // check max amount needs to be set to something
                if (!string.IsNullOrWhiteSpace(TestPassMaxAmount))
                {
                    // Repeats the positive-number rule for any filled-in maximum amount. If an
                    // earlier section already flagged it, only the flag changes and no second
                    // message is added.
                    if (!DoubleHelper.TryParseIfNotEmpty(TestPassMaxAmount,
                        NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat,
                        out testPassMaxForComplianceException))
                    {
                        maxAmountSuccess = false;
                        if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                        {
                            ComplianceValidationErrors.Add(testPassMaxErrorText);
                        }
                    }
                    else
                    {
                        if (testPassMaxForComplianceException <= 0)
                        {
                            maxAmountSuccess = false;
                            if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                            {
                                ComplianceValidationErrors.Add(testPassMaxErrorText);
                            }
                        }
                    }
                    // TestedAreaVolume is blank in this branch, so a filled-in maximum amount
                    // makes a blank volume fail whenever validateVolume is true.
                    if (string.IsNullOrWhiteSpace(TestedAreaVolume) && validateVolume)
                    {
                        volumeSuccess = false;
                        if (!ComplianceValidationErrors.Any(v => v == testedVolumeErrorText))
                        {
                            ComplianceValidationErrors.Add(testedVolumeErrorText);
                        }
                    }
                }
            }

            // ----= ENVELOPE CHECKS =----
            // Envelope area inputs
            if (!string.IsNullOrWhiteSpace(TestedEnvelopeArea))
            {
                double envelopeAreaVal;
                // Same parse-then-range pattern, using the envelope bounds and the square number
                // format.
                if (DoubleHelper.TryParseIfNotEmpty(TestedEnvelopeArea,
                    NumberStyles.Number,
                    TranslationManager.CurrentCulture.NumberFormat,
                    out envelopeAreaVal))
                {
                    // Inclusive bounds. _envelopeMin and _envelopeMax themselves are accepted.
                    if (envelopeAreaVal >= _envelopeMin && envelopeAreaVal <= _envelopeMax)
                    {
                        envelopeSuccess = true;
                    }
                    else
                    {
                        envelopeSuccess = false;
                        if (!ComplianceValidationErrors.Any(v => v == testedEnvelopeAreaErrorText))
                        {
                            ComplianceValidationErrors.Add(testedEnvelopeAreaErrorText);
                        }
                    }
                }
                else
                {
                    envelopeSuccess = false;
                    if (!ComplianceValidationErrors.Any(v => v == testedEnvelopeAreaErrorText))
                    {
                        ComplianceValidationErrors.Add(testedEnvelopeAreaErrorText);
                    }
                }
                // check max amount if checking pass fail criteria
                if (PassFailResultRequiresEnvelopeArea)
                {
                    // Runs when PassFailResultRequiresEnvelopeArea is set. The maximum amount must
                    // parse and exceed zero.
                    if (!DoubleHelper.TryParseIfNotEmpty(TestPassMaxAmount,
                        NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat,
                        out testPassMaxForComplianceException))
                    {
                        maxAmountSuccess = false;
                        if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                        {
                            ComplianceValidationErrors.Add(testPassMaxErrorText);
                        }
                    }
                    else
                    {
                        if (testPassMaxForComplianceException <= 0)
                        {
                            maxAmountSuccess = false;
                            if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                            {
                                ComplianceValidationErrors.Add(testPassMaxErrorText);
                            }
                        }
                    }
                }
            }
            // envelope area check if no dimensions, but required as a result
            else
            {
                // A blank envelope area fails only when pass/fail criteria are required and
                // envelope validation was requested.
                if (requiredPassFailCriteria && validateEnvelopeArea)
                {
                    envelopeSuccess = false;
                    if (!ComplianceValidationErrors.Any(v => v == testedEnvelopeAreaErrorText))
                    {
                        ComplianceValidationErrors.Add(testedEnvelopeAreaErrorText);
                    }
                }

                // check max amount needs to be set to something
                if (!string.IsNullOrWhiteSpace(TestPassMaxAmount))
                {
                    // Third copy of the filled-in maximum-amount rule. The shared message is still
                    // added at most once.
                    if (!DoubleHelper.TryParseIfNotEmpty(TestPassMaxAmount,
                        NumberStyles.Number,
                        TranslationManager.CurrentCulture.NumberFormat,
                        out testPassMaxForComplianceException))
                    {
                        maxAmountSuccess = false;
                        if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                        {
                            ComplianceValidationErrors.Add(testPassMaxErrorText);
                        }
                    }
                    else
                    {
                        if (testPassMaxForComplianceException <= 0)
                        {
                            maxAmountSuccess = false;
                            if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                            {
                                ComplianceValidationErrors.Add(testPassMaxErrorText);
                            }
                        }
                    }
                    // TestedEnvelopeArea is blank here, so this depends only on
                    // validateEnvelopeArea once a maximum amount is entered.
                    if (string.IsNullOrWhiteSpace(TestedEnvelopeArea) && validateEnvelopeArea)
                    {
                        envelopeSuccess = false;
                        if (!ComplianceValidationErrors.Any(v => v == testedEnvelopeAreaErrorText))
                        {
                            ComplianceValidationErrors.Add(testedEnvelopeAreaErrorText);
                        }
                    }
                }
            }
            // ----= MAX AMOUNT CHECK =----
            // check max amount
            if (SelectedPassFailResultUnit?.ResultUnit?.Name == DM32Units.CFM.Name || requiredPassFailCriteria)
            {
                // Final maximum-amount check. It runs when the selected unit's name matches CFM or
                // when pass/fail is required. If all three areas are filled and none of the
                // PassFailResultRequires flags is set, this is the only place the maximum amount
                // is checked.
                if (!DoubleHelper.TryParseIfNotEmpty(TestPassMaxAmount,
                    NumberStyles.Number,
                    TranslationManager.CurrentCulture.NumberFormat,
                    out testPassMaxForComplianceException))
                {
                    maxAmountSuccess = false;
                    if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                    {
                        ComplianceValidationErrors.Add(testPassMaxErrorText);
                    }
                }
                else
                {
                    if (testPassMaxForComplianceException <= 0)
                    {
                        maxAmountSuccess = false;
                        if (!ComplianceValidationErrors.Any(v => v == testPassMaxErrorText))
                        {
                            ComplianceValidationErrors.Add(testPassMaxErrorText);
                        }
                    }
                }
            }
            // All four must hold. The message list can hold entries from several sections at once,
            // but the result is a single pass or fail.
            return floorSuccess && volumeSuccess && envelopeSuccess && maxAmountSuccess;
        }

        /// <summary>
        /// Stricter dimension check used by IsISO9972Validated: floor area, volume and envelope
        /// area are all mandatory. A blank, unparseable or out-of-range value fails with one
        /// message for that field. Messages are added without a duplicate check; each field adds at
        /// most one message per call, and the caller clears the list first, so that path shows no
        /// repeats.
        /// </summary>
        private bool IsBuildingDimensionDataValidated()
        {
            var floorAreaErrorText = string.Empty;
            // Same duct or non-duct wording choice, and the same culture formatting, as the
            // generic check.
            if (AutoTestTemplate?.EnclosureType == EnclosureType.Duct)
            {
                floorAreaErrorText = ErrorStrings.TwoParameter
                    .DuctSystemAreaRangeError(
                    _floorAreaMin.ToString(_squareNumberFormat,
                    TranslationManager.CurrentCulture.NumberFormat),
                    _floorAreaMax.ToString(_squareNumberFormat,
                    TranslationManager.CurrentCulture.NumberFormat));
            }
            else
            {
                floorAreaErrorText = ErrorStrings.TwoParameter.ConditionedFloorAreaRangeError(
                    _floorAreaMin.ToString(_squareNumberFormat,
                    TranslationManager.CurrentCulture.NumberFormat),
                    _floorAreaMax.ToString(_squareNumberFormat,
                    TranslationManager.CurrentCulture.NumberFormat));
            }
            var testedVolumeErrorText = ErrorStrings.TwoParameter.TestedAreaVolumeRangeError(_volumeMin.ToString(_volumeNumberFormat, TranslationManager.CurrentCulture.NumberFormat),
                _volumeMax.ToString(_volumeNumberFormat, TranslationManager.CurrentCulture.NumberFormat));
            var testedEnvelopeAreaErrorText = ErrorStrings.TwoParameter.EnvelopeAreaRangeError(
                _envelopeMin.ToString(_squareNumberFormat,
                TranslationManager.CurrentCulture.NumberFormat),
                _envelopeMax.ToString(_squareNumberFormat,
                TranslationManager.CurrentCulture.NumberFormat));

            // Every path below assigns its flag, so these initial true values are never what gets
            // returned.
            bool floorSuccess = true;
            bool volumeSuccess = true;
            bool envelopeSuccess = true;

            // Conditioned area inputs
            if (!string.IsNullOrWhiteSpace(ConditionedFloorArea))
            {
                double floorAreaVal;
                if (DoubleHelper.TryParseIfNotEmpty(ConditionedFloorArea,
                    NumberStyles.Number,
                    TranslationManager.CurrentCulture.NumberFormat,
                    out floorAreaVal))
                {
                    if (floorAreaVal >= _floorAreaMin && floorAreaVal <= _floorAreaMax)
                    {
                        floorSuccess = true;
                    }
                    else
                    {
                        floorSuccess = false;
                        ComplianceValidationErrors.Add(floorAreaErrorText);
                    }
                }
                else
                {
                    floorSuccess = false;
                    ComplianceValidationErrors.Add(floorAreaErrorText);
                }
            }
            else
            {
                // A blank floor area fails outright here; there is no flag to make it optional as
                // in the generic check.
                floorSuccess = false;
                ComplianceValidationErrors.Add(floorAreaErrorText);
            }

            // Tested volume inputs
            if (!string.IsNullOrWhiteSpace(TestedAreaVolume))
            {
                double testedVolumeVal;
                if (DoubleHelper.TryParseIfNotEmpty(TestedAreaVolume,
                    NumberStyles.Number,
                    TranslationManager.CurrentCulture.NumberFormat,
                    out testedVolumeVal))
                {
                    if (testedVolumeVal >= _volumeMin && testedVolumeVal <= _volumeMax)
                    {
                        volumeSuccess = true;
                    }
                    else
                    {
                        volumeSuccess = false;
                        ComplianceValidationErrors.Add(testedVolumeErrorText);
                    }
                }
                else
                {
                    volumeSuccess = false;
                    ComplianceValidationErrors.Add(testedVolumeErrorText);
                }
            }
            else
            {
                // A blank volume always fails in this check.
                volumeSuccess = false;
                ComplianceValidationErrors.Add(testedVolumeErrorText);
            }

            // Envelope area inputs
            if (!string.IsNullOrWhiteSpace(TestedEnvelopeArea))
            {
                double envelopeAreaVal;
                if (DoubleHelper.TryParseIfNotEmpty(TestedEnvelopeArea,
                     NumberStyles.Number,
                    TranslationManager.CurrentCulture.NumberFormat,
                        out envelopeAreaVal))
                {
                    if (envelopeAreaVal >= _envelopeMin && envelopeAreaVal <= _envelopeMax)
                    {
                        envelopeSuccess = true;
                    }
                    else
                    {
                        envelopeSuccess = false;
                        ComplianceValidationErrors.Add(testedEnvelopeAreaErrorText);
                    }
                }
                else
                {
                    envelopeSuccess = false;
                    ComplianceValidationErrors.Add(testedEnvelopeAreaErrorText);
                }
            }
            else
            {
                // A blank envelope area always fails in this check.
                envelopeSuccess = false;
                ComplianceValidationErrors.Add(testedEnvelopeAreaErrorText);
            }

            return floorSuccess && volumeSuccess && envelopeSuccess;
        }

        /// <summary>
        /// Checks the envelope, floor and volume accuracy percentages against the inclusive range
        /// _percentMin to _percentMax. All three share one message, which is added at most once.
        /// Each flag starts false and only a parsed, in-range value sets it true, so an unparseable
        /// entry leaves the flag false.
        /// </summary>
        private bool IsBuildingMeasurementAccuracyDataValid()
        {
            // One out variable serves all three parses. Each parse writes it before it is read, so
            // no value carries over from one field to the next.
            double accuracyValue = 0;
            var envelopeAccSuccess = false;
            var floorAccSuccess = false;
            var volumeAccSuccess = false;

            if (DoubleHelper.TryParseIfNotEmpty(BuildingEnvelopeAreaAccuracy,
                NumberStyles.Number,
                TranslationManager.CurrentCulture.NumberFormat,
                out accuracyValue))
            {
                // A value exactly equal to _percentMax or _percentMin passes.
                if (accuracyValue <= _percentMax && accuracyValue >= _percentMin)
                {
                    envelopeAccSuccess = true;
                }
                else
                {
                    envelopeAccSuccess = false;
                    // Contains stops the shared message from appearing up to three times when
                    // several accuracies fail.
                    if (!ComplianceValidationErrors.Contains(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError))
                    {
                        ComplianceValidationErrors.Add(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError);
                    }
                }
            }
            else
            {
                envelopeAccSuccess = false;
                if (!ComplianceValidationErrors.Contains(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError))
                {
                    ComplianceValidationErrors.Add(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError);
                }
            }

            // Floor accuracy follows the same rule, and its failure reuses the same message.
            if (DoubleHelper.TryParseIfNotEmpty(BuildingFloorAreaAccuracy,
                NumberStyles.Number,
                TranslationManager.CurrentCulture.NumberFormat,
                out accuracyValue))
            {
                if (accuracyValue <= _percentMax && accuracyValue >= _percentMin)
                {
                    floorAccSuccess = true;
                }
                else
                {
                    floorAccSuccess = false;
                    if (!ComplianceValidationErrors.Contains(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError))
                    {
                        ComplianceValidationErrors.Add(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError);
                    }
                }
            }
            else
            {
                floorAccSuccess = false;
                if (!ComplianceValidationErrors.Contains(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError))
                {
                    ComplianceValidationErrors.Add(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError);
                }
            }

            // Volume accuracy follows the same rule, and its failure reuses the same message.
            if (DoubleHelper.TryParseIfNotEmpty(BuildingVolumeAccuracy,
                NumberStyles.Number,
                TranslationManager.CurrentCulture.NumberFormat,
                out accuracyValue))
            {
                if (accuracyValue <= _percentMax && accuracyValue >= _percentMin)
                {
                    volumeAccSuccess = true;
                }
                else
                {
                    volumeAccSuccess = false;
                    if (!ComplianceValidationErrors.Contains(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError))
                    {
                        ComplianceValidationErrors.Add(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError);
                    }
                }
            }
            else
            {
                volumeAccSuccess = false;
                if (!ComplianceValidationErrors.Contains(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError))
                {
                    ComplianceValidationErrors.Add(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError);
                }
            }

            // Fails if any one of the three accuracies is out of range or unparseable.
            return envelopeAccSuccess && floorAccSuccess && volumeAccSuccess;
        }

        /// <summary>
        /// Checks envelope area, the single overall measurement accuracy and TestPassMaxAmount as a
        /// positive target. It does not clear ComplianceValidationErrors. Only the path where the
        /// target parses but is not positive checks for an existing message before adding; the
        /// other failure paths add their message directly.
        /// </summary>
        private bool IsAttmaDataValidated()
        {
            double envelopeAreaVal = 0;
            double maxAmountVal = 0;
            double buildingMeasurementAccuracyVal = 0;
            var envelopeSuccess = false;
            var maxAmountSuccess = false;
            var buildingMeasurementAccuracySuccess = false;

            // Envelope area inputs
            if (DoubleHelper.TryParseIfNotEmpty(TestedEnvelopeArea,
                NumberStyles.Number,
                TranslationManager.CurrentCulture.NumberFormat,
                out envelopeAreaVal))
            {
                // Inclusive envelope range, the same bounds and message text as the generic check.
                if (envelopeAreaVal <= _envelopeMax && envelopeAreaVal >= _envelopeMin)
                {
                    envelopeSuccess = true;
                }
                else
                {
                    envelopeSuccess = false;
                    ComplianceValidationErrors.Add(ErrorStrings.TwoParameter.EnvelopeAreaRangeError(_envelopeMin.ToString(_squareNumberFormat, TranslationManager.CurrentCulture.NumberFormat), _envelopeMax.ToString(_squareNumberFormat, TranslationManager.CurrentCulture.NumberFormat)));
                }
            }
            else
            {
                envelopeSuccess = false;
                ComplianceValidationErrors.Add(ErrorStrings.TwoParameter.EnvelopeAreaRangeError(_envelopeMin.ToString(_squareNumberFormat, TranslationManager.CurrentCulture.NumberFormat), _envelopeMax.ToString(_squareNumberFormat, TranslationManager.CurrentCulture.NumberFormat)));
            }

            // Uses the single overall accuracy value rather than the three per-dimension
            // accuracies checked by IsBuildingMeasurementAccuracyDataValid.
            if (DoubleHelper.TryParseIfNotEmpty(OverallBuildingMeasurementAccuracy,
                NumberStyles.Number,
                TranslationManager.CurrentCulture.NumberFormat,
                out buildingMeasurementAccuracyVal))
            {
                if (buildingMeasurementAccuracyVal <= _percentMax && buildingMeasurementAccuracyVal >= _percentMin)
                {
                    buildingMeasurementAccuracySuccess = true;
                }
                else
                {
                    buildingMeasurementAccuracySuccess = false;
                    ComplianceValidationErrors.Add(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError);
                }
            }
            else
            {
                buildingMeasurementAccuracySuccess = false;
                ComplianceValidationErrors.Add(ErrorStrings.AccuracyOfBuildingMeasurementsRangeError);
            }

            // The target must parse and be strictly greater than zero. Example: "0" parses but
            // fails, while "0.5" passes.
            if (DoubleHelper.TryParseIfNotEmpty(TestPassMaxAmount,
                NumberStyles.Number,
                TranslationManager.CurrentCulture.NumberFormat,
                out maxAmountVal))
            {
                if (maxAmountVal <= 0)
                {
                    maxAmountSuccess = false;
                    if (!ComplianceValidationErrors.Any(v => v == VMStrings.AirPermeabilityTargetInvalid))
                    {
                        ComplianceValidationErrors.Add(VMStrings.AirPermeabilityTargetInvalid);
                    }
                }
                else
                {
                    maxAmountSuccess = true;
                }
            }
            else
            {
                maxAmountSuccess = false;
                ComplianceValidationErrors.Add(VMStrings.AirPermeabilityTargetInvalid);
            }

            // Succeeds only if the envelope area, accuracy and target all passed.
            return envelopeSuccess && maxAmountSuccess && buildingMeasurementAccuracySuccess;
        }

        /// <summary>
        /// Validation for the ISO 9972 setup: the dimension checks plus the per-dimension accuracy
        /// checks.
        /// </summary>
        private bool IsISO9972Validated()
        {
            // Clearing first leaves only this run's messages. IsBuildingDimensionDataValidated
            // adds without a duplicate check, so this also keeps its messages from repeating.
            this.ComplianceValidationErrors.Clear();
            // Both checks are called and stored before the && is evaluated. The accuracy check
            // therefore runs and adds its message even when the dimensions fail. Written inline,
            // the && would short-circuit and skip it. Dimension messages come first in the list,
            // followed by the accuracy message.
            var buildingDimsSuccess = IsBuildingDimensionDataValidated();
            var buildingMeasurementAccuracySuccess = IsBuildingMeasurementAccuracyDataValid();

            return buildingDimsSuccess && buildingMeasurementAccuracySuccess;
        }
    }
}
