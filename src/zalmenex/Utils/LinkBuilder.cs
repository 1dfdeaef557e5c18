/*
 * Builds HTML links and URL fragments that point back into the application for database objects.
 * ReplaceLink is the MatchEvaluator for see-cref matches and passes schema, object and optional
 * sub-object to CreateObjectLink. CreateObjectLink builds an identifier query with CreateRel,
 * prefixes it with the session's server and database through CreateHref, and repeats the query in
 * the anchor's rel. Other helpers build edit URLs for extended properties and named anchors for
 * sub-objects.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using zalmenex.Utils;

namespace zalmenex.Utils
{
    public static class LinkBuilder
    {
        #region text parsing

        public static string ReplaceLink(Match m)
        {
            // The see-cref pattern in Formatter defines no label group, so Groups returns a failed
            // group whose text is empty, and CreateObjectLink falls back to the qualified name.
            string schema = m.Groups["schema"].ToString();
            string obj = m.Groups["obj"].ToString();
            // Sub-objects taken from see-cref text are always treated as parameters.
            string subobjType = "parameter";
            string subObj = m.Groups["subobj"].ToString();
            string label = m.Groups["label"].ToString();
            return CreateObjectLink(schema, obj, subobjType, subObj, label);
        }

        #endregion text parsing

        #region links
        public static string BuildParamsString(object parameters)
        {
            // Reads every readable public property, skips null values and URL-encodes values but
            // not names. For example, new { schema = "dbo", name = "My Table", subObjectAnchor =
            // (string)null } gives "schema=dbo&name=My+Table".
            var query = from property in parameters.GetType().GetProperties()
                        where property.CanRead
                        where property.GetValue(parameters, null) != null
                        let value = property.GetValue(parameters, null)
                        select property.Name + "=" + HttpUtility.UrlEncode(value.ToString());
            return string.Join("&", query);
        }
        public static string CreateRel(string schemaName, string objectName, string subObjectType, string subObject)
        {
            return BuildParamsString(new
            {
                schema = schemaName,
                name = objectName,
                subObjectAnchor = CreateSubObjectAnchor(subObjectType, subObject)
            });
        }

        /// <summary>
        /// An application at "/" with server "srv", database "db" and queryPart
        /// "schema=dbo&amp;name=T" gives "/?server=srv&amp;database=db&amp;schema=dbo&amp;name=T".
        /// A null SessionConnection makes this throw NullReferenceException.
        /// </summary>
        public static string CreateHref(string queryPart)
        {
            var sessionParams = BuildParamsString(new
            {
                server = AppContext.SessionConnection.Server,
                database = AppContext.SessionConnection.Database
            });
            StringBuilder urlBuilder = new StringBuilder()
                .Append(AppContext.VirtualPath)
                .Append("?")
                .Append(sessionParams);
            if(queryPart!=null)
                urlBuilder.Append("&").Append(queryPart);
            return urlBuilder.ToString();
        }

        public static string CreateObjectLink(string schemaName, string objectName, string subObjectType, string subObject, string label)
        {
            StringBuilder sb = new StringBuilder();
            string rel = CreateRel(schemaName, objectName, subObjectType, subObject);

            sb.Append("<a class=\"small\" href=\"")
                .Append(CreateHref(rel))
                .Append("\" rel=\"")
                .Append(rel)
                .Append("\">");
            if (!string.IsNullOrEmpty(label))
            {
                sb.Append(label);
            }
            else
            {
                // Used when no label is given, which is always the case for links built by
                // ReplaceLink.
                sb.Append(CreateQualifiedObjectName(schemaName, objectName, subObjectType, subObject));
            }
            sb.Append("</a>");
            return sb.ToString();
        }

        private static StringBuilder CreateQualifiedObjectName(
            string schemaName,
            string objectName,
            string subObjectType,
            string subObject)
        {
            StringBuilder value = new StringBuilder();

            value.Append(schemaName).Append('.').Append(objectName);
            if (!String.IsNullOrEmpty(subObject))
            {
                if (subObjectType == "ExtProp")
                {
                    value.Append(" | ").Append(subObject);
                }
                else
                {
                    value.Append('.').Append(subObject);
                }
            }
            return value;
        }

        public static string CreateEditPropertyLink(
            string propertyName,
            string L0Type, //type
            string L0Name, //name
            string L1Type,//type
            string L1Name,//name
            string L2Type,//type
            string L2Name,//name
            string CSSClass)
        {
            return "<a class=\"" + CSSClass + "\" href=\"" +
                CreateEditPropertyUrl(propertyName, L0Type, L0Name, L1Type, L1Name, L2Type, L2Name) +
                "\">" +
                "</a>";
        }

        /// <summary>
        /// Same link as the overload above, with the CSS class fixed to "edit".
        /// </summary>
        public static string CreateEditPropertyLink(
            string propertyName,
            string L0Type, //type
            string L0Name, //name
            string L1Type,//type
            string L1Name,//name
            string L2Type,//type
            string L2Name)//name
        {
            return CreateEditPropertyLink(
                propertyName,
                L0Type, //type
                L0Name, //name
                L1Type,//type
                L1Name,//name
                L2Type,//type
                L2Name, //name
                "edit"
                );
        }

        public static string CreateEditPropertyUrl(
            string propertyName,
            string L0Type, //type
            string L0Name, //name
            string L1Type,//type
            string L1Name,//name
            string L2Type,//type
            string L2Name)//name
        {
            // Null level-1 and level-2 parts become empty values, so all seven keys are always
            // present; UrlEncode of a null level-0 value returns null, which concatenates as
            // empty.
            return "EditExtendedProperties?Prop=" + HttpUtility.UrlEncode(propertyName) +
                                        "&L0type=" + HttpUtility.UrlEncode(L0Type) +
                                        "&L0name=" + HttpUtility.UrlEncode(L0Name) +
                                        "&L1type=" + HttpUtility.UrlEncode(L1Type ?? string.Empty) +
                                        "&L1name=" + HttpUtility.UrlEncode(L1Name ?? string.Empty) +
                                        "&L2type=" + HttpUtility.UrlEncode(L2Type ?? string.Empty) +
                                        "&L2name=" + HttpUtility.UrlEncode(L2Name ?? string.Empty);
        }

        public static string CreateAnchorTag(string subObjType, string subObjName)
        {
            string anchor = CreateSubObjectAnchor(subObjType, subObjName);
            return string.Format(@"<a name=""{0}""></a>", anchor);
        }

        public static string CreateSubObjectAnchor(string subObjectType, string subObject)
        {
            // Returns null when either part is null or empty, which makes BuildParamsString drop
            // the subObjectAnchor entry. ("parameter", "@id") gives "parameter_%40id"; dots are
            // removed before encoding, so "a.b" becomes "ab".
            if (string.IsNullOrEmpty(subObjectType) || string.IsNullOrEmpty(subObject))
            {
                return null;
            }
            return HttpUtility.UrlEncode(subObjectType) + '_' + HttpUtility.UrlEncode(subObject.Replace(".", string.Empty));
        }
        #endregion
    }
}
