using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Android.Text.Method;

namespace rCloudMobile.Droid
{
    /// <summary>
    /// Validation errors fragment
    /// </summary>
    public class ValidationErrorsDialogFragment : DialogFragment
    {
        /// <summary>
        /// Kept in memory; a copy is also kept in the fragment arguments for re-creation.
        /// </summary>
        readonly IEnumerable<string> _validationErrors;

        const string ValidationErrorsKey = "validation_errors";

        /// <summary>
        /// Constructor used by the system when the fragment is re-created
        /// </summary>
        public ValidationErrorsDialogFragment()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="validationErrors"></param>
        public ValidationErrorsDialogFragment(IEnumerable<string> validationErrors)
        {
            _validationErrors = validationErrors;
            var args = new Bundle();
            args.PutStringArray(ValidationErrorsKey, validationErrors?.ToArray());
            Arguments = args;
        }

        /// <summary>
        ///     错误消息列表
        /// </summary>
        public ListView ValidationErrorsList { get; private set; }

        /// <summary>
        /// On create view
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="savedInstanceState"></param>
        /// <returns></returns>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The title feature must be requested before the dialog window's content is set, so
            // this happens first in view creation.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            var view = inflater.Inflate(Resource.Layout.alert_errors, container, false);

            ValidationErrorsList = view.FindViewById<ListView>(Resource.Id.ValidationErrorsList);

            // ToList copies the errors at creation time; later changes to the source sequence are
            // not shown. Each item is laid out with alert_error_item, and an empty sequence gives
            // an empty list.
            var errorsAdapter = new ArrayAdapter<string>(Activity, Resource.Layout.alert_error_item, (_validationErrors ?? Arguments.GetStringArray(ValidationErrorsKey)).ToList());
            ValidationErrorsList.Adapter = errorsAdapter;

            return view;
        }

        /// <summary>
        /// On destroy view
        /// </summary>
        public override void OnDestroyView()
        {
            // The managed list view wrapper is released before the base teardown. A new one is
            // found on the next view creation.
            ValidationErrorsList.Dispose();
            base.OnDestroyView();
        }
    }
}
