using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using rCloud.ViewModel;
using System.Collections.Generic;
using Android.OS;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight;

namespace rCloudMobile.Droid
{
    /// <summary>
    /// Fragment that shows the technician's info.
    /// </summary>
    public class MyInfoFragment : Fragment
    {
        #region Properties

        /// <summary>
        /// Shared view model
        /// </summary>
        private UserProfileViewModel VM => App.Locator.UserProfile;

        /// <summary>
        /// Technician name
        /// </summary>
        public TextView NameText { get; set; }

        /// <summary>
        /// Technician email
        /// </summary>
        public TextView EmailText { get; set; }

        /// <summary>
        /// Technician company name
        /// </summary>
        public TextView CompanyText { get; set; }

        /// <summary>
        /// List of bindings between the UI and the VM.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        #endregion

        #region Methods

        /// <summary>
        /// On method create view
        /// </summary>
        /// <param name="inflater"></param>
        /// <param name="container"></param>
        /// <param name="savedInstanceState"></param>
        /// <returns></returns>
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Passing false leaves attaching to the fragment manager. Attaching here as well would
            // add the view to the container twice.
            var view = inflater.Inflate(Resource.Layout.FragMyInfo, container, false);
            // Bindings need the inflated view, so they are set up before the view is returned.
            SetupViewBindings(view);
            return view;
        }

        /// <summary>
        /// Called when the view gets destroyed. View such as buttons/fields
        /// should not be used anywhere besides inside the scope of the base method
        /// unless you want a crash to occur.
        /// </summary>
        public override void OnDestroyView()
        {
            // Bindings are detached first so no update reaches a TextView after its wrapper is
            // disposed. The base call comes last so the views still exist until then.
            RemoveBindingsAndEventHandlers();
            DisposeViews();
            base.OnDestroyView();
        }

        /// <summary>
        /// Set up view bindings
        /// </summary>
        private void SetupViewBindings(View view)
        {
            // These fields are reassigned every time the view is created, so they always point at
            // the current layout.
            NameText = view.FindViewById<TextView>(Resource.Id.nameValue);
            EmailText = view.FindViewById<TextView>(Resource.Id.emailValue);
            CompanyText = view.FindViewById<TextView>(Resource.Id.companyValue);

            // Each binding is kept in _bindings so it can be detached when the view is destroyed.
            // Without this, the view model would keep pushing values into views that no longer
            // exist.
            _bindings.Add(this.SetBinding(
                () => VM.TechnicianName,
                () => NameText.Text));

            _bindings.Add(this.SetBinding(
                () => VM.TechnicianEmail,
                () => EmailText.Text));

            _bindings.Add(this.SetBinding(
                () => VM.TechnicianCompanyName,
                () => CompanyText.Text));
        }

        /// <summary>
        /// Remove each binding in the list and then remove it from the list.
        /// </summary>
        private void RemoveBindingsAndEventHandlers()
        {
            // Walking backwards keeps the indices valid while items are removed. The list ends
            // empty, so a recreated view starts with no stale bindings.
            for (var i = _bindings.Count - 1; i >= 0; i--)
            {
                _bindings[i].Detach();
                _bindings.Remove(_bindings[i]);
            }
        }

        /// <summary>
        /// Dispose of fields
        /// </summary>
        private void DisposeViews()
        {
            // The null checks allow this to run even if the view was never set up.
            NameText?.Dispose();
            EmailText?.Dispose();
            CompanyText?.Dispose();
        }
        #endregion
    }
}
