/*
 * One search hit inside a parent object, such as a column or parameter. ParentName comes from the
 * second result column, and Description stays null for name searches.
 */
namespace zalmenex.Models.Search
{
    public class L2SearchItem
    {
        private string _schema;
        private string _parentName;
        private string _name;
        private string _description;
        private string _objectType;

        public L2SearchItem() { }

        public string Schema { get { return _schema; } set { _schema = value; } }

        public string ParentName { get { return _parentName; } set { _parentName = value; } }

        public string Name { get { return _name; } set { _name = value; } }

        public string Description { get { return _description; } set { _description = value; } }

        public string ObjectType { get { return _objectType; } set { _objectType = value; } }
    }
}
