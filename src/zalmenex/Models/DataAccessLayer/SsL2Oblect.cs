/*
 * Base for child objects owned by an SsL1Object. Description is a plain field that subclasses set
 * and is not loaded lazily. The formatted description prefixes an edit link naming the parent's
 * schema, type and name plus this object's type and name, except in xhtml mode.
 */
using zalmenex.Utils;
using zalmenex.ViewModels;
namespace zalmenex.Models.DataAccessLayer
{
    /// <summary>
    ///  Level 2 Sql Object - Things like Columns, Parameters, Trigger etc.
    /// </summary>
    public abstract class SsL2Oblect : SsDbObject
    {
        public readonly SsL1Object Parent;
        public string Description;
        protected SsL2Oblect(SsL1Object parent)
        {
            Parent = parent;
        }

        protected override string GetFormattedDescription()
        {
            var ds = Parent.Dal.GetScriptProvider();
            string editLink = string.Empty;
            if (AppContext.RenderMode != "xhtml")
                editLink = LinkBuilder.CreateEditPropertyLink(ds.GetExtendedPropertyName(), ds.GetSchemaType(), Parent.SchemaName, Parent.GetTypeName(), Parent.Name, GetTypeName(), Name);
            return editLink + Formatter.ParseComment(Description);
        }
    }
}
