using System;

namespace rCloud.Common
{
    /// <summary>
    /// Checks a validating text field applies; flags combine. The values are those of the
    /// validationFormat attribute in the Android layouts (attrs.xml).
    /// </summary>
    [Flags]
    public enum ValidationChecks
    {
        None = 0,
        NonEmpty = 1,
        Numeric = 2,
        PositiveNumeric = 4,
        NonNegativeNumeric = 8,
        SpecificLength = 16,
        MinLength = 32,
        MatchesRegexPattern = 64,
        EqualsPattern = 128,
        IncludesLowercase = 256,
        IncludesUppercase = 512,
        IncludesDigits = 1024,
        IncludesSymbol = 2048,
        NoDoubles = 4096,
        NonEmptyPositiveNumeric = NonEmpty | PositiveNumeric
    }
}
