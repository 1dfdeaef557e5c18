/*
 * Shows the export page and produces export output from a job that arrives as URL-encoded JSON.
 * Index builds an ExportJob, loaded from the data layer on GET or bound from form values on POST,
 * and puts the XSLT template, Razor template and sort-order choices in ViewBag. DownloadXml and
 * Template decode the same JSON into an ExportJob. DownloadXml turns it into an XML document
 * through XmlExportBuilder and can pass that through a compiled XSLT. Template renders a chosen
 * Razor view over an Exporter. ListAllDbObjects returns the object tree for a server and database
 * as JSON.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Xsl;
using zalmenex.Models;
using zalmenex.Models.Export;

namespace zalmenex.Controllers
{
    public class ExportController : Utils.BaseController
    {
        public ActionResult Index()
        {
            var job = new ExportJob();
            // Other verbs leave the job with only its constructor defaults.
            if (Request.HttpMethod == "GET")
            {
                job.PrePopulate(Dal);
            }
            if (Request.HttpMethod == "POST")
            {
                UpdateModel(job);
            }

            {
                var xsltTemplateFactory = new XsltTemplateFactory();
                ViewBag.XsltTemplates = xsltTemplateFactory.GetTemplatesList().Select(
                    t => new SelectListItem {Text = t.Name, Value = t.FileName, Selected = false}).ToList();
                // The leading "(No XSLT)" entry has no Value and is preselected. DownloadXml
                // matches that text without regard to case and skips the transform.
                ViewBag.XsltTemplates.Insert(0, //first elt
                                             new SelectListItem
                                                 {
                                                     Text = "(No XSLT)",
                                                     Selected = true
                                                 });
            }
            {
                var razorTemplateFactory = new RazorTemplateFactory();
                ViewBag.Templates = razorTemplateFactory.GetTemplatesList().Select(
                    t => new SelectListItem {Text = t.Name, Value = t.FileName}).ToList();
            }

            // Values are the SortOrder enum names, so a posted choice is a string that names an
            // enum member.
            ViewBag.Settings = new[]
                                   {
                                       new SelectListItem {Text = "Don't care", Value = SortOrder.DontCare.ToString(), Selected = true},
                                       new SelectListItem {Text = "Ascending", Value = SortOrder.Ascending.ToString()},
                                       new SelectListItem {Text = "Descending", Value = SortOrder.Descending.ToString()}
                                   };

            return View(job);
        }

        [HttpPost]
        public FileContentResult Download(string data)
        {
            var jsonData = HttpUtility.UrlDecode(data);

            if (Request.HttpMethod == "POST")
            {
                var serializer = new JavaScriptSerializer();
                var job = serializer.Deserialize<ExportJob>(jsonData);
            }

            var bytes = Encoding.ASCII.GetBytes("mydata");
            return File(bytes, "text/plain", @"data.txt");
        }

        [HttpPost]
        public FileStreamResult DownloadXml(string data, string xsltTemplateName)
        {
            var serializer = new JavaScriptSerializer();
            var job = serializer.Deserialize<ExportJob>(HttpUtility.UrlDecode(data));
            var metadata = new XmlExportBuilder(job, Dal);
            var xDoc = metadata.BuildDocument();
            var xsltTemplateFactory = new XsltTemplateFactory();

            // An empty name, or the sentinel in any casing, gives null without asking the factory.
            // For example, "(NO XSLT)" lowercases to "(no xslt)" and returns the plain XML.
            var xsltTemplate = string.IsNullOrEmpty(xsltTemplateName) || xsltTemplateName.ToLower() == @"(no xslt)"
                                   ? null
                                   : xsltTemplateFactory.GetSelectedTemplate(xsltTemplateName);

            var ms = new MemoryStream();
            // A template whose Name is empty is handled like no template, so the untransformed
            // document is sent with an .XML suffix.
            if (xsltTemplate == null || xsltTemplate.Name == string.Empty)
            {
                xDoc.Save(ms);
                // Saving leaves the stream at its end, so it is rewound before the
                // FileStreamResult reads it.
                ms.Position = 0;
                return File(ms, "text/xml", Exporter.GetExportFilePrefix() + ".XML");
            }

            var xt = new XslCompiledTransform();
            xt.Load(xsltTemplateFactory.GetTemplatePath(xsltTemplate));

            var xml = new XmlTextWriter(ms, Encoding.UTF8);
            xt.Transform(xDoc.CreateReader(), xml);

            // Buffered writer output must reach ms before the rewind, or the downloaded file could
            // be cut short.
            xml.Flush();
            ms.Position = 0;
            // The name is prefix, dash, template Name, dot and Extension. A template named
            // "Report" with extension "html" gives "<prefix>-Report.html", and its ContentType
            // becomes the response type.
            return File(ms,
                        xsltTemplate.ContentType,
                        Exporter.GetExportFilePrefix() + '-' + xsltTemplate.Name + "." + xsltTemplate.Extension);
        }

        [HttpPost]
        public ActionResult Template(string id, string data)
        {
            var serializer = new JavaScriptSerializer();
            var job = serializer.Deserialize<ExportJob>(HttpUtility.UrlDecode(data));
            var templateFactory = new RazorTemplateFactory();
            // The template's TemplateName picks the view, and the Exporter built from the decoded
            // job is its model.
            var selectedTemplate = templateFactory.GetSelectedTemplate(id);
            ViewBag.Name = selectedTemplate;

            var exporter = new Exporter(job, Dal);
            return View(selectedTemplate.TemplateName, exporter);
        }

        public JsonResult ListAllDbObjects(string server, string database)
        {
            BrowserTreeBackendBase model = new ExportBrowserTreeBackend(this);
            return ToJson(model.RootFolders(server, database, true));
        }
    }

}
