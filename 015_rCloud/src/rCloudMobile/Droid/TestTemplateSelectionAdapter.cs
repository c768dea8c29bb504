/*
 * Binds image tiles for one step of the new-test setup flow and turns a tap into view-model state
 * and navigation. Each TestTemplateSelectionItem supplies an image, a caption and an enabled flag.
 * GetView stores the caption in the image's Tag only for enabled items. On a tap the Tag is read
 * back: an enabled caption goes through TemplateItemSelected, which maps it onto the TestSetup
 * view model's enclosure type, standard, standard variant or preset auto-test template.
 * GoToNextPage then picks the following page from the adapter's page key. Disabled tiles show an
 * under-development message instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;
using rCloud.TestClasses;
using rCloud.ViewModel;

namespace rCloudMobile.Droid
{
    /// <summary>
    /// Plain value for one tile. IsEnabled decides whether a tap selects the caption or shows the
    /// under-development message.
    /// </summary>
    public struct TestTemplateSelectionItem
    {
        public int ImageResourceId;
        public string ImageCaption;
        public bool IsEnabled;

        public TestTemplateSelectionItem(int imageRes, string caption, bool isEnabled)
        {
            ImageResourceId = imageRes;
            ImageCaption = caption;
            IsEnabled = isEnabled;
        }
    }

    /// <summary>
    /// The base ArrayAdapter gets the items as an array and derives its count from it. GetView
    /// reads the private list copy instead, and both are built from the same sequence in the same
    /// order.
    /// </summary>
    public class TestTemplateSelectionAdapter : ArrayAdapter
    {
        /// <summary>
        /// Indexed by position in GetView. It must stay in step with the array given to the base
        /// adapter, or positions would bind the wrong tile.
        /// </summary>
        private readonly List<TestTemplateSelectionItem> _templateSelectors;
        /// <summary>
        /// Page key that GoToNextPage switches on. It is not readonly because TemplateItemSelected
        /// can clear it and SetNextPageKey can replace it.
        /// </summary>
        private string _nextPageKey;
        /// <summary>
        /// Pixel value DroidHelpers.DpsToPixels gives for 256 dp. It is passed as both width and
        /// height when tile images load.
        /// </summary>
        private readonly int _imageSizePx;

        /// <summary>
        /// The templateSelectors sequence is enumerated twice, once for the base array and once for
        /// the list. A null sequence throws.
        /// </summary>
        public TestTemplateSelectionAdapter(Context c, IEnumerable<TestTemplateSelectionItem> templateSelectors, string nextPageKey)
            : base(c, Resource.Layout.selectbytemplate, templateSelectors.ToArray())
        {
            this._templateSelectors = new List<TestTemplateSelectionItem>(templateSelectors);
            this._nextPageKey = nextPageKey;
            _imageSizePx = DroidHelpers.DpsToPixels(c, 256.0f);
        }

        /// <summary>
        /// Resolved from App.Locator on every access, so each use sees the locator's current
        /// TestSetup instance.
        /// </summary>
        private TestSetupViewModel VM => App.Locator.TestSetup;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var inflater = LayoutInflater.FromContext(Context);

            // A recycled view is reused as is. Text, image, tag and click handler are all reset
            // below, so nothing from its previous position carries over.
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.selectbytemplate, parent, false);
            }

            int imageResId = this._templateSelectors[position].ImageResourceId;
            string caption = this._templateSelectors[position].ImageCaption;

            var textView = convertView.FindViewById<TextView>(Resource.Id.template_selection_text);
            textView.Text = caption;

            var imageView = convertView.FindViewById<SquareImageView>(Resource.Id.template_selection_image_cover);

            imageView.SetBackgroundColor(Color.Maroon);

            // The Tag doubles as the enabled flag: ImageViewClick treats a null or empty Tag as a
            // disabled tile. The tag must be cleared for disabled items because a recycled view
            // may still hold an earlier item's caption.
            if (_templateSelectors[position].IsEnabled)
            {
                imageView.Tag = caption;
            }
            else
            {
                imageView.Tag = null;
            }

            DroidHelpers.LoadImageResource(imageView, imageResId, -1, _imageSizePx, _imageSizePx);
            // Removing the handler before adding keeps exactly one subscription on a recycled
            // view. Adding alone would run ImageViewClick once for every earlier bind of that
            // view.
            imageView.Click -= ImageViewClick;
            imageView.Click += ImageViewClick;

            return convertView;
        }

        /// <summary>
        /// The sender is the tapped tile image, and its Tag holds either the caption string set in
        /// GetView or null.
        /// </summary>
        private void ImageViewClick(object sender, EventArgs e)
        {
            var iv = sender as SquareImageView;

            string caption = (string)iv.Tag;

            // An enabled tile whose caption is empty also falls through to the disabled message.
            if (!string.IsNullOrEmpty(caption))
            {
                GoToNextPage(caption);
            }
            else
            {
                ShowDisabledMessage();
            }
        }

        /// <summary>
        /// Async void lets the click handler start the dialog and return at once, without waiting
        /// for the message to be dismissed.
        /// </summary>
        private async void ShowDisabledMessage()
        {
            await App.ShowMessageAsync(VM.VMStrings.UnderDevelopment, VM.VMStrings.ComingSoon);
        }

        /// <summary>
        /// TemplateItemSelected must run before the switch. For a RESNET3802016 caption with an
        /// ExhaustFan enclosure it presets the template and clears _nextPageKey. The switch then
        /// reaches default and completes selection instead of opening another page.
        /// </summary>
        private void GoToNextPage(string caption)
        {
            TemplateItemSelected(caption);

            // Keys are compared exactly. Any other value, including empty or null, runs
            // TemplateSelectionCompleteCommand with a null parameter. For example, the key
            // "NewTestTemplateStandards" opens the standard selection page.
            switch (_nextPageKey)
            {
                case "NewTestTemplateEnclosures":
                    VM.GoToNewTestSelectEnclosurePage();
                    break;
                case "NewTestTemplateStandards":
                    VM.GoToNewTestSelectStandardPage();
                    break;
                case "NewTestTemplateVariants":
                    VM.GoToNewTestSelectStandardVariantPage();
                    break;
                case "NewTestTemplatePoints":
                    VM.GoToNewTestSelectTestPointsPage();
                    break;
                default:
                    VM.TemplateSelectionCompleteCommand.Execute(null);
                    break;
            }
        }

        /// <summary>
        /// Captions are tested in order and only the first match acts; a caption matching nothing
        /// changes no state. Standard and test-mode branches read values left by earlier taps:
        /// enclosure type first, then standard, then variant. The outcome therefore depends on the
        /// order in which earlier pages set those values.
        /// </summary>
        private void TemplateItemSelected(string caption)
        {
            // The three test-type captions set only the enclosure type. Any standard, variant or
            // template chosen earlier stays as it was.
            if (caption == App.AppStrings.TestSetup.DuctTest)
            {
                VM.SelectedTemplateEnclosureType = App.TemplateData.TemplateTestTypes.Duct;
            }
            else if (caption == App.AppStrings.TestSetup.BlowerDoor)
            {
                VM.SelectedTemplateEnclosureType = App.TemplateData.TemplateTestTypes.BlowerDoor;
            }
            else if (caption == App.AppStrings.TestSetup.ExhaustFan)
            {
                VM.SelectedTemplateEnclosureType = App.TemplateData.TemplateTestTypes.ExhaustFan;
            }
            else if(caption == RCloudStandardNames.RESNET3802016)
            {
                // RESNET3802016 depends on the enclosure type. ExhaustFan also presets the passive
                // resistance test and clears the page key, which ends the flow. BlowerDoor and
                // Duct set a standard only, and any other type changes nothing.
                if(VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.ExhaustFan)
                {
                    VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.RESNET380ExhaustFan;
                    VM.AutoTestTemplate = App.TemplateData.PresetTemplates.RESNET380ExhaustPassiveResistanceTest;
                    _nextPageKey = "";
                }
                else if(VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.BlowerDoor)
                {
                    VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.RESNET3802016BlowerDoor;
                }
                else if (VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.Duct)
                {
                    VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.RESNET380Duct;
                }
            }
            else if (caption == RCloudStandardNames.RESNET3802019)
            {
                // RESNET3802019 applies only to BlowerDoor; other enclosure types leave the
                // standard unchanged.
                if (VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.BlowerDoor)
                {
                    VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.RESNET3802019BlowerDoor;
                }
            }
            else if (caption == RCloudStandardNames.RESNETChapter8)
            {
                // For RESNETChapter8, IECC and Title24, any enclosure type other than Duct,
                // ExhaustFan included, gets the blower door standard.
                if (VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.Duct)
                {
                    VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.RESNETChapter8Duct;
                }
                else
                {
                    VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.RESNETChapter8BlowerDoor;
                }
            }
            else if (caption == RCloudStandardNames.IECC)
            {
                if (VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.Duct)
                {
                    VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.IECCDuct;
                }
                else
                {
                    VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.IECCBlowerDoor;
                }
            }
            else if (caption == RCloudStandardNames.Title24)
            {
                if (VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.Duct)
                {
                    VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.Title24Duct;
                }
                else
                {
                    VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.Title24BlowerDoor;
                }
            }
            else if (caption == RCloudStandardNames.Weatherization)
            {
                // Weatherization, BlowerDoorTest and ISO9972 captions set a blower door standard
                // whatever the enclosure type is.
                VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.WeatherizationBlowerDoor;
            }
            else if (caption.Contains(RCloudStandardNames.ATTMA))
            {
                // Matched by substring, so any caption containing the ATTMA name that no earlier
                // branch caught selects the ATTMA standard.
                VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.ATTMABlowerDoor;
            }
            else if (caption == RCloudStandardNames.BlowerDoorTest)
            {
                VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.GenericBlowerDoor;
            }
            else if (caption == RCloudStandardNames.ISO9972)
            {
                VM.SelectedTemplateStandard = App.TemplateData.TemplateStandards.ISO9972BlowerDoor;
            }
            else if (caption == RCloudStandardNames.ISO9972EU)
            {
                // The ISO9972EU and ISO9972FR captions set only the standard variant and leave the
                // standard untouched.
                VM.SelectedTemplateStandardVariant = App.TemplateData.TemplateStandardVariants.ISO9972EU;
            }
            else if (caption == RCloudStandardNames.ISO9972FR)
            {
                VM.SelectedTemplateStandardVariant = App.TemplateData.TemplateStandardVariants.ISO9972FR;
            }
            else if (caption == App.AppStrings.AutoTest.SinglePoint ||
                     caption == "(2012) " + App.AppStrings.AutoTest.SinglePoint)
            {
                // Single point captions, with or without the "(2012) " prefix, pick a preset from
                // the enclosure type plus standard. A combination with no branch leaves
                // AutoTestTemplate unchanged. For example, BlowerDoor with IECCBlowerDoor selects
                // IECCSPBlowerTest.
                if (VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.Duct)
                {
                    if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.RESNETChapter8Duct)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.ResnetSPDuctTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.IECCDuct)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.IECCSPDuctTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.Title24Duct)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.Title24SPDuctTest;
                    }
                    else if(VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.RESNET380Duct)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.Resnet380SPDuctTest;
                    }
                }
                else if (VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.BlowerDoor)
                {
                    if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.RESNETChapter8BlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.ResnetSPBlowerDoorTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.IECCBlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.IECCSPBlowerTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.Title24BlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.Title24SPBlowerTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.WeatherizationBlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.WeatherizationSPBlowerDoorTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.GenericBlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.GenericSPBlowerDoorTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.RESNET3802016BlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.RESNET3802016SPBlowerDoorTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.RESNET3802019BlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.RESNET3802019SPBlowerDoorTest;
                    }
                }
                else if(VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.ExhaustFan)
                {
                    if(VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.RESNET380ExhaustFan)
                    {
                        // Reached only if the standard is already RESNET380ExhaustFan, which the
                        // RESNET3802016 caption branch sets together with this same template.
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.RESNET380ExhaustPassiveResistanceTest;
                    }
                }
            }
            else if (caption == App.AppStrings.AutoTest.SingleDirectionMultiPoint)
            {
                // Single-direction multipoint presets exist only for BlowerDoor with the ATTMA,
                // generic or ISO9972 standard. Any other combination leaves the template as it
                // was.
                if (VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.BlowerDoor)
                {
                    if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.ATTMABlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.ATTMAMP1DBlowerTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.GenericBlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.GenericMPBlowerTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.ISO9972BlowerDoor)
                    {
                        // Any variant other than ISO9972EU, including no variant chosen, gets the
                        // FR preset.
                        if (VM.SelectedTemplateStandardVariant == App.TemplateData.TemplateStandardVariants.ISO9972EU)
                        {
                            VM.AutoTestTemplate = App.TemplateData.PresetTemplates.ISO9972EU1DBlowerTest;
                        }
                        else
                        {
                            VM.AutoTestTemplate = App.TemplateData.PresetTemplates.ISO9972FR1DBlowerTest;
                        }
                    }
                }
            }
            else if (caption == App.AppStrings.AutoTest.DualDirectionMultiPoint)
            {
                // Dual-direction multipoint follows the same enclosure, standard and variant rules
                // as single direction, choosing the two-direction presets.
                if (VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.BlowerDoor)
                {
                    if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.ATTMABlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.ATTMAMP2DBlowerTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.GenericBlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.GenericMP2DBlowerTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.ISO9972BlowerDoor)
                    {
                        // As in the single-direction case, every variant other than ISO9972EU
                        // falls to the FR preset.
                        if (VM.SelectedTemplateStandardVariant == App.TemplateData.TemplateStandardVariants.ISO9972EU)
                        {
                            VM.AutoTestTemplate = App.TemplateData.PresetTemplates.ISO9972EU2DBlowerTest;
                        }
                        else
                        {
                            VM.AutoTestTemplate = App.TemplateData.PresetTemplates.ISO9972FR2DBlowerTest;
                        }
                    }
                }
            }
            else if (caption == App.AppStrings.AutoTest.MultiPoint ||
                     caption == "(2015) " + App.AppStrings.AutoTest.MultiPoint)
            {
                // Multipoint captions, with or without the "(2015) " prefix, have presets only for
                // BlowerDoor with the RESNETChapter8, Title24, IECC, RESNET3802016 or
                // RESNET3802019 standard.
                if (VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.BlowerDoor)
                {
                    if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.RESNETChapter8BlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.ResnetMPBlowerTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.Title24BlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.Title24MPBlowerTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.IECCBlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.IECCMPBlowerTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.RESNET3802016BlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.Resnet3802016MPBlowerTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.RESNET3802019BlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.Resnet3802019MPBlowerTest;
                    }
                }
            }
            else if (caption == App.AppStrings.AutoTest.RepeatedSinglePoint ||
                     caption == "(2015) " + App.AppStrings.AutoTest.RepeatedSinglePoint)
            {
                // Repeated single point captions, with or without the "(2015) " prefix, have
                // presets only for BlowerDoor with the RESNETChapter8, Title24 or IECC standard.
                if (VM.SelectedTemplateEnclosureType == App.TemplateData.TemplateTestTypes.BlowerDoor)
                {
                    if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.RESNETChapter8BlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.ResnetRepeatedBlowerTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.Title24BlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.Title24RepeatedBlowerTest;
                    }
                    else if (VM.SelectedTemplateStandard == App.TemplateData.TemplateStandards.IECCBlowerDoor)
                    {
                        VM.AutoTestTemplate = App.TemplateData.PresetTemplates.IECCRSPBlowerTest;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the key GoToNextPage switches on. Apart from the constructor, the exhaust fan
        /// branch in TemplateItemSelected is the only other place that writes it.
        /// </summary>
        internal void SetNextPageKey(string nextPageKey)
        {
            _nextPageKey = nextPageKey;
        }
    }
}
