/*
 * Subclass of SummaryResultsObject for ISO 9972 results that adds no data of its own. Its
 * display-unit conversion hands the work to the base class and wraps the result with the copy
 * constructor, so callers get this type back.
 */
using CommonCalcApp;
using ZennoLia;
using System.Collections.Generic;

namespace WelvaRo
{
    public class ISO9972SummaryResultsObject : SummaryResultsObject
    {
        public ISO9972SummaryResultsObject(List<TestDataSetObject> allSets)
            : base(allSets)
        {
        }

        public ISO9972SummaryResultsObject(SummaryResultsObject anObject) : base(anObject)
        {

        }
        protected override void ClearResults()
        {
            base.ClearResults();
        }

        public  ISO9972SummaryResultsObject ReturnSummaryResultsInDisplayUnits(UnitSet targetUnitSet = null)
        {
            if (targetUnitSet == null)
            {
                UnitSet useUseSet = this.SummaryUnitSetForDisplay;
            }
            // The base class converts the values, and the copy constructor rewraps them as this
            // subtype.
            return new ISO9972SummaryResultsObject(base.ReturnSummaryResultsInDisplayUnits(targetUnitSet));
        }
    }
}
