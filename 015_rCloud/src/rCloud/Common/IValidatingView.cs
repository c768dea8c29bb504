/*
 * Two contracts: a view that checks its validating fields and lists errors, and a field that
 * validates itself and exposes IsValid.
 */
using System.Collections.Generic;

namespace rCloud.Common
{
    public interface IValidatingView
    {
        bool AreValidatingFieldsValid();
        List<string> GetValidationErrors();
    }

    public interface IValidatingInputField
    {
        bool IsValid { get; set; }
        void Validate();
    }
}
