/*
 * One search hit on a whole object: its schema, name, an ObjectType tag such as "table", and a
 * description that stays null for name searches.
 */
namespace zalmenex.Models.Search
{
    public class L1SearchItem
    {
        private string _schema;
        private string _name;
        private string _description;
        private string _objectType;

        public L1SearchItem() { }

        public string Schema { get { return _schema; } set { _schema = value; } }

        public string Name { get { return _name; } set { _name = value; } }

        public string Description { get { return _description; } set { _description = value; } }

        public string ObjectType { get { return _objectType; } set { _objectType = value; } }
    }
}
