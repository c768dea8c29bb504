using System;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Content;
using Android.Views;
using rCloud.Common;
using rCloud.Model;
using rCloud.ViewModel;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace rCloudMobile.Droid.Adapters
{
    /// <summary>
    /// One row per flow range: its name, N and K (or A to G for a polynomial range) as editable
    /// text, and a reset button. Typed text and reset taps are passed on by position.
    /// </summary>
    public class EditFlowEPRangeAdapter : ObservableCollectionRecyclerViewAdapter<UnitConvertedFlowEPRange>
    {
        /// <summary>
        /// The row's parameters in the order EditFlowEPViewModel.ValidateCheckParametersChanged
        /// takes them.
        /// </summary>
        internal static readonly (FlowParameterName Name, Func<UnitConvertedFlowEPRange, double> Get, Action<UnitConvertedFlowEPRange, double> Set)[] Parameters =
        {
            (FlowParameterName.N, r => r.N, (r, v) => r.N = v),
            (FlowParameterName.K, r => r.K, (r, v) => r.K = v),
            (FlowParameterName.A, r => r.A, (r, v) => r.A = v),
            (FlowParameterName.B, r => r.B, (r, v) => r.B = v),
            (FlowParameterName.C, r => r.C, (r, v) => r.C = v),
            (FlowParameterName.D, r => r.D, (r, v) => r.D = v),
            (FlowParameterName.F, r => r.F, (r, v) => r.F = v),
            (FlowParameterName.G, r => r.G, (r, v) => r.G = v),
        };

        /// <summary>
        /// Plain delegates handed to each holder when it is created, so they must be set before
        /// rows are created. ParameterChanged gets the row, the index of the parameter typed in
        /// and the texts of all the row's parameters.
        /// </summary>
        public Action<int, int, string[]> ParameterChanged;
        public Action<int> ResetClick;

        private readonly string[] _hints;
        private readonly string _resetText;

        public EditFlowEPRangeAdapter(Context c, ObservableCollection<UnitConvertedFlowEPRange> ranges, string nLabel, string kLabel, string resetText) : base(c, ranges)
        {
            _hints = Parameters.Select(p => p.Name.ToString()).ToArray();
            _hints[0] = nLabel;
            _hints[1] = kLabel;
            _resetText = resetText;
        }

        /// <summary>
        /// The range's parameters as the row shows them, in the range's flow unit.
        /// </summary>
        internal static string[] ParameterTexts(UnitConvertedFlowEPRange range)
        {
            return Parameters.Select(p => BindingConverters.UnitConvertedFlowParameterToString(p.Get(range), range.FlowUnit.UnitEnum, p.Name)).ToArray();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_edit_flow_ep_range, parent, false);

            return new EditFlowEPRangeViewHolder(view, (position, index, texts) => ParameterChanged?.Invoke(position, index, texts), position => ResetClick?.Invoke(position));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as EditFlowEPRangeViewHolder;
            var item = _items[position];

            // Text set here is the range's own value, so it is not reported as typed.
            vh.IsBinding = true;
            vh.NameText.Text = item.Range;
            vh.SimpleLayout.Visibility = item.IsPolynomial ? ViewStates.Gone : ViewStates.Visible;
            vh.PolynomialLayout.Visibility = item.IsPolynomial ? ViewStates.Visible : ViewStates.Gone;
            string[] texts = ParameterTexts(item);
            for (int i = 0; i < texts.Length; i++)
            {
                vh.ParameterTexts[i].Hint = _hints[i];
                vh.ParameterTexts[i].Text = texts[i];
            }
            vh.ResetButton.Text = _resetText;
            vh.IsBinding = false;
        }
    }
}
