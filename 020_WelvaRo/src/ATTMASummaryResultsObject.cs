/*
 * Hands the test sets to the base summary results object and adds no members of its own.
 */
using System.Collections.Generic;

namespace WelvaRo
{
    public class ATTMASummaryResultsObject : SummaryResultsObject
    {
        #region Constructors
        public ATTMASummaryResultsObject(List<TestDataSetObject> allSets) : base(allSets)
        {

        }
        #endregion Constructors

    }
}
