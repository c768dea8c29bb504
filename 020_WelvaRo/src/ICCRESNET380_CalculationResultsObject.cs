using System;
using System.Collections.Generic;
using CommonCalcApp;

namespace WelvaRo
{
  /// <summary>
  /// Results for ICC/RESNET 380 residential tests: the base results plus specific leakage area
  /// (EFLA per floor area) and normalized leakage area (SLA times storeys^0.4).
  /// </summary>
  public class ICCRESNET380_CalculationResultsObject : CalculationResultsObject
  {
    public ICCRESNET380_CalculationResultsObject( RegressionResult incomingRegressionResult, UnitSet incomingUnitSetForDisplay, double incomingDensityOfAir, double numberOfStoreys )
      : base( incomingRegressionResult, incomingUnitSetForDisplay, incomingDensityOfAir )
    {
      this.IsICCRESNET = true;
      this.NumberOfStoreys = numberOfStoreys;
    }

    public double SLAResult { get; private set; }
    public double NLAResult { get; private set; }

    public void ReCalculateSLA_NLA( double eflaPerFloorArea )
    {
      this.SLAResult = eflaPerFloorArea;
      this.NLAResult = eflaPerFloorArea * Math.Pow( this.NumberOfStoreys, 0.4 );
    }

    protected override List<CalculationErrorCodes> CalculateEFLARelatedValuesAtReference( double incomingReferencePa )
    {
      List<CalculationErrorCodes> errorCodeList = base.CalculateEFLARelatedValuesAtReference( incomingReferencePa );
      ReCalculateSLA_NLA( this.EFLAPerFloorAreaResult );
      return errorCodeList;
    }
  }
}
