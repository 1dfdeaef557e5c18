/*
 * Lists and loads export templates from a folder that each subclass supplies, along with how a
 * template maps to a file path.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace zalmenex.Models.Export
{
    public abstract class ExportTemplateFactory
    {
        public abstract string GetTemplatePath(TemplateInfo template);
        protected abstract string GetTemplatesSubFolder();

        public List<TemplateInfo> GetTemplatesList()
        {
            // Files that fail to load come back as null and are dropped, so the list holds only
            // loaded templates.
            string[] files = Directory.GetFiles(GetTemplatesSubFolder(), StringTable.gm(-427193227));
            return files.Select(f => TemplateInfo.LoadFromFile(f)).Where(t => t != null).ToList();
        }
        public IEnumerable<TemplateInfo> GetTemplatesListWithBlank()
        {
            List<TemplateInfo> templates = GetTemplatesList();
            // The blank entry has only a Name set and is added after all loaded templates.
            TemplateInfo blank = new TemplateInfo();
            blank.Name = StringTable.gm(-427193279);
            templates.Add(blank);
            return templates;
        }
        public TemplateInfo GetSelectedTemplate(string fileName)
        {
            return TemplateInfo.LoadFromFile(Path.Combine(GetTemplatesSubFolder(), fileName));
        }
    }
}
