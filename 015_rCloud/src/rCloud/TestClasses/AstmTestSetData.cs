/*
 * Groups the data of one test set: static-pressure points taken before and after the target
 * points, timing and variability figures, a depressurize flag and a regression object.
 * StaticPressureCorrection pools the averages of the before and after points and returns their
 * mean. The constructor starts every list empty and every number at zero, so the getter can read
 * the lists unless a caller sets them to null.
 */
using System.Collections.Generic;
using System.Linq;
using CommonCalcApp;

namespace rCloud.TestClasses
{
    public class AstmTestSetData
    {
        public List<AstmStaticPointInfo> StaticInfoPointsBefore { get; set; }
        public List<AstmTargetPointInfo> TargetInfoPoints { get; set; }
        public List<AstmStaticPointInfo> StaticInfoPointsAfter { get; set; }

        public double TotalTimeStaticPressureMeasuredBefore { get; set; }
        public double TotalTimeStaticPressureMeasuredAfter { get; set; }
        public double AvgSecondsEachFlowPointMeasuredFor { get; set; }
        public Regression PressurizeSampleRegression { get; private set; }

        public int VariabilityOfStaticPressurePointsBefore { get; set; }
        public int VariabilityOfStaticPressurePointsAfter { get; set; }

        public bool IsDepressurize { get; set; }
        
        /// <summary>
        /// Plain mean of the point averages, not weighted by reading count or duration; e.g. before
        /// 10.0 and 12.0, after 14.0 gives 12.0. Returns 0 when both lists are empty, because
        /// Average throws on an empty sequence.
        /// </summary>
        public double StaticPressureCorrection 
        {
            get 
            {
                List<double> allStaticPressurePoints = new List<double>();

                if(StaticInfoPointsBefore.Count > 0)
                { allStaticPressurePoints.AddRange(StaticInfoPointsBefore.Select(b => b.AverageStaticPressure)); } 

                if(StaticInfoPointsAfter.Count > 0)
                { allStaticPressurePoints.AddRange(StaticInfoPointsAfter.Select(b => b.AverageStaticPressure)); }

                if(allStaticPressurePoints.Count > 0)
                {
                    return allStaticPressurePoints.Average();
                        }
                return 0;
            } 
        }

        public AstmTestSetData()
        {
            TotalTimeStaticPressureMeasuredBefore = 0;
            TotalTimeStaticPressureMeasuredAfter = 0;
            AvgSecondsEachFlowPointMeasuredFor = 0;

            VariabilityOfStaticPressurePointsBefore = 0;
            VariabilityOfStaticPressurePointsAfter = 0;

            IsDepressurize = false;

            StaticInfoPointsBefore = new List<AstmStaticPointInfo>();
            TargetInfoPoints = new List<AstmTargetPointInfo>();
            StaticInfoPointsAfter = new List<AstmStaticPointInfo>();
            // Only the constructor assigns the regression, since its setter is private.
            PressurizeSampleRegression = new Regression();
        }
    }
}
