/*
 * Builds the HTML description of one table column from four pieces: an edit link, the
 * computed-column formula, links to the columns it references through foreign keys, and links from
 * columns of other tables that reference it. The constructor reads the primary-key flag and the
 * computed definition from the same reader row that the base Column consumes.
 * GetFormattedDescription gets the foreign keys from the parent MyTable through SearchFK and
 * ReferencingFKs. It joins the non-empty pieces with "<br/>" separators.
 */
using zalmenex.Utils;
using AppContext = zalmenex.Utils.AppContext;
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using zalmenex.ViewModels;
using System.Linq;

namespace zalmenex.Models.DataAccessLayer
{
    //represents a column of a table.
    public class MyTableColumn : Column
    {
        public readonly bool IsPK;
        public readonly string ComputedColumnDefinition;
       
        public MyTableColumn(MyTable parent, SqlDataReader reader)
            : base(parent, reader)
        {
            // A non-null value at ordinal 11 is all that marks the column as part of the primary
            // key; the value itself is not read.
            this.IsPK = !reader.IsDBNull(11);
            // The null test uses ordinal 12 but the value is read by column name, so both must
            // refer to the same result column.
            ComputedColumnDefinition = !reader.IsDBNull(12) ? reader["ComputedColumnDefinition"].ToString() : null;
        }

        #region overrides

        protected override string GetFormattedDescription()
        {
            MyTable table = (MyTable)this.Parent;
            var dal = table.Dal;
            string editLink = string.Empty;
            // The edit link is left out when the render mode is xhtml.
            if (AppContext.RenderMode != "xhtml")
                editLink = LinkBuilder.CreateEditPropertyLink(dal.GetScriptProvider().GetExtendedPropertyName(), dal.GetScriptProvider().GetSchemaType(), table.SchemaName, "table", table.Name, "column", Name);
            string computedColumn = string.Empty;
            if (ComputedColumnDefinition != null)
                computedColumn = "<br/>[computed]= " + AppContext.tsqlFormatter.FormatCode(ComputedColumnDefinition);


            System.Text.StringBuilder builder = new StringBuilder();
            var fk = table.SearchFK(this.Name);
            if (fk != null)
            {
                // ColumnPairs maps each foreign-key column to the column it references, so
                // indexing it by this column's name gives the target column in RefTable.
                foreach (MyForeignKey referencedKey in fk)
                {
                    builder.Append(LinkBuilder.CreateObjectLink(referencedKey.RefSchema, referencedKey.RefTable, "column", (string)referencedKey.ColumnPairs[Name], null));
                    if (!referencedKey.Enabled)
                        builder.Append("<span style=\"font-weight:bold;color:Red\">[!]</span>");
                    builder.Append(", ");
                }

                // The prefix is inserted after the loop so it lands in front of all the appended
                // links.
                builder.Insert(0, "references ");
            }

            //find other tables referencing this column
            var referenced = table.ReferencingFKs;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Flattens every pair of every referencing foreign key and keeps the pairs whose
            // value, the referenced side, is this column; the pair's key is then the column in the
            // referencing table.
            var keys = referenced
                .SelectMany(m => m.ColumnPairs.Cast<DictionaryEntry>(), (m, s) => new { fk = m, de = s })
                .Where(m => (string)m.de.Value == this.Name)
                .ToArray();

            if (keys.Any())
                sb.Append("<br/>Referenced in: ");
            // A list, one item a reference, is written only when more than one table references
            // the column.
            if (keys.Length > 1)
                sb.Append("<ul>");

            foreach (var key in keys)
            {
                if (keys.Length > 1)
                    sb.Append("<li>");
                sb.Append(LinkBuilder.CreateObjectLink(key.fk.FkSchema, key.fk.FkTable, "column", key.de.Key as string, null));
                if (!key.fk.Enabled)
                    sb.Append("<span style=\"font-weight:bold;color:Red\">[!]</span>");
                // With a single match the link ends with ", " instead of being wrapped in a list
                // item.
                sb.Append(keys.Length > 1 ? "</li>" : ", ");
            }
            if (keys.Length > 1)
                sb.Append("</ul>");

            string comment = string.Empty;
            if (Description != null)
                comment = Formatter.ParseComment(Description);

            // Each "<br/>" is added only when both the text so far and the next piece are
            // non-empty. Example: with no description, no computed definition and one outgoing
            // key, excerpt becomes "references " plus the link and its trailing ", ", with no
            // leading break.
            string excerpt = comment;
            if (computedColumn != string.Empty && excerpt != string.Empty) excerpt += "<br/>";
            excerpt += computedColumn;
            if (builder.Length > 0 && excerpt != string.Empty) excerpt += "<br/>";
            excerpt += builder;
            if (sb.Length > 0 && excerpt != string.Empty) excerpt += "<br/>";
            excerpt = excerpt + sb;
            // The edit link is still prepended to this fallback text.
            if (excerpt == "") excerpt = "no description available.";

            return editLink + excerpt;
        }

        #endregion

    }
}
