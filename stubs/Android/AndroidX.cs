// Stands in for the Android host's AndroidX libraries: Activity, AppCompat, Fragment (managers,
// transactions, dialog fragments), RecyclerView, ViewPager2, DrawerLayout, SwipeRefreshLayout,
// CardView, CoordinatorLayout and Core (compat helpers, FileProvider, notifications, nested scrolling).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace AndroidX.Activity
{
    public class ComponentActivity : Android.App.Activity
    {
        public ComponentActivity() { OnBackPressedDispatcher = new OnBackPressedDispatcher(() => base.OnBackPressed()); }
        public ComponentActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this() { }
        public OnBackPressedDispatcher OnBackPressedDispatcher { get; }
        public override void OnBackPressed() => OnBackPressedDispatcher.OnBackPressed();

        /// <summary>
        /// Menu providers take part in the options menu until their owner's view is destroyed; adding or removing one
        /// makes the menu anew. An item goes to the activity first, then to its fragments, then to the providers.
        /// </summary>
        readonly List<(AndroidX.Core.View.IMenuProvider provider, AndroidX.Lifecycle.ILifecycleOwner owner)> _menuProviders = new List<(AndroidX.Core.View.IMenuProvider, AndroidX.Lifecycle.ILifecycleOwner)>();
        public void AddMenuProvider(AndroidX.Core.View.IMenuProvider provider, AndroidX.Lifecycle.ILifecycleOwner owner)
        {
            _menuProviders.Add((provider, owner));
            if (OptionsMenu != null) AndroidHost.CreateOptionsMenu(this);
        }
        internal void RemoveMenuProviders(AndroidX.Lifecycle.ILifecycleOwner owner)
        {
            if (_menuProviders.RemoveAll(p => p.owner == owner) > 0 && OptionsMenu != null && State == Stage.Resumed) AndroidHost.CreateOptionsMenu(this);
        }
        internal override void PrepareOptionsMenu(IMenu menu)
        {
            foreach (var (provider, _) in _menuProviders.ToList()) provider.OnCreateMenu(menu, MenuInflater);
            base.PrepareOptionsMenu(menu);
        }
        internal virtual bool SelectFragmentsItem(IMenuItem item) => false;
        internal override bool SelectOptionsItem(IMenuItem item) =>
            base.SelectOptionsItem(item) || SelectFragmentsItem(item) || _menuProviders.ToList().Any(p => p.provider.OnMenuItemSelected(item));
    }

    public abstract class OnBackPressedCallback : Java.Lang.Object
    {
        internal OnBackPressedDispatcher Dispatcher;
        protected OnBackPressedCallback(bool enabled) { Enabled = enabled; }
        public bool Enabled { get; set; }
        public abstract void HandleOnBackPressed();
        public void Remove() { Dispatcher?.Callbacks.Remove(this); Dispatcher = null; }
    }

    public class OnBackPressedDispatcher : Java.Lang.Object
    {
        internal readonly List<OnBackPressedCallback> Callbacks = new List<OnBackPressedCallback>();
        readonly Action _fallback;
        internal OnBackPressedDispatcher(Action fallback) { _fallback = fallback; }
        public void AddCallback(OnBackPressedCallback onBackPressedCallback) { onBackPressedCallback.Dispatcher = this; Callbacks.Add(onBackPressedCallback); }
        /// <summary>The most recently added enabled callback takes the back press; with none, the activity finishes.</summary>
        public void OnBackPressed()
        {
            var callback = Callbacks.LastOrDefault(c => c.Enabled);
            if (callback != null) callback.HandleOnBackPressed(); else _fallback();
        }
    }
}

namespace AndroidX.Lifecycle
{
    public interface ILifecycleOwner { }
    /// <summary>The lifecycle of one fragment view, from its creation until it is destroyed.</summary>
    internal class ViewLifecycle : Java.Lang.Object, ILifecycleOwner { }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
        public FragmentActivity() { SupportFragmentManager = new FragmentManager(this); }
        public FragmentActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this() { }
        public FragmentManager SupportFragmentManager { get; }

        protected override void OnStart() { base.OnStart(); SupportFragmentManager.Dispatch(Fragment.Stage.Started); }
        protected override void OnPostResume() { base.OnPostResume(); OnResumeFragments(); }
        protected virtual void OnResumeFragments() => SupportFragmentManager.Dispatch(Fragment.Stage.Resumed);
        protected override void OnPause() { SupportFragmentManager.Dispatch(Fragment.Stage.Started); base.OnPause(); }
        protected override void OnStop() { SupportFragmentManager.Dispatch(Fragment.Stage.ViewCreated); base.OnStop(); }
        protected override void OnSaveInstanceState(Bundle outState) { SupportFragmentManager.StateSaved = true; foreach (var f in SupportFragmentManager.Added.ToList()) f.OnSaveInstanceState(new Bundle()); base.OnSaveInstanceState(outState); }
        protected override void OnDestroy() { SupportFragmentManager.Dispatch(Fragment.Stage.None); base.OnDestroy(); }
        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); SupportFragmentManager.Dispatch(Fragment.Stage.ViewCreated); }

        internal override void PrepareOptionsMenu(IMenu menu)
        {
            base.PrepareOptionsMenu(menu);
            foreach (var f in SupportFragmentManager.Added.Where(f => f.HasOptionsMenu && !f.IsHidden).ToList()) f.OnPrepareOptionsMenu(menu);
        }
        internal override bool SelectFragmentsItem(IMenuItem item) =>
            SupportFragmentManager.Added.Where(f => f.HasOptionsMenu).ToList().Any(f => f.OnOptionsItemSelected(item));
    }

    public class Fragment : Java.Lang.Object
    {
        internal enum Stage { None, Created, ViewCreated, Started, Resumed }
        internal Stage State;
        internal FragmentManager Manager;
        internal int ContainerId;
        internal ViewGroup Container;

        public Fragment() { }
        public Fragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        public FragmentActivity Activity => Manager?.Host;
        public Context Context => Manager?.Host;
        public Resources Resources => (Context ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context.")).Resources;
        public FragmentManager ParentFragmentManager => Manager ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not associated with a fragment manager.");
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);
        public View View { get; internal set; }
        public string Tag { get; internal set; }
        public Bundle Arguments { get; set; }
        public bool HasOptionsMenu { get; set; }
        public bool IsAdded => Manager != null && Manager.Added.Contains(this);
        public bool IsDetached { get; internal set; }
        public bool IsRemoving { get; internal set; }
        public bool IsHidden { get; internal set; }
        public bool IsStateSaved => Manager?.StateSaved ?? false;
        internal AndroidX.Lifecycle.ViewLifecycle ViewOwner;
        public AndroidX.Lifecycle.ILifecycleOwner ViewLifecycleOwner => ViewOwner ?? throw new Java.Lang.IllegalStateException("Can't access the Fragment View's LifecycleOwner when getView() is null");
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsAttachedToWindow && View.Visibility == ViewStates.Visible;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        internal virtual View CreateView() => OnCreateView(LayoutInflater.From(Context), Container, null);
        internal virtual void ViewDestroyed() { }
        internal virtual void Started() { }
    }

    public class DialogFragment : Fragment
    {
        public const int StyleNormal = 0, StyleNoTitle = 1, StyleNoFrame = 2, StyleNoInput = 3;
        int _theme;
        bool _dismissed;
        public DialogFragment() { }
        public DialogFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        public Dialog Dialog { get; private set; }
        public bool ShowsDialog { get; set; } = true;
        public bool Cancelable { get; set; } = true;
        public int Theme => _theme;
        public void SetStyle(int style, int theme) => _theme = theme;
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Context, _theme);
        public virtual void OnDismiss(IDialogInterface dialog) { if (!_dismissed) Dismiss(); }
        public virtual void OnCancel(IDialogInterface dialog) { }

        public void Show(FragmentManager manager, string tag) { _dismissed = false; manager.BeginTransaction().Add(this, tag).Commit(); }
        public int Show(FragmentTransaction transaction, string tag) { _dismissed = false; return transaction.Add(this, tag).Commit(); }
        public void Dismiss() => DismissInternal(false);
        public void DismissAllowingStateLoss() => DismissInternal(true);
        void DismissInternal(bool allowStateLoss)
        {
            if (_dismissed) return;
            _dismissed = true;
            Dialog?.Dismiss();
            if (Manager == null) return;
            var t = Manager.BeginTransaction().Remove(this);
            if (allowStateLoss) t.CommitAllowingStateLoss(); else t.Commit();
        }

        internal override View CreateView()
        {
            ShowsDialog = ContainerId == 0;
            if (!ShowsDialog) return base.CreateView();
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(Cancelable);
            Dialog.DismissEvent += (s, e) => OnDismiss(Dialog);
            Dialog.CancelEvent += (s, e) => OnCancel(Dialog);
            var view = OnCreateView(LayoutInflater.From(Context), null, null);
            if (view != null) Dialog.SetContentView(view);
            return view;
        }
        internal override void Started() { if (ShowsDialog && !_dismissed) Dialog?.Show(); }
        internal override void ViewDestroyed() { if (Dialog != null) { _dismissed = true; Dialog.Dismiss(); Dialog = null; } }
    }

    /// <summary>The fragments of one activity; transactions run on the main loop and may be put on the back stack.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Host;
        internal readonly List<Fragment> Added = new List<Fragment>();
        readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();
        internal Fragment.Stage HostStage;
        internal bool StateSaved;
        internal FragmentManager(FragmentActivity host) { Host = host; }

        public int BackStackEntryCount => _backStack.Count;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => Added.LastOrDefault(f => f.Tag == tag);
        public void PopBackStack() => Looper.MainLooper.Post(() => Pop(null, 0));
        public bool PopBackStackImmediate() => Pop(null, 0);
        public bool PopBackStackImmediate(string name, int flags) => Pop(name, flags);

        bool Pop(string name, int flags)
        {
            if (_backStack.Count == 0) return false;
            var index = _backStack.Count - 1;
            if (name != null)
            {
                index = _backStack.FindLastIndex(t => t.Name == name);
                if (index < 0) return false;
                if ((flags & (int)PopBackStackFlags.Inclusive) == 0) index++;
            }
            if (index >= _backStack.Count) return false;
            for (var i = _backStack.Count - 1; i >= index; i--) { var t = _backStack[i]; _backStack.RemoveAt(i); t.Reverse(); }
            return true;
        }

        internal void Execute(FragmentTransaction t)
        {
            t.Run();
            if (t.Name != null || t.OnBackStack) _backStack.Add(t);
        }

        internal void Attach(Fragment f, int containerId, ViewGroup container, string tag)
        {
            if (f.Manager != null && f.Manager != this) throw new Java.Lang.IllegalStateException("Fragment already added");
            f.Manager = this; f.ContainerId = containerId; f.Container = container; f.IsRemoving = false; f.IsDetached = false;
            if (tag != null) f.Tag = tag;
            if (!Added.Contains(f)) Added.Add(f);
            Move(f, HostStage);
        }

        internal void Detach(Fragment f)
        {
            f.IsRemoving = true;
            Move(f, Fragment.Stage.None);
            Added.Remove(f);
            f.IsDetached = true;
        }

        internal void Dispatch(Fragment.Stage stage)
        {
            HostStage = stage;
            if (stage >= Fragment.Stage.Started) StateSaved = false;
            foreach (var f in Added.ToList()) Move(f, stage);
        }

        /// <summary>Steps a fragment through its lifecycle, in Android's order, up or down to a stage.</summary>
        void Move(Fragment f, Fragment.Stage target)
        {
            while (f.State < target)
                switch (f.State)
                {
                    case Fragment.Stage.None: f.OnAttach(Host); f.OnCreate(null); f.State = Fragment.Stage.Created; break;
                    case Fragment.Stage.Created:
                        if (f.ContainerId != 0 && f.Container == null)
                            f.Container = Host.FindViewById<ViewGroup>(f.ContainerId) ?? throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + f.ContainerId.ToString("x") + " for fragment " + f);
                        f.ViewOwner = new AndroidX.Lifecycle.ViewLifecycle();
                        var view = f.CreateView();
                        f.View = view;
                        if (view != null) { if (f.Container != null && view.Parent == null) f.Container.AddView(view); f.OnViewCreated(view, null); }
                        f.State = Fragment.Stage.ViewCreated; break;
                    case Fragment.Stage.ViewCreated: f.OnStart(); f.State = Fragment.Stage.Started; f.Started(); break;
                    case Fragment.Stage.Started: f.OnResume(); f.State = Fragment.Stage.Resumed; break;
                }
            while (f.State > target)
                switch (f.State)
                {
                    case Fragment.Stage.Resumed: f.OnPause(); f.State = Fragment.Stage.Started; break;
                    case Fragment.Stage.Started: f.OnStop(); f.State = Fragment.Stage.ViewCreated; break;
                    case Fragment.Stage.ViewCreated:
                        f.OnDestroyView();
                        if (f.View?.Parent is ViewGroup parent) parent.RemoveView(f.View);
                        f.ViewDestroyed();
                        Host.RemoveMenuProviders(f.ViewOwner); f.ViewOwner = null;
                        f.View = null; f.State = Fragment.Stage.Created; break;
                    case Fragment.Stage.Created: f.OnDestroy(); f.OnDetach(); f.State = Fragment.Stage.None; break;
                }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        enum Op { Add, Replace, Remove }
        readonly FragmentManager _manager;
        readonly List<(Op op, int container, ViewGroup containerView, Fragment fragment, string tag)> _ops = new List<(Op, int, ViewGroup, Fragment, string)>();
        readonly List<(int container, List<Fragment> removed)> _replaced = new List<(int, List<Fragment>)>();
        bool _committed;
        internal string Name;
        internal bool OnBackStack;
        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Do(Op.Add, containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Do(Op.Add, containerViewId, fragment, tag);
        public FragmentTransaction Add(Fragment fragment, string tag) => Do(Op.Add, 0, fragment, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Do(Op.Replace, containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Do(Op.Replace, containerViewId, fragment, tag);
        public FragmentTransaction Remove(Fragment fragment) => Do(Op.Remove, 0, fragment, null);
        internal FragmentTransaction AddInto(ViewGroup container, Fragment fragment) { _ops.Add((Op.Add, container.Id, container, fragment, null)); return this; }
        public FragmentTransaction AddToBackStack(string name) { OnBackStack = true; Name = name; return this; }
        FragmentTransaction Do(Op op, int container, Fragment f, string tag) { _ops.Add((op, container, null, f, tag)); return this; }

        public int Commit() => Commit(false);
        public int CommitAllowingStateLoss() => Commit(true);
        internal void CommitNow() { Check(false); Run(); }
        int Commit(bool allowStateLoss)
        {
            Check(allowStateLoss);
            Looper.MainLooper.Post(() => _manager.Execute(this));
            return OnBackStack ? _manager.BackStackEntryCount : -1;
        }
        void Check(bool allowStateLoss)
        {
            if (_committed) throw new Java.Lang.IllegalStateException("commit already called");
            if (!allowStateLoss && _manager.StateSaved) throw new Java.Lang.IllegalStateException("Can not perform this action after onSaveInstanceState");
            _committed = true;
        }

        internal void Run()
        {
            foreach (var (op, container, view, f, tag) in _ops)
            {
                if (op == Op.Remove) { _manager.Detach(f); continue; }
                if (op == Op.Replace)
                {
                    var removed = _manager.Added.Where(x => x.ContainerId == container && x != f).ToList();
                    foreach (var r in removed) _manager.Detach(r);
                    _replaced.Add((container, removed));
                }
                _manager.Attach(f, container, view, tag);
            }
        }

        internal void Reverse()
        {
            foreach (var (op, container, view, f, tag) in Enumerable.Reverse(_ops))
            {
                if (op == Op.Remove) { _manager.Attach(f, f.ContainerId, null, f.Tag); continue; }
                _manager.Detach(f);
                if (op == Op.Replace) foreach (var r in _replaced.First(x => x.container == container).removed) _manager.Attach(r, container, null, r.Tag);
            }
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : FragmentActivity
    {
        public AppCompatActivity() { }
        public AppCompatActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
            if (toolbar != null) { toolbar.Title ??= Title; toolbar.NavigationClick += (s, e) => { if (SupportActionBar.HomeAsUp) AndroidHost.SelectMenuItem(this, Android.Resource.Id.Home); }; }
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly AndroidX.AppCompat.Widget.Toolbar _toolbar;
        internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { _toolbar = toolbar; }
        internal bool HomeAsUp;
        public string Title { get => _toolbar.Title; set => _toolbar.Title = value; }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;
        public void SetHomeAsUpIndicator(int resId) => _toolbar.SetNavigationIcon(resId);
        public void SetHomeButtonEnabled(bool enabled) { }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public class MenuItemClickEventArgs : EventArgs { public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; } public bool Handled { get; set; } public IMenuItem Item { get; } }
        public class NavigationClickEventArgs : EventArgs { }
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Title { get; set; }
        public Drawable NavigationIcon { get; set; }
        public IMenu Menu { get; } = new Menu(null);
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);
        public void SetNavigationIcon(int resId) => NavigationIcon = new Drawable();
        public void SetTitle(int resId) => Title = Context.Resources.GetString(resId);
        internal bool RaiseMenuItemClick(IMenuItem item) { var e = new MenuItemClickEventArgs(false, item); MenuItemClick?.Invoke(this, e); return e.Handled || MenuItemClick != null; }
        internal void RaiseNavigationClick() => NavigationClick?.Invoke(this, new NavigationClickEventArgs());
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout { public CardView(Context context) : base(context) { } public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { } }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public abstract class Behavior : Java.Lang.Object
        {
            protected Behavior() { }
            protected Behavior(Context context, IAttributeSet attrs) { }
            public virtual bool OnStartNestedScroll(CoordinatorLayout coordinatorLayout, Java.Lang.Object child, View directTargetChild, View target, int axes, int type) => false;
            public virtual void OnNestedScroll(CoordinatorLayout coordinatorLayout, Java.Lang.Object child, View target, int dxConsumed, int dyConsumed, int dxUnconsumed, int dyUnconsumed, int type, int[] consumed) { }
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public interface IOnRequestPermissionsResultCallback { void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults); }
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }

    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification _n = new Notification();
            public Builder(Context context, string channelId) { _n.ChannelId = channelId; }
            public Builder SetCategory(string category) { _n.Category = category; return this; }
            public Builder SetContentText(string text) { _n.Text = text; return this; }
            public Builder SetContentTitle(string title) { _n.Title = title; return this; }
            public Builder SetProgress(int max, int progress, bool indeterminate) { _n.Progress = (max, progress, indeterminate); return this; }
            public Builder SetSmallIcon(int icon) { _n.SmallIcon = icon; return this; }
            public Notification Build() => _n;
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int CheckSelfPermission(Context context, string permission) =>
            (int)(AndroidHost.Device.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied);
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id, null);
        public static Drawable GetDrawable(Context context, int id) => AndroidHost.ResourceName("Drawable", id) != null || AndroidHost.ResourceName("Mipmap", id) != null
            ? new Drawable() : throw new Resources.NotFoundException("Drawable resource ID #0x" + id.ToString("x"));
    }

    public class FileProvider : Java.Lang.Object
    {
        /// <summary>A content:// address for a file, which the content resolver maps back to it.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var path = file.AbsolutePath;
            var uri = Android.Net.Uri.Parse("content://" + authority + "/files/" + string.Join("/", path.TrimStart('/').Split('/').Select(Uri.EscapeDataString)));
            lock (ContentResolver.ContentFiles) ContentResolver.ContentFiles[uri.ToString()] = path;
            return uri;
        }
    }
}

namespace AndroidX.Core.View
{
    public interface IMenuProvider { void OnCreateMenu(IMenu menu, MenuInflater menuInflater); bool OnMenuItemSelected(IMenuItem menuItem); }
    public interface INestedScrollingChild
    {
        bool NestedScrollingEnabled { get; set; }
        bool HasNestedScrollingParent { get; }
        bool StartNestedScroll(int axes);
        void StopNestedScroll();
        bool DispatchNestedScroll(int dxConsumed, int dyConsumed, int dxUnconsumed, int dyUnconsumed, int[] offsetInWindow);
        bool DispatchNestedPreScroll(int dx, int dy, int[] consumed, int[] offsetInWindow);
        bool DispatchNestedFling(float velocityX, float velocityY, bool consumed);
        bool DispatchNestedPreFling(float velocityX, float velocityY);
    }

    /// <summary>Nested scrolling for a view: the parent is the nearest CoordinatorLayout above it, and nothing scrolls here.</summary>
    public class NestedScrollingChildHelper : Java.Lang.Object
    {
        readonly Android.Views.View _view;
        bool _scrolling;
        public NestedScrollingChildHelper(Android.Views.View view) { _view = view; }
        public bool NestedScrollingEnabled { get; set; }
        public bool HasNestedScrollingParent => _scrolling;
        public bool StartNestedScroll(int axes)
        {
            for (var p = _view.Parent; NestedScrollingEnabled && p != null; p = p.Parent)
                if (p is AndroidX.CoordinatorLayout.Widget.CoordinatorLayout) return _scrolling = true;
            return false;
        }
        public void StopNestedScroll() => _scrolling = false;
        public bool DispatchNestedScroll(int dxConsumed, int dyConsumed, int dxUnconsumed, int dyUnconsumed, int[] offsetInWindow) => _scrolling && (dxConsumed | dyConsumed | dxUnconsumed | dyUnconsumed) != 0;
        public bool DispatchNestedPreScroll(int dx, int dy, int[] consumed, int[] offsetInWindow) => false;
        public bool DispatchNestedFling(float velocityX, float velocityY, bool consumed) => false;
        public bool DispatchNestedPreFling(float velocityX, float velocityY) => false;
    }

    public static class ViewCompat { public static bool IsAttachedToWindow(Android.Views.View view) => view.IsAttachedToWindow; }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public class DrawerOpenedEventArgs : EventArgs { public DrawerOpenedEventArgs(View drawerView) { DrawerView = drawerView; } public View DrawerView { get; } }
        readonly HashSet<View> _open = new HashSet<View>();
        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler DrawerClosed;
        /// <summary>The drawer is the navigation view among the children, else the last child.</summary>
        View Drawer => Children.FirstOrDefault(c => c is Google.Android.Material.Navigation.NavigationView) ?? Children.LastOrDefault();
        public bool IsDrawerOpen(View drawer) => _open.Contains(drawer);
        public bool IsDrawerOpen(int gravity) => Drawer != null && _open.Contains(Drawer);
        public void OpenDrawer(int gravity) { var d = Drawer; if (d != null && _open.Add(d)) DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(d)); }
        public void OpenDrawer(View drawer) { if (_open.Add(drawer)) DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(drawer)); }
        public void CloseDrawer(View drawer) { if (_open.Remove(drawer)) DrawerClosed?.Invoke(this, EventArgs.Empty); }
        public void CloseDrawers() { foreach (var d in _open.ToList()) CloseDrawer(d); }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        public void SetColorSchemeResources(params int[] colorResIds) { }
        /// <summary>The user pulls the list down.</summary>
        internal void Pull() { if (!Enabled || Refreshing) return; Refreshing = true; Refresh?.Invoke(this, EventArgs.Empty); }
    }
}

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public abstract class Adapter : Java.Lang.Object
        {
            internal event Action Changed;
            protected Adapter() { }
            protected Adapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => -1;
            public void NotifyDataSetChanged() => Changed?.Invoke();
            public void NotifyItemChanged(int position) => Changed?.Invoke();
            public void NotifyItemInserted(int position) => Changed?.Invoke();
            public void NotifyItemRemoved(int position) => Changed?.Invoke();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Changed?.Invoke();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null"); }
            public View ItemView { get; }
            internal int Position = -1;
            public int AbsoluteAdapterPosition => Position;
            public int AdapterPosition => Position;
            public int LayoutPosition => Position;
            public int ItemViewType { get; internal set; }
        }

        public abstract class LayoutManager : Java.Lang.Object { public virtual bool CanScrollVertically() => false; public virtual bool CanScrollHorizontally() => false; }
        public abstract class ItemDecoration : Java.Lang.Object { protected ItemDecoration() { } public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) { } }
        public class ItemAnimator : Java.Lang.Object { }
        public class State : Java.Lang.Object { public int ItemCount { get; internal set; } }

        Adapter _adapter;
        LayoutManager _layout;
        bool _refreshPosted;
        readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        readonly List<ViewHolder> _holders = new List<ViewHolder>();
        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ItemAnimator Animator { get; private set; }
        public int ScrollPosition { get; private set; }

        public Adapter GetAdapter() => _adapter;
        public void SetAdapter(Adapter adapter)
        {
            if (_adapter != null) _adapter.Changed -= Changed;
            _adapter = adapter;
            _holders.Clear();
            RemoveAllViews();
            if (_adapter != null) { _adapter.Changed += Changed; Changed(); }
        }
        public LayoutManager GetLayoutManager() => _layout;
        public void SetLayoutManager(LayoutManager layout) { _layout = layout; Changed(); }
        public void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);
        public void SetItemAnimator(ItemAnimator animator) => Animator = animator;
        public void SmoothScrollToPosition(int position) => ScrollPosition = position;

        void Changed()
        {
            if (_refreshPosted || _adapter == null || _layout == null) return;
            _refreshPosted = true;
            Post(() => { _refreshPosted = false; Refresh(); });
        }

        /// <summary>The layout pass: holders are reused by view type, created when none is free, and bound to each position.</summary>
        void Refresh()
        {
            if (_adapter == null) return;
            var pool = _holders.ToList();
            _holders.Clear();
            RemoveAllViews();
            var state = new State { ItemCount = _adapter.ItemCount };
            for (var i = 0; i < state.ItemCount; i++)
            {
                var type = _adapter.GetItemViewType(i);
                var holder = pool.FirstOrDefault(h => h.ItemViewType == type);
                if (holder != null) pool.Remove(holder); else { holder = _adapter.OnCreateViewHolder(this, type); holder.ItemViewType = type; }
                holder.Position = i;
                _adapter.OnBindViewHolder(holder, i);
                if (holder.ItemView.Parent is ViewGroup old) old.RemoveView(holder.ItemView);
                AddView(holder.ItemView);
                foreach (var d in _decorations) d.GetItemOffsets(new Rect(), holder.ItemView, this, state);
                _holders.Add(holder);
            }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1, Horizontal = 0;
        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; }
        public int Orientation { get; }
        public override bool CanScrollVertically() => Orientation == Vertical;
        public override bool CanScrollHorizontally() => Orientation == Horizontal;
    }
    public class GridLayoutManager : LinearLayoutManager { public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; } public int SpanCount { get; } }
    public class DefaultItemAnimator : RecyclerView.ItemAnimator { }
}

namespace AndroidX.ViewPager2.Widget
{
    using AndroidX.RecyclerView.Widget;

    /// <summary>Shows one page of its adapter at a time; pages are made by the adapter when first shown and kept.</summary>
    public class ViewPager2 : ViewGroup
    {
        RecyclerView.Adapter _adapter;
        readonly Dictionary<int, RecyclerView.ViewHolder> _pages = new Dictionary<int, RecyclerView.ViewHolder>();
        public ViewPager2(Context context) : base(context) { }
        public ViewPager2(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int OffscreenPageLimit { get; set; } = -1;
        public int CurrentItem { get; private set; }
        internal event Action<int> PageSelected;

        public RecyclerView.Adapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null) _adapter.Changed -= Show;
                _adapter = value;
                _pages.Clear();
                RemoveAllViews();
                CurrentItem = 0;
                if (_adapter != null) { _adapter.Changed += Show; Post(Show); }
            }
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.ItemCount == 0) return;
            item = Math.Max(0, Math.Min(item, _adapter.ItemCount - 1));
            if (item == CurrentItem) return;
            CurrentItem = item;
            Post(Show);
            PageSelected?.Invoke(item);
        }

        void Show()
        {
            if (_adapter == null || _adapter.ItemCount == 0) return;
            if (!_pages.TryGetValue(CurrentItem, out var holder))
            {
                holder = _adapter.OnCreateViewHolder(this, _adapter.GetItemViewType(CurrentItem));
                holder.Position = CurrentItem;
                AddView(holder.ItemView);
                _adapter.OnBindViewHolder(holder, CurrentItem);
                _pages[CurrentItem] = holder;
            }
            foreach (var p in _pages) p.Value.ItemView.Visibility = p.Key == CurrentItem ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}

namespace AndroidX.ViewPager2.Adapter
{
    using AndroidX.RecyclerView.Widget;

    public abstract class FragmentStateAdapter : RecyclerView.Adapter
    {
        readonly FragmentManager _manager;
        readonly Dictionary<int, AndroidX.Fragment.App.Fragment> _fragments = new Dictionary<int, AndroidX.Fragment.App.Fragment>();
        protected FragmentStateAdapter(FragmentActivity fragmentActivity) { _manager = fragmentActivity.SupportFragmentManager; }
        protected FragmentStateAdapter(AndroidX.Fragment.App.Fragment fragment) { _manager = fragment.ParentFragmentManager; }
        public abstract AndroidX.Fragment.App.Fragment CreateFragment(int position);

        sealed class PageHolder : RecyclerView.ViewHolder { public PageHolder(View v) : base(v) { } }
        public sealed override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) =>
            new PageHolder(new FrameLayout(parent.Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) });
        /// <summary>The page's fragment is made once and added into the page's frame.</summary>
        public sealed override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (_fragments.ContainsKey(position)) return;
            var fragment = _fragments[position] = CreateFragment(position);
            _manager.BeginTransaction().AddInto((ViewGroup)holder.ItemView, fragment).CommitNow();
        }
    }
}
