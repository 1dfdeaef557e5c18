/*
 * Root of the database-object model: each object has a Name, a type tag that stays Unknown unless
 * a subclass overrides it, and a formatted description that the subclass recomputes on every
 * access.
 */
using zalmenex.Utils;
namespace zalmenex.Models.DataAccessLayer
{
    public abstract class SsDbObject
    {
        public string Name;

        protected SsDbObject()
        {

        }

        protected virtual DBObjectType GetDBObjectType()
        {
            return DBObjectType.Unknown;
        }

        public DBObjectType DbObjectType
        {
            get
            {
                return GetDBObjectType();
            }
        }

        public string FormattedDescription
        {
            get
            {
                return GetFormattedDescription();
            }
        }

        public abstract string GetTypeName();

        protected abstract string GetFormattedDescription();
    }
}
