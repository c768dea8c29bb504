/*
 * Adapts the shared text validation to ValidatingTextInputEditText. It validates on every text
 * change, reads the field's text, and mirrors the valid or invalid state onto the error text of an
 * enclosing TextInputLayout.
 */
using Android.Widget;
using Google.Android.Material.TextField;
using rCloud.Common;

namespace rCloudMobile.Droid.Common
{
    public class ValidatingTextInputEditTextValidationHandler : TextValidationHandler<ValidatingTextInputEditText>
    {
        public ValidatingTextInputEditTextValidationHandler(ValidatingTextInputEditText editText) : base(editText)
        {
            editText.TextChanged += EditText_TextChanged;
        }

        private void EditText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            Validate();
        }

        protected override string GetFieldValue()
        {
            return Field.Text;
        }

        protected override void MarkInvalid(string errorMessage)
        {
            base.MarkInvalid(errorMessage);

            // Only a TextInputLayout found through ParentForAccessibility shows the message;
            // otherwise only the base marking applies.
            if (Field.ParentForAccessibility is TextInputLayout textInputLayout)
            {
                // An empty message falls back to DefaultErrorMessage.
                if (string.IsNullOrEmpty(errorMessage))
                    errorMessage = DefaultErrorMessage;

                textInputLayout.Error = errorMessage;
            }
        }

        protected override void MarkValid()
        {
            base.MarkValid();

            if (Field.ParentForAccessibility is TextInputLayout textInputLayout)
                textInputLayout.Error = null;
        }
    }
}
