/*
 * Models one compliance item of a test template and keeps its pass state and display text in step
 * with user input. An item is plain (confirmed or not), multiple-choice, or a free-text entry.
 * Setting SelectedChoiceIndex or UserEnteredString recomputes IsInCompliance; its setter then
 * rebuilds ComplianceResultString, and each step raises a change notification for bound views.
 * Because the setters call into each other, the order of assignments matters: the constructor and
 * Clone both assign IsInCompliance before the mode flags, so that first pass takes the plain
 * confirmed/not-confirmed branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;

namespace rCloud.TestClasses
{
    /// <summary>
    /// Can be set by iecc as a definiton of what level of compliance a group of requirements is satisfying
    /// </summary>
    public class ComplianceRequirement : ObservableObject
    {
        /// <summary>
        /// Looked up through the app locator on every access rather than stored, so the confirmed
        /// and not-confirmed texts come from the current TestResults view model.
        /// </summary>
        static rCloud.StringClasses.TestResultsStrings VMStrings => rCloudMobile.Droid.App.Locator.TestResults.VMStrings;

        public string Description { get; set; }
        public bool IsMultiChoice { get; set; }
        public List<string> Choices { get; set; }

        public bool HasSubDescriptions { get; set; }
        public List<string> SubDescriptions { get; set; }

        public bool IsUserEntryString { get; set; }

        public const string IsInCompliancePropertyName = "IsInCompliance";
        private bool _isInCompliance;
        /// <summary>
        /// The setter has no equality check, so every assignment, even of the same value, rebuilds
        /// ComplianceResultString and raises a notification. The field is written before
        /// SetInComplianceResultString runs because that method reads the IsInCompliance property
        /// for the plain case.
        /// </summary>
        public bool IsInCompliance
        {
            get { return _isInCompliance; }
            set
            {
                _isInCompliance = value;
                SetInComplianceResultString(value);

                RaisePropertyChanged(IsInCompliancePropertyName);
            }
        }

        public const string SelectedChoiceIndexPropertyName = "SelectedChoiceIndex";

        private int _selectedChoiceIndex;
        /// <summary>
        /// Indexes Choices for multiple-choice requirements. Assigning the current value returns
        /// early and runs no compliance check. Otherwise CheckSetIsInCompliance runs before the
        /// notification, so listeners see the updated pass state and result string.
        /// </summary>
        public int SelectedChoiceIndex
        {
            get { return _selectedChoiceIndex; }
            set
            {
                if (_selectedChoiceIndex == value)
                {
                    return;
                }

                _selectedChoiceIndex = value;
                CheckSetIsInCompliance();
                RaisePropertyChanged(SelectedChoiceIndexPropertyName);
            }
        }

        public const string UserEnteredStringPropertyName = "UserEnteredString";

        private string _userEnteredString = string.Empty;
        /// <summary>
        /// Starts as an empty string, not null. A changed value reruns CheckSetIsInCompliance. For
        /// a free-text requirement that passes only when the text has a non-whitespace character: "
        /// " fails, "R-3" passes, and the entered text becomes ComplianceResultString.
        /// </summary>
        public string UserEnteredString
        {
            get { return _userEnteredString; }
            set
            {
                if (_userEnteredString == value)
                {
                    return;
                }

                _userEnteredString = value;
                CheckSetIsInCompliance();
                RaisePropertyChanged(UserEnteredStringPropertyName);
            }
        }

        public const string ComplianceResultStringPropertyName = "ComplianceResultString";

        private string _complianceResultString = string.Empty;
        public string ComplianceResultString
        {
            get { return _complianceResultString; }
            set
            {
                if (_complianceResultString == value)
                {
                    return;
                }

                _complianceResultString = value;

                RaisePropertyChanged(ComplianceResultStringPropertyName);
            }
        }

        /// <summary>
        /// Throws ArgumentException when a mode flag is set but its list is null. The lists are
        /// copied with ToList, so later changes to the caller's sequences are not seen. When a flag
        /// is off, its list is left empty rather than null.
        /// </summary>
        public ComplianceRequirement(string description, bool isMultiChoice = false,
            IEnumerable<string> choices = null,
            bool hasSubDescriptions = false, IEnumerable<string> subDescriptions = null,
            bool isUserEntryString = false)
        {
            Description = description;

            IsInCompliance = false;
            IsMultiChoice = isMultiChoice;
            HasSubDescriptions = hasSubDescriptions;
            IsUserEntryString = isUserEntryString;

            if (isMultiChoice)
            {
                if (choices == null)
                {
                    throw new ArgumentException("choices can't be null if isMultiChoice is true");
                }

                Choices = choices.ToList();
                // The field already holds 0, so this assignment returns early and IsInCompliance
                // stays false. A new multiple-choice requirement starts on the first choice, which
                // counts as not compliant.
                SelectedChoiceIndex = 0;
            }
            else
            {
                Choices = new List<string>();
                // -1 differs from the field's 0, so the setter runs CheckSetIsInCompliance. For a
                // free-text requirement that sets IsInCompliance to false and
                // ComplianceResultString to the empty entered text.
                SelectedChoiceIndex = -1;
            }

            if (hasSubDescriptions)
            {
                if (subDescriptions == null)
                {
                    throw new ArgumentException("subDescriptions can't be null if hasSubDescriptions is true");
                }

                SubDescriptions = subDescriptions.ToList();
            }
            else
            {
                SubDescriptions = new List<string>();
            }
        }

        // For Deserialize
        public ComplianceRequirement()
        {
        }

        /// <summary>
        /// Returns a reset copy that keeps the descriptive settings but clears the pass state,
        /// choice and entry. Choices and SubDescriptions are assigned by reference, so the copy
        /// shares the same List instances as this object.
        /// </summary>
        public ComplianceRequirement Clone()
        {
            // Initializer assignments run in the order written. IsInCompliance is set while both
            // mode flags are still false, which gives the not-confirmed text. SelectedChoiceIndex
            // = 0 matches the field and does nothing. UserEnteredString = null differs from the
            // empty field, so CheckSetIsInCompliance runs with the flags now set: a free-text copy
            // ends with a null result string, and a multiple-choice copy takes Choices[0], which
            // needs Choices to be non-empty.
            var retVal = new ComplianceRequirement
            {
                Choices = Choices,
                Description = Description,
                HasSubDescriptions = HasSubDescriptions,
                IsInCompliance = false,
                IsMultiChoice = IsMultiChoice,
                IsUserEntryString = IsUserEntryString,
                SelectedChoiceIndex = 0,
                SubDescriptions = SubDescriptions,
                UserEnteredString = null
            };
            return retVal;
        }

        /// <summary>
        /// When both IsUserEntryString and IsMultiChoice are set, the multiple-choice test runs
        /// last and its result is kept. With neither set, nothing changes, so a plain requirement
        /// changes only by assigning IsInCompliance directly.
        /// </summary>
        private void CheckSetIsInCompliance()
        {
            if (IsUserEntryString)
            {
                IsInCompliance = !string.IsNullOrWhiteSpace(UserEnteredString);
            }

            if (IsMultiChoice)
            {
                //selecting a choice other than the first is considered a pass (arbitrary)
                IsInCompliance = SelectedChoiceIndex > 0;
            }
        }

        /// <summary>
        /// Free-text takes precedence, then multiple-choice; otherwise the confirmed or
        /// not-confirmed text is chosen from the current IsInCompliance value.
        /// </summary>
        private void SetInComplianceResultString(bool isCompliant)
        {
            if (IsUserEntryString)
            {
                ComplianceResultString = UserEnteredString;
                return;
            }

            if (IsMultiChoice)
            {
                // SelectedChoiceIndex must lie within Choices; -1 or an index past the end throws.
                // Example: with Choices ["No", "Yes"] and index 1, IsInCompliance is true and the
                // result string is "Yes".
                var detStr = Choices[SelectedChoiceIndex];
                ComplianceResultString = detStr;
                return;
            }

            ComplianceResultString = IsInCompliance
                                         ? VMStrings.Confirmed
                                         : VMStrings.NotConfirmed;
        }
    }
}
