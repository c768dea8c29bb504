/*
 * Extends the fragment base with a list of validating text fields. Subclasses find fields through
 * FindValidatingTextInputText, which registers them. The list then answers whether every field is
 * valid and supplies their distinct display errors. It is disposed after the base teardown.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Google.Android.Material.TextField;
using rCloud.Common;
using rCloudMobile.Droid.Common;

namespace rCloudMobile.Droid.Fragments
{
    public abstract class ValidatingRCloudSupportFragment : RCloudSupportFragment, IValidatingView
    {
        /// <summary>
        /// Filled only by FindValidatingTextInputText and cleared in DisposeValidatingTextInputs.
        /// </summary>
        private readonly List<ValidatingTextInputEditText> _validatingTextInputs = new List<ValidatingTextInputEditText>();

        /// <summary>
        /// With no registered fields, the answer is true.
        /// </summary>
        public bool AreValidatingFieldsValid() => _validatingTextInputs.All(v => v.IsValid);

        protected ValidatingTextInputEditText FindValidatingTextInputText(View view, int viewId)
        {
            var ti = view.FindViewById<ValidatingTextInputEditText>(viewId);
            // A missing view is not registered, and the null goes back to the caller.
            if (ti != null) _validatingTextInputs.Add(ti);
            return ti;
        }

        public List<string> GetValidationErrors()
        {
            var errors = new List<string>();
            foreach (var ti in _validatingTextInputs)
            {
                // Each field's error is read from its accessibility parent when that parent is a
                // TextInputLayout; otherwise the cast passes null to GetErrorForDisplay.
                errors.Add(DroidHelpers.GetErrorForDisplay(ti.ParentForAccessibility as TextInputLayout));
            }
            // Fields without an error are dropped and identical messages merged, so two fields
            // failing the same way give one line.
            return errors.Where(e => e != null).Distinct().ToList();
        }

        public override void OnDestroyView()
        {
            // The fields are disposed after the base teardown, which detaches the bindings to them
            // and runs the subclass DisposeViews.
            base.OnDestroyView();
            DisposeValidatingTextInputs();
        }

        /// <summary>
        /// Clearing keeps the list from holding disposed fields once the view is gone; a new view
        /// registers its fields again.
        /// </summary>
        private void DisposeValidatingTextInputs()
        {
            foreach (var ti in _validatingTextInputs)
            {
                ti.Dispose();
            }
            _validatingTextInputs.Clear();
        }
    }
}
