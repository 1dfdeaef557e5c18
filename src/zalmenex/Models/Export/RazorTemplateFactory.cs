/*
 * Resolves Razor export templates to files under the site's Resources/Export/Razor folder.
 */
using System.IO;
using System.Web;

namespace zalmenex.Models.Export
{
    public class RazorTemplateFactory : ExportTemplateFactory
    {
        public RazorTemplateFactory()
        { }

        public override string GetTemplatePath(TemplateInfo template)
        {
            return Path.Combine(GetTemplatesSubFolder(), template.TemplateName);
        }

        /// <summary>
        /// Needs a live request, because HttpContext.Current is null outside one.
        /// </summary>
        protected override string GetTemplatesSubFolder()
        {
            return HttpContext.Current.Server.MapPath(@"~/Resources/Export/Razor");
        }
    }
}
