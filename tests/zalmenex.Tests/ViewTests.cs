/*
 * Compiles every .cshtml under the web project as the site's Razor host would, then fails once
 * with all parse and compile errors listed. Web.config gives the page base type, the imported
 * namespaces and the referenced assemblies. These are joined with every DLL in bin and a few
 * framework assemblies.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Mvc.Razor;
using System.Web.Razor;
using System.Xml.Linq;
using Microsoft.CSharp;
using Xunit;

namespace zalmenex.Tests
{
    public class ViewTests
    {
        /// <summary>
        /// Each view compiled as the site's Razor host does: the explorer and export pages can't be
        /// rendered here (licence, data access), so this is what finds a fault in them.
        /// </summary>
        [Fact]
        public void EveryViewCompilesUnderTheSitesRazorHost()
        {
            string web = Path.Combine(Site.Root, "src", "zalmenex");
            XElement config = XElement.Load(Path.Combine(web, "Web.config"));
            XElement pages = config.Element("system.web.webPages.razor").Element("pages");
            // Each compilation assembly name is loaded only to get its file path. Framework DLLs
            // are given by bare name for the compiler to resolve.
            string[] references = config.Element("system.web").Element("compilation").Descendants("add")
                .Select(a => Assembly.Load((string)a.Attribute("assembly")).Location)
                .Concat(Directory.GetFiles(Path.Combine(web, "bin"), "*.dll"))
                .Concat(new[] { "System.dll", "System.Core.dll", "System.Web.dll", "System.Xml.dll", "System.Xml.Linq.dll" })
                .ToArray();
            var errors = new List<string>();
            foreach (string file in Directory.GetFiles(web, "*.cshtml", SearchOption.AllDirectories))
            {
                // A file at web + "/Views/Home/Index.cshtml" gives "~/Views/Home/Index.cshtml".
                string virtualPath = "~" + file.Substring(web.Length);
                var host = new MvcWebPageRazorHost(virtualPath, file) { DefaultPageBaseClass = (string)pages.Attribute("pageBaseType") };
                foreach (XElement import in pages.Descendants("add"))
                    host.NamespaceImports.Add((string)import.Attribute("namespace"));
                GeneratorResults generated;
                using (var reader = new StreamReader(file))
                    generated = new RazorTemplateEngine(host).GenerateCode(reader, host.DefaultClassName, host.DefaultNamespace, file);
                errors.AddRange(generated.ParserErrors.Select(e => virtualPath + ": " + e));
                // Each view is compiled into its own assembly, so every error belongs to one file.
                // Warnings are dropped below.
                CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromDom(new CompilerParameters(references), generated.GeneratedCode);
                errors.AddRange(compiled.Errors.Cast<CompilerError>().Where(e => !e.IsWarning)
                    .Select(e => virtualPath + ": " + e.ErrorNumber + " " + e.ErrorText));
            }
            // One assertion after the loop, so the message lists every failing view, not just the
            // first.
            Assert.True(errors.Count == 0, string.Join("\n", errors));
        }
    }
}
