/*
 * Numbers the outcomes a calculation can report: 1000 for success, codes 1001 to 1059 for
 * failures, and extra names for success that share 1000. A caller tests a returned code against
 * Success, and since every success name has that value, one comparison covers them all.
 */
namespace WelvaRo
{
    /// <summary>
    /// default(CalculationErrorCodes) is 0, not Success, so a code that was never set reads as
    /// neither success nor any failure.
    /// </summary>
    public enum CalculationErrorCodes
    {
        /// <summary>
        /// Zero and values outside 1000 to 1059 match no member.
        /// </summary>
        Success = 1000,

        ErrorBias = 1001,
        ErrorFlowCorrection = 1002,
        ErrorTargetPoints = 1003,
        ErrorUpdatingWithBaseline = 1004,
        ErrorFlow = 1005,
        ErrorRegressionPoints = 1006,
        ErrorSlopeOrIntercept = 1007,
        ErrorRegression = 1008,
        ErrorExpectedFlow = 1009,
        /// <summary>
        /// The result and uncertainty codes follow the same quantity order (flow, ACH, EQLA, EFLA,
        /// flow per area, leakage area per area), so each uncertainty code is its result code plus
        /// 6: ErrorResultEFLA 1013 gives ErrorUncertaintyEFLA 1019.
        /// </summary>
        ErrorResultFlow = 1010,
        ErrorResultACH = 1011,
        ErrorResultEQLA = 1012,
        ErrorResultEFLA = 1013,
        ErrorResultFlowPerArea = 1014,
        ErrorResultLeakageAreaPerArea = 1015,
        ErrorUncertaintyFlow = 1016,
        ErrorUncertaintyACH = 1017,
        ErrorUncertaintyEQLA = 1018,
        ErrorUncertaintyEFLA = 1019,
        ErrorUncertaintyFlowPerArea = 1020,
        ErrorUncertaintyLeakageAreaPerArea = 1021,
        ErrorCombiningResults = 1022,
        ErrorCalculatingResults = 1023,
        ErrorRegressionConversion = 1024,
        ErrorSettingStandard = 1025,

        /// <summary>
        /// The other names callers give success; all share its value, so a result compares
        /// equal whichever success name the callee returned.
        /// </summary>
        success = Success,
        Successful = Success,
        NoError = Success,
        NoErrorCode = Success,
        ConversionSuccessful = Success,
        ChangedStaticPressures = Success,
        ERR_NO_ERROR = Success,

        /// <summary>
        /// The failures the calculators report, numbered on from 1026.
        /// </summary>
        achCalculateATRefError = 1026,
        /// <summary>
        /// Every value is written out, so a new failure needs a number above 1059; reusing a number
        /// would make it another name for that failure, as the success names are for 1000.
        /// </summary>
        achCalculateUncertaintyAndConfidenceLimitsError = 1027,
        BadCalcStaticPressures = 1028,
        BadCalculatedBiasPressure = 1029,
        BadCalculationDataSets = 1030,
        BadResultCalculation = 1031,
        BadResultToDisplay = 1032,
        BadTestCalcs = 1033,
        CalStandardIsInvalid = 1034,
        CollectionsAreEmpty = 1035,
        CorrectBaselineError = 1036,
        CorrectedFlowError = 1037,
        eflaCalculatedSlopeAtZeroError = 1038,
        eflaCalculateUncertaintyAndConfidenceLimitsError = 1039,
        elaPerEnvelopeAreaUncertaintyCalcError = 1040,
        eqlaCalculatedSlopeAtZeroError = 1041,
        eqlaCalculateUncertaintyAndConfidenceLimitsError = 1042,
        ERR_STATIC_FINAL_CALC = 1043,
        ExceptionThrown = 1044,
        flowCalculatedSlopeAtZeroError = 1045,
        flowCalculateUncertaintyAndConfidenceLimitsError = 1046,
        flowPerEnvelopeAreaUncertaintyCalcError = 1047,
        flowResultsCalcsError = 1048,
        NeedBothxandyValuesForFit = 1049,
        NoExistingTargetData = 1050,
        NoExpectedIntercept = 1051,
        NoFlowPointsToCalculate = 1052,
        NoTestDataSetsPresentForCalculations = 1053,
        RegressionError = 1054,
        regressionResultNull = 1055,
        resultsEngineGenericError = 1056,
        SlopeAndInterceptWereNotCalculated = 1057,
        StandardUsedForResultsInvalid = 1058,
        TooFewTargetPoints = 1059
    }
}
