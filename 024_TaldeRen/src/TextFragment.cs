/*
 * Holds one run of text, fixed at construction, with flags for the character formatting
 * TextFragments.ApplyPDFFormatting applies to it.
 */
namespace TaldeRen
{
    internal class TextFragment
    {
        public TextFragment(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
        public bool ApplyBold { get; set; }
        public bool ApplyItalics { get; set; }
        public bool ApplyUnderline { get; set; }
        public bool ApplySuperscript { get; set; }
        public bool ApplySubscript { get; set; }
    }
}
