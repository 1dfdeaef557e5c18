/*
 * Exports the sample database through the site's Export actions and checks what comes back, mostly
 * by parsing the XML export. Each export opens its own Site, connects it, and posts the job as
 * JSON in the data field, together with the server and database from Site. The JSON's Objects part
 * chooses what is exported, and its Includes part chooses which parts of each table come along.
 * The tests cover full and partial choices, the XSLT and Razor templates, foreign-key depth
 * ordering and system objects.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace zalmenex.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Selects every object and asks for every optional part, so a single export shows indexes,
        /// foreign keys, triggers and code together.
        /// </summary>
        private const string AllWithParts = "{\"Objects\":{\"SelectAll\":true},\"Includes\":{\"Indexes\":true,\"ForeignKeys\":true,\"Triggers\":true,\"Code\":true}}";

        private static string Export(string job, string path = "Export/DownloadXml")
        {
            using (var site = new Site())
            {
                site.Connect();
                return Site.Text(site.Post(path, "data", job, "server", Site.Server, "database", Site.Database));
            }
        }

        private static XElement ExportXml(string job)
        {
            return XDocument.Parse(Export(job)).Root;
        }

        private static XElement Named(XElement parent, string element, string name)
        {
            // Single throws unless exactly one descendant with that element name carries the name,
            // so every lookup also asserts that the object was exported once.
            return parent.Descendants(element).Single(e => (string)e.Attribute("name") == name);
        }

        [Fact]
        public void XmlExportHoldsTheObjectsWithTheirParts()
        {
            XElement root = ExportXml(AllWithParts);
            Assert.Equal("sample", (string)root.Attribute("name"));

            XElement line = Named(root.Element("tables"), "table", "order_line");
            // The declared type keeps its precision and scale, and the computed column's text
            // refers to unit_price, the column it is computed from.
            Assert.Equal("NUMERIC(10,2)", (string)Named(line, "column", "unit_price").Attribute("displayName"));
            Assert.Contains("unit_price", (string)Named(line, "column", "line_total").Element("column-computedText"));
            XElement fk = Named(line, "foreign-key", "fk_order_line_orders");
            Assert.Equal("Cascade", (string)fk.Attribute("deleteAction"));
            Assert.Equal("order_id", (string)fk.Element("columns").Element("column").Attribute("foreignName"));
            // Element takes the first code-line, so the script must begin with the
            // schema-qualified CREATE TABLE line.
            Assert.Equal("CREATE TABLE sales.order_line (", (string)line.Element("code").Element("code-line"));

            XElement orders = Named(root.Element("tables"), "table", "orders");
            // Index columns must come in key order, customer_id before ordered_on.
            Assert.Equal(new[] { "customer_id", "ordered_on" }, Named(orders, "index", "ix_orders_customer").Descendants("column").Select(c => c.Value));
            XElement trigger = Named(orders, "trigger", "tr_orders_touch");
            Assert.Equal("true", (string)trigger.Attribute("insert"));
            Assert.Equal("false", (string)trigger.Attribute("delete"));

            Assert.NotNull(Named(root.Element("views"), "view", "order_totals").Element("code"));
            // Procedure parameters are exported with @ before their names, and both the scalar
            // function's return type and the table function's result columns are checked.
            Assert.Equal(new[] { "@p_id", "@p_name" }, Named(root, "storedProcedure", "add_customer").Descendants("parameter").Select(p => (string)p.Attribute("name")));
            Assert.Equal("INT", (string)Named(root, "function", "order_count").Element("returns").Element("scalar").Attribute("displayName"));
            Assert.Equal(new[] { "order_id", "ordered_on" }, Named(root, "function", "customer_orders").Element("returns").Element("table").Descendants("column").Select(c => (string)c.Attribute("name")));
        }

        [Fact]
        public void PartsLeftOutAreNotExported()
        {
            XElement table = Named(ExportXml("{\"Objects\":{\"SelectAllTables\":true}}").Element("tables"), "table", "orders");
            // Without Includes none of the optional parts appear, not even fkDepth, which the
            // ordering test gets when foreign keys are included.
            Assert.Null(table.Attribute("fkDepth"));
            Assert.Null(table.Element("foreign-keys"));
            Assert.Null(table.Element("indexes"));
            Assert.Null(table.Element("triggers"));
            Assert.Null(table.Element("code"));
        }

        [Fact]
        public void XsltTemplateTransformsTheExport()
        {
            using (var site = new Site())
            {
                site.Connect();
                var response = site.Post("Export/DownloadXml?xsltTemplateName=Html.xml", "data", AllWithParts, "server", Site.Server, "database", Site.Database);
                // The xsltTemplateName query picks Html.xml; the result is sent as HTML under the
                // file name sample-HTML.html, and ß must come through as the character itself.
                Assert.Equal("text/html", response.Content.Headers.ContentType.MediaType);
                Assert.Equal("sample-HTML.html", response.Content.Headers.ContentDisposition.FileName);
                string page = Site.Text(response);
                Assert.Contains("<h2>table: sales.order_line</h2>", page);
                Assert.Contains("<td>straße</td>", page);
            }
        }

        [Fact]
        public void RazorTemplateRendersTheDocumentation()
        {
            // The Razor template is reached through an action path of its own rather than a query
            // parameter; its page must show the foreign key's target, its delete action and the
            // table function's columns.
            string page = Export(AllWithParts, "Export/Template/Basic.xml");
            Assert.Contains("<h2>Table sales.customer</h2>", page);
            Assert.Contains("Foreign key fk_order_line_orders references sales.orders (on delete Cascade)", page);
            Assert.Contains("<p>Returns TABLE (order_id, ordered_on)</p>", page);
        }

        [Fact]
        public void ExportTreeWithoutAConnectionSaysWhatIsMissing()
        {
            // This Site is never connected, so the export tree fails, and the page shows the
            // message a connection with no connection string gives.
            using (var site = new Site())
                Assert.Contains("The ConnectionString property has not been initialized.", Site.Text(site.Get("Export/ListAllDbObjects")));
        }

        [Fact]
        public void TablesAreOrderedByForeignKeyDepth()
        {
            // order_line references orders, so its depth of 2 is one above the 1 of orders, and
            // customer sits at 0; Ascending lists the tables by that depth and Descending in
            // reverse.
            foreach (var order in new[] { new { Sort = "Ascending", Names = new[] { "customer", "orders", "order_line" }, Depths = new[] { "0", "1", "2" } },
                                          new { Sort = "Descending", Names = new[] { "order_line", "orders", "customer" }, Depths = new[] { "2", "1", "0" } } })
            {
                var tables = ExportXml("{\"Objects\":{\"SelectAllTables\":true},\"Includes\":{\"ForeignKeys\":true},\"FKSortOrder\":\"" + order.Sort + "\"}")
                    .Element("tables").Elements("table").ToList();
                Assert.Equal(order.Names, tables.Select(t => (string)t.Attribute("name")));
                Assert.Equal(order.Depths, tables.Select(t => (string)t.Attribute("fkDepth")));
            }
        }

        [Fact]
        public void SelectionMatchesSchemaAndNameTogether()
        {
            // public.customer is not exported because customer lives in sales, so a name matches
            // only together with its schema; no view is chosen, so the views element is present
            // but empty.
            XElement root = ExportXml("{\"Objects\":{\"Tables\":[{\"Schema\":\"sales\",\"Name\":\"orders\"},{\"Schema\":\"public\",\"Name\":\"customer\"}],"
                + "\"Functions\":[{\"Schema\":\"sales\",\"Name\":\"order_count\"}]}}");
            Assert.Equal(new[] { "orders" }, root.Element("tables").Elements("table").Select(t => (string)t.Attribute("name")));
            Assert.Equal(new[] { "order_count" }, root.Element("user-defined-functions").Elements("function").Select(t => (string)t.Attribute("name")));
            Assert.Empty(root.Element("views").Elements());
        }

        [Fact]
        public void SelectAllLeavesOutSystemObjectsButASelectedOneStays()
        {
            XElement all = ExportXml("{\"Objects\":{\"SelectAll\":true}}");
            // SelectAll yields tables and views only from the sales schema, so system schemas such
            // as pg_catalog are left out, yet naming pg_catalog.pg_class explicitly exports it.
            Assert.Equal(new[] { "sales" }, all.Element("tables").Elements().Concat(all.Element("views").Elements()).Select(t => (string)t.Attribute("schema")).Distinct());

            XElement chosen = ExportXml("{\"Objects\":{\"Tables\":[{\"Schema\":\"pg_catalog\",\"Name\":\"pg_class\"}]}}");
            Assert.Equal("pg_class", (string)chosen.Element("tables").Element("table").Attribute("name"));
        }
    }
}
