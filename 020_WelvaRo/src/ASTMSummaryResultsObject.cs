/*
 * Extends the summary results object with a building height in metres that starts at 3.0. The
 * write-only setter ignores any value of zero or less, so the 3.0 default remains.
 */
using System.Collections.Generic;

namespace WelvaRo
{
    public class ASTMSummaryResultsObject : SummaryResultsObject
    {
        #region Private Fields

        double _BuildingHeight_m = 3.0;

        #endregion Private Fields


        #region Constructors
        public ASTMSummaryResultsObject(List<TestDataSetObject> allSets) : base(allSets)
        {

        }
        #endregion Constructors

        #region Properties

        public double BuildingHeight_m { set { if (value > 0) { _BuildingHeight_m = value; } } }

        #endregion Properties
    }
}
