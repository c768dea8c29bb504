using System.Collections.Generic;
using System.Linq;

namespace rCloud.Common
{
    /// <summary>
    /// Outcome of the checks run before a test is submitted: one flag per check, ready only when
    /// every flag is true, and the error texts collected on the way.
    /// </summary>
    public class TestSubmissionReadyResult
    {
        private readonly bool[] _checks;

        public bool ReadyToSubmit { get { return _checks.All(c => c); } }
        public string[] Errors { get; }

        public TestSubmissionReadyResult(bool check1, bool check2, bool check3, bool check4, bool check5, bool check6,
            bool check7, bool check8, bool check9, bool check10, bool check11, List<string> errors)
        {
            _checks = new[] { check1, check2, check3, check4, check5, check6, check7, check8, check9, check10, check11 };
            Errors = errors?.ToArray() ?? new string[0];
        }
    }
}
