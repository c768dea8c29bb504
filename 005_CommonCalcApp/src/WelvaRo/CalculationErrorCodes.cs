namespace WelvaRo
{
    /// <summary>
    /// Results of a leakage calculation. Success is 1000 and each failure names the step that
    /// failed, numbered from 1001 upward.
    /// </summary>
    public enum CalculationErrorCodes
    {
        /// <summary>
        /// Zero and values outside 1000 to 1025 match no member.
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
        ErrorSettingStandard = 1025
    }
}
