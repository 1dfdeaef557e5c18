/*
 * Describes one export template, read from an XML file whose root element is named Template.
 * LoadFromFile reads the file and records its bare file name, and GetFromXElement maps the
 * attributes and the description element onto the fields.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace zalmenex.Models.Export
{
    public class TemplateInfo
    {
        public string Name;
        public string FileName;
        public string TemplateName;
        public string ContentType;
        public string Extension;
        public string Description;

        /// <summary>
        /// A missing attribute or description element casts to null rather than throwing. FileName
        /// is left unset here.
        /// </summary>
        public static TemplateInfo GetFromXElement(XElement sourceElement)
        {
            if (sourceElement == null)
            {
                return null;
            }

            TemplateInfo ret = new TemplateInfo();
            ret.Name = (string)sourceElement.Attribute("name");
            ret.TemplateName = (string)sourceElement.Attribute("template");
            ret.ContentType = (string)sourceElement.Attribute("contentType");
            ret.Extension = (string)sourceElement.Attribute("ext");
            ret.Description = (string)sourceElement.Element("description");

            return ret;
        }

        /// <summary>
        /// A missing file gives null, and so does a root element not named Template. For
        /// "/t/html.xml" FileName becomes "html.xml".
        /// </summary>
        public static TemplateInfo LoadFromFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }

            TemplateInfo ret = GetFromXElement(XDocument.Load(fileName).Element("Template"));

            if (ret != null)
            {
                ret.FileName = Path.GetFileName(fileName);
            }

            return ret;
        }
    }
}
