using System;
using System.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace rCloudMobile.Droid.Adapters
{
    /// <summary>
    /// Passes LayoutPosition to each callback; text changes made while IsBinding is set are not
    /// passed on.
    /// </summary>
    public class EditFlowEPRangeViewHolder : RecyclerView.ViewHolder
    {
        public TextView NameText { get; private set; }
        public View SimpleLayout { get; private set; }
        public View PolynomialLayout { get; private set; }
        /// <summary>
        /// In the order of EditFlowEPRangeAdapter.Parameters: N, K, A, B, C, D, F, G.
        /// </summary>
        public EditText[] ParameterTexts { get; private set; }
        public Button ResetButton { get; private set; }

        internal bool IsBinding;

        public EditFlowEPRangeViewHolder(View v, Action<int, int, string[]> parameterChanged, Action<int> resetClick) : base(v)
        {
            NameText = v.FindViewById<TextView>(Resource.Id.editFlowEPRange_nameText);
            SimpleLayout = v.FindViewById(Resource.Id.editFlowEPRange_simpleLayout);
            PolynomialLayout = v.FindViewById(Resource.Id.editFlowEPRange_polynomialLayout);
            ParameterTexts = new[]
            {
                Resource.Id.editFlowEPRange_nText, Resource.Id.editFlowEPRange_kText, Resource.Id.editFlowEPRange_aText, Resource.Id.editFlowEPRange_bText,
                Resource.Id.editFlowEPRange_cText, Resource.Id.editFlowEPRange_dText, Resource.Id.editFlowEPRange_fText, Resource.Id.editFlowEPRange_gText
            }.Select(id => v.FindViewById<EditText>(id)).ToArray();
            ResetButton = v.FindViewById<Button>(Resource.Id.editFlowEPRange_resetButton);

            for (int i = 0; i < ParameterTexts.Length; i++)
            {
                int index = i;
                ParameterTexts[i].TextChanged += (s, e) =>
                {
                    if (!IsBinding)
                    {
                        parameterChanged(LayoutPosition, index, ParameterTexts.Select(t => t.Text).ToArray());
                    }
                };
            }
            ResetButton.Click += (s, e) => resetClick(LayoutPosition);
        }
    }
}
