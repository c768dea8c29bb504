/*
 * Checks the text of an input field against the checks whose flag bits are set in Format, and sets
 * the field's IsValid flag. Validate runs the checks in a fixed order and stops at the first
 * failure, which calls MarkInvalid with that check's message; if every check passes it calls
 * MarkValid. Subclasses supply the text through GetFieldValue and may override MarkInvalid and
 * MarkValid to show the message, since the base versions only set Field.IsValid. Blank text is
 * reported only by the NonEmpty check, and the numeric checks skip it.
 */
using System;
using System.Text.RegularExpressions;
using rCloudMobile.Droid;
using DataFormatter = rCloud.DataManagement.TranslationManager;

namespace rCloud.Common
{
    /// <summary>
    /// Wrapper class for the validation errors.
    /// </summary>
    public abstract class TextValidationHandler<TextInputControl> where TextInputControl :
        IValidatingInputField
    {
        #region << PROPERTIES >>
        /// <summary>
        /// The control whose IsValid flag is written by MarkValid and MarkInvalid; it is set once,
        /// by the constructor.
        /// </summary>
        protected TextInputControl Field;

        /// <summary>
        /// Enum with the validation strings that should be applied.
        /// </summary>
        public ValidationChecks Format { get; set; }

        /// <summary>
        /// These defaults are read from App.AppStrings when the handler is created; callers can
        /// replace them before calling Validate.
        /// </summary>
        public string NonEmptyErrorMessage { get; set; } =
            App.AppStrings.Errors.CannotBeEmpty;

        /// <summary>
        /// Shared by all three numeric checks, so they report the same text whichever one fails.
        /// </summary>
        public string NumericErrorMessage { get; set; } =
            App.AppStrings.Errors.Invalid;

        /// <summary>
        /// Used by the equals-pattern check and all of the complex checks, which have no message of
        /// their own.
        /// </summary>
        public string DefaultErrorMessage { get; set; } =
            App.AppStrings.ButtonsAndDialogs.Error;

        /// <summary>
        /// The maximum length of the password.
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// The required minimum number of characters in the password.
        /// </summary>
        public int MinLength { get; set; }

        /// <summary>
        /// Used for regular expression validation checks.
        /// </summary>
        public string Pattern { get; set; }

        /// <summary>
        /// Error message of the specific length failed test.
        /// </summary>
        public string SpecificLengthErrorMessage { get; set; }

        /// <summary>
        /// Error message of the pattern failed test.
        /// </summary>
        public string PatternErrorMessage { get; set; }

        /// <summary>
        /// Error message of the minimum length failed test.
        /// </summary>
        public string MinLengthErrorMessage { get; set; }

        /// <summary>
        /// Error message of any validation failed test.
        /// </summary>
        public string ValidationMessage { get; set; }
        #endregion

        #region << CONSTRUCTOR >>
        public TextValidationHandler(TextInputControl field)
        {
            Field = field;
            DefaultErrorMessage = App.AppStrings.ButtonsAndDialogs.Error;
        }
        #endregion

        #region << METHODS >>
        /// <summary>
        /// Each check returns true when its flag is clear or the text passes it. The first false
        /// ends validation, so only one message is ever reported, and the order of the calls sets
        /// which message wins when several checks would fail.
        /// </summary>
        internal void Validate()
        {
            // Format is read once, so every check in this run sees the same flags.
            ValidationChecks format = Format;
            bool isEmpty;

            // isEmpty is computed here even when NonEmpty is not requested, because the three
            // numeric checks use it to let a blank optional field pass.
            if (!ValidateNonEmpty(format, out isEmpty))
                return;

            if (!ValidateNumeric(format, isEmpty))
                return;

            if (!ValidatePositiveNumeric(format, isEmpty))
                return;

            if (!ValidateNonNegativeNumeric(format, isEmpty))
                return;

            // The length, pattern and complex checks do not use isEmpty, so blank text is still
            // checked against them.
            if (!ValidateSpecificLength(format))
                return;

            if (!ValidateMinLength(format))
                return;

            if (!ValidateMatchesRegexPattern(format))
                return;

            if (!ValidateEqualsPattern(format))
                return;

            if (!ValidateIncludesLowercase(format))
                return;

            if (!ValidateIncludesUppercase(format))
                return;

            if (!ValidateIncludesDigits(format))
                return;

            if (!ValidateIncludesSymbols(format))
                return;

            if (!ValidateNoDoubles(format))
                return;

            MarkValid();
        }

        /// <summary>
        /// Called again by each check that needs the text, so it is read several times during one
        /// Validate.
        /// </summary>
        protected abstract string GetFieldValue();

        /// <summary>
        /// The base version ignores errorMessage; an override must display it if the user should
        /// see it.
        /// </summary>
        protected virtual void MarkInvalid(string errorMessage)
        {
            Field.IsValid = false;
        }

        protected virtual void MarkValid()
        {
            Field.IsValid = true;
        }

        #region BASIC CHECKS

        private bool ValidateNonEmpty(ValidationChecks format, out bool isEmpty)
        {
            bool checkForNonEmpty = (format & ValidationChecks.NonEmpty) != 0;
            // Whitespace-only text counts as empty, so "   " fails NonEmpty just as "" does.
            isEmpty = string.IsNullOrWhiteSpace(GetFieldValue());

            if (checkForNonEmpty && isEmpty)
            {
                MarkInvalid(NonEmptyErrorMessage);
                return false;
            }

            return true;
        }

        private bool ValidateNumeric(ValidationChecks format, bool isEmpty)
        {
            if ((format & ValidationChecks.Numeric) != 0 && !isEmpty && !IsNumeric())
            {
                MarkInvalid(NumericErrorMessage);
                return false;
            }

            return true;
        }

        private bool ValidatePositiveNumeric(ValidationChecks format, bool isEmpty)
        {
            bool checkForPositiveNumeric = (format & ValidationChecks.PositiveNumeric) != 0;
            bool isPositiveNumeric = false;
            if (checkForPositiveNumeric)
            {
                // The text is only parsed when the flag is set.
                isPositiveNumeric = IsPositiveNumeric();
            }
            if (checkForPositiveNumeric && !isEmpty && !isPositiveNumeric)
            {
                MarkInvalid(NumericErrorMessage);
                return false;
            }

            return true;
        }

        private bool ValidateNonNegativeNumeric(ValidationChecks format, bool isEmpty)
        {
            if ((format & ValidationChecks.NonNegativeNumeric) != 0
                && !isEmpty
                && !IsNonNegativeNumeric())
            {
                MarkInvalid(NumericErrorMessage);
                return false;
            }

            return true;
        }

        private bool ValidateSpecificLength(ValidationChecks format)
        {
            // Despite the property name, this requires the length to equal MaxLength exactly, and
            // a MaxLength of zero or less turns the check off. With MaxLength 4, "123" (length 3)
            // fails and "12345" fails too.
            if ((format & ValidationChecks.SpecificLength) != 0 && MaxLength > 0 &&
                MaxLength != GetFieldValue().Length)
            {
                // The message is used as a composite format string with MaxLength as {0}; a null
                // message gives an empty error text.
                string error = string.Format(SpecificLengthErrorMessage ?? "", MaxLength);
                MarkInvalid(error);
                return false;
            }

            return true;
        }

        private bool ValidateMinLength(ValidationChecks format)
        {
            // With MinLength 8, "abc" fails because 8 > 3; a MinLength of zero or less can never
            // fail.
            if ((format & ValidationChecks.MinLength) != 0 && MinLength > GetFieldValue().Length)
            {
                string error = string.Format(MinLengthErrorMessage ?? "", MinLength);
                MarkInvalid(error);
                return false;
            }

            return true;
        }

        private bool ValidateMatchesRegexPattern(ValidationChecks format)
        {
            var hasFormatMatchesPattern = (format & ValidationChecks.MatchesRegexPattern) != 0;
            string pattern = Pattern;

            // A null Pattern turns this check off even when the flag is set.
            if (hasFormatMatchesPattern && pattern != null)
            {
                // IsMatch succeeds on a match anywhere in the text unless the pattern is anchored,
                // so the pattern \d accepts "a1b".
                if (!Regex.IsMatch(GetFieldValue(), pattern))
                {
                    string error = string.Format(PatternErrorMessage ?? "", pattern);
                    MarkInvalid(error);
                    return false;
                }
            }

            return true;
        }

        private bool ValidateEqualsPattern(ValidationChecks format)
        {
            var hasFormatEqualsPattern = (format & ValidationChecks.EqualsPattern) != 0;
            string pattern = Pattern;

            if (hasFormatEqualsPattern && pattern != null)
            {
                // Ordinal comparison, so case and every character must match exactly.
                if (!GetFieldValue().Equals(pattern, StringComparison.Ordinal))
                {
                    MarkInvalid(DefaultErrorMessage);
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region COMPLEX CHECKS

        /// <summary>
        /// Each complex check succeeds at the first qualifying character and fails only after
        /// scanning the whole text, so empty text fails any complex check whose flag is set.
        /// </summary>
        private bool ValidateIncludesLowercase(ValidationChecks format)
        {
            if ((format & ValidationChecks.IncludesLowercase) != 0)
            {
                string fieldValue = GetFieldValue();

                for (int i = 0; i < fieldValue.Length; i++)
                {
                    if (char.IsLower(fieldValue, i))
                    {
                        return true;
                    }
                }

                MarkInvalid(DefaultErrorMessage);
                return false;
            }

            return true;
        }

        private bool ValidateIncludesUppercase(ValidationChecks format)
        {
            if ((format & ValidationChecks.IncludesUppercase) != 0)
            {
                string fieldValue = GetFieldValue();

                for (int i = 0; i < fieldValue.Length; i++)
                {
                    if (char.IsUpper(fieldValue, i))
                    {
                        return true;
                    }
                }

                MarkInvalid(DefaultErrorMessage);
                return false;
            }

            return true;
        }

        private bool ValidateIncludesDigits(ValidationChecks format)
        {
            if ((format & ValidationChecks.IncludesDigits) != 0)
            {
                string fieldValue = GetFieldValue();

                for (int i = 0; i < fieldValue.Length; i++)
                {
                    if (char.IsDigit(fieldValue, i))
                    {
                        return true;
                    }
                }

                MarkInvalid(DefaultErrorMessage);
                return false;
            }

            return true;
        }

        private bool ValidateIncludesSymbols(ValidationChecks format)
        {
            if ((format & ValidationChecks.IncludesSymbol) != 0)
            {
                string fieldValue = GetFieldValue();

                for (int i = 0; i < fieldValue.Length; i++)
                {
                    // Either category counts, so "+" (a symbol) and "!" (punctuation) both satisfy
                    // this check.
                    if (char.IsSymbol(fieldValue, i) || char.IsPunctuation(fieldValue, i))
                    {
                        return true;
                    }
                }

                MarkInvalid(DefaultErrorMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails when some run of j characters starting at i is followed at once by the same run.
        /// Only pairs whose second copy ends before the last character are compared: for "aab", i =
        /// 0 and j = 1 gives 0 + 2 &lt; 3, and 'a' equals 'a', so the text is rejected.
        /// </summary>
        private bool ValidateNoDoubles(ValidationChecks format)
        {
            if ((format & ValidationChecks.NoDoubles) != 0)
            {
                string fieldValue = GetFieldValue();

                for (int i = 0; i < fieldValue.Length; i++)
                {
                    // j is the length of the repeated run; the loop condition also keeps i + j + k
                    // inside the string.
                    for (int j = 1; i + (j * 2) < fieldValue.Length; j++)
                    {
                        bool match = true;

                        for (int k = 0; k < j; k++)
                        {
                            if (fieldValue[i + k] != fieldValue[i + j + k])
                            {
                                match = false;
                                break;
                            }
                        }

                        if (match)
                        {
                            MarkInvalid(DefaultErrorMessage);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        #endregion

        #region HELPERS

        /// <summary>
        /// NumberStyles.Number allows a leading or trailing sign, group separators and a decimal
        /// point but no exponent, and the separators come from the DataFormatter culture, so "1,5"
        /// reads as 1.5 where the comma is the decimal separator.
        /// </summary>
        private bool IsNumeric()
        {
            double value;
            return DoubleHelper.TryParseIfNotEmpty(
                GetFieldValue(),
                System.Globalization.NumberStyles.Number,
                DataFormatter.CurrentCulture.NumberFormat,
                out value);
        }

        private bool IsPositiveNumeric()
        {
            double value;

            // Zero fails here but passes the non-negative check, so "0" is rejected only by
            // PositiveNumeric.
            return DoubleHelper.TryParseIfNotEmpty(
                GetFieldValue(),
                System.Globalization.NumberStyles.Number,
                DataFormatter.CurrentCulture.NumberFormat,
                out value) && value > 0;
        }

        private bool IsNonNegativeNumeric()
        {
            double value;
            // Negative values such as "-2" fail; a value that does not parse fails as well, just
            // as in IsNumeric.
            return DoubleHelper.TryParseIfNotEmpty(
                GetFieldValue(),
                System.Globalization.NumberStyles.Number,
                DataFormatter.CurrentCulture.NumberFormat,
                out value) && value >= 0;
        }

        #endregion
        #endregion
    }
}
