using System.Collections.Generic;
using System.Linq;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("rCloudDroid.Tests.ByFirstTest", "rCloudDroid.Tests")]

namespace rCloudDroid.Tests
{
    /// <summary>
    /// The screen test classes share the one app of the process: they run in the order of their
    /// first test's name (A1 signs in from the splash screen, so it comes first).
    /// </summary>
    public class ByFirstTest : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections) =>
            collections.OrderBy(c => typeof(ByFirstTest).Assembly.GetType(c.DisplayName.Split(' ').Last())?.GetMethods()
                .Where(m => m.IsDefined(typeof(FactAttribute), true)).Min(m => m.Name) ?? c.DisplayName);
    }
}
