/*
 * Carries the outcome of saving a test's data plus, optionally, whether its photos were saved.
 */
namespace rCloud.DataManagement
{
    public class TestSaveResult
    {
        public EnumDataSaveResult TestDataSaved { get; set; }
        /// <summary>
        /// Null when no photo result was given, which is distinct from false.
        /// </summary>
        public bool? PhotosSaved { get; set; }

        public TestSaveResult(EnumDataSaveResult testSaved, bool? photosSaved = null)
        {
            TestDataSaved = testSaved;
            PhotosSaved = photosSaved;
        }

        public override string ToString()
        {
            return $"{{TestDataSaved:{TestDataSaved.ToString()}, PhotosSaved:{PhotosSaved}}}";
        }
    }
}
