/*
 * Turns a string with simple inline tags (i, b, u, sub, sup) into a list of formatted runs and
 * writes them into a DocIO paragraph. ParseHtml clears the list and refills it. ApplyPDFFormatting
 * then appends one text range per fragment, so it writes whatever the last parse produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.DocIO.DLS;
using Syncfusion.Drawing;

namespace TaldeRen
{
    internal class TextFragments : List<TextFragment>
    {
        /// <summary>
        /// Tags are matched as exact lowercase strings; a tag with attributes or in other case
        /// stays in the text as is.
        /// </summary>
        private readonly List<string> HtmlStartTags = new List<string> {"<i>", "<b>", "<u>", "<sub>", "<sup>"};
        private readonly List<string> HtmlEndTags = new List<string> { "</i>", "</b>", "</u>", "</sub>", "</sup>" };
        /// <summary>
        /// Marker placed around tags; this overload of String.Split takes its separators as a
        /// string array.
        /// </summary>
        private readonly string[] SplitterSplit = { "~^~" };
        /// <summary>
        /// Returns false, with the list empty, for null or blank input or when parsing throws;
        /// otherwise it returns true.
        /// </summary>
        public bool ParseHtml(string html)
        {
            Clear();
            var htmlApplied = false;
            if (!string.IsNullOrWhiteSpace(html))
            {
                try
                {
                    // Only outer whitespace is trimmed; text inside is kept.
                    html = html.Trim();

                    if (HtmlStartTags.Any(tag => html.Contains(tag)))
                    {
                        // The marker goes before each start tag and after each end tag, so each
                        // tagged run becomes its own piece: "a<b>x</b>c" becomes
                        // "a~^~<b>x</b>~^~c" and splits into "a", "<b>x</b>" and "c".
                        foreach (var tag in HtmlStartTags)
                        {
                            html = html.Replace(tag, "~^~" + tag);
                        }
                        foreach (var tag in HtmlEndTags)
                        {
                            html = html.Replace(tag, tag + "~^~");
                        }

                        // Split keeps empty pieces. ProcessHtmlFragment skips those, and pieces
                        // that are only whitespace, so a lone space between two tagged runs is
                        // dropped.
                        foreach (var htmlFragment in html.Split(SplitterSplit, StringSplitOptions.None).ToList())
                        {
                            ProcessHtmlFragment(htmlFragment);
                        }

                        htmlApplied = true;
                    }
                    else
                    {

                        // Input with no known tag becomes one plain fragment.
                        Add(new TextFragment(html));
                        htmlApplied = true;
                    }
                }
                catch (Exception)
                {
                    // On any exception the partial list is discarded and false is returned.
                    Clear();
                }
            }
            return htmlApplied;
        }

        /// <summary>
        /// Chooses the formatting from the tag the piece starts with and removes that tag pair
        /// wherever it occurs in the piece. Other tags inside stay as text, so each fragment
        /// carries at most one kind of formatting.
        /// </summary>
        private void ProcessHtmlFragment(string htmlFragment)
        {
            if (!string.IsNullOrWhiteSpace(htmlFragment))
            {
                if (htmlFragment.StartsWith("<i>"))
                {
                    htmlFragment = htmlFragment.Replace("<i>", "").Replace("</i>", "");
                    var italicsFragment = new TextFragment(htmlFragment);
                    italicsFragment.ApplyItalics = true;
                    Add(italicsFragment);
                }
                else if (htmlFragment.StartsWith("<b>"))
                {
                    htmlFragment = htmlFragment.Replace("<b>", "").Replace("</b>", "");
                    var boldFragment = new TextFragment(htmlFragment);
                    boldFragment.ApplyBold = true;
                    Add(boldFragment);
                }
                else if (htmlFragment.StartsWith("<u>"))
                {
                    htmlFragment = htmlFragment.Replace("<u>", "").Replace("</u>", "");
                    var underlineFragment = new TextFragment(htmlFragment);
                    underlineFragment.ApplyUnderline = true;
                    Add(underlineFragment);
                }
                else if (htmlFragment.StartsWith("<sup>"))
                {
                    htmlFragment = htmlFragment.Replace("<sup>", "").Replace("</sup>", "");
                    var superscriptFragment = new TextFragment(htmlFragment);
                    superscriptFragment.ApplySuperscript = true;
                    Add(superscriptFragment);
                }
                else if (htmlFragment.StartsWith("<sub>"))
                {
                    htmlFragment = htmlFragment.Replace("<sub>", "").Replace("</sub>", "");
                    var subscriptFragment = new TextFragment(htmlFragment);
                    subscriptFragment.ApplySubscript = true;
                    Add(subscriptFragment);
                }
                else
                {
                    // Text between tagged runs gets no formatting.
                    Add(new TextFragment(htmlFragment));
                }
            }
        }

        /// <summary>
        /// Fragments are appended in list order and their flags are applied independently; when
        /// both subscript and superscript are set, the superscript assignment runs last and wins.
        /// </summary>
        public void ApplyPDFFormatting(IWParagraph paragraph)
        {
            foreach (var fragment in this)
            {
                var textRange = paragraph.AppendText(fragment.Text);

                if (fragment.ApplyBold)
                {
                    textRange.CharacterFormat.Bold = true;
                }

                if (fragment.ApplyItalics)
                {
                    textRange.CharacterFormat.Italic = true;
                }

                if (fragment.ApplyUnderline)
                {
                    textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
                }

                if (fragment.ApplySubscript)
                {
                    textRange.CharacterFormat.SubSuperScript = SubSuperScript.SubScript;
                }

                if (fragment.ApplySuperscript)
                {
                    textRange.CharacterFormat.SubSuperScript = SubSuperScript.SuperScript;
                }
            }
        }
    }
}
