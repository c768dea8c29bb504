/*
 * Edits one saved address. The constructor puts the result of Clone() on the shared view model as
 * EditSavedAddress, and two-way bindings link each text field to a property of that object;
 * numeric fields pass through converters between nullable numbers and text. The country spinner is
 * preselected from the address and writes the chosen name back. A toolbar menu click saves through
 * the view model and closes only on success; Delete removes the address and closes; GoBack closes
 * only when every validating field passes and otherwise shows the errors.
 */
using System;

using System.Globalization;
using System.Text;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using GalaSoft.MvvmLight.Helpers;
using rCloud.Common;
using rCloud.Model;
using static AndroidX.AppCompat.Widget.Toolbar;
using AView = Android.Views.View;

namespace rCloudMobile.Droid.Fragments
{
    public class EditAddressFragment : EditAddressBaseDialogFragment
    {
        protected override DialogEventArgs DialogEventArgs
        {
            get
            {
                return new DialogEventArgs(Resources.GetString(Resource.String.save_changes_popup));
            }
        }

        /// <summary>
        /// The view model holds Clone()'s result, not the passed object, and every binding and the
        /// save and delete calls use that held value.
        /// </summary>
        public EditAddressFragment(UnitConvertedSavedAddress savedAddress)
        {
            VM.EditSavedAddress = savedAddress.Clone();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Lets the view model ask this fragment whether its numeric fields are valid, through
            // the base class's validating-field check.
            VM.CheckEditAddressNumericFieldsValid = CheckNumberFieldsValid;
        }

        public override AView OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // Runs after base.OnCreateView, which is where ToolBar and DeleteButton are assigned.
            ToolBar.Title = App.AppStrings.UserProfile.EditAddress;
            DeleteButton.Click += DeleteClick;

            return view;
        }

        /// <summary>
        /// async void because it is an event handler; any menu item triggers the save, and the
        /// screen stays open when UpdateAddressAsync returns false.
        /// </summary>
        protected override async void ToolBarMenuItemClick(object sender, MenuItemClickEventArgs e)
        {
            var isSaved = await VM.UpdateAddressAsync(VM.EditSavedAddress);
            if (isSaved)
            {
                ParentFragmentManager?.PopBackStack();
            }
        }

        protected override void SetupViewBindings(AView view)
        {
            base.SetupViewBindings(view);

            // Each binding goes into _bindings so DestroyBindings in the base class can detach it
            // when the view is destroyed.
            _bindings.Add(this.SetBinding(() => VM.EditSavedAddress.Name, () => NameText.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => VM.EditSavedAddress.Address, () => AddressText.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => VM.EditSavedAddress.Address2, () => Address2Text.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => VM.EditSavedAddress.SuiteNumber, () => SuiteText.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => VM.EditSavedAddress.City, () => CityText.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => VM.EditSavedAddress.State, () => StateText.Text, BindingMode.TwoWay));
            _bindings.Add(this.SetBinding(() => VM.EditSavedAddress.Zipcode, () => ZipText.Text, BindingMode.TwoWay));

            // Floor area, elevation and volume are nullable ints shown as text; envelope area is a
            // nullable double, so it uses the double converters.
            _bindings.Add(this.SetBinding(() => VM.EditSavedAddress.FloorAreaSqFt, () => FloorAreaText.Text, BindingMode.TwoWay)
                .ConvertSourceToTarget(BindingConverters.NullableIntToString)
                .ConvertTargetToSource(BindingConverters.StringToNullableInt));

            _bindings.Add(this.SetBinding(() => VM.EditSavedAddress.EnvelopeSurfaceAreaSqFt, () => EnvelopeAreaText.Text, BindingMode.TwoWay)
                .ConvertSourceToTarget(BindingConverters.NullableDoubleToString)
                .ConvertTargetToSource(BindingConverters.StringToNullableDouble));

            _bindings.Add(this.SetBinding(() => VM.EditSavedAddress.ElevationFt, () => ElevationText.Text, BindingMode.TwoWay)
                .ConvertSourceToTarget(BindingConverters.NullableIntToString)
                .ConvertTargetToSource(BindingConverters.StringToNullableInt));

            _bindings.Add(this.SetBinding(() => VM.EditSavedAddress.VolumeCuFt, () => VolumeText.Text, BindingMode.TwoWay)
                .ConvertSourceToTarget(BindingConverters.NullableIntToString)
                .ConvertTargetToSource(BindingConverters.StringToNullableInt));

            _bindings.Add(this.SetBinding(() => VM.EditSavedAddress.YearBuilt, () => YearBuiltText.Text, BindingMode.TwoWay)
                .ConvertSourceToTarget(BindingConverters.NullableIntToString)
                .ConvertTargetToSource(n => BindingConverters.StringToNullableInt(n, NumberStyles.Integer)));
        }

        protected override void InitCountrySpinner(AView view)
        {
            base.InitCountrySpinner(view);
            if (CountrySpinner != null)
            {
                // With no country on the address, the spinner keeps its default first entry.
                if(!string.IsNullOrEmpty(VM.EditSavedAddress.Country))
                {
                    // _countries has the same order as the adapter, so the list index is the
                    // spinner position to select.
                    var selectionPosition = _countries.IndexOf(VM.EditSavedAddress.Country);
                    CountrySpinner.SetSelection(selectionPosition);
                }
                // Subscribed after SetSelection; the base UnsubscribeEventHandlers removes it.
                CountrySpinner.ItemSelected += CountryItemSelected;
            }
        }

        protected override void CountryItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner)sender;
            // Stores the country's display name from the adapter, the same string form that
            // InitCountrySpinner looks up.
            VM.EditSavedAddress.Country = (string)spinner.GetItemAtPosition(e.Position);
        }

        protected override void UnsubscribeEventHandlers()
        {
            base.UnsubscribeEventHandlers();
            DeleteButton.Click -= DeleteClick;
        }

        public override void GoBack()
        {
            // Errors from an earlier check are cleared first, so only the result of this check is
            // shown.
            VM.ValidationErrors.Clear();
            var editAddressFieldsAreValid = AreValidatingFieldsValid();

            if (editAddressFieldsAreValid)
            {
                ParentFragmentManager.PopBackStack();
            }
            else
            {
                var validationErrors = GetValidationErrors();

                // Without an activity the errors are not shown and the fragment stays.
                if (Activity == null) return;
                RcloudAppCompatActivity.ShowValidationErrors(validationErrors);
            }
        }

        private async void DeleteClick(object sender, EventArgs e)
        {
            // The fragment closes once the delete call completes, whatever it returns.
            await VM.DeleteUserAddressAsync(VM.EditSavedAddress);
            ParentFragmentManager?.PopBackStack();
        }
    }
}
