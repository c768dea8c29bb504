// Stands in for the Android host: Android.Widget (text, buttons, images, layouts, adapter views that
// ask their adapters for item views, the platform adapters, toasts).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public interface ICheckable { bool Checked { get; set; } void Toggle(); }
    public enum ToastLength { Short = 0, Long = 1 }
    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public class Toast : Java.Lang.Object
    {
        readonly string _text;
        Toast(string text) { _text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => AndroidHost.ShowMessage(_text);
    }

    public class TextView : View
    {
        public sealed class BufferType : Java.Lang.Object { BufferType() { } public static BufferType Normal { get; } = new BufferType(); public static BufferType Spannable { get; } = new BufferType(); }
        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent @event) { Handled = handled; ActionId = actionId; Event = @event; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
            public bool Handled { get; set; }
        }

        string _text = "";
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        public TextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>Setting the text tells the TextChanged listeners, as every setText does on Android.</summary>
        public string Text
        {
            get => _text;
            set
            {
                var before = _text;
                _text = value ?? "";
                TextChanged?.Invoke(this, new Text.TextChangedEventArgs(_text, 0, before.Length, _text.Length));
            }
        }
        public string Hint { get; set; }
        public Text.Method.IMovementMethod MovementMethod { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public Color CurrentTextColor { get; private set; }
        public event EventHandler<Text.TextChangedEventArgs> TextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        public void SetText(Java.Lang.ICharSequence text, BufferType type) => Text = text?.ToString();
        public void SetTextColor(Color color) => CurrentTextColor = color;
        public override string ToString() => GetType().Name + "{" + _text + "}";
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public EditText(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
    }

    public class CompoundButton : Button, ICheckable
    {
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; } public bool IsChecked { get; } }
        bool _checked;
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public bool Checked
        {
            get => _checked;
            set { if (_checked == value) return; _checked = value; RefreshDrawableState(); CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
        }
        public void Toggle() => Checked = !Checked;
        public override bool PerformClick() { if (!Enabled) return false; Toggle(); return base.PerformClick() || true; }
    }
    public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class RadioButton : CompoundButton { public RadioButton(Context context) : base(context) { } public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class Switch : CompoundButton { public Switch(Context context) : base(context) { } public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { } }

    public class ImageView : View
    {
        public sealed class ScaleType : Java.Lang.Object { ScaleType() { } public static ScaleType FitCenter { get; } = new ScaleType(); public static ScaleType CenterCrop { get; } = new ScaleType(); }
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public ImageView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Drawable Drawable { get; private set; }
        public int ImageResource { get; private set; }
        public ScaleType ImageScaleType { get; private set; } = ScaleType.FitCenter;
        public void SetImageBitmap(Bitmap bm) { Drawable = bm == null ? null : new BitmapDrawable(bm); ImageResource = 0; }
        public void SetImageDrawable(Drawable drawable) { Drawable = drawable; ImageResource = 0; }
        public void SetImageResource(int resId) { ImageResource = resId; Drawable = resId == 0 ? null : new Drawable(resId); }
        public void SetScaleType(ScaleType scaleType) => ImageScaleType = scaleType;
    }
    public class ImageButton : ImageView { public ImageButton(Context context) : base(context) { } public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { } }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public FrameLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(null) { }
    }
    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
    }
    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context) : base(context) { } public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class TableLayout : LinearLayout
    {
        public new class LayoutParams : LinearLayout.LayoutParams { public LayoutParams(int width, int height) : base(width, height) { } }
        public TableLayout(Context context) : base(context) { }
        public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public class TableRow : LinearLayout { public TableRow(Context context) : base(context) { } public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int ScrollX { get; private set; }
        public int ScrollY { get; private set; }
        public void SmoothScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { var now = DateTime.Today; UpdateDate(now.Year, now.Month - 1, now.Day); }
        public DatePicker(Context context, IAttributeSet attrs) : this(context) { }
        public int Year { get; private set; }
        /// <summary>Zero-based, as on Android.</summary>
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        public void UpdateDate(int year, int month, int dayOfMonth) { Year = year; Month = month; DayOfMonth = dayOfMonth; }
    }

    // ---- adapters

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        event EventHandler DataSetChanged;
    }
    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public event EventHandler DataSetChanged;
        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }
    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => JavaValue.Wrap(this[position]);
    }

    /// <summary>A .NET value handed where a Java object is wanted.</summary>
    public sealed class JavaValue : Java.Lang.Object
    {
        JavaValue(object value) { Value = value; }
        public object Value { get; }
        public static Java.Lang.Object Wrap(object value) => value == null ? null : value as Java.Lang.Object ?? new JavaValue(value);
        public override string ToString() => Value?.ToString();
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        internal readonly List<object> Items;
        readonly int _resource;
        int _dropDownResource;
        public ArrayAdapter(Context context, int resource, IList objects) { Context = context; _resource = _dropDownResource = resource; Items = objects.Cast<object>().ToList(); }
        public ArrayAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { Items = new List<object>(); }
        public Context Context { get; }
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => JavaValue.Wrap(Items[position]);
        public override long GetItemId(int position) => position;
        public void Clear() { Items.Clear(); NotifyDataSetChanged(); }
        public void SetDropDownViewResource(int resource) => _dropDownResource = resource;
        public override View GetView(int position, View convertView, ViewGroup parent) => Bind(position, convertView, parent, _resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Bind(position, convertView, parent, _dropDownResource);
        View Bind(int position, View convertView, ViewGroup parent, int resource)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(resource, parent, false);
            var text = view as TextView ?? view.FindViewById<TextView>(Resource.Id.Text1);
            text.Text = Items[position]?.ToString();
            return view;
        }
    }
    public interface IFilterable { }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, objects.Cast<object>().ToList()) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, objects) { }
        public ArrayAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public new T GetItem(int position) => (T)Items[position];
        public void Add(T item) { Items.Add(item); NotifyDataSetChanged(); }
        public void AddAll(ICollection<T> collection) { Items.AddRange(collection.Cast<object>()); NotifyDataSetChanged(); }
    }

    public interface IExpandableListAdapter
    {
        int GroupCount { get; }
        int GetChildrenCount(int groupPosition);
        Java.Lang.Object GetGroup(int groupPosition);
        Java.Lang.Object GetChild(int groupPosition, int childPosition);
        long GetGroupId(int groupPosition);
        long GetChildId(int groupPosition, int childPosition);
        bool HasStableIds { get; }
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        bool IsChildSelectable(int groupPosition, int childPosition);
        event EventHandler DataSetChanged;
    }
    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        public abstract int GroupCount { get; }
        public abstract int GetChildrenCount(int groupPosition);
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract bool HasStableIds { get; }
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
        public event EventHandler DataSetChanged;
        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    // ---- adapter views

    public abstract class AdapterView : ViewGroup
    {
        public interface IOnItemSelectedListener { void OnItemSelected(AdapterView parent, View view, int position, long id); void OnNothingSelected(AdapterView parent); }
        public class ItemClickEventArgs : EventArgs { public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; } public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; } public bool Handled { get; set; } }
        public class ItemSelectedEventArgs : EventArgs { public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; } public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; } }

        IAdapter _adapter;
        bool _refreshPosted;
        int _notifiedPosition = -1;
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler NothingSelected;
        public IOnItemSelectedListener OnItemSelectedListener { get; set; }
        public int SelectedItemPosition { get; private set; } = -1;
        public int Count => _adapter?.Count ?? 0;
        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 && SelectedItemPosition < Count ? _adapter.GetItem(SelectedItemPosition) : null;
        public Java.Lang.Object GetItemAtPosition(int position) => _adapter?.GetItem(position);

        internal IAdapter RawAdapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null) _adapter.DataSetChanged -= OnDataSetChanged;
                _adapter = value;
                if (_adapter != null) _adapter.DataSetChanged += OnDataSetChanged;
                _notifiedPosition = -1;
                SelectedItemPosition = Count > 0 && SelectsItem ? 0 : -1;
                OnDataSetChanged(this, EventArgs.Empty);
            }
        }
        internal virtual bool SelectsItem => false;

        void OnDataSetChanged(object sender, EventArgs e)
        {
            if (SelectedItemPosition >= Count) SelectedItemPosition = Count - 1;
            if (SelectedItemPosition < 0 && Count > 0 && SelectsItem) SelectedItemPosition = 0;
            if (_refreshPosted) return;
            _refreshPosted = true;
            Post(() => { _refreshPosted = false; Refresh(); CheckSelection(); });
        }

        /// <summary>The layout pass: the adapter is asked for the item views, old views offered for reuse.</summary>
        internal virtual void Refresh()
        {
            var old = Children.ToList();
            RemoveAllViews();
            for (var i = 0; i < Count; i++) AddView(_adapter.GetView(i, i < old.Count ? old[i] : null, this));
        }

        public virtual void SetSelection(int position)
        {
            SelectedItemPosition = position;
            Post(CheckSelection);
        }

        void CheckSelection()
        {
            if (!SelectsItem || SelectedItemPosition == _notifiedPosition) return;
            _notifiedPosition = SelectedItemPosition;
            if (SelectedItemPosition < 0) { OnItemSelectedListener?.OnNothingSelected(this); NothingSelected?.Invoke(this, EventArgs.Empty); return; }
            var view = GetChildAt(SelectedItemPosition) ?? GetChildAt(0);
            var id = _adapter.GetItemId(SelectedItemPosition);
            OnItemSelectedListener?.OnItemSelected(this, view, SelectedItemPosition, id);
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, SelectedItemPosition, id));
        }

        /// <summary>A tap on an item.</summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual T Adapter { get => (T)RawAdapter; set => RawAdapter = value; }
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        readonly HashSet<int> _checked = new HashSet<int>();
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ChoiceMode ChoiceMode { get; set; }
        public bool IsItemChecked(int position) => _checked.Contains(position);
        public void SetItemChecked(int position, bool value)
        {
            if (ChoiceMode == ChoiceMode.None) return;
            if (value && ChoiceMode == ChoiceMode.Single) _checked.Clear();
            if (value) _checked.Add(position); else _checked.Remove(position);
            for (var i = 0; i < ChildCount; i++) if (GetChildAt(i) is ICheckable c) c.Checked = _checked.Contains(i);
        }
        public override bool PerformItemClick(View view, int position, long id)
        {
            if (ChoiceMode != ChoiceMode.None) SetItemChecked(position, ChoiceMode == ChoiceMode.Single || !IsItemChecked(position));
            return base.PerformItemClick(view, position, id) || ChoiceMode != ChoiceMode.None;
        }
    }
    public class ListView : AbsListView { public ListView(Context context) : base(context) { } public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class GridView : AbsListView { public GridView(Context context) : base(context) { } public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { } }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override bool SelectsItem => true;
        /// <summary>A spinner shows only its selected item.</summary>
        internal override void Refresh()
        {
            var old = GetChildAt(0);
            RemoveAllViews();
            if (SelectedItemPosition >= 0) AddView(Adapter.GetView(SelectedItemPosition, old, this));
        }
        public override void SetSelection(int position) { base.SetSelection(position); Post(Refresh); }
    }
    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void SetSelection(int position, bool animate) => SetSelection(position);
    }

    public class ExpandableListView : ListView
    {
        public class ChildClickEventArgs : EventArgs
        {
            public ChildClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id) { Handled = handled; Parent = parent; ClickedView = clickedView; GroupPosition = groupPosition; ChildPosition = childPosition; Id = id; }
            public bool Handled { get; set; }
            public ExpandableListView Parent { get; }
            public View ClickedView { get; }
            public int GroupPosition { get; }
            public int ChildPosition { get; }
            public long Id { get; }
        }
        readonly HashSet<int> _expanded = new HashSet<int>();
        readonly List<(int group, int child)> _positions = new List<(int, int)>();
        IExpandableListAdapter _adapter;
        public ExpandableListView(Context context) : base(context) { }
        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ExpandableListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public ExpandableListView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        public ExpandableListView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base((Context)null) { }

        public event EventHandler<ChildClickEventArgs> ChildClick;
        public void SetAdapter(IExpandableListAdapter adapter)
        {
            if (_adapter != null) _adapter.DataSetChanged -= Changed;
            _adapter = adapter;
            if (_adapter != null) _adapter.DataSetChanged += Changed;
            Changed(this, EventArgs.Empty);
        }
        void Changed(object sender, EventArgs e) => Post(Refresh);
        public void SetIndicatorBounds(int left, int right) { }
        public void SetIndicatorBoundsRelative(int start, int end) { }
        public bool ExpandGroup(int groupPosition) { var added = _expanded.Add(groupPosition); Refresh(); return added; }
        public bool CollapseGroup(int groupPosition) { var removed = _expanded.Remove(groupPosition); Refresh(); return removed; }

        internal override void Refresh()
        {
            if (_adapter == null) { base.Refresh(); return; }
            var old = Children.ToList();
            RemoveAllViews();
            _positions.Clear();
            for (var g = 0; g < _adapter.GroupCount; g++)
            {
                _positions.Add((g, -1));
                AddView(_adapter.GetGroupView(g, _expanded.Contains(g), ChildCount < old.Count ? old[ChildCount] : null, this));
                if (!_expanded.Contains(g)) continue;
                var n = _adapter.GetChildrenCount(g);
                for (var c = 0; c < n; c++) { _positions.Add((g, c)); AddView(_adapter.GetChildView(g, c, c == n - 1, null, this)); }
            }
        }

        /// <summary>A tap on a row: a group row expands or collapses, a child row raises ChildClick.</summary>
        public override bool PerformItemClick(View view, int position, long id)
        {
            if (_adapter == null) return base.PerformItemClick(view, position, id);
            var (g, c) = _positions[position];
            if (c < 0) { if (_expanded.Contains(g)) CollapseGroup(g); else ExpandGroup(g); return true; }
            var args = new ChildClickEventArgs(false, this, view, g, c, _adapter.GetChildId(g, c));
            ChildClick?.Invoke(this, args);
            return args.Handled;
        }
    }
}

namespace Android.Views
{
    public class KeyEvent : Java.Lang.Object { }
}
