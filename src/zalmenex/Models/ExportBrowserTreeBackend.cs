/*
 * Builds anonymous objects for an export object tree: a root node for the database, with Tables,
 * Views, Procedures and Functions folders under it, and leaf nodes for schema objects. Folders
 * carry Key, Item, Value, ParentID and Children, while leaves carry only Key and Value. The object
 * lists come from the base class's Tables, Views, StoredProcedures and Functions calls.
 */
using System.Data.SqlClient;
using zalmenex.Utils;
using Resources;

namespace zalmenex.Models
{
    public class ExportBrowserTreeBackend : BrowserTreeBackendBase
    {
        public ExportBrowserTreeBackend(BaseController parentController)
            : base(parentController)
        { }


        /// <summary>
        /// With loadAll false each folder's Children is null, so only empty folders are returned.
        /// The Procedures folder shows Strings.Procedures but uses Strings.StoredProcedures as its
        /// id.
        /// </summary>
        public override object RootFolders(string server, string database, bool loadAll = false)
        {
            return NewFolder(database, database, string.Empty, ImageUrl("db.png"), new[]{
                    NewFolder(Strings.Tables, Strings.Tables, "", string.Empty, loadAll? Tables() : null),
                    NewFolder(Strings.Views, Strings.Views, "", string.Empty, loadAll? Views() : null),
                    NewFolder(Strings.Procedures, Strings.StoredProcedures, "", string.Empty, loadAll? StoredProcedures() : null),
                    NewFolder(Strings.Functions, Strings.Functions, "", string.Empty, loadAll? Functions() : null),
                });
        }

        /// <summary>
        /// The id serves as both the key text and the Value id, with schema and name left empty.
        /// </summary>
        static object NewFolder(string title, string id, string parentId, string icon, object[] children = null)
        {
            return new
            {
                Key = new { text = id, icon }
                        ,
                Item = new { title, id, style = "folder" }
                        ,
                Value = new { id, schema = string.Empty, name = string.Empty }
                        ,
                ParentID = parentId
                                ,
                Children = children
            };
        }

        /// <summary>
        /// For schema "dbo" and name "Orders", the id and text are both "dbo.Orders", and Value
        /// keeps the parts apart. A null schema gives ".Orders".
        /// </summary>
        protected override object NewObjectLeaf(string schema, string name, string icon)
        {
            var id = schema + "." + name;
            var text = id;
            return new
            {
                Key = new { text, icon, attr = new { id, text } }
                        ,
                Value = new { schema, name }
            };
        }
    }
}
