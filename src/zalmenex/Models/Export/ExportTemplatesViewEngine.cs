/*
 * Extends the Razor view engine so views and partial views are also looked up in two extra
 * template locations.
 */
using System.Web.Mvc;
using System.Linq;

namespace zalmenex.Models.Export
{
    public class ExportTemplatesViewEngine : RazorViewEngine
    {
        static readonly string[] TemplateLocationFormats = new string[2]
        {
            StringTable.gm(-427193252),
            StringTable.gm(-427193329)
        };
        public ExportTemplatesViewEngine()
            : base()
        {
            // Union keeps the built-in formats first and drops duplicates, so the default
            // locations are searched before the template ones.
            this.PartialViewLocationFormats = Enumerable.ToArray(Enumerable.Union(this.PartialViewLocationFormats, ExportTemplatesViewEngine.TemplateLocationFormats));
            this.ViewLocationFormats = Enumerable.ToArray(Enumerable.Union(this.ViewLocationFormats, ExportTemplatesViewEngine.TemplateLocationFormats));
        }

    }

}
