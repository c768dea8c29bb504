/*
 * A Material text input field that checks its own text. Each constructor creates a
 * ValidatingTextInputEditTextValidationHandler bound to this view. The constructors that receive
 * XML attributes then read the validation format and any custom error messages into it. Validation
 * runs after every layout pass, and the handler also runs it on every text change.
 */
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using rCloud.Common;

namespace rCloudMobile.Droid.Common
{
    /// <summary>
    /// Fixes the Java class name that layout XML uses to inflate this view.
    /// </summary>
    [global::Android.Runtime.Register("rCloudMobile.Droid.Common.ValidatingTextInputEditText")]
    public class ValidatingTextInputEditText : Google.Android.Material.TextField.TextInputEditText, IValidatingInputField
    {
        private const string CLASSNAME = "ValidatingTextInputEditText";

        private ValidatingTextInputEditTextValidationHandler _validationHandler;

        /// <summary>
        /// Forwards to the handler, which every constructor creates, so reading or writing this
        /// needs no null check.
        /// </summary>
        public ValidationChecks ValidationFormat { get => _validationHandler.Format; set => _validationHandler.Format = value; }
        public bool IsValid { get; set; } = true;

        public ValidatingTextInputEditText(Context context) : base(context)
        {
            _validationHandler = new ValidatingTextInputEditTextValidationHandler(this);
        }

        public ValidatingTextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _validationHandler = new ValidatingTextInputEditTextValidationHandler(this);

            // Only the constructors that take attributes read XML. Views created from code or
            // through JNI keep the handler's own default format and messages.
            GetAttributes(context, attrs);
        }

        public ValidatingTextInputEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            _validationHandler = new ValidatingTextInputEditTextValidationHandler(this);

            GetAttributes(context, attrs);
        }

        public ValidatingTextInputEditText(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _validationHandler = new ValidatingTextInputEditTextValidationHandler(this);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            // Validating after each layout shows the error state for text that was set before any
            // typing.
            Validate();
        }

        private void GetAttributes(Context context, IAttributeSet attrs)
        {
            TypedArray typedArray = null;
            try
            {
                typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.ValidatingTextInputEditText, 0, 0);

                // An absent validationFormat attribute gives 0, which is cast to ValidationChecks
                // below.
                int validationFormat = typedArray.GetInt(Resource.Styleable.ValidatingTextInputEditText_validationFormat, 0);

                string nonEmptyErrMsg = typedArray.GetString(Resource.Styleable.ValidatingTextInputEditText_non_empty_err_msg);
                string numericErrMsg = typedArray.GetString(Resource.Styleable.ValidatingTextInputEditText_numeric_err_msg);
                string lengthErrMsg = typedArray.GetString(Resource.Styleable.ValidatingTextInputEditText_specific_length_err_msg);
                string patternErrMsg = typedArray.GetString(Resource.Styleable.ValidatingTextInputEditText_pattern_err_msg);
                string minLengthErrMsg = typedArray.GetString(Resource.Styleable.ValidatingTextInputEditText_min_length_err_msg);
                string defaultErrMsg = typedArray.GetString(Resource.Styleable.ValidatingTextInputEditText_default_err_msg);
                string validationMessage = typedArray.GetString(Resource.Styleable.ValidatingTextInputEditText_validation_message);

                // Only messages given as non-empty attributes overwrite the handler's defaults;
                // missing ones come back null and are skipped.
                if (_validationHandler != null)
                {
                    if (!string.IsNullOrEmpty(nonEmptyErrMsg))
                        _validationHandler.NonEmptyErrorMessage = nonEmptyErrMsg;
                    if (!string.IsNullOrEmpty(numericErrMsg))
                        _validationHandler.NumericErrorMessage = numericErrMsg;
                    if (!string.IsNullOrEmpty(lengthErrMsg))
                        _validationHandler.SpecificLengthErrorMessage = lengthErrMsg;
                    if (!string.IsNullOrEmpty(patternErrMsg))
                        _validationHandler.PatternErrorMessage = patternErrMsg;
                    if (!string.IsNullOrEmpty(minLengthErrMsg))
                        _validationHandler.MinLengthErrorMessage = minLengthErrMsg;
                    if (!string.IsNullOrEmpty(defaultErrMsg))
                        _validationHandler.DefaultErrorMessage = defaultErrMsg;
                    if (!string.IsNullOrEmpty(validationMessage))
                        _validationHandler.ValidationMessage = validationMessage;
                }

                // The format is applied after the messages, and it is set even if no message
                // attribute was given.
                ValidationFormat = (ValidationChecks)validationFormat;
            }
            catch (System.Exception ex)
            {
                // Any failure is logged and swallowed so the view is still constructed; settings
                // not yet applied keep their defaults.
                App.LogDebugMessage($"{CLASSNAME}.{CLASSNAME} ctor EXCEPTION CAUGHT: " + ex.Message);
            }
            finally
            {
                // The TypedArray must be recycled once it has been read, and the finally does so
                // even after an exception.
                typedArray?.Recycle();
            }
        }

        public void Validate()
        {
            // The null-conditional skips validation if this runs before the handler is assigned.
            _validationHandler?.Validate();
        }
    }
}
