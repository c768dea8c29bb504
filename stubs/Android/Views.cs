// Stands in for the Android host: Android.Views (views with their state and events, view groups,
// windows, menus, the layout and menu inflaters reading the app's XML), Android.Views.Animations
// and Android.Views.InputMethods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    [Flags] public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, Center = 17, Start = 8388611, End = 8388613 }
    [Flags] public enum SoftInput { StateUnspecified = 0, StateHidden = 2, AdjustResize = 16, AdjustPan = 32 }
    public enum WindowFeatures { NoTitle = 1 }
    [Flags] public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024 }
    [Flags] public enum ScrollAxis { None = 0, Horizontal = 1, Vertical = 2 }

    public interface IViewParent { IViewParent Parent { get; } }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = int.MinValue }

    public class View : Java.Lang.Object
    {
        public interface IOnClickListener { void OnClick(View v); }
        public class LayoutChangeEventArgs : EventArgs { public int Left, Top, Right, Bottom; }
        public class SystemUiVisibilityChangeEventArgs : EventArgs { public int Visibility { get; set; } }
        public class ViewAttachedToWindowEventArgs : EventArgs { public View AttachedView { get; set; } }
        public static class MeasureSpec { public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode; }

        bool _enabled = true, _attached;
        ViewStates _visibility;
        IOnClickListener _clickListener;
        ViewTreeObserver _observer;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { Attributes = attrs; }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        public View(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        internal IAttributeSet Attributes { get; }
        public Context Context { get; }
        public int Id { get; set; }
        public virtual ViewStates Visibility { get => _visibility; set => _visibility = value; }
        public virtual bool Enabled { get => _enabled; set { _enabled = value; RefreshDrawableState(); } }
        public bool Clickable { get; set; } = true;
        public bool Focusable { get; set; } = true;
        public float Alpha { get; set; } = 1f;
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        public IViewParent ParentForAccessibility => Parent;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public int Width => MeasuredWidth;
        public int Height => MeasuredHeight;
        public int Top { get; internal set; }
        public int Bottom => Top + Height;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public float TranslationY { get; set; }
        public float GetX() => 0f;
        public float GetY() => Top + TranslationY;
        public Color? BackgroundColor { get; private set; }
        public int BackgroundResource { get; private set; }
        public int[] DrawableState { get; private set; } = new int[0];
        public bool IsAttachedToWindow => _attached;
        public bool IsShown => _visibility == ViewStates.Visible && _attached && (!(Parent is View p) || p.IsShown);
        public IBinder WindowToken => _attached ? RootView as IBinder : null;
        public View RootView => Parent is View p ? p.RootView : this;
        public ViewTreeObserver ViewTreeObserver => RootView == this ? _observer ??= new ViewTreeObserver() : RootView.ViewTreeObserver;

        public event EventHandler Click;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;
        public event EventHandler<SystemUiVisibilityChangeEventArgs> SystemUiVisibilityChange;
        public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;

        public void SetOnClickListener(IOnClickListener l) => _clickListener = l;
        /// <summary>A tap on the view: nothing happens while it is disabled or not clickable.</summary>
        public virtual bool PerformClick() => Enabled && Clickable && CallOnClick();
        public bool CallOnClick()
        {
            if (_clickListener == null && Click == null) return false;
            _clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public View FindViewById(int id) => Find(v => v.Id == id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public View FindViewWithTag(Java.Lang.Object tag) => Find(v => Equals(v.Tag, tag));
        internal virtual View Find(Func<View, bool> match) => match(this) ? this : null;
        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public bool Post(Action action) => Looper.MainLooper.Post(action);
        public bool PostDelayed(Action action, long delayMillis) => Looper.MainLooper.PostDelayed(action, delayMillis);

        public bool RequestFocus() { if (!Focusable || !IsShown) return false; if (RootView is Window.DecorFrame d) d.Focused = this; return true; }
        public void RequestLayout() { }
        public void SetBackgroundColor(Color color) => BackgroundColor = color;
        public void SetBackgroundResource(int resid) => BackgroundResource = resid;
        public void GetDrawingRect(Rect outRect) => outRect.Set(0, 0, Width, Height);
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public void StartAnimation(Android.Views.Animations.Animation animation) => animation.RunOn(this);

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(widthMeasureSpec & 0x3FFFFFFF, heightMeasureSpec & 0x3FFFFFFF);
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual int[] OnCreateDrawableState(int extraSpace) => Enabled ? new int[extraSpace] : new int[extraSpace];
        protected static int[] MergeDrawableStates(int[] baseState, int[] additionalState)
        {
            var i = baseState.Length - 1;
            while (i >= 0 && baseState[i] == 0) i--;
            Array.Copy(additionalState, 0, baseState, i + 1, additionalState.Length);
            return baseState;
        }
        public void RefreshDrawableState() => DrawableState = OnCreateDrawableState(0);

        public virtual bool NestedScrollingEnabled { get; set; }
        public virtual bool HasNestedScrollingParent => false;
        public virtual bool StartNestedScroll(ScrollAxis axes) => false;
        public virtual void StopNestedScroll() { }
        public virtual bool DispatchNestedScroll(int dxConsumed, int dyConsumed, int dxUnconsumed, int dyUnconsumed, int[] offsetInWindow) => false;
        public virtual bool DispatchNestedPreScroll(int dx, int dy, int[] consumed, int[] offsetInWindow) => false;
        public virtual bool DispatchNestedFling(float velocityX, float velocityY, bool consumed) => false;
        public virtual bool DispatchNestedPreFling(float velocityX, float velocityY) => false;

        internal virtual void SetAttached(bool attached)
        {
            if (_attached == attached) return;
            _attached = attached;
            if (attached) ViewAttachedToWindow?.Invoke(this, new ViewAttachedToWindowEventArgs { AttachedView = this });
        }
        internal void RaiseSystemUiVisibilityChange(int visibility) => SystemUiVisibilityChange?.Invoke(this, new SystemUiVisibilityChangeEventArgs { Visibility = visibility });
    }

    public class ViewGroup : View, IViewParent
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
        public class ChildViewAddedEventArgs : EventArgs { public View Child { get; set; } public View Parent { get; set; } }

        readonly List<View> _children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }

        IViewParent IViewParent.Parent => Parent;
        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public int IndexOfChild(View child) => _children.IndexOf(child);
        internal IReadOnlyList<View> Children => _children;

        public void AddView(View child) => AddView(child, -1, child.LayoutParameters);
        public void AddView(View child, int index) => AddView(child, index, child.LayoutParameters);
        public void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = @params ?? child.LayoutParameters ?? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            child.Parent = this;
            if (index < 0 || index > _children.Count) _children.Add(child); else _children.Insert(index, child);
            child.SetAttached(IsAttachedToWindow);
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs { Child = child, Parent = this });
        }
        public virtual void RemoveView(View view)
        {
            if (!_children.Remove(view)) return;
            view.Parent = null;
            view.SetAttached(false);
        }
        public void RemoveAllViews() { foreach (var c in _children.ToArray()) RemoveView(c); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();

        internal override View Find(Func<View, bool> match)
        {
            if (match(this)) return this;
            foreach (var c in _children.ToArray()) { var v = c.Find(match); if (v != null) return v; }
            return null;
        }
        internal override void SetAttached(bool attached)
        {
            base.SetAttached(attached);
            foreach (var c in _children.ToArray()) c.SetAttached(attached);
        }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;
        internal void DispatchGlobalLayout() => GlobalLayout?.Invoke(this, EventArgs.Empty);
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View _view;
        internal ViewPropertyAnimator(View view) { _view = view; }
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator TranslationY(float value) { _view.TranslationY = value; return this; }
    }

    public static class ViewAnimationUtils
    {
        public static Android.Animation.Animator CreateCircularReveal(View view, int centerX, int centerY, float startRadius, float endRadius) => new Android.Animation.Animator();
    }

    /// <summary>An activity's or dialog's window: a decor frame holding the content frame (android.R.id.content).</summary>
    public class Window : Java.Lang.Object
    {
        internal sealed class DecorFrame : Widget.FrameLayout, OS.IBinder
        {
            public DecorFrame(Context c) : base(c) { }
            public View Focused;
        }
        readonly DecorFrame _decor;
        internal Window(Context context)
        {
            _decor = new DecorFrame(context);
            ContentParent = new Widget.FrameLayout(context) { Id = Resource.Id.Content };
            _decor.AddView(ContentParent);
            _decor.SetAttached(true);
        }
        public View DecorView => _decor;
        internal ViewGroup ContentParent { get; }
        public WindowManagerFlags Flags { get; private set; }
        public SoftInput SoftInputMode { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public bool RequestFeature(WindowFeatures featureId) => true;
        public void SetLayout(int width, int height) => _decor.LayoutParameters = new ViewGroup.LayoutParams(width, height);
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        internal void SetContentView(View view)
        {
            ContentParent.RemoveAllViews();
            ContentParent.AddView(view);
            Looper.MainLooper.Post(() => _decor.ViewTreeObserver.DispatchGlobalLayout());
        }
    }

    public interface IMenu
    {
        IMenuItem Add(string title);
        IMenuItem Add(int titleRes);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        void RemoveItem(int id);
        int Size();
    }
    public interface ISubMenu : IMenu { IMenuItem Item { get; } }
    public interface IMenuItem
    {
        int ItemId { get; }
        bool IsChecked { get; }
        bool IsCheckable { get; }
        bool IsVisible { get; }
        string Title { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        ISubMenu SubMenu { get; }
        bool HasSubMenu { get; }
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetTitle(string title);
        IMenuItem SetEnabled(bool enabled);
    }

    internal class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        internal Menu(object owner) { }
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        /// <summary>An item titled by a string resource (the resource's name when it has no value).</summary>
        public IMenuItem Add(int titleRes) => Add(0, 0, 0, AndroidHost.ResourceName("String", titleRes) is string n ? AndroidHost.StringValue(n) ?? n : AndroidHost.ResourceName("Id", titleRes));
        public IMenuItem Add(int groupId, int itemId, int order, string title) { var i = new MenuItem(itemId, title); Items.Add(i); return i; }
        public IMenuItem FindItem(int id) => Items.Select(i => i.ItemId == id ? i : (MenuItem)i.Sub?.FindItem(id)).FirstOrDefault(i => i != null);
        public IMenuItem GetItem(int index) => Items[index];
        public void RemoveItem(int id) => Items.RemoveAll(i => i.ItemId == id);
        public int Size() => Items.Count;
    }
    internal sealed class SubMenu : Menu, ISubMenu { public SubMenu(MenuItem item) : base(item) { Item = item; } public IMenuItem Item { get; } }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int id, string title) { ItemId = id; Title = title; }
        public int ItemId { get; }
        public string Title { get; private set; }
        public Java.Lang.ICharSequence TitleFormatted => Title == null ? null : new Java.Lang.String(Title);
        public bool IsChecked { get; private set; }
        public bool IsCheckable { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public int IconRes { get; private set; }
        public Drawable Icon { get; private set; }
        internal SubMenu Sub;
        public ISubMenu SubMenu => Sub;
        public bool HasSubMenu => Sub != null;
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetIcon(int iconRes) { IconRes = iconRes; return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
    }

    /// <summary>Fills a menu from the app's Resources/menu/NAME.xml.</summary>
    public class MenuInflater : Java.Lang.Object
    {
        readonly Context _context;
        public MenuInflater(Context context) { _context = context; }
        public void Inflate(int menuRes, IMenu menu)
        {
            var name = AndroidHost.ResourceName("Menu", menuRes) ?? throw new Content.Res.Resources.NotFoundException("Menu resource ID #0x" + menuRes.ToString("x"));
            var file = AndroidHost.ResourceFile("menu", name) ?? throw new Content.Res.Resources.NotFoundException("menu/" + name + ".xml");
            Fill(XDocument.Load(file).Root, (Menu)menu);
        }
        static void Fill(XElement element, Menu menu)
        {
            foreach (var e in element.Elements())
            {
                if (e.Name.LocalName == "group") { Fill(e, menu); continue; }
                if (e.Name.LocalName != "item") continue;
                var item = new MenuItem(LayoutInflater.IdOf(LayoutInflater.Attr(e, "id")), LayoutInflater.Text(LayoutInflater.Attr(e, "title")));
                item.SetCheckable(LayoutInflater.Attr(e, "checkable") == "true").SetChecked(LayoutInflater.Attr(e, "checked") == "true").SetVisible(LayoutInflater.Attr(e, "visible") != "false");
                var sub = e.Elements().FirstOrDefault(s => s.Name.LocalName == "menu");
                if (sub != null) Fill(sub, item.Sub = new SubMenu(item));
                menu.Items.Add(item);
            }
        }
    }

    /// <summary>An element's attributes, looked up by local name in any namespace.</summary>
    internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly XElement _element;
        public XmlAttributeSet(XElement element) { _element = element; }
        public string GetAttributeValue(string ns, string name) => _element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && (ns == null || a.Name.NamespaceName == ns))?.Value;
    }

    /// <summary>Builds view trees from the app's Resources/layout/NAME.xml, the layout named by an id of the app's Resource.Layout.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Type> ViewTypes = new Dictionary<string, Type>();
        static readonly Dictionary<string, int> GeneratedIds = new Dictionary<string, int>();
        readonly Context _context;
        LayoutInflater(Context context) { _context = context; }
        public Context Context => _context;
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Platform(resource) ?? Build(Load(resource), root, attachToRoot);
            if (attachToRoot && root != null && view.Parent == null) { root.AddView(view); return root; }
            return attachToRoot && root != null ? root : view;
        }

        View Platform(int resource)
        {
            if (resource != Resource.Layout.SimpleListItem1 && resource != Resource.Layout.SimpleSpinnerItem && resource != Resource.Layout.SimpleSpinnerDropDownItem
                && resource != Resource.Layout.SimpleListItemActivated1 && resource != Resource.Layout.SimpleExpandableListItem1) return null;
            return new Widget.TextView(_context) { Id = Resource.Id.Text1, LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };
        }

        static XElement Load(int resource)
        {
            var name = AndroidHost.ResourceName("Layout", resource) ?? throw new Content.Res.Resources.NotFoundException("Layout resource ID #0x" + resource.ToString("x"));
            var file = AndroidHost.ResourceFile("layout", name) ?? throw new Content.Res.Resources.NotFoundException("layout/" + name + ".xml");
            return XDocument.Load(file).Root;
        }

        View Build(XElement root, ViewGroup parent, bool attachToRoot)
        {
            if (root.Name.LocalName == "merge")
            {
                if (parent == null || !attachToRoot) throw new Java.Lang.IllegalArgumentException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                AddChildren(root, parent);
                return parent;
            }
            return Create(root);
        }

        View Create(XElement e)
        {
            if (e.Name.LocalName == "include")
            {
                var layout = Attr(e, "layout");
                var included = Build(Load(AndroidHost.ResourceId("layout", layout.Substring(layout.IndexOf('/') + 1)) ?? 0), null, false);
                if (Attr(e, "id") is string includeId) included.Id = IdOf(includeId);
                return included;
            }
            var type = ViewType(e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName);
            var attrs = new XmlAttributeSet(e);
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            var view = (View)(ctor != null ? ctor.Invoke(new object[] { _context, attrs }) : Activator.CreateInstance(type, _context));
            Apply(e, view);
            if (view is ViewGroup group) AddChildren(e, group);
            return view;
        }

        void AddChildren(XElement e, ViewGroup group) { foreach (var c in e.Elements()) group.AddView(Create(c)); }

        static void Apply(XElement e, View view)
        {
            if (Attr(e, "id") is string id) view.Id = IdOf(id);
            view.LayoutParameters = new ViewGroup.MarginLayoutParams(Size(Attr(e, "layout_width")), Size(Attr(e, "layout_height")));
            if (Attr(e, "visibility") is string vis) view.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (Attr(e, "enabled") == "false") view.Enabled = false;
            if (Attr(e, "tag") is string tag) view.Tag = tag;
            if (view is Widget.TextView tv)
            {
                if (Attr(e, "text") is string text) tv.Text = Text(text);
                if (Attr(e, "hint") is string hint) tv.Hint = Text(hint);
            }
            if (view is Widget.CompoundButton cb && Attr(e, "checked") == "true") cb.Checked = true;
        }

        static int Size(string value) => value == "match_parent" || value == "fill_parent" ? ViewGroup.LayoutParams.MatchParent
            : value == null || value == "wrap_content" ? ViewGroup.LayoutParams.WrapContent : int.TryParse(new string(value.TakeWhile(char.IsDigit).ToArray()), out var n) ? n : ViewGroup.LayoutParams.WrapContent;

        internal static string Attr(XElement e, string name) => e.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;
        internal static string Text(string value) => value != null && value.StartsWith("@string/") ? AndroidHost.StringValue(value.Substring(8)) ?? value.Substring(8) : value;

        /// <summary>"@+id/Name" to the app's Resource.Id.Name ("@android:id/x" to the platform's); a name the app has no constant for gets a fixed id of its own.</summary>
        internal static int IdOf(string reference)
        {
            if (reference == null) return 0;
            var name = reference.Substring(reference.IndexOf('/') + 1);
            if (reference.StartsWith("@android:"))
                return (int)(typeof(Resource.Id).GetFields().FirstOrDefault(f => string.Equals(f.Name, name.Replace("_", ""), StringComparison.OrdinalIgnoreCase))?.GetValue(null) ?? 0);
            var id = AndroidHost.ResourceId("id", name);
            if (id != null) return id.Value;
            lock (GeneratedIds)
                return GeneratedIds.TryGetValue(name, out var g) ? g : GeneratedIds[name] = 0x7e000000 + GeneratedIds.Count + 1;
        }

        static Type ViewType(string name)
        {
            lock (ViewTypes)
            {
                if (ViewTypes.TryGetValue(name, out var t)) return t;
                var candidates = name.Contains('.')
                    ? new[] { name, name.StartsWith("com.") ? name.Substring(4) : name }
                    : new[] { "Android.Widget." + name, "Android.Views." + name, "Android.Webkit." + name };
                t = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                        .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(x => x != null).ToArray(); } })
                        .FirstOrDefault(x => typeof(View).IsAssignableFrom(x) && (candidates.Any(c => string.Equals(x.FullName, c, StringComparison.OrdinalIgnoreCase))
                            || x.GetCustomAttribute<Android.Runtime.RegisterAttribute>()?.Name.Replace('/', '.') == name))
                    ?? throw new Java.Lang.ClassNotFoundException("Didn't find class \"" + name + "\"");
                return ViewTypes[name] = t;
            }
        }
    }
}

namespace Android.Views.Animations
{
    public class Transformation : Java.Lang.Object { public float Alpha { get; set; } = 1f; }

    public class Animation : Java.Lang.Object
    {
        public class AnimationEndEventArgs : EventArgs { public Animation Animation { get; set; } }
        public Animation() { }
        public Animation(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }
        public virtual bool WillChangeBounds() => true;

        /// <summary>Nothing is drawn: the end state is applied at once and the end is told after the duration.</summary>
        internal void RunOn(View view)
        {
            var t = new Transformation { Alpha = view.Alpha };
            ApplyTransformation(1f, t);
            if (FillAfter) view.Alpha = t.Alpha;
            Looper.MainLooper.PostDelayed(() => AnimationEnd?.Invoke(this, new AnimationEndEventArgs { Animation = this }), Duration);
        }
    }

    public class AlphaAnimation : Animation
    {
        readonly float _from, _to;
        public AlphaAnimation(float fromAlpha, float toAlpha) { _from = fromAlpha; _to = toAlpha; }
        protected override void ApplyTransformation(float interpolatedTime, Transformation t) => t.Alpha = _from + (_to - _from) * interpolatedTime;
        public override bool WillChangeBounds() => false;
    }

    public static class AnimationUtils
    {
        /// <summary>Reads Resources/anim/NAME.xml: an alpha element gives an AlphaAnimation; duration and fillAfter are taken from the root.</summary>
        public static Animation LoadAnimation(Context context, int id)
        {
            var name = AndroidHost.ResourceName("Animation", id) ?? throw new Content.Res.Resources.NotFoundException("Animation resource ID #0x" + id.ToString("x"));
            var file = AndroidHost.ResourceFile("anim", name) ?? throw new Content.Res.Resources.NotFoundException("anim/" + name + ".xml");
            var root = XDocument.Load(file).Root;
            var alpha = root.Name.LocalName == "alpha" ? root : root.Elements().FirstOrDefault(e => e.Name.LocalName == "alpha");
            float F(XElement e, string n) => float.Parse(LayoutInflater.Attr(e, n) ?? "1", System.Globalization.CultureInfo.InvariantCulture);
            var animation = alpha != null ? new AlphaAnimation(F(alpha, "fromAlpha"), F(alpha, "toAlpha")) : new Animation();
            animation.Duration = long.TryParse(LayoutInflater.Attr(root, "duration") ?? (alpha != null ? LayoutInflater.Attr(alpha, "duration") : null), out var d) ? d : 0;
            animation.FillAfter = LayoutInflater.Attr(root, "fillAfter") == "true";
            return animation;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}
