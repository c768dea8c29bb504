/*
 * Holds the leakage results derived from one RegressionResult: flow, per-area flow, EFLA, EQLA and
 * ACH at their reference pressures, each with an uncertainty and lower and upper confidence
 * limits. It also builds a copy of these results converted into a display unit set.
 * CalculateResults runs four steps in a fixed order (flow, EFLA, EQLA, ACH); each step writes its
 * own group of properties and returns a list of error codes. A step with no base value zeroes its
 * values, while a failed confidence step keeps the result and falls back to uncertainty 1, lower
 * limit 0 and upper limit twice the result. Stored values use the units of ResultsUnitSet, and
 * both CalculateResults and ForceSetResults end by storing a display copy made by
 * ReturnCalculationResultsInDisplayUnits. Building data and reference pressures recalculate at
 * once only after a fully successful calculation, while a new regression clears everything and
 * waits for the next CalculateResults call.
 */
using System;
using System.Collections.Generic;
using CommonCalcApp;
using WelvaRo;
using JallaTec;

namespace WelvaRo
{
  /// <summary>
  /// Instances are mutable and are refilled by each calculation. The display copy is a second
  /// instance of this type or of the ICCRESNET380 subclass, and this class never calls
  /// CalculateResults on that copy.
  /// </summary>
  public class CalculationResultsObject
  {
    #region Public Properties

    /// <summary>
    /// number of storeys above ground
    /// </summary>
    public double NumberOfStoreys { get; protected set; } = 1;
    /// <summary>
    /// Nullable, and both temperatures default to 20 °C. In this class the temperatures are only
    /// carried over to the display copy and take no part in any calculation here.
    /// </summary>
    public double ? AverageInsideTemperature_C { get; set; } = 20.0;
    public double ? AverageOutsideTemperature_C { get; set; } = 20.0;
    /// <summary>
    /// Replaced by SetBuildingInformation, whose default is also 3.0. Like the temperatures, it is
    /// only copied to the display copy here.
    /// </summary>
    public double ? BuildingHeight_m { get; set; } = 3.0;

    /// <summary>
    /// The unit set used for the display copy when ReturnCalculationResultsInDisplayUnits is called
    /// without a target.
    /// </summary>
    public UnitSet ResultsUnitSetForDisplay { get { return _unitSetForDisplay; } }

    /// <summary>
    /// Get-only unit set in whose units the areas, volume, flows and leakage areas of this object
    /// are stored. Every conversion to a display unit set starts from these units.
    /// </summary>
    public UnitSet ResultsUnitSet { get; } = new UnitSet( UnitType.Airport );

    /// <summary>
    /// The regression whose slope and InterceptCL every calculation step reads. CalculateResults
    /// and ReturnRegressionValuesForFlowUnit refuse it when it is null or not ResultValid.
    /// </summary>
    public RegressionResult SampleRegressionResult { get; protected set; }

    /// <summary>
    /// Reference pressures in Pa. The constructor sets all five to 50 and SetReferencePressures
    /// replaces them. Each calculation step also writes back the pressure it was called with.
    /// </summary>
    public double ReferencePaFlow { get; protected set; }
    /// <summary>
    /// The EQLA reference pressure, which CalculateResults also uses for EFLA when ReferencePaEFLA
    /// is not above zero.
    /// </summary>
    public double ReferencePaEQLA { get; protected set; }

    /// <summary>
    /// When this is zero or negative, the EFLA step runs at ReferencePaEQLA and then stores that
    /// pressure here.
    /// </summary>
    public double ReferencePaEFLA { get; protected set; }
    public double ReferencePaACH { get; protected set; }
    /// <summary>
    /// Pressure for the per-area flow values. When it equals ReferencePaFlow, the flow step
    /// computes only one flow.
    /// </summary>
    public double ReferencePaFlowPerArea { get; protected set; }

    /// <summary>
    /// Air density passed to the EFLA and EQLA formulas. It defaults to 1.202 through the
    /// constructor and is not range-checked.
    /// </summary>
    public double StandardDensityOfAirUsed { get; protected set; }

    /// <summary>
    /// Building data from SetBuildingInformation or ForceSetResults, in the SquareInputUnit and
    /// CubicUnit of ResultsUnitSet. A zero area makes its per-area results zero instead of dividing
    /// by it.
    /// </summary>
    public double EnvelopeArea { get; protected set; }
    public double FloorArea { get; protected set; }
    public double ConditionedFloorArea { get; protected set; }
    public double Volume { get; protected set; }
    /// <summary>
    /// VolumeMeasurementError feeds the ACH uncertainty. AreaMeasurementError feeds the envelope
    /// per-area uncertainties. FloorAreaMeasurementError feeds both the floor and the
    /// conditioned-floor per-area uncertainties.
    /// </summary>
    public double VolumeMeasurementError { get; protected set; }
    public double AreaMeasurementError { get; protected set; }
    public double FloorAreaMeasurementError { get; protected set; }

    //Flow Results
    public double FlowResult { get; protected set; }

    /// <summary>
    /// Flow at ReferencePaACH, from which ACHResult is derived. FlowResult is the flow at
    /// ReferencePaFlow.
    /// </summary>
    public double FlowAtACHRefResult { get; protected set; }

    /// <summary>
    /// Flow at ReferencePaFlowPerArea, the numerator of the per-area flows. It equals FlowResult
    /// when the two reference pressures match.
    /// </summary>
    public double FlowAtFlowPerAreaRefResult { get; protected set; }
    /// <summary>
    /// Per-area flows divide FlowAtFlowPerAreaRefResult by areas converted to the
    /// SquarePermeabilityUnit.
    /// </summary>
    public double FlowPerEnvelopeAreaResult { get; protected set; }
    public double FlowPerFloorAreaResult { get; protected set; }
    public double FlowPerConditionedFloorAreaResult { get; protected set; }

    /// <summary>
    /// Leakage areas are stored in the SquareLeakageUnit. Their per-area variants divide them by
    /// areas in the SquarePermeabilityUnit.
    /// </summary>
    public double EQLAResult { get; protected set; }
    public double EQLAPerEnvelopeAreaResult { get; protected set; }

    public double EQLAPerFloorAreaResult { get; protected set; }

    public double EFLAResult { get; protected set; }
    public double EFLAPerEnvelopeAreaResult { get; protected set; }
    public double EFLAPerFloorAreaResult { get; protected set; }

    /// <summary>
    /// Air changes computed from FlowAtACHRefResult and the volume in m3. The value is 0 when the
    /// volume is zero, and in the ACH step also when it is negative.
    /// </summary>
    public double ACHResult { get; protected set; }

    //Uncertainty
    //Flow Uncertainty
    public double FlowUncertainty { get; protected set; }

    /// <summary>
    /// Limits are in the same unit as their result. A failed confidence step leaves 0 and twice the
    /// result here, and a flow that cannot be computed leaves both at 0.
    /// </summary>
    public double FlowLowerConfidence { get; protected set; }
    public double FlowUpperConfidence { get; protected set; }

    //FlowAtACHRef Uncertainty
    public double FlowAtACHRefUncertainty { get; protected set; }

    /// <summary>
    /// Set by the ACH step, which computes its own flow, not by the flow step.
    /// </summary>
    public double FlowAtACHRefLowerConfidence { get; protected set; }
    public double FlowAtACHRefUpperConfidence { get; protected set; }

    //FlowAtFlowPerAreaRef Uncertainty
    public double FlowAtFlowPerAreaRefUncertainty { get; protected set; }

    public double FlowAtFlowPerAreaRefLowerConfidence { get; protected set; }
    /// <summary>
    /// Its setter is private, unlike its neighbours, so derived classes cannot assign it directly.
    /// </summary>
    public double FlowAtFlowPerAreaRefUpperConfidence { get; private set; }

    //FlowPerEnvelopeArea
    public double FlowPerEnvelopeAreaUncertainty { get; protected set; }

    /// <summary>
    /// Envelope limits use AreaMeasurementError. Floor limits use FloorAreaMeasurementError.
    /// </summary>
    public double FlowPerEnvelopeAreaLowerConfidence { get; protected set; }
    public double FlowPerEnvelopeAreaUpperConfidence { get; protected set; }

    //FlowPerFloorArea
    public double FlowPerFloorAreaUncertainty { get; protected set; }

    public double FlowPerFloorAreaLowerConfidence { get; protected set; }
    public double FlowPerFloorAreaUpperConfidence { get; protected set; }

    //FlowPerConditionedFloorArea
    public double FlowPerConditionedFloorAreaUncertainty { get; protected set; }

    /// <summary>
    /// Protected write-only setters that store the conditioned-floor limits in the private fields
    /// declared below.
    /// </summary>
    protected double FlowPerConditionedFloorAreaLowerConfidence { set { _convertedFlowPerConFloorAreaLowerConfidence = value; } }
    protected double FlowPerConditionedFloorAreaUpperConfidence { set { _convertedFlowPerConFloorAreaUpperConfidence = value; } }

    public double EQLAUncertainty { get; protected set; }

    public double EQLALowerConfidence { get; protected set; }
    public double EQLAUpperConfidence { get; protected set; }

    public double EFLAUncertainty { get; protected set; }

    public double EFLALowerConfidence { get; protected set; }
    public double EFLAUpperConfidence { get; protected set; }

    public double EQLAPerEnvelopeAreaUncertainty { get; protected set; }

    public double EQLAPerEnvelopeAreaLowerConfidence { get; protected set; }
    public double EQLAPerEnvelopeAreaUpperConfidence { get; protected set; }

    /// <summary>
    /// Each ELA per-area uncertainty combines the whole-area ELA uncertainty with a measurement
    /// error through CalculateELAPerAreaUncertainty.
    /// </summary>
    public double EFLAPerEnvelopeAreaUncertainty { get; protected set; }
    public double EFLAPerEnvelopeAreaLowerConfidence { get; protected set; }
    public double EFLAPerEnvelopeAreaUpperConfidence { get; protected set; }

    public double EQLAPerFloorAreaUncertainty { get; protected set; }

    public double EQLAPerFloorAreaLowerConfidence { get; protected set; }
    public double EQLAPerFloorAreaUpperConfidence { get; protected set; }

    public double EFLAPerFloorAreaUncertainty { get; protected set; }
    public double EFLAPerFloorAreaLowerConfidence { get; protected set; }
    public double EFLAPerFloorAreaUpperConfidence { get; protected set; }

    /// <summary>
    /// Combines VolumeMeasurementError with FlowAtACHRefUncertainty.
    /// </summary>
    public double ACHUncertainty { get; protected set; }

    public double ACHLowerConfidence { get; protected set; }
    public double ACHUpperConfidence { get; protected set; }

    /// <summary>
    /// True only after a CalculateResults call in which all four steps succeeded. ClearResults,
    /// SetRegressionResult and the start of each CalculateResults call set it to false.
    /// SetBuildingInformation and SetReferencePressures recalculate only while it is true.
    /// </summary>
    public bool ResultsCalculated { get; protected set; }
    #endregion Public Properties

    #region Protected Properties

    /// <summary>
    /// Chooses ICCRESNET380_CalculationResultsObject as the type of the display copy. It is set
    /// only by SetReferencePressures.
    /// </summary>
    public bool IsICCRESNET { get; protected set; }
    /// <summary>
    /// Write-only. CalculateResults, CalculateEQLARelatedValuesAtReference and both setter methods
    /// store the flag, but the EQLA formula is chosen from the isATTMA argument passed in.
    /// </summary>
    protected bool IsATTMA { set { _isATTMA = value; } }
    protected bool IsOldASTM { set { _isOldASTM2010 = value; } }
    /// <summary>
    /// The most recent display copy. CalculateResults and ForceSetResults rebuild it, and
    /// ClearResults resets it to null.
    /// </summary>
    private CalculationResultsObject _resultsCalculatedForDisplay;

    protected CalculationResultsObject ResultsConvertedForDisplay { set { _resultsCalculatedForDisplay = value; } }

    #endregion Protected Properties

    #region Protected Fields

    /// <summary>
    /// Protected so derived classes can replace the display unit set. The constructor overwrites
    /// this initial value.
    /// </summary>
    protected UnitSet _unitSetForDisplay = new UnitSet( UnitType.Airport );
    private bool _isATTMA = false;
    private bool _isOldASTM2010 = false;
    private double _convertedFlowPerConFloorAreaLowerConfidence;
    private double _convertedFlowPerConFloorAreaUpperConfidence;

    #endregion Protected Fields

    #region Constructor

    /// <summary>
    /// Throws when the regression is null, so every new instance starts with one, although
    /// SetRegressionResult can later store null. With no display unit set given, a new UnitSet
    /// built from ResultsUnitSet is used.
    /// </summary>
    public CalculationResultsObject( RegressionResult incomingRegressionResult, UnitSet incomingUnitSetForDisplay = null,
      double incomingDensityOfAir = 1.202 )
    {
      if( incomingRegressionResult == null )
      {
        throw new System.Exception( "CalculationResultsObject constructor Requires a RegressionResult object" );
      }

      this.SampleRegressionResult = incomingRegressionResult;
      this.ResultsCalculated = false;

      if( incomingUnitSetForDisplay == null )
      {
        _unitSetForDisplay = new UnitSet( this.ResultsUnitSet );
      }
      else
      {
        _unitSetForDisplay = incomingUnitSetForDisplay;
      }

      // Stored as given and used by the EFLA and EQLA steps.
      this.StandardDensityOfAirUsed = incomingDensityOfAir;


      // All five reference pressures start at 50 Pa until SetReferencePressures replaces them.
      this.ReferencePaFlow = 50;
      this.ReferencePaEQLA = 50;
      this.ReferencePaEFLA = 50;
      this.ReferencePaACH = 50;
      this.ReferencePaFlowPerArea = 50;


      // ClearResults is virtual, so an override in a derived class runs here before that class's
      // constructor body has run.
      this.ClearResults();
      this.ResultsCalculated = false;
    }

    #endregion Constructor

    #region Public Methods

    /// <summary>
    /// Puts every result into the no-result state: result 0, uncertainty 1 and limits 0, and drops
    /// the display copy. Building data, reference pressures, the regression and the unit sets are
    /// kept.
    /// </summary>
    public virtual void ClearResults()
    {
      this.ResultsCalculated = false;

      this.FlowResult = 0;
      this.FlowAtACHRefResult = 0;
      this.FlowAtFlowPerAreaRefResult = 0;
      this.FlowPerEnvelopeAreaResult = 0;
      this.FlowPerFloorAreaResult = 0;
      this.FlowPerConditionedFloorAreaResult = 0;

      this.EQLAResult = 0;
      this.EFLAResult = 0;
      this.EQLAPerEnvelopeAreaResult = 0;
      this.EFLAPerEnvelopeAreaResult = 0;
      this.EQLAPerFloorAreaResult = 0;
      this.EFLAPerFloorAreaResult = 0;

      this.ACHResult = 0;

      this.FlowUncertainty = 1;
      this.FlowLowerConfidence = 0;
      this.FlowUpperConfidence = 0;

      this.FlowAtACHRefUncertainty = 1;
      this.FlowAtACHRefLowerConfidence = 0;
      this.FlowAtACHRefUpperConfidence = 0;

      this.FlowAtFlowPerAreaRefUncertainty = 1;
      this.FlowAtFlowPerAreaRefLowerConfidence = 0;
      this.FlowAtFlowPerAreaRefUpperConfidence = 0;

      this.FlowPerEnvelopeAreaUncertainty = 1;
      this.FlowPerEnvelopeAreaLowerConfidence = 0;
      this.FlowPerEnvelopeAreaUpperConfidence = 0;

      this.FlowPerFloorAreaUncertainty = 1;
      this.FlowPerFloorAreaLowerConfidence = 0;
      this.FlowPerFloorAreaUpperConfidence = 0;

      this.FlowPerConditionedFloorAreaUncertainty = 1;
      _convertedFlowPerConFloorAreaLowerConfidence = 0;
      _convertedFlowPerConFloorAreaUpperConfidence = 0;

      this.EQLAUncertainty = 1;
      this.EQLALowerConfidence = 0;
      this.EQLAUpperConfidence = 0;

      this.EFLAUncertainty = 1;
      this.EFLALowerConfidence = 0;
      this.EFLAUpperConfidence = 0;

      this.EQLAPerEnvelopeAreaUncertainty = 1;
      this.EQLAPerEnvelopeAreaLowerConfidence = 0;
      this.EQLAPerEnvelopeAreaUpperConfidence = 0;

      this.EFLAPerEnvelopeAreaUncertainty = 1;
      this.EFLAPerEnvelopeAreaLowerConfidence = 0;
      this.EFLAPerEnvelopeAreaUpperConfidence = 0;

      this.EQLAPerFloorAreaUncertainty = 1;
      this.EQLAPerFloorAreaLowerConfidence = 0;
      this.EQLAPerFloorAreaUpperConfidence = 0;

      this.EFLAPerFloorAreaUncertainty = 1;
      this.EFLAPerFloorAreaLowerConfidence = 0;
      this.EFLAPerFloorAreaUpperConfidence = 0;

      this.ACHUncertainty = 1;
      this.ACHLowerConfidence = 0;
      this.ACHUpperConfidence = 0;

      // Dropping the display copy keeps it from showing values that no longer match the cleared
      // results.
      this._resultsCalculatedForDisplay = null;
    }


    /// <summary>
    /// Builds a new results object in the target unit set, or in the display unit set when none is
    /// given, and returns it without storing it. CalculateResults and ForceSetResults store the
    /// returned copy themselves. Because the copy's constructor runs ClearResults, values that
    /// CalculateValuesForTargetUnitSet does not set stay in the cleared state.
    /// </summary>
    public virtual CalculationResultsObject ReturnCalculationResultsInDisplayUnits( UnitSet targetUnitSet = null )
    {
      UnitSet localUnitSet;
      CalculationResultsObject displayableResults;

      localUnitSet = targetUnitSet == null ? this.ResultsUnitSetForDisplay : targetUnitSet;
      if( this.IsICCRESNET )
      {
        // The ICCRESNET380 type also receives NumberOfStoreys. CalculateValuesForTargetUnitSet
        // relies on the copy having this type whenever the flag is true.
        displayableResults = new ICCRESNET380_CalculationResultsObject( this.SampleRegressionResult, localUnitSet, this.StandardDensityOfAirUsed, this.NumberOfStoreys );
      }
      else
      {
        displayableResults = new CalculationResultsObject( this.SampleRegressionResult, localUnitSet, this.StandardDensityOfAirUsed );
      }

      // Temperatures and height are copied before the conversion step, in the units they already
      // have.
      displayableResults.AverageInsideTemperature_C = this.AverageInsideTemperature_C;
      displayableResults.AverageOutsideTemperature_C = this.AverageOutsideTemperature_C;
      displayableResults.BuildingHeight_m = this.BuildingHeight_m;

      // The copy is passed by ref, but the method only writes into it and never replaces the
      // reference.
      CalculateValuesForTargetUnitSet( ref displayableResults, localUnitSet, this.IsICCRESNET );

      return displayableResults;
    }



    /// <summary>
    /// Stores areas, volume and measurement errors in ResultsUnitSet input units, along with height
    /// and storey count. If the last CalculateResults succeeded, it recalculates at once with the
    /// given isATTMA and discards the returned codes. Otherwise the new data take effect only at
    /// the next CalculateResults call.
    /// </summary>
    public void SetBuildingInformation( double anEnvelopeArea, double aFloorArea, double aVolume, double aConditionedFloorArea, double aVolumeMeasError = 0, double anAreaMeasError = 0, double aFloorAreaMeasError = 0, double buildingHeight_m = 3.0, int numberOfStoreys = 1, bool isATTMA = false )
    {
      this.IsATTMA = isATTMA;
      this.EnvelopeArea = anEnvelopeArea;
      this.FloorArea = aFloorArea;
      this.ConditionedFloorArea = aConditionedFloorArea;
      this.Volume = aVolume;

      this.VolumeMeasurementError = aVolumeMeasError;
      this.AreaMeasurementError = anAreaMeasError;
      this.FloorAreaMeasurementError = aFloorAreaMeasError;

      this.BuildingHeight_m = buildingHeight_m;
      // The int storey count is stored in a double property.
      this.NumberOfStoreys = numberOfStoreys;

      if( this.ResultsCalculated )
      {
        CalculateResults( isATTMA );
      }
    }

    /// <summary>
    /// Replaces all five reference pressures and the standard flags, and recalculates under the
    /// same rule as SetBuildingInformation. IsICCRESNET set here decides the type of every later
    /// display copy.
    /// </summary>
    public void SetReferencePressures( double aReferencePaFlow, double aReferencePaEQLA, double aReferencePaEFLA, double aReferencePaACH, double aReferencePaFlowPerArea, bool isATTMA, bool isASTMBefore2019, bool isICCResnet380 )
    {
      this.IsICCRESNET = isICCResnet380;
      this.IsOldASTM = isASTMBefore2019;
      this.IsATTMA = isATTMA;
      this.ReferencePaFlow = aReferencePaFlow;
      this.ReferencePaEQLA = aReferencePaEQLA;
      this.ReferencePaEFLA = aReferencePaEFLA;
      this.ReferencePaACH = aReferencePaACH;
      this.ReferencePaFlowPerArea = aReferencePaFlowPerArea;

      if( this.ResultsCalculated )
      {
        CalculateResults( isATTMA );
      }
    }

    /// <summary>
    /// Clears all results first, so values from the old regression never sit beside the new one.
    /// ResultsCalculated is then false, so the caller must call CalculateResults. A null regression
    /// is accepted here and reported later as regressionResultNull.
    /// </summary>
    public void SetRegressionResult( RegressionResult incomingRegressionResult )
    {
      this.ClearResults();
      this.SampleRegressionResult = incomingRegressionResult;
    }

    #endregion Public Methods

    #region Protected Methods

    /// <summary>
    /// Fills the flow, per-area flow and ACH results from one captured target point and a given
    /// slope instead of from the regression. Uncertainties are set to 1, lower limits to 0, and
    /// most upper limits to the result itself. EQLA, EFLA, the reference pressures and
    /// ResultsCalculated are left as they were, and the method ends by rebuilding the display copy.
    /// </summary>
    internal void ForceSetResults( TargetPointInfo capturedTarget, double incomingReferencePaOfResults, double slopeToUse, double anEnvelopeArea, double aFloorArea, double aVolume, double aConditionedFloorArea )
    {
      this.EnvelopeArea = anEnvelopeArea;
      this.FloorArea = aFloorArea;
      this.ConditionedFloorArea = aConditionedFloorArea;
      this.Volume = aVolume;

      #region flow results
      // designFlow is reused. It first holds the captured flow in Regression units, then the same
      // flow moved to ReferencePaFlowPerArea.
      double designFlow, envelopLeakageArea, floorLeakageArea, envelopFloorArea, tempFlow;

      // The captured density-corrected average flow is measured at incomingReferencePaOfResults,
      // in CFM like every target-point flow; it is taken to Regression units here.
      designFlow = Conversion.UnitConvert( capturedTarget.DensityCorrectedFlowAvg, Units.CFM, Units.Regression );
      // FlowResult stays at the pressure the point was captured at, incomingReferencePaOfResults,
      // and is not moved to ReferencePaFlow.
      FlowResult = Conversion.UnitConvert( designFlow, Units.Regression, this.ResultsUnitSet.FlowUnit.UnitEnum );


      this.FlowUncertainty = 1;
      this.FlowLowerConfidence = 0;
      this.FlowUpperConfidence = this.FlowResult;

      // Areas are converted from the input square unit to the permeability square unit, which the
      // per-area divisions use.
      envelopLeakageArea = Conversion.UnitConvert( this.EnvelopeArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, this.ResultsUnitSet.SquarePermeabilityUnit.UnitEnum );
      floorLeakageArea = Conversion.UnitConvert( this.FloorArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, this.ResultsUnitSet.SquarePermeabilityUnit.UnitEnum );
      envelopFloorArea = Conversion.UnitConvert( this.ConditionedFloorArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, this.ResultsUnitSet.SquarePermeabilityUnit.UnitEnum );

      // Still in Regression units, the flow is extrapolated with slopeToUse from the captured
      // pressure to ReferencePaFlowPerArea before it is converted for storage.
      designFlow = FlowCalculator.ExtrapolateToPressure( designFlow, slopeToUse, incomingReferencePaOfResults, this.ReferencePaFlowPerArea );

      FlowAtFlowPerAreaRefResult = Conversion.UnitConvert( designFlow, Units.Regression, this.ResultsUnitSet.FlowUnit.UnitEnum );

      FlowAtFlowPerAreaRefUncertainty = 1;
      FlowAtFlowPerAreaRefLowerConfidence = 0;
      FlowAtFlowPerAreaRefUpperConfidence = FlowAtFlowPerAreaRefResult;

      // Each guard tests the converted area, so a zero area gives 0 rather than a division by
      // zero.
      FlowPerEnvelopeAreaResult = ( envelopLeakageArea == 0 ) ? 0 : ( this.FlowAtFlowPerAreaRefResult / envelopLeakageArea );
      FlowPerFloorAreaResult = ( floorLeakageArea == 0 ) ? 0 : ( this.FlowAtFlowPerAreaRefResult / floorLeakageArea );
      FlowPerConditionedFloorAreaResult = ( envelopFloorArea == 0 ) ? 0 : ( this.FlowAtFlowPerAreaRefResult / envelopFloorArea );

      FlowPerEnvelopeAreaUncertainty = 1;
      FlowPerFloorAreaUncertainty = 1;
      FlowPerConditionedFloorAreaUncertainty = 1;
      FlowPerEnvelopeAreaLowerConfidence = 0; FlowPerEnvelopeAreaUpperConfidence = FlowPerEnvelopeAreaResult;
      FlowPerFloorAreaLowerConfidence = 0; FlowPerFloorAreaUpperConfidence = FlowPerFloorAreaResult;
      FlowPerConditionedFloorAreaLowerConfidence = 0; FlowPerConditionedFloorAreaUpperConfidence = FlowPerConditionedFloorAreaResult;

      // The ACH flow starts from FlowResult in the results flow unit and is extrapolated from the
      // captured pressure to ReferencePaACH.
      tempFlow = this.FlowResult;

      this.FlowAtACHRefResult = FlowCalculator.ExtrapolateToPressure( tempFlow, slopeToUse, incomingReferencePaOfResults, this.ReferencePaACH );

      this.FlowAtACHRefUncertainty = 1;
      this.FlowAtACHRefLowerConfidence = 0;
      this.FlowAtACHRefUpperConfidence = 0;

      // ACH here is the flow in Regression units divided by the volume in m3, computed directly
      // instead of through ReturnACHAtReference. A zero volume gives 0.
      double working, dummy;
      working = Conversion.UnitConvert( Volume, this.ResultsUnitSet.CubicUnit.UnitEnum, Units.M3 );
      dummy = Conversion.UnitConvert( this.FlowAtACHRefResult, this.ResultsUnitSet.FlowUnit.UnitEnum, Units.Regression );

      ACHResult = ( working == 0 ) ? 0 : dummy / working;

      this.ACHUncertainty = 1;
      this.ACHLowerConfidence = 0;
      this.ACHUpperConfidence = ACHResult;
      #endregion flow results

      // Rebuilding the display copy makes it reflect the forced values.
      ResultsConvertedForDisplay = ReturnCalculationResultsInDisplayUnits();
    }


    /// <summary>
    /// Calculates Flow/Eqla/Efla/Ach Results for Reference Pressures
    /// </summary>
    /// <param name="isATTMA"></param>
    /// <returns> list of up to four errorCodes for success of four sets of statistics
    /// or returns an array with error code 1008
    /// </returns>
    public List<CalculationErrorCodes> CalculateResults( bool isATTMA )
    {
      bool calculationSuccessful;
      CalculationErrorCodes localError;
      List<CalculationErrorCodes> errorCodeList;

      // The flag is stored and also passed to the EQLA step, where it picks the ATTMA formula.
      this.IsATTMA = isATTMA;

      calculationSuccessful = false;
      // Reset before any step runs, so it ends true only if all four steps succeed.
      ResultsCalculated = false;

      errorCodeList = new List<CalculationErrorCodes>();

      // subCodes is replaced by each step's list. Codes from a failed step are copied into
      // errorCodeList before the next step runs.
      List<CalculationErrorCodes> subCodes;
      subCodes = new List<CalculationErrorCodes>();

      try
      {
        // A null or invalid regression skips all four steps and leaves the previous result values
        // in place. Only regressionResultNull is returned.
        if( this.SampleRegressionResult != null && this.SampleRegressionResult.ResultValid )
        {
          bool partialSuccess;

          partialSuccess = true;

          // Flow runs first and sets the flow and per-area flow values. Each step returns either a
          // single success code or only error codes, so a one-item success list is the test of
          // that step.
          subCodes = CalculateFlowRelatedValuesAtReference( this.ReferencePaFlow, this.ReferencePaFlowPerArea );
          partialSuccess = subCodes.Count == 1 && subCodes[ 0 ] == CalculationErrorCodes.success;
          if( !partialSuccess )
          {
            errorCodeList.AddRange( subCodes );
          }

          double referencePaToUseForEFLA;
          // EFLA falls back to the EQLA pressure when its own is zero or negative. For example,
          // ReferencePaEFLA 0 with ReferencePaEQLA 4 computes EFLA at 4 Pa.
          referencePaToUseForEFLA = this.ReferencePaEFLA > 0 ? this.ReferencePaEFLA : this.ReferencePaEQLA;

          subCodes = CalculateEFLARelatedValuesAtReference( referencePaToUseForEFLA );

          bool eflaCalculated;
          eflaCalculated = subCodes.Count == 1 && subCodes[ 0 ] == CalculationErrorCodes.success;
          if( !eflaCalculated )
          {
            errorCodeList.AddRange( subCodes );
          }

          // EQLA runs after EFLA and does not depend on it. Both read only the regression, the
          // density and the areas.
          subCodes = CalculateEQLARelatedValuesAtReference( this.ReferencePaEQLA, isATTMA );
          bool eqlaCalculated;
          eqlaCalculated = subCodes.Count == 1 && subCodes[ 0 ] == CalculationErrorCodes.success;
          if( !eqlaCalculated )
          {
            errorCodeList.AddRange( subCodes );
          }

          // ACH runs last and computes its own flow at ReferencePaACH rather than reusing
          // FlowResult.
          subCodes = CalculateACHAtReference( this.ReferencePaACH );
          bool achCalculated;
          achCalculated = subCodes.Count == 1 && subCodes[ 0 ] == CalculationErrorCodes.success;
          if( !achCalculated )
          {
            errorCodeList.AddRange( subCodes );
          }


          // A failed step does not stop the later ones. The returned list can therefore hold codes
          // from several steps, in step order, and contains success only when all four succeed.
          partialSuccess = partialSuccess && eflaCalculated && eqlaCalculated && achCalculated;

          ResultsCalculated = partialSuccess;
          // calculationSuccessful mirrors ResultsCalculated and decides whether success is
          // appended.
          calculationSuccessful = partialSuccess;

        }
        else
        {
          errorCodeList.Add( CalculationErrorCodes.regressionResultNull );
          calculationSuccessful = false;
        }
      }
      catch( Exception ex )
      {
        // An exception skips the remaining steps and adds resultsEngineGenericError after the
        // codes gathered so far. ResultsCalculated stays false.
        calculationSuccessful = false;
        errorCodeList.Add( CalculationErrorCodes.resultsEngineGenericError );
      }

      // The display copy is rebuilt whether or not the steps succeeded. This happens outside the
      // try block, so an exception while building it reaches the caller.
      this.ResultsConvertedForDisplay = this.ReturnCalculationResultsInDisplayUnits();

      if( calculationSuccessful )
      {
        // Appended last, so a fully successful call returns a list holding only success.
        errorCodeList.Add( CalculationErrorCodes.success );
      }

      return errorCodeList;
    }

    /// <summary>
    /// Computes FlowResult at incomingReferencePa and the flow for per-area values at
    /// incomingReferencePaFlowPerArea, then the uncertainties and limits of both. It then computes
    /// per-area limits, using AreaMeasurementError for the envelope and FloorAreaMeasurementError
    /// for both floor areas. If the first flow cannot be computed, every value this step owns is
    /// zeroed. The result is one success code, or the error codes raised, possibly repeated.
    /// </summary>
    protected List<CalculationErrorCodes> CalculateFlowRelatedValuesAtReference( double incomingReferencePa, double incomingReferencePaFlowPerArea )
    {
      bool successfulCalcs;
      bool anyFailure;
      List<CalculationErrorCodes> errorCodeList;

      successfulCalcs = false;
      anyFailure = false;
      errorCodeList = new List<CalculationErrorCodes>();

      try
      {

        double regressionValueInCFM;
        // Nullable, so a flow that cannot be computed is kept apart from a flow of zero.
        double? testFlowResult = null;
        double? flowRefResult = null;

        // The pressures are stored first, so they change even when no flow can be computed.
        this.ReferencePaFlow = incomingReferencePa;
        this.ReferencePaFlowPerArea = incomingReferencePaFlowPerArea;

        // A null from ReturnAirFlowAtReference is reported as flowCalculatedSlopeAtZeroError.
        testFlowResult = DataSetResultsCalculator.ReturnAirFlowAtReference( incomingReferencePa, SampleRegressionResult.CalculatedSlope, SampleRegressionResult.InterceptCL );
        // The second evaluation is skipped when both pressures match. For example, 50 and 50 Pa
        // compute one flow, while 50 and 75 Pa compute two.
        if( incomingReferencePa != incomingReferencePaFlowPerArea )
        {
          flowRefResult = DataSetResultsCalculator.ReturnAirFlowAtReference( incomingReferencePaFlowPerArea, SampleRegressionResult.CalculatedSlope, SampleRegressionResult.InterceptCL );
        }

        // Only the first flow decides success. A null second flow falls through to the else branch
        // below and reuses the first.
        successfulCalcs = testFlowResult.HasValue;

        if( successfulCalcs )
        {
          double convertedEnvelopeLeakageAreaM2;  //no M2
          double convertedFloorLeakageAreaM2;   //no M2
          double convertedConditionedFloorLeakageAreaM2; //no M2


          // Areas are converted to the permeability square unit, while the zero guards below test
          // the stored, unconverted areas.
          convertedEnvelopeLeakageAreaM2 = Conversion.UnitConvert( this.EnvelopeArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, this.ResultsUnitSet.SquarePermeabilityUnit.UnitEnum );
          convertedFloorLeakageAreaM2 = Conversion.UnitConvert( this.FloorArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, this.ResultsUnitSet.SquarePermeabilityUnit.UnitEnum );
          convertedConditionedFloorLeakageAreaM2 = Conversion.UnitConvert( this.ConditionedFloorArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, this.ResultsUnitSet.SquarePermeabilityUnit.UnitEnum );

          // The regression flow is converted from Regression units into the ResultsUnitSet flow
          // unit before it is stored.
          regressionValueInCFM = Conversion.UnitConvert( testFlowResult.Value, Units.Regression, this.ResultsUnitSet.FlowUnit.UnitEnum );
          FlowResult = regressionValueInCFM;
          double regressionFlowPerAreaValueInCFM = 0;
          if( flowRefResult.HasValue )
          {
            regressionFlowPerAreaValueInCFM = Conversion.UnitConvert( flowRefResult.Value, Units.Regression, this.ResultsUnitSet.FlowUnit.UnitEnum );
            FlowAtFlowPerAreaRefResult = regressionFlowPerAreaValueInCFM;
            // For example, a per-area flow of 1000 over a converted envelope area of 250 gives 4,
            // and a stored envelope area of 0 gives 0.
            FlowPerEnvelopeAreaResult = ( EnvelopeArea == 0 ) ? 0 : ( regressionFlowPerAreaValueInCFM / convertedEnvelopeLeakageAreaM2 );
            FlowPerFloorAreaResult = ( FloorArea == 0 ) ? 0 : ( regressionFlowPerAreaValueInCFM / convertedFloorLeakageAreaM2 );
            FlowPerConditionedFloorAreaResult = ( ConditionedFloorArea == 0 ) ? 0 : ( regressionFlowPerAreaValueInCFM / convertedConditionedFloorLeakageAreaM2 );
          }
          else
          {
            // With no separate per-area flow, such as when both pressures are 50 Pa, the per-area
            // values use FlowResult.
            FlowAtFlowPerAreaRefResult = regressionValueInCFM;
            FlowPerEnvelopeAreaResult = ( EnvelopeArea == 0 ) ? 0 : ( regressionValueInCFM / convertedEnvelopeLeakageAreaM2 );
            FlowPerFloorAreaResult = ( FloorArea == 0 ) ? 0 : ( regressionValueInCFM / convertedFloorLeakageAreaM2 );
            FlowPerConditionedFloorAreaResult = ( ConditionedFloorArea == 0 ) ? 0 : ( regressionValueInCFM / convertedConditionedFloorLeakageAreaM2 );
          }

          double flowResultPermeabilityUncertainty, flowRefResultPermeabilityUncertainty
                                            , flowResultLowerConfidence, flowResultUpperConfidence
                                            , flowRefResultLowerConfidence, flowRefResultUpperConfidence;
          flowResultPermeabilityUncertainty = 1;
          flowResultLowerConfidence = flowResultUpperConfidence = 0;
          flowRefResultLowerConfidence = flowRefResultUpperConfidence = 0;
          // The ref outputs are seeded with 1, 0 and 0, so stored values come from the helper only
          // when it returns true. On false, the ternaries below substitute fallbacks.
          bool calcLCBool = DataSetResultsCalculator.CalculateAirFlowConfidenceAndUncertainty( incomingReferencePa, SampleRegressionResult, FlowResult
                                                                                              , ref flowResultPermeabilityUncertainty, ref flowResultLowerConfidence, ref flowResultUpperConfidence );
          this.FlowUncertainty = calcLCBool ? flowResultPermeabilityUncertainty : 1;
          this.FlowLowerConfidence = calcLCBool ? flowResultLowerConfidence : 0;
          // The fallback upper limit is twice the result, so a result of 1200 gets limits 0 and
          // 2400.
          this.FlowUpperConfidence = calcLCBool ? flowResultUpperConfidence : ( FlowResult * 2 );
          if( !calcLCBool )
          {
            errorCodeList.Add( CalculationErrorCodes.flowCalculateUncertaintyAndConfidenceLimitsError );
            anyFailure = true;
          }

          flowRefResultPermeabilityUncertainty = 1;
          // The same helper is applied at the per-area pressure to FlowAtFlowPerAreaRefResult.
          // When the two pressures match, this repeats the first calculation.
          calcLCBool = DataSetResultsCalculator.CalculateAirFlowConfidenceAndUncertainty( incomingReferencePaFlowPerArea, SampleRegressionResult, FlowAtFlowPerAreaRefResult
                                                                                              , ref flowRefResultPermeabilityUncertainty, ref flowRefResultLowerConfidence, ref flowRefResultUpperConfidence );
          this.FlowAtFlowPerAreaRefUncertainty = calcLCBool ? flowRefResultPermeabilityUncertainty : 1;
          this.FlowAtFlowPerAreaRefLowerConfidence = calcLCBool ? flowRefResultLowerConfidence : 0;
          this.FlowAtFlowPerAreaRefUpperConfidence = calcLCBool ? flowRefResultUpperConfidence : ( FlowAtFlowPerAreaRefResult * 2 );
          if( !calcLCBool )
          {
            errorCodeList.Add( CalculationErrorCodes.flowCalculateUncertaintyAndConfidenceLimitsError );
            anyFailure = true;
          }

          // The uncertainty variable is reused here to hold the envelope per-area uncertainty,
          // computed from the regression at the per-area pressure with AreaMeasurementError.
          calcLCBool = DataSetResultsCalculator.CalculateFlowPerAreaUncertainty( incomingReferencePaFlowPerArea, SampleRegressionResult, this.AreaMeasurementError, ref flowResultPermeabilityUncertainty );

          this.FlowPerEnvelopeAreaUncertainty = calcLCBool ? flowResultPermeabilityUncertainty : 1;
          if( !calcLCBool )
          {
            errorCodeList.Add( CalculationErrorCodes.flowPerEnvelopeAreaUncertaintyCalcError );
            anyFailure = true;
          }
          else
          {
            bool confidencesCalculated;
            // Limits are derived from the per-area uncertainty and the per-area result. On failure
            // the fallback is 0 and twice the result.
            confidencesCalculated = DataSetResultsCalculator.CalculateUpperAndLowerConfidences( flowResultPermeabilityUncertainty, FlowPerEnvelopeAreaResult, ref flowResultLowerConfidence, ref flowResultUpperConfidence );
            this.FlowPerEnvelopeAreaLowerConfidence = confidencesCalculated ? flowResultLowerConfidence : 0;
            this.FlowPerEnvelopeAreaUpperConfidence = confidencesCalculated ? flowResultUpperConfidence : ( FlowPerEnvelopeAreaResult * 2 );
            if( !confidencesCalculated )
            {
              errorCodeList.Add( CalculationErrorCodes.flowPerEnvelopeAreaUncertaintyCalcError );
              anyFailure = true;
            }
          }

          // Floor and conditioned-floor per-area values share one uncertainty, computed once with
          // FloorAreaMeasurementError. Their failures are reported with the same code as the
          // envelope case.
          calcLCBool = DataSetResultsCalculator.CalculateFlowPerAreaUncertainty( incomingReferencePaFlowPerArea, SampleRegressionResult, this.FloorAreaMeasurementError, ref flowResultPermeabilityUncertainty );
          this.FlowPerFloorAreaUncertainty = calcLCBool ? flowResultPermeabilityUncertainty : 1;
          this.FlowPerConditionedFloorAreaUncertainty = calcLCBool ? flowResultPermeabilityUncertainty : 1;
          if( !calcLCBool )
          {
            errorCodeList.Add( CalculationErrorCodes.flowPerEnvelopeAreaUncertaintyCalcError );
            anyFailure = true;
          }
          else
          {
            bool confidencesCalculated;
            confidencesCalculated = DataSetResultsCalculator.CalculateUpperAndLowerConfidences( flowResultPermeabilityUncertainty, FlowPerFloorAreaResult, ref flowResultLowerConfidence, ref flowResultUpperConfidence );
            FlowPerFloorAreaLowerConfidence = confidencesCalculated ? flowResultLowerConfidence : 0;
            FlowPerFloorAreaUpperConfidence = confidencesCalculated ? flowResultUpperConfidence : ( FlowPerFloorAreaResult * 2 );
            if( !confidencesCalculated )
            {
              errorCodeList.Add( CalculationErrorCodes.flowPerEnvelopeAreaUncertaintyCalcError );
              anyFailure = true;
            }

            // The conditioned-floor limits go through the write-only setters into the private
            // fields.
            confidencesCalculated = DataSetResultsCalculator.CalculateUpperAndLowerConfidences( flowResultPermeabilityUncertainty, FlowPerConditionedFloorAreaResult, ref flowResultLowerConfidence, ref flowResultUpperConfidence );
            FlowPerConditionedFloorAreaLowerConfidence = confidencesCalculated ? flowResultLowerConfidence : 0;
            FlowPerConditionedFloorAreaUpperConfidence = confidencesCalculated ? flowResultUpperConfidence : ( FlowPerConditionedFloorAreaResult * 2 );
            if( !confidencesCalculated )
            {
              errorCodeList.Add( CalculationErrorCodes.flowPerEnvelopeAreaUncertaintyCalcError );
              anyFailure = true;
            }
          }

        }
        else
        {
          // No flow at the reference pressure: every result, limit and uncertainty this step owns
          // is reset to the no-result state, so nothing from an earlier calculation remains.
          errorCodeList.Add( CalculationErrorCodes.flowCalculatedSlopeAtZeroError );
          anyFailure = true;

          FlowResult = 0;
          FlowUncertainty = 1;
          FlowLowerConfidence = 0;
          FlowUpperConfidence = 0;

          FlowAtFlowPerAreaRefResult = 0;
          FlowAtFlowPerAreaRefUncertainty = 1;
          FlowAtFlowPerAreaRefLowerConfidence = 0;
          FlowAtFlowPerAreaRefUpperConfidence = 0;

          FlowPerEnvelopeAreaResult = 0;
          FlowPerFloorAreaResult = 0;
          FlowPerConditionedFloorAreaResult = 0;

          FlowPerEnvelopeAreaUncertainty = 1;
          FlowPerFloorAreaUncertainty = 1;
          FlowPerConditionedFloorAreaUncertainty = 1;

          FlowPerEnvelopeAreaLowerConfidence = 0;
          FlowPerEnvelopeAreaUpperConfidence = 0;

          FlowPerFloorAreaLowerConfidence = 0;
          FlowPerFloorAreaUpperConfidence = 0;

          FlowPerConditionedFloorAreaLowerConfidence = 0;
          FlowPerConditionedFloorAreaUpperConfidence = 0;
        }
      }
      catch( Exception ex )
      {
        // An exception stops the step where it happened, so values already assigned remain. It is
        // reported with the same code as a missing flow.
        successfulCalcs = false;
        anyFailure = true;
        errorCodeList.Add( CalculationErrorCodes.flowCalculatedSlopeAtZeroError );
      }
      // Success is added only when the flow existed and nothing failed.
      if( successfulCalcs && !anyFailure )
      {
        errorCodeList.Add( CalculationErrorCodes.success );
      }
      return errorCodeList;
    }


    /// <summary>
    /// Computes EFLA at incomingReferencePa from the regression intercept, slope and air density,
    /// converts it from m2 to the SquareLeakageUnit, and divides it by the envelope and floor
    /// areas. Whole-area uncertainty and limits follow, then per-area ones built from
    /// EFLAUncertainty and the measurement errors. The method is virtual, so a derived class can
    /// replace this whole step.
    /// </summary>
    protected virtual List<CalculationErrorCodes> CalculateEFLARelatedValuesAtReference( double incomingReferencePa )
    {
      bool successfulCalcs;
      bool anyFailure;
      List<CalculationErrorCodes> errorCodeList;

      successfulCalcs = false;
      anyFailure = false;
      errorCodeList = new List<CalculationErrorCodes>();

      try
      {
        double regressionValueInFt2;
        double convertedEnvelopeLeakageAreaM2, convertedFloorLeakageAreaM2;
        double? testEFLA = null;

        // The pressure is stored before the calculation, so it is kept even when EFLA cannot be
        // computed.
        this.ReferencePaEFLA = incomingReferencePa;

        // The EFLA formula takes the intercept in m3/s/Pa^n together with the air density, and
        // returns square metres. Both are converted here and below.
        testEFLA = DataSetResultsCalculator.ReturnEFLA_m2( Conversion.UnitConvert( this.SampleRegressionResult.InterceptCL, Units.Regression, Units.M3PerHourPerPa ), incomingReferencePa, SampleRegressionResult.CalculatedSlope, StandardDensityOfAirUsed );
        // A null EFLA is reported as eflaCalculatedSlopeAtZeroError and resets every EFLA value.
        successfulCalcs = testEFLA.HasValue;

        if( successfulCalcs )
        {
          // The same conversion to the permeability square unit as in the flow step.
          convertedEnvelopeLeakageAreaM2 = Conversion.UnitConvert( this.EnvelopeArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, this.ResultsUnitSet.SquarePermeabilityUnit.UnitEnum );
          convertedFloorLeakageAreaM2 = Conversion.UnitConvert( this.FloorArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, this.ResultsUnitSet.SquarePermeabilityUnit.UnitEnum );

          // For example, an EFLA of 0.5 in the leakage unit over a converted envelope area of 250
          // gives a per-envelope-area value of 0.002.
          regressionValueInFt2 = Conversion.UnitConvert( testEFLA.Value, Units.M2, this.ResultsUnitSet.SquareLeakageUnit.UnitEnum );
          this.EFLAResult = regressionValueInFt2;
          this.EFLAPerEnvelopeAreaResult = ( EnvelopeArea == 0 ) ? 0 : ( regressionValueInFt2 / convertedEnvelopeLeakageAreaM2 );
          this.EFLAPerFloorAreaResult = ( FloorArea == 0 ) ? 0 : ( regressionValueInFt2 / convertedFloorLeakageAreaM2 );

          double flowResultELAUncertainty, designResultUpperConfidence, designResultLowerConfidence;
          flowResultELAUncertainty = 1;
          designResultUpperConfidence = designResultLowerConfidence = 0;

          // Whole-area EFLA uncertainty and limits come from the regression, the EFLA value and
          // the pressure.
          bool calcLCBool = DataSetResultsCalculator.CalculateELAConfidenceAndUncertainty( SampleRegressionResult, this.EFLAResult, incomingReferencePa, ref flowResultELAUncertainty, ref designResultLowerConfidence, ref designResultUpperConfidence );
          this.EFLAUncertainty = calcLCBool ? flowResultELAUncertainty : 1;
          this.EFLALowerConfidence = calcLCBool ? designResultLowerConfidence : 0;
          this.EFLAUpperConfidence = calcLCBool ? designResultUpperConfidence : ( EFLAResult * 2 );
          if( !calcLCBool )
          {
            errorCodeList.Add( CalculationErrorCodes.eflaCalculateUncertaintyAndConfidenceLimitsError );
            anyFailure = true;
          }

          // Built on EFLAUncertainty as just stored, which is 1 when the whole-area confidence
          // step failed.
          calcLCBool = DataSetResultsCalculator.CalculateELAPerAreaUncertainty( this.EFLAUncertainty, this.AreaMeasurementError, ref flowResultELAUncertainty );
          this.EFLAPerEnvelopeAreaUncertainty = calcLCBool ? flowResultELAUncertainty : 1;
          if( !calcLCBool )
          {
            errorCodeList.Add( CalculationErrorCodes.elaPerEnvelopeAreaUncertaintyCalcError );
            anyFailure = true;
          }
          else
          {
            bool confidencesCalculated;
            confidencesCalculated = DataSetResultsCalculator.CalculateUpperAndLowerConfidences( flowResultELAUncertainty, EFLAPerEnvelopeAreaResult, ref designResultLowerConfidence, ref designResultUpperConfidence );
            // The limits are chosen by calcLCBool, which is already true inside this branch. A
            // failed confidence step is reported only through confidencesCalculated.
            this.EFLAPerEnvelopeAreaLowerConfidence = calcLCBool ? designResultLowerConfidence : 0;
            this.EFLAPerEnvelopeAreaUpperConfidence = calcLCBool ? designResultUpperConfidence : ( EFLAPerEnvelopeAreaResult * 2 );
            if( !confidencesCalculated )
            {
              errorCodeList.Add( CalculationErrorCodes.eflaCalculateUncertaintyAndConfidenceLimitsError );
              anyFailure = true;
            }
          }

          // The floor area follows the same pattern with FloorAreaMeasurementError, and its
          // failures use the same codes as the envelope case.
          calcLCBool = DataSetResultsCalculator.CalculateELAPerAreaUncertainty( this.EFLAUncertainty, this.FloorAreaMeasurementError, ref flowResultELAUncertainty );
          this.EFLAPerFloorAreaUncertainty = calcLCBool ? flowResultELAUncertainty : 1;
          if( !calcLCBool )
          {
            errorCodeList.Add( CalculationErrorCodes.elaPerEnvelopeAreaUncertaintyCalcError );
            anyFailure = true;
          }
          else
          {
            bool confidencesCalculated;
            confidencesCalculated = DataSetResultsCalculator.CalculateUpperAndLowerConfidences( flowResultELAUncertainty, EFLAPerFloorAreaResult, ref designResultLowerConfidence, ref designResultUpperConfidence );
            this.EFLAPerFloorAreaLowerConfidence = calcLCBool ? designResultLowerConfidence : 0;
            this.EFLAPerFloorAreaUpperConfidence = calcLCBool ? designResultUpperConfidence : ( EFLAPerFloorAreaResult * 2 );
            if( !confidencesCalculated )
            {
              errorCodeList.Add( CalculationErrorCodes.eflaCalculateUncertaintyAndConfidenceLimitsError );
              anyFailure = true;
            }
          }
        }
        else
        {
          // Every EFLA result, limit and uncertainty is put into the no-result state.
          errorCodeList.Add( CalculationErrorCodes.eflaCalculatedSlopeAtZeroError );
          anyFailure = true;

          EFLAResult = 0;
          EFLAPerEnvelopeAreaResult = 0;
          EFLAPerFloorAreaResult = 0;

          EFLAUncertainty = 1;
          EFLALowerConfidence = 0;
          EFLAUpperConfidence = 0;

          EFLAPerEnvelopeAreaUncertainty = 1;
          EFLAPerEnvelopeAreaLowerConfidence = 0;
          EFLAPerEnvelopeAreaUpperConfidence = 0;

          EFLAPerFloorAreaUncertainty = 1;
          EFLAPerFloorAreaLowerConfidence = 0;
          EFLAPerFloorAreaUpperConfidence = 0;
        }
      }
      catch( Exception ex )
      {
        // Exceptions are reported with the same code as a missing EFLA.
        successfulCalcs = false;
        anyFailure = true;
        errorCodeList.Add( CalculationErrorCodes.eflaCalculatedSlopeAtZeroError );
      }
      // Success is added only when EFLA existed and each confidence step passed.
      if( successfulCalcs && !anyFailure )
      {
        errorCodeList.Add( CalculationErrorCodes.success );
      }
      return errorCodeList;
    }

    /// <summary>
    /// Computes EQLA the same way as EFLA, except that the helper returns success as a bool and the
    /// area through ref testEQLA. isATTMA chooses between the ATTMA and standard formulas. A false
    /// result from either formula is reported as eqlaCalculatedSlopeAtZeroError.
    /// </summary>
    protected List<CalculationErrorCodes> CalculateEQLARelatedValuesAtReference( double incomingReferencePa, bool isATTMA = false )
    {

      // Stored before the try block, so the flag is kept even if the step throws.
      this.IsATTMA = isATTMA;

      bool successfulCalcs;
      bool anyFailure;
      List<CalculationErrorCodes> errorCodeList;

      successfulCalcs = false;
      anyFailure = false;
      errorCodeList = new List<CalculationErrorCodes>();

      try
      {
        double regressionValueInFt2;
        double convertedEnvelopeLeakageAreaM2, convertedFloorLeakageAreaM2;
        // Starts at 0 and is read only when the chosen formula returned true.
        double testEQLA = 0;

        this.ReferencePaEQLA = incomingReferencePa;

        // The EQLA formulas take the intercept in m3/s/Pa^n. Their m2 result is converted to the
        // leakage unit below.
        double interceptCL = Conversion.UnitConvert( this.SampleRegressionResult.InterceptCL, Units.Regression, Units.M3PerHourPerPa );
        // Both branches take the same arguments; only the formula differs.
        if( isATTMA )
        {
          successfulCalcs = DataSetResultsCalculator.CalculateEQLA_m2_ATTMA( interceptCL, incomingReferencePa, SampleRegressionResult.CalculatedSlope, ref testEQLA, StandardDensityOfAirUsed );
        }
        else
        {
          successfulCalcs = DataSetResultsCalculator.CalculateEQLA_m2( interceptCL, incomingReferencePa, SampleRegressionResult.CalculatedSlope, ref testEQLA, StandardDensityOfAirUsed );
        }

        if( successfulCalcs )
        {
          convertedEnvelopeLeakageAreaM2 = Conversion.UnitConvert( this.EnvelopeArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, this.ResultsUnitSet.SquarePermeabilityUnit.UnitEnum );
          convertedFloorLeakageAreaM2 = Conversion.UnitConvert( this.FloorArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, this.ResultsUnitSet.SquarePermeabilityUnit.UnitEnum );

          regressionValueInFt2 = Conversion.UnitConvert( testEQLA, Units.M2, this.ResultsUnitSet.SquareLeakageUnit.UnitEnum );
          // EQLA is stored in the SquareLeakageUnit of ResultsUnitSet.
          this.EQLAResult = regressionValueInFt2;
          this.EQLAPerEnvelopeAreaResult = ( EnvelopeArea == 0 ) ? 0 : ( regressionValueInFt2 / convertedEnvelopeLeakageAreaM2 );
          this.EQLAPerFloorAreaResult = ( FloorArea == 0 ) ? 0 : ( regressionValueInFt2 / convertedFloorLeakageAreaM2 );

          double designResultEQLAUncertainty, designResultUpperConfidence, designResultLowerConfidence;
          designResultEQLAUncertainty = 1;
          designResultUpperConfidence = designResultLowerConfidence = 0;

          bool calcLCBool;
          // EQLA uncertainty and limits come from the same ELA helper used for EFLA, at the EQLA
          // pressure.
          calcLCBool = DataSetResultsCalculator.CalculateELAConfidenceAndUncertainty( SampleRegressionResult, this.EQLAResult, incomingReferencePa, ref designResultEQLAUncertainty, ref designResultLowerConfidence, ref designResultUpperConfidence );
          this.EQLAUncertainty = calcLCBool ? designResultEQLAUncertainty : 1;
          this.EQLALowerConfidence = calcLCBool ? designResultLowerConfidence : 0;
          this.EQLAUpperConfidence = calcLCBool ? designResultUpperConfidence : ( EQLAResult * 2 );
          if( !calcLCBool )
          {
            errorCodeList.Add( CalculationErrorCodes.eqlaCalculateUncertaintyAndConfidenceLimitsError );
            anyFailure = true;
          }

          // Per-area uncertainties start from EQLAUncertainty, so a failed whole-area step carries
          // uncertainty 1 into them.
          calcLCBool = DataSetResultsCalculator.CalculateELAPerAreaUncertainty( this.EQLAUncertainty, this.AreaMeasurementError, ref designResultEQLAUncertainty );
          this.EQLAPerEnvelopeAreaUncertainty = calcLCBool ? designResultEQLAUncertainty : 1;
          if( !calcLCBool )
          {
            errorCodeList.Add( CalculationErrorCodes.elaPerEnvelopeAreaUncertaintyCalcError );
            anyFailure = true;
          }
          else
          {
            bool confidencesCalculated;
            confidencesCalculated = DataSetResultsCalculator.CalculateUpperAndLowerConfidences( designResultEQLAUncertainty, EQLAPerEnvelopeAreaResult, ref designResultLowerConfidence, ref designResultUpperConfidence );
            this.EQLAPerEnvelopeAreaLowerConfidence = calcLCBool ? designResultLowerConfidence : 0;
            this.EQLAPerEnvelopeAreaUpperConfidence = calcLCBool ? designResultUpperConfidence : ( EQLAPerEnvelopeAreaResult * 2 );
            if( !confidencesCalculated )
            {
              errorCodeList.Add( CalculationErrorCodes.eqlaCalculateUncertaintyAndConfidenceLimitsError );
              anyFailure = true;
            }
          }

          calcLCBool = DataSetResultsCalculator.CalculateELAPerAreaUncertainty( this.EQLAUncertainty, this.FloorAreaMeasurementError, ref designResultEQLAUncertainty );
          this.EQLAPerFloorAreaUncertainty = calcLCBool ? designResultEQLAUncertainty : 1;
          if( !calcLCBool )
          {
            errorCodeList.Add( CalculationErrorCodes.elaPerEnvelopeAreaUncertaintyCalcError );
            anyFailure = true;
          }
          else
          {
            bool confidencesCalculated;
            confidencesCalculated = DataSetResultsCalculator.CalculateUpperAndLowerConfidences( designResultEQLAUncertainty, EQLAPerFloorAreaResult, ref designResultLowerConfidence, ref designResultUpperConfidence );
            this.EQLAPerFloorAreaLowerConfidence = calcLCBool ? designResultLowerConfidence : 0;
            this.EQLAPerFloorAreaUpperConfidence = calcLCBool ? designResultUpperConfidence : ( EQLAPerFloorAreaResult * 2 );
            if( !confidencesCalculated )
            {
              errorCodeList.Add( CalculationErrorCodes.eqlaCalculateUncertaintyAndConfidenceLimitsError );
              anyFailure = true;
            }
          }
        }
        else
        {
          // A failed formula resets the EQLA results, the uncertainties and the floor limits.
          errorCodeList.Add( CalculationErrorCodes.eqlaCalculatedSlopeAtZeroError );
          anyFailure = true;

          EQLAResult = 0;
          EQLAPerEnvelopeAreaResult = 0;
          EQLAPerFloorAreaResult = 0;

          EQLAUncertainty = 1;
          EQLALowerConfidence = 0;
          EQLAUpperConfidence = 0;

          EQLAPerEnvelopeAreaUncertainty = 1;
          EQLAPerFloorAreaUncertainty = 1;
          EQLAPerFloorAreaLowerConfidence = 0;
          EQLAPerFloorAreaUpperConfidence = 0;
        }
      }
      catch( Exception ex )
      {
        // An exception is reported with the same code as a failed formula.
        successfulCalcs = false;
        anyFailure = true;
        errorCodeList.Add( CalculationErrorCodes.eqlaCalculatedSlopeAtZeroError );
      }


      if( successfulCalcs && !anyFailure )
      {
        errorCodeList.Add( CalculationErrorCodes.success );
      }
      return errorCodeList;
    }

    protected List<CalculationErrorCodes> CalculateACHAtReference( double incomingReferencePa )
    {
      bool successfulCalcs;
      bool anyFailure;
      List<CalculationErrorCodes> errorCodeList;

      successfulCalcs = false;
      anyFailure = false;
      errorCodeList = new List<CalculationErrorCodes>();

      try
      {
        double? testFlow;

        // The pressure is stored first, as in the other steps.
        this.ReferencePaACH = incomingReferencePa;

        // The flow is computed anew at this pressure, independently of FlowResult, even when
        // ReferencePaACH equals ReferencePaFlow.
        testFlow = DataSetResultsCalculator.ReturnAirFlowAtReference( incomingReferencePa, SampleRegressionResult.CalculatedSlope, SampleRegressionResult.InterceptCL );
        successfulCalcs = testFlow.HasValue;

        if( successfulCalcs )
        {
          // Stored in the results flow unit. The ACH helper receives it converted back.
          FlowAtACHRefResult = Conversion.UnitConvert( testFlow.Value, Units.Regression, this.ResultsUnitSet.FlowUnit.UnitEnum );

          double designResultFlowUncertainty, designResultUpperConfidence, designResultLowerConfidence;
          designResultFlowUncertainty = 1;
          designResultUpperConfidence = designResultLowerConfidence = 0;

          bool calcLCBool = DataSetResultsCalculator.CalculateAirFlowConfidenceAndUncertainty( incomingReferencePa, SampleRegressionResult, FlowAtACHRefResult, ref designResultFlowUncertainty, ref designResultLowerConfidence, ref designResultUpperConfidence );
          this.FlowAtACHRefUncertainty = calcLCBool ? designResultFlowUncertainty : 1;
          this.FlowAtACHRefLowerConfidence = calcLCBool ? designResultLowerConfidence : 0;
          this.FlowAtACHRefUpperConfidence = calcLCBool ? designResultUpperConfidence : ( FlowAtACHRefResult * 2 );
          if( !calcLCBool )
          {
            errorCodeList.Add( CalculationErrorCodes.flowCalculateUncertaintyAndConfidenceLimitsError );
            anyFailure = true;
          }

          double baseBuildingVolume, baseCalculatedWatFlow, convertedWatFlow;
          // The volume goes to m3 and the stored flow back to Regression units, so the ACH helper
          // always receives the same fixed units.
          baseBuildingVolume = Conversion.UnitConvert( this.Volume, this.ResultsUnitSet.CubicUnit.UnitEnum, Units.M3 );
          convertedWatFlow = Conversion.UnitConvert( this.FlowAtACHRefResult, this.ResultsUnitSet.FlowUnit.UnitEnum, Units.Regression );
          baseCalculatedWatFlow = convertedWatFlow;

          if( baseBuildingVolume > 0 )
          {
            // The same pressure is passed to both pressure parameters, and testFlow is reused to
            // hold the ACH value.
            testFlow = DataSetResultsCalculator.ReturnACHAtReference( incomingReferencePa, baseBuildingVolume, baseCalculatedWatFlow, incomingReferencePa, SampleRegressionResult.CalculatedSlope );
            successfulCalcs = testFlow.HasValue;
          }
          else
          {
            // No positive volume: ACH becomes 0 below, the step still counts as successful, and
            // its limits are still computed.
            successfulCalcs = true;
          }
          if( successfulCalcs )
          {
            // testFlow is read only when the volume was positive.
            this.ACHResult = ( baseBuildingVolume > 0 ) ? testFlow.Value : 0;

            designResultFlowUncertainty = 1;
            // Combines VolumeMeasurementError with FlowAtACHRefUncertainty, which is 1 when the
            // flow confidence step failed.
            calcLCBool = DataSetResultsCalculator.CalculateACHConfidenceAndUncertainty( this.VolumeMeasurementError, this.FlowAtACHRefUncertainty, this.ACHResult, ref designResultFlowUncertainty, ref designResultLowerConfidence, ref designResultUpperConfidence );
            this.ACHUncertainty = calcLCBool ? designResultFlowUncertainty : 1;
            this.ACHLowerConfidence = calcLCBool ? designResultLowerConfidence : 0;
            this.ACHUpperConfidence = calcLCBool ? designResultUpperConfidence : ( ACHResult * 2 );
            if( !calcLCBool )
            {
              errorCodeList.Add( CalculationErrorCodes.achCalculateUncertaintyAndConfidenceLimitsError );
              anyFailure = true;
            }
          }
          else
          {
            // ACH could not be computed from a positive volume, so only the ACH values are reset
            // and the flow values above stay.
            errorCodeList.Add( CalculationErrorCodes.achCalculateATRefError );
            anyFailure = true;

            this.ACHResult = 0;
            this.ACHUncertainty = 1;
            this.ACHLowerConfidence = 0;
            this.ACHUpperConfidence = 0;
          }
        }
        else
        {
          // No flow at this pressure: both the ACH-reference flow and the ACH values are reset,
          // and the code reported is the flow code.
          errorCodeList.Add( CalculationErrorCodes.flowCalculatedSlopeAtZeroError );
          anyFailure = true;
          this.FlowAtACHRefResult = 0;
          this.FlowAtACHRefUncertainty = 1;
          this.FlowAtACHRefLowerConfidence = 0;
          this.FlowAtACHRefUpperConfidence = 0;
          this.ACHResult = 0;
          this.ACHUncertainty = 1;
          this.ACHLowerConfidence = 0;
          this.ACHUpperConfidence = 0;
        }
      }
      catch( Exception ex )
      {
        successfulCalcs = false;
        anyFailure = true;
        errorCodeList.Add( CalculationErrorCodes.achCalculateATRefError );
      }
      // Success requires the flow and, for a positive volume, the ACH value to succeed, with no
      // failed confidence step.
      if( successfulCalcs && !anyFailure )
      {
        errorCodeList.Add( CalculationErrorCodes.success );
      }
      return errorCodeList;
    }


    #endregion Protected Methods


    /// <summary>
    /// Asks the regression to convert its intercepts and their limits into aFlowUnitEnum and writes
    /// them through the ref parameters. Returns one code: success, regressionResultNull for a null
    /// or invalid regression (the refs are then untouched), or flowResultsCalcsError when the
    /// conversion reports false. No property of this object is assigned.
    /// </summary>
    public List<CalculationErrorCodes> ReturnRegressionValuesForFlowUnit( Units aFlowUnitEnum, ref double convertedInterceptCenv, ref double convertedInterceptCL, ref double convertedIntercept, ref double convCenvLowerConf, ref double convCenvUpperConf, ref double convCLLowerConf, ref double convCLUpperConf )
    {
      bool success = true;
      List<CalculationErrorCodes> errorCodeList = new List<CalculationErrorCodes>();

      if( this.SampleRegressionResult == null || !this.SampleRegressionResult.ResultValid )
      {
        errorCodeList.Add( CalculationErrorCodes.regressionResultNull );
        success = false;
      }
      else if( !this.SampleRegressionResult.TryCalculateUnitConvertedValues( aFlowUnitEnum, ref convertedInterceptCenv, ref convertedInterceptCL, ref convertedIntercept, ref convCenvLowerConf, ref convCenvUpperConf, ref convCLLowerConf, ref convCLUpperConf ) )
      {
        errorCodeList.Add( CalculationErrorCodes.flowResultsCalcsError );
        success = false;
      }

      if( success )
      {
        errorCodeList.Add( CalculationErrorCodes.success );
      }

      return errorCodeList;
    }

    /// <summary>
    /// Fills a display copy from this object. Pressures, measurement errors and ACH are copied as
    /// they are, while areas, volume, flows and leakage areas are converted from ResultsUnitSet to
    /// targetUnitSet. Per-area values are recomputed from the converted numbers, and their limits
    /// are recomputed from the regression and measurement errors. targetUnitSet is read without a
    /// null check, so one must be passed despite the default. isICCRESNET380 may be true only when
    /// the copy is the ICCRESNET380 type.
    /// </summary>
    protected virtual void CalculateValuesForTargetUnitSet( ref CalculationResultsObject newDisplayableResults, UnitSet targetUnitSet = null, bool isICCRESNET380 = false )
    {
      // Pressures are copied so the copy reports the pressures its values belong to.
      newDisplayableResults.ReferencePaFlow = this.ReferencePaFlow;
      newDisplayableResults.ReferencePaEQLA = this.ReferencePaEQLA;
      newDisplayableResults.ReferencePaEFLA = this.ReferencePaEFLA;
      newDisplayableResults.ReferencePaACH = this.ReferencePaACH;
      newDisplayableResults.ReferencePaFlowPerArea = this.ReferencePaFlowPerArea;

      newDisplayableResults.VolumeMeasurementError = this.VolumeMeasurementError;
      newDisplayableResults.AreaMeasurementError = this.AreaMeasurementError;
      newDisplayableResults.FloorAreaMeasurementError = this.FloorAreaMeasurementError;


      // ACH values are copied without passing through any unit set.
      newDisplayableResults.ACHResult = this.ACHResult;
      newDisplayableResults.ACHLowerConfidence = this.ACHLowerConfidence;
      newDisplayableResults.ACHUpperConfidence = this.ACHUpperConfidence;
      newDisplayableResults.ACHUncertainty = this.ACHUncertainty;

      // Areas and volume are converted, so the copy's building data match its own unit set.
      newDisplayableResults.EnvelopeArea = Conversion.UnitConvert( this.EnvelopeArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, targetUnitSet.SquareInputUnit.UnitEnum );
      newDisplayableResults.FloorArea = Conversion.UnitConvert( this.FloorArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, targetUnitSet.SquareInputUnit.UnitEnum );
      newDisplayableResults.ConditionedFloorArea = Conversion.UnitConvert( this.ConditionedFloorArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, targetUnitSet.SquareInputUnit.UnitEnum );
      newDisplayableResults.Volume = Conversion.UnitConvert( this.Volume, this.ResultsUnitSet.CubicUnit.UnitEnum, targetUnitSet.CubicUnit.UnitEnum );

      newDisplayableResults.FlowResult = Conversion.UnitConvert( this.FlowResult, this.ResultsUnitSet.FlowUnit.UnitEnum, targetUnitSet.FlowUnit.UnitEnum );
      newDisplayableResults.FlowUncertainty = this.FlowUncertainty; // no conversion for convidence level
      newDisplayableResults.FlowLowerConfidence = Conversion.UnitConvert( this.FlowLowerConfidence, this.ResultsUnitSet.FlowUnit.UnitEnum, targetUnitSet.FlowUnit.UnitEnum );
      newDisplayableResults.FlowUpperConfidence = Conversion.UnitConvert( this.FlowUpperConfidence, this.ResultsUnitSet.FlowUnit.UnitEnum, targetUnitSet.FlowUnit.UnitEnum );

      newDisplayableResults.FlowAtACHRefResult = Conversion.UnitConvert( this.FlowAtACHRefResult, this.ResultsUnitSet.FlowUnit.UnitEnum, targetUnitSet.FlowUnit.UnitEnum );
      newDisplayableResults.FlowAtACHRefUncertainty = this.FlowAtACHRefUncertainty; // no conversion for convidence level
      newDisplayableResults.FlowAtACHRefLowerConfidence = Conversion.UnitConvert( this.FlowAtACHRefLowerConfidence, this.ResultsUnitSet.FlowUnit.UnitEnum, targetUnitSet.FlowUnit.UnitEnum );
      newDisplayableResults.FlowAtACHRefUpperConfidence = Conversion.UnitConvert( this.FlowAtACHRefUpperConfidence, this.ResultsUnitSet.FlowUnit.UnitEnum, targetUnitSet.FlowUnit.UnitEnum );

      newDisplayableResults.FlowAtFlowPerAreaRefResult = Conversion.UnitConvert( this.FlowAtFlowPerAreaRefResult, this.ResultsUnitSet.FlowUnit.UnitEnum, targetUnitSet.FlowUnit.UnitEnum );
      newDisplayableResults.FlowAtFlowPerAreaRefUncertainty = this.FlowAtFlowPerAreaRefUncertainty;
      newDisplayableResults.FlowAtFlowPerAreaRefLowerConfidence = Conversion.UnitConvert( this.FlowAtFlowPerAreaRefLowerConfidence, this.ResultsUnitSet.FlowUnit.UnitEnum, targetUnitSet.FlowUnit.UnitEnum );
      newDisplayableResults.FlowAtFlowPerAreaRefUpperConfidence = Conversion.UnitConvert( this.FlowAtFlowPerAreaRefUpperConfidence, this.ResultsUnitSet.FlowUnit.UnitEnum, targetUnitSet.FlowUnit.UnitEnum );

      double envelopLeakageArea, floorLeakageArea, envelopFloorArea;
      // Divisors for the per-area flows, in the target permeability unit. For example, a converted
      // flow of 1000 over an area of 250 gives 4.
      envelopLeakageArea = Conversion.UnitConvert( this.EnvelopeArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, targetUnitSet.SquarePermeabilityUnit.UnitEnum );
      floorLeakageArea = Conversion.UnitConvert( this.FloorArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, targetUnitSet.SquarePermeabilityUnit.UnitEnum );
      envelopFloorArea = Conversion.UnitConvert( this.ConditionedFloorArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, targetUnitSet.SquarePermeabilityUnit.UnitEnum );

      // The zero guards test this object's stored areas, and the numerator is the already
      // converted flow.
      newDisplayableResults.FlowPerEnvelopeAreaResult = ( EnvelopeArea == 0 ) ? 0 : ( newDisplayableResults.FlowAtFlowPerAreaRefResult / envelopLeakageArea );
      newDisplayableResults.FlowPerEnvelopeAreaUncertainty = this.FlowPerEnvelopeAreaUncertainty;

      newDisplayableResults.FlowPerFloorAreaResult = ( FloorArea == 0 ) ? 0 : ( newDisplayableResults.FlowAtFlowPerAreaRefResult / floorLeakageArea );
      newDisplayableResults.FlowPerFloorAreaUncertainty = this.FlowPerFloorAreaUncertainty;

      newDisplayableResults.FlowPerConditionedFloorAreaResult = ( ConditionedFloorArea == 0 ) ? 0 : ( newDisplayableResults.FlowAtFlowPerAreaRefResult / envelopFloorArea );
      newDisplayableResults.FlowPerConditionedFloorAreaUncertainty = this.FlowPerConditionedFloorAreaUncertainty;

      // Only the limits from the helper are copied. The per-area uncertainties stay those copied
      // from this object.
      double refCalcUncertainty, refLowerConf, refUpperConf;
      refCalcUncertainty = refLowerConf = refUpperConf = 0;

      // The envelope per-area flow is recomputed using AreaMeasurementError, and the floor and
      // conditioned floor areas using FloorAreaMeasurementError.
      this.CalculateFlowPerAreaUncertaintyAndConfidenceLimits( newDisplayableResults.FlowPerEnvelopeAreaResult, this.ReferencePaFlowPerArea, ref refCalcUncertainty, ref refLowerConf, ref refUpperConf );
      newDisplayableResults.FlowPerEnvelopeAreaLowerConfidence = refLowerConf;
      newDisplayableResults.FlowPerEnvelopeAreaUpperConfidence = refUpperConf;

      this.CalculateFlowPerAreaUncertaintyAndConfidenceLimits( newDisplayableResults.FlowPerFloorAreaResult, this.ReferencePaFlowPerArea, ref refCalcUncertainty, ref refLowerConf, ref refUpperConf, this.FloorAreaMeasurementError );
      newDisplayableResults.FlowPerFloorAreaLowerConfidence = refLowerConf;
      newDisplayableResults.FlowPerFloorAreaUpperConfidence = refUpperConf;

      this.CalculateFlowPerAreaUncertaintyAndConfidenceLimits( newDisplayableResults.FlowPerConditionedFloorAreaResult, this.ReferencePaFlowPerArea, ref refCalcUncertainty, ref refLowerConf, ref refUpperConf, this.FloorAreaMeasurementError );
      newDisplayableResults.FlowPerConditionedFloorAreaLowerConfidence = refLowerConf;
      newDisplayableResults.FlowPerConditionedFloorAreaUpperConfidence = refUpperConf;


      // The same conversions as the flow divisors above, used here for the leakage-area ratios.
      double envelopLeakageArea2, floorLeakageArea2;
      envelopLeakageArea2 = Conversion.UnitConvert( this.EnvelopeArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, targetUnitSet.SquarePermeabilityUnit.UnitEnum );
      floorLeakageArea2 = Conversion.UnitConvert( this.FloorArea, this.ResultsUnitSet.SquareInputUnit.UnitEnum, targetUnitSet.SquarePermeabilityUnit.UnitEnum );
      

      // Leakage areas and their limits move from the source leakage unit to the target leakage
      // unit.
      newDisplayableResults.EQLAResult = Conversion.UnitConvert( this.EQLAResult, this.ResultsUnitSet.SquareLeakageUnit.UnitEnum, targetUnitSet.SquareLeakageUnit.UnitEnum );
      newDisplayableResults.EQLAUncertainty = this.EQLAUncertainty; // no conversion for convidence level
      newDisplayableResults.EQLALowerConfidence = Conversion.UnitConvert( this.EQLALowerConfidence, this.ResultsUnitSet.SquareLeakageUnit.UnitEnum, targetUnitSet.SquareLeakageUnit.UnitEnum );
      newDisplayableResults.EQLAUpperConfidence = Conversion.UnitConvert( this.EQLAUpperConfidence, this.ResultsUnitSet.SquareLeakageUnit.UnitEnum, targetUnitSet.SquareLeakageUnit.UnitEnum );

      newDisplayableResults.EFLAResult = Conversion.UnitConvert( this.EFLAResult, this.ResultsUnitSet.SquareLeakageUnit.UnitEnum, targetUnitSet.SquareLeakageUnit.UnitEnum );
      newDisplayableResults.EFLAUncertainty = this.EFLAUncertainty; // no conversion for convidence level
      newDisplayableResults.EFLALowerConfidence = Conversion.UnitConvert( this.EFLALowerConfidence, this.ResultsUnitSet.SquareLeakageUnit.UnitEnum, targetUnitSet.SquareLeakageUnit.UnitEnum );
      newDisplayableResults.EFLAUpperConfidence = Conversion.UnitConvert( this.EFLAUpperConfidence, this.ResultsUnitSet.SquareLeakageUnit.UnitEnum, targetUnitSet.SquareLeakageUnit.UnitEnum );

      // Numerator and divisor are both in target units, and a zero stored area gives 0.
      newDisplayableResults.EQLAPerEnvelopeAreaResult = ( EnvelopeArea == 0 ) ? 0 : newDisplayableResults.EQLAResult / envelopLeakageArea2;
      newDisplayableResults.EFLAPerEnvelopeAreaResult = ( EnvelopeArea == 0 ) ? 0 : newDisplayableResults.EFLAResult / envelopLeakageArea2;

      newDisplayableResults.EQLAPerFloorAreaResult = ( FloorArea == 0 ) ? 0 : newDisplayableResults.EQLAResult / floorLeakageArea2;
      newDisplayableResults.EFLAPerFloorAreaResult = ( FloorArea == 0 ) ? 0 : newDisplayableResults.EFLAResult / floorLeakageArea2;

      newDisplayableResults.EQLAPerEnvelopeAreaUncertainty = this.EQLAPerEnvelopeAreaUncertainty;
      newDisplayableResults.EFLAPerEnvelopeAreaUncertainty = this.EFLAPerEnvelopeAreaUncertainty;

      newDisplayableResults.EQLAPerFloorAreaUncertainty = this.EQLAPerFloorAreaUncertainty;
      newDisplayableResults.EFLAPerFloorAreaUncertainty = this.EFLAPerFloorAreaUncertainty;

      // Separate EQLA and EFLA outputs are each overwritten by the next call of their kind, and
      // only their limits are copied to the display copy.
      double eqlaCalcUncertainty, eqlaLowerConf, eqlaUpperConf;
      eqlaCalcUncertainty = eqlaLowerConf = eqlaUpperConf = 0;

      double eflaCalcUncertainty, eflaLowerConf, eflaUpperConf;
      eflaCalcUncertainty = eflaLowerConf = eflaUpperConf = 0;

      //Caculate Per Envelope Area Uncertainty, Lower, and Upper Confidence Limits 
      CalculateELAPerAreaUncertaintyAndConfidenceLimits( newDisplayableResults.EQLAPerEnvelopeAreaResult, this.EQLAUncertainty, this.AreaMeasurementError, ref eqlaCalcUncertainty, ref eqlaLowerConf, ref eqlaUpperConf );
      newDisplayableResults.EQLAPerEnvelopeAreaLowerConfidence = eqlaLowerConf;
      newDisplayableResults.EQLAPerEnvelopeAreaUpperConfidence = eqlaUpperConf;

      CalculateELAPerAreaUncertaintyAndConfidenceLimits( newDisplayableResults.EFLAPerEnvelopeAreaResult, this.EFLAUncertainty, this.AreaMeasurementError, ref eflaCalcUncertainty, ref eflaLowerConf, ref eflaUpperConf );
      newDisplayableResults.EFLAPerEnvelopeAreaLowerConfidence = eflaLowerConf;
      newDisplayableResults.EFLAPerEnvelopeAreaUpperConfidence = eflaUpperConf;

      //Calculate Per Floor Area Uncertainty, Lower, and Upper Confidence Limits 
      CalculateELAPerAreaUncertaintyAndConfidenceLimits( newDisplayableResults.EQLAPerFloorAreaResult, this.EQLAUncertainty, this.FloorAreaMeasurementError, ref eqlaCalcUncertainty, ref eqlaLowerConf, ref eqlaUpperConf );
      newDisplayableResults.EQLAPerFloorAreaLowerConfidence = eqlaLowerConf;
      newDisplayableResults.EQLAPerFloorAreaUpperConfidence = eqlaUpperConf;

      CalculateELAPerAreaUncertaintyAndConfidenceLimits( newDisplayableResults.EFLAPerFloorAreaResult, this.EFLAUncertainty, this.FloorAreaMeasurementError, ref eflaCalcUncertainty, ref eflaLowerConf, ref eflaUpperConf );
      newDisplayableResults.EFLAPerFloorAreaLowerConfidence = eflaLowerConf;
      newDisplayableResults.EFLAPerFloorAreaUpperConfidence = eflaUpperConf;

      // The cast relies on ReturnCalculationResultsInDisplayUnits having built the ICCRESNET380
      // type whenever this flag is set. The value passed is this object's EFLAPerFloorAreaResult
      // in source units, not the converted one.
      if( isICCRESNET380 )
      {
        ( newDisplayableResults as ICCRESNET380_CalculationResultsObject).ReCalculateSLA_NLA( this.EFLAPerFloorAreaResult );
      }
    }


    /// <summary>
    /// Combines a whole-area ELA uncertainty with a measurement error into a per-area uncertainty,
    /// then derives limits around theELAPerAreaResult, all through the ref parameters. The second
    /// call's result replaces the first, so the returned code follows the confidence step. Any
    /// failure or exception returns eflaCalculateUncertaintyAndConfidenceLimitsError, whether the
    /// caller works on EQLA or EFLA.
    /// </summary>
    protected CalculationErrorCodes CalculateELAPerAreaUncertaintyAndConfidenceLimits(double theELAPerAreaResult, double theELAUncertainty, double measurementError, ref double elaPerAreaUncertainty, ref double lowerConfidence, ref double upperConfidence)
    {
      bool bIsValid = false;

      try
      {
        bIsValid = DataSetResultsCalculator.CalculateELAPerAreaUncertainty(theELAUncertainty, measurementError, ref elaPerAreaUncertainty);

        bIsValid = DataSetResultsCalculator.CalculateUpperAndLowerConfidences(elaPerAreaUncertainty, theELAPerAreaResult, ref lowerConfidence, ref upperConfidence);
      }
      catch (Exception ex)
      {
        bIsValid = false;
      }

      if (!bIsValid)
      {
        return CalculationErrorCodes.eflaCalculateUncertaintyAndConfidenceLimitsError;
      }

      return CalculationErrorCodes.success;
    }

    /// <summary>
    /// Computes the per-area flow uncertainty at the given pressure, then its limits. Both steps
    /// must succeed for the result to be success. AreaMeasurementError is the error used unless another is given.
    /// </summary>
    protected CalculationErrorCodes CalculateFlowPerAreaUncertaintyAndConfidenceLimits( double theFlowPerArea, double incomingReferencePressure, ref double permeabilityUncertainty, ref double lowerConfidence, ref double upperConfidence, double? areaMeasurementError = null )
    {
      bool bIsValid = false;

      try
      {
        // The uncertainty is taken from the regression at the given pressure, not from any stored
        // result uncertainty.
        bIsValid = DataSetResultsCalculator.CalculateFlowPerAreaUncertainty( incomingReferencePressure, this.SampleRegressionResult, areaMeasurementError ?? this.AreaMeasurementError, ref permeabilityUncertainty );

        // The && skips the confidence step when the uncertainty step fails, leaving the limits as
        // they were passed in.
        bIsValid = bIsValid && DataSetResultsCalculator.CalculateUpperAndLowerConfidences( permeabilityUncertainty, theFlowPerArea, ref lowerConfidence, ref upperConfidence );
      }
      catch( Exception ex )
      {
        bIsValid = false;
      }
      if( !bIsValid )
      {
        // Failures and exceptions both map to flowPerEnvelopeAreaUncertaintyCalcError, whichever
        // area is involved.
        return CalculationErrorCodes.flowPerEnvelopeAreaUncertaintyCalcError;
      }

      return CalculationErrorCodes.success;
    }
  }
}
