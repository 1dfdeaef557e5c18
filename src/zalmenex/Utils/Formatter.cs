using System;
using System.Text.RegularExpressions;

namespace zalmenex.Utils
{
    public static class Formatter
    {
        /// <summary>
        /// Always wraps the result in a paragraph; null text gives "&lt;p&gt;&lt;/p&gt;".
        /// </summary>
        public static string ParseComment(string text)
        {
            return ConvertText(text, true);
        }

        /// <summary>
        /// Texts the convert options.
        /// </summary>
        /// <param name="s">The string to convert.</param>
        /// <param name="pWrapInParagraph">if set to <c>true</c> wrap string in paragraph.</param>
        private static string ConvertText(string s, bool pWrapInParagraph)
        {
            if (s != null)
            {
                // The order of execution of the sub-procedures are important
                s = Regex.Replace(s, @"<c>(.+?[^?])<\/c>", "<code>$1</code>");
                // $& keeps the double brackets inside the code span.
                s = Regex.Replace(s, @"\[\[(?!\[).*?(?<!\]\])\]\]", @"<code class=""inner"">$&</code>");
                // Newlines are replaced after the code patterns, whose "." does not match a
                // newline, so a code span never crosses a line.
                s = Regex.Replace(s, @"(?:\r\n|\r|\n)", "<br/>");
                // The pattern has no "label" group, so these links always show the qualified name.
                MatchEvaluator me = new MatchEvaluator(LinkBuilder.ReplaceLink);
                s = Regex.Replace(s, @"(?:<see cref="")(?<schema>[^"".]+)\.(?<obj>[^"".]+)(?:\.(?<subobj>[^""]+))?(?:\"" ?/>)", me);
            }

            if (!pWrapInParagraph)
            {
                return s;
            }
            return "<p>" + s + "</p>";
        }

    }
}
