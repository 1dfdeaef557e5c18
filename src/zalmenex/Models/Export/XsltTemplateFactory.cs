using System.IO;
using System.Web;

namespace zalmenex.Models.Export
{
    public class XsltTemplateFactory : ExportTemplateFactory
    {
        public XsltTemplateFactory()
        {
        }

        /// <summary>
        /// Gets the path of the XSLT stylesheet for the template
        /// </summary>
        /// <param name="template"></param>
        public override string GetTemplatePath(TemplateInfo template)
        {
            return Path.Combine(GetTemplatesSubFolder(), template.TemplateName);
        }

        protected override string GetTemplatesSubFolder()
        {
            // Resolves against the current request, so this only works while an HttpContext
            // exists.
            return HttpContext.Current.Server.MapPath(@"~/Resources/Export/Xslt");
        }
    }
}
