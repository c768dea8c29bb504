/*
 * Shows a full-screen image pager and a dialog fragment for entering a new address.
 * ImagePagerFragment keeps its image paths and start page in its Arguments bundle and hands the
 * paths to ImageStateAdapter, which builds one FullScreenImageFragment per page.
 * NewAddressFragment binds its text fields two-way to the view model's NewAddress* properties,
 * saves the address from the toolbar menu, and leaves the screen only when saving or validation
 * succeeds. On its first layout pass it plays a circular reveal that starts from a point and
 * radius passed to its constructor.
 */
namespace rCloudMobile.Droid.Fragments
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Android.OS;
    using Android.Views;
    using Android.Widget;

    using GalaSoft.MvvmLight.Helpers;

    using rCloud.Common;

    public class ImagePagerFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Parameterless constructor for when Android re-creates the fragment; the paths and start
        /// page are then read back from Arguments in OnCreateView.
        /// </summary>
        public ImagePagerFragment()
        {
        }

        public ImagePagerFragment(List<string> imagePaths, int position)
        {
            // The list is copied, so later changes to the caller's list do not reach the pager or
            // the bundle.
            _imagePaths = new List<string>(imagePaths);
            _startPosition = position;
            // Storing both values in Arguments lets them survive re-creation, when only the
            // parameterless constructor runs.
            Arguments = new Bundle();
            Arguments.PutStringArrayList(ImagePathsKey, _imagePaths);
            Arguments.PutInt(StartPositionKey, position);
        }

        public AndroidX.ViewPager2.Widget.ViewPager2 ImageViewPager { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_imagepager, container, false);

            ImageViewPager = view.FindViewById<AndroidX.ViewPager2.Widget.ViewPager2>(Resource.Id.pdf_image_pager);
            // The field is rebuilt from the bundle only when it is null, which happens after
            // re-creation through the parameterless constructor.
            _imagePaths ??= new List<string>(Arguments.GetStringArrayList(ImagePathsKey));
            // The start page is always read from the bundle, so it matches what the constructor
            // stored or what was restored.
            _startPosition = Arguments.GetInt(StartPositionKey);
            var adapter = new ImageStateAdapter(this, _imagePaths);
            ImageViewPager.Adapter = adapter;
            // Passing false jumps straight to the start page without a scroll animation.
            ImageViewPager.SetCurrentItem(_startPosition, false);

            return view;
        }

        public override void OnDestroyView()
        {
            // The pager wrapper is disposed here; OnCreateView finds and assigns a new one each
            // time the view is rebuilt.
            ImageViewPager.Dispose();

            base.OnDestroyView();
        }

        private const string ImagePathsKey = "imagePaths";
        private const string StartPositionKey = "startPosition";
        private List<string> _imagePaths;
        private int _startPosition;
    }

    /// <summary>
    /// Supplies one page per image path and builds each page's fragment when the pager asks for it.
    /// </summary>
    public class ImageStateAdapter : AndroidX.ViewPager2.Adapter.FragmentStateAdapter
    {
        public ImageStateAdapter(AndroidX.Fragment.App.Fragment fragment, List<string> imagePaths)
            : base(fragment)
        {
            // Keeps the caller's list without copying it, so the page count follows that list.
            _imagePaths = imagePaths;
        }
        
        public override int ItemCount => _imagePaths.Count;

        public override AndroidX.Fragment.App.Fragment CreateFragment(int position)
        {
            // Each page shows the image at the same index; position runs from 0 to ItemCount - 1.
            var fragment = new FullScreenImageFragment(_imagePaths[position]);
            return fragment;
        }
        
        private readonly List<string> _imagePaths;
    }

    public class NewAddressFragment : EditAddressBaseDialogFragment
    {
        /// <summary>
        /// A new args object is built on each access, carrying the localized prompt for a new
        /// address.
        /// </summary>
        protected override DialogEventArgs DialogEventArgs => new(Resources.GetString(Resource.String.PleaseEnterNewAddress));

        public NewAddressFragment() : base()
        {
        }

        public NewAddressFragment(int startX, int startY, int startRad) : base()
        {
            _startX = startX;
            _startY = startY;
            _startRadius = startRad;    
            // Arguments is created only if the base constructor did not already set it, so values
            // already in the bundle are kept.
            Arguments ??= new Bundle();
            Arguments.PutInt(StartXKey, startX);
            Arguments.PutInt(StartYKey, startY);
            Arguments.PutInt(StartRadiusKey, startRad);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Reading from the bundle restores the reveal start point after re-creation, when
            // these fields would otherwise be 0.
            _startX = Arguments.GetInt(StartXKey);
            _startY = Arguments.GetInt(StartYKey);
            _startRadius = Arguments.GetInt(StartRadiusKey);

            // Gives the view model this fragment's check for the numeric fields, so the view model
            // can test them during its own validation.
            VM.CheckNewAddressNumericFieldsValid = CheckNumberFieldsValid;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            ToolBar.Title = App.AppStrings.UserProfile.NewAddress;
            if (DeleteButton != null) // it is (should be) in base class hence we need check
            {
                DeleteButton.Visibility = ViewStates.Gone;
            }

            // Layout is hooked so the reveal runs only once the view has a real width and height.
            view.LayoutChange += LayoutChangeHandler;

            return view;
        }

        /// <summary>
        /// The fragment is popped only when the save reports success; otherwise the user stays on
        /// the form.
        /// </summary>
        protected  override async void ToolBarMenuItemClick(object sender, AndroidX.AppCompat.Widget.Toolbar.MenuItemClickEventArgs e)
        {
            if (await VM.AddNewAddressAsync())
            {
                // The null check covers a fragment that is no longer attached when the awaited
                // save finishes.
                ParentFragmentManager?.PopBackStack();
            }
        }

        protected override void SetupViewBindings(View view)
        {
            base.SetupViewBindings(view);

            _bindings.Add(
                this.SetBinding(
                    () => VM.NewAddressName,
                    () => NameText.Text,
                    BindingMode.TwoWay));
            _bindings.Add(
                this.SetBinding(
                    () => VM.NewAddressAddress,
                    () => AddressText.Text,
                    BindingMode.TwoWay));
            _bindings.Add(
                this.SetBinding(
                    () => VM.NewAddressAddress2,
                    () => Address2Text.Text,
                    BindingMode.TwoWay));
            _bindings.Add(
                this.SetBinding(
                    () => VM.NewAddressSuiteNumber,
                    () => SuiteText.Text,
                    BindingMode.TwoWay));
            _bindings.Add(
                this.SetBinding(
                    () => VM.NewAddressCity,
                    () => CityText.Text,
                    BindingMode.TwoWay));
            _bindings.Add(
                this.SetBinding(
                    () => VM.NewAddressState,
                    () => StateText.Text,
                    BindingMode.TwoWay));
            _bindings.Add(
                this.SetBinding(
                    () => VM.NewAddressZipCode,
                    () => ZipText.Text,
                    BindingMode.TwoWay));
            // Numeric fields use converters so the view model holds nullable numbers while the
            // widgets hold text.
            _bindings.Add(
                this.SetBinding(
                    () => VM.NewAddressFloorArea,
                    () => FloorAreaText.Text,
                    BindingMode.TwoWay)
                .ConvertSourceToTarget(BindingConverters.NullableIntToString)
                .ConvertTargetToSource(BindingConverters.StringToNullableInt));
            _bindings.Add(
                this.SetBinding(
                    () => VM.NewAddressEnvelopeSurfaceArea,
                    () => EnvelopeAreaText.Text,
                    BindingMode.TwoWay)
                .ConvertSourceToTarget(BindingConverters.NullableDoubleToString)
                .ConvertTargetToSource(BindingConverters.StringToNullableDouble));
            _bindings.Add(
                this.SetBinding(
                    () => VM.NewAddressElevation,
                    () => ElevationText.Text,
                    BindingMode.TwoWay)
                .ConvertSourceToTarget(BindingConverters.NullableIntToString)
                .ConvertTargetToSource(BindingConverters.StringToNullableInt));
            _bindings.Add(
                this.SetBinding(
                    () => VM.NewAddressVolume,
                    () => VolumeText.Text,
                    BindingMode.TwoWay)
                .ConvertSourceToTarget(BindingConverters.NullableIntToString)
                .ConvertTargetToSource(BindingConverters.StringToNullableInt));
            _bindings.Add(
                this.SetBinding(
                    () => VM.NewAddressYearBuilt,
                    () => YearBuiltText.Text,
                    BindingMode.TwoWay)
                .ConvertSourceToTarget(BindingConverters.NullableIntToString)
                .ConvertTargetToSource((n) => BindingConverters.StringToNullableInt(n, NumberStyles.Integer)));
        }

        protected override void InitCountrySpinner(View view)
        {
            base.InitCountrySpinner(view);

            if (CountrySpinner == null) 
            { 
                return; 
            }
            
            // A country already chosen in the view model is shown as selected again when the
            // spinner is rebuilt.
            if (!string.IsNullOrEmpty(VM.NewAddressCountry))
            {
                var index = _countries.IndexOf(VM.NewAddressCountry);
                CountrySpinner.SetSelection(index);
            }

            // The handler is attached after the initial selection is set.
            CountrySpinner.ItemSelected += CountryItemSelected;
        }

        protected override void CountryItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner)sender;
            // The selected item is stored as the country string; it is the same value that
            // InitCountrySpinner later looks up in _countries.
            VM.NewAddressCountry = (string)spinner.GetItemAtPosition(e.Position);
        }

        protected override void UnsubscribeEventHandlers()
        {
            base.UnsubscribeEventHandlers();
            // Also removed here in case the view was torn down before its first layout change
            // fired.
            View.LayoutChange -= LayoutChangeHandler;
        }

        public override void GoBack()
        {
            // Old errors are cleared first so the shown list holds only the results of this check.
            VM.ValidationErrors.Clear();
            if (AreValidatingFieldsValid())
            {
                ParentFragmentManager.PopBackStack();
                return;
            }

            var errors = GetValidationErrors();
            // The errors are shown only while the fragment is attached to an activity.
            if (Activity != null) { RcloudAppCompatActivity.ShowValidationErrors(errors);  }
        }

        private void RevealDialog(View view)
        {
            if (view == null) { return; }
            // Circular reveal animations need API level 21 or later; older devices just show the
            // view.
            if ((int)Build.VERSION.SdkInt < 21) { return; }

            // The larger side is the end radius. For a 400 by 600 view it is 600, so the circle
            // grows from _startRadius to 600 around (_startX, _startY).
            int dia = Math.Max(view.Width, view.Height);

            var animator = ViewAnimationUtils.CreateCircularReveal(
                   view, 
                   _startX,
                   _startY, 
                   _startRadius, 
                   dia);
            animator.Start();
        }

        private void LayoutChangeHandler(object sender, View.LayoutChangeEventArgs e)
        {
            var view = (View)sender;
            // Unsubscribing at once makes the reveal play only on the first layout, not on later
            // relayouts.
            view.LayoutChange -= LayoutChangeHandler;

            RevealDialog(view);
        }

        private const string StartXKey = "startX";
        private const string StartYKey = "startY";
        private const string StartRadiusKey = "startRadius";
        int _startX;
        int _startY;
        int _startRadius;
    }
}
