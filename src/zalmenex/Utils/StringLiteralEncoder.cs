/*
 * Turns a string into a double-quoted literal with backslash escapes, in the style of JavaScript
 * and JSON string literals.
 */
using System.Linq;
using System.Text;

namespace zalmenex.Utils
{
    public static class StringLiteralEncoder
    {
        public static string Encode(string s)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append('\"');
            // A null input throws NullReferenceException here, before any output is built.
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        int i = c;
                        if (i < 32 || i > 127)
                        {
                            sb.AppendFormat("\\u{0:X04}", i);
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('\"');
            return sb.ToString();
        }
    }
}
