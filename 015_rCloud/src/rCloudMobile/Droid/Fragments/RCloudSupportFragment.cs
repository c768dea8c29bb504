/*
 * Base class for fragments that tracks MvvmLight bindings and tears them down in a fixed order
 * when the view is destroyed. It detaches every binding, lets the subclass unsubscribe its
 * handlers and then dispose its views, and finally raises Dismissed with the subclass's
 * DialogEventArgs. Subclasses register bindings through AddBinding and supply the teardown steps
 * and a GoBack action.
 */
using System.Collections.Generic;
using rCloudMobile.Droid.Activities;
using Android.OS;
using AndroidX.Fragment.App;
using GalaSoft.MvvmLight.Helpers;

namespace rCloudMobile.Droid.Fragments
{
    public abstract class RCloudSupportFragment : Fragment
    {
        public event DialogEventHandler Dismissed;

        /// <summary>
        /// Filled by AddBinding and emptied after detaching, so a recreated view starts with no
        /// stale bindings.
        /// </summary>
        protected readonly List<Binding> _bindings = new List<Binding>();

        /// <summary>
        /// Null when the host activity is of another type or the fragment is not attached.
        /// </summary>
        public RcloudAppCompatActivity RcloudAppCompatActivity => Activity as RcloudAppCompatActivity;

        protected abstract DialogEventArgs DialogEventArgs { get; }

        /// <summary>
        /// Bindings are detached before views are disposed so that no binding touches a disposed
        /// view. Dismissed fires before the base call completes the teardown.
        /// </summary>
        public override void OnDestroyView()
        {
            DetachBindingsAndHandlers();
            DisposeViews();
            OnDismissed(DialogEventArgs);
            base.OnDestroyView();
        }

        public void AddBinding(Binding binding)
        {
            _bindings.Add(binding);
        }

        protected virtual void DetachBindingsAndHandlers()
        {
            foreach (var b in _bindings)
            {
                b.Detach();
            }
            _bindings.Clear();
            UnsubscribeEventHandlers();
        }

        protected abstract void UnsubscribeEventHandlers();

        protected abstract void DisposeViews();

        public abstract void GoBack();

        protected virtual void OnDismissed(DialogEventArgs e)
        {
            Dismissed?.Invoke(this, e);
        }
    }
}
