/*
 * Builds the tree data for a database explorer as nested anonymous objects: a root node for the
 * database, four folder nodes, and leaf nodes for schema objects. Every node carries a data part
 * with a title, an icon and link attributes, and folders add state and children. RootFolders fills
 * the folders' children from the base class lists only when loadAll is set. Otherwise the children
 * are null and the folders start closed.
 */
using zalmenex.Models.DataAccessLayer;
using zalmenex.ViewModels;

using zalmenex.Utils;
using System.Web;

namespace zalmenex.Models
{
    public class ExplorerBrowserTreeBackend : BrowserTreeBackendBase
    {
        public ExplorerBrowserTreeBackend(BaseController parentController) : base(parentController)
        {

        }

        public override  object RootFolders(string server, string database, bool loadAll = false)
        {
            // The database name serves as both root id and title, and the href comes from
            // LinkBuilder.CreateHref with no target.
            return RootNode(database, database, "open", ImageUrl("folder"), LinkBuilder.CreateHref(null),
                    new object[]{
                        TLf("Tables", "Tables", "closed", string.Empty, (loadAll) ? Tables() : null 
                            ),
                        TLf("Views", "Views", "closed", string.Empty,  (loadAll) ? Views() : null  ),
                        TLf("Stored Procedures", "StoreProcedures", "closed", string.Empty,  (loadAll) ? StoredProcedures() : null  ),
                        TLf("Functions", "Functions", "closed", string.Empty,  (loadAll) ? Functions() : null  ) 
                        
                    });

        }
            

        protected override object NewObjectLeaf(string schema, string name, string icon)
        {
            // Id and title are "schema.name", for example "dbo.Orders". The rel target from
            // LinkBuilder.CreateRel is used both for the href and, prefixed with "#", for the rel
            // attribute.
            var guid = schema + "." + name;
            string target = LinkBuilder.CreateRel(schema, name, null, null);
            return LeafNode(guid, guid, LinkBuilder.CreateHref(target), target, icon);
        }


        private static object RootNode(string text, string title, string state, string icon, string href, object[] children)
        {
            return new
            {
                data = new
                {
                    title = title,
                    icon = icon,
                    attr = new
                    {
                        id = text,
                        href = href,
                        rel = "#"
                    }
                },
                state = state,
                children = children
            };
        }
          
        private static object TLf(string title, string name, string state, string icon, object[] children)
        {
            // The displayed title is the name argument, while the folder's id and the javascript
            // href use the title argument.
            return new
                {
                    data = new
                    {
                        title = name,
                        icon = icon,
                        attr = new
                        {
                            href = "javascript:void('" + title + "')"
                        }
                    },
                    attr = new
                    {
                        id = title,
                        name = name,
                        rel = "folder"
                    },
                    state = state,
                    children = children
                };
        }

        private static object LeafNode(string id, string title, string href, string rel, string icon)
        {
            // The node has no state or children members, which makes it a leaf rather than a
            // folder.
            return new
            {
                data = new
                {
                    title = title,
                    icon = icon,
                    attr = new
                    {
                        id = id,
                        name = title,
                        href = href,
                        rel = "#" + rel
                    }
                }
            };
        }
    }
}
