/*
 * Shows a small dialog with a description, one text box and one button; the constructor takes the
 * strings and a callback, and OnCreateView applies them to the inflated layout. Optional title,
 * hint and initial text are applied only when given; without a title the dialog window has no
 * title bar. Pressing the button runs the callback without closing the dialog, and the public
 * EditText lets the caller read what was typed.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.TextField;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using AView = Android.Views.View;

namespace rCloudMobile.Droid.Fragments
{
    public class EditTextSingleButtonDialogFragment : DialogFragment
    {
        private readonly Action _buttonClick;
        private readonly string _title;
        private readonly string _description;
        private readonly string _buttonText;
        private readonly string _editTextHint;
        private readonly string _editTextText;
        public Button Button { get; private set; }
        public EditText EditText { get; private set; }

        /// <summary>
        /// Optional arguments left null keep their fields null, which OnCreateView treats as "not
        /// set".
        /// </summary>
        public EditTextSingleButtonDialogFragment(Action buttonClick, string description, string buttonText, string editTextText = null, string editTextHint = null, string title = null)
        {
            _buttonClick = buttonClick;
            _description = description;
            _buttonText = buttonText;
            if (editTextHint != null)
            {
                _editTextHint = editTextHint;
            }
            if (title != null)
            {
                _title = title;
            }
            if (editTextText != null)
            {
                _editTextText = editTextText;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override AView OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The title or no-title choice is made before any content view exists, since window
            // features must be requested before content is added.
            if (_title != null)
            {
                Dialog.SetTitle(_title);
            }
            else
            {
                Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            }

            var view = inflater.Inflate(Resource.Layout.dialog_fragment_edit_text_single_button, container, false);

            // The description is placed in the view whose id is title; the using releases only the
            // managed wrapper after its text is set.
            using (var description = view.FindViewById<TextView>(Resource.Id.title))
            {
                description.Text = _description;
            }

            Button = view.FindViewById<Button>(Resource.Id.button);
            Button.Text = _buttonText;
            Button.Click += Button_Click;

            EditText = view.FindViewById<TextInputEditText>(Resource.Id.editText);

            if (_editTextText != null)
            {
                EditText.Text = _editTextText;
            }
            if (_editTextHint != null)
            {
                // The hint is set on the surrounding TextInputLayout, so it floats above the field
                // instead of sitting inside the EditText.
                using (var editTextLayout = view.FindViewById<TextInputLayout>(Resource.Id.editTextLayout))
                {
                    editTextLayout.Hint = _editTextHint;
                }
            }

            return view;
        }

        public override void OnDestroy()
        {
            // Removes the handler added in OnCreateView so the button no longer holds a reference
            // back to this fragment.
            Button.Click -= Button_Click;
            base.OnDestroy();
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // Only runs the caller's action; dismissing the dialog or reading EditText is up to
            // that action.
            _buttonClick.Invoke();
        }
    }
}
