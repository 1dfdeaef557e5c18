// Stand-in for Manoli.Utils.CSharpFormat.TsqlFormat (not served by any registry): formats T-SQL as
// HTML, escaping the text and marking keywords and comments with spans.
using System.Text.RegularExpressions;
using System.Web;

namespace Manoli.Utils.CSharpFormat
{
    public class TsqlFormat
    {
        private static readonly Regex Token = new Regex(
            @"(?<comment>--[^\n]*)|(?<string>'(?:[^']|'')*')|\b(?<kw>SELECT|FROM|WHERE|AND|OR|NOT|NULL|IS|AS|ON|JOIN|LEFT|RIGHT|INNER|OUTER|INSERT|INTO|VALUES|UPDATE|SET|DELETE|CREATE|ALTER|DROP|TABLE|VIEW|PROCEDURE|FUNCTION|TRIGGER|RETURNS|RETURN|BEGIN|END|IF|ELSE|CASE|WHEN|THEN|DECLARE|EXEC|ORDER|BY|GROUP|HAVING|UNION|ALL|DISTINCT|TOP|IN|LIKE|BETWEEN|EXISTS|CHECK|PRIMARY|FOREIGN|KEY|REFERENCES|DEFAULT|CONSTRAINT|INDEX|UNIQUE)\b",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public string FormatCode(string source)
        {
            if (source == null)
                return null;
            var html = new System.Text.StringBuilder();
            int last = 0;
            foreach (Match m in Token.Matches(source))
            {
                html.Append(HttpUtility.HtmlEncode(source.Substring(last, m.Index - last)));
                string cls = m.Groups["comment"].Success ? "rem" : m.Groups["string"].Success ? "str" : "kwrd";
                html.Append("<span class=\"").Append(cls).Append("\">").Append(HttpUtility.HtmlEncode(m.Value)).Append("</span>");
                last = m.Index + m.Length;
            }
            html.Append(HttpUtility.HtmlEncode(source.Substring(last)));
            return html.ToString();
        }
    }
}
