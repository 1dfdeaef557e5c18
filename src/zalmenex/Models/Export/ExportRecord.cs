/*
 * Identifies one selected database object by schema and name, the pair Exporter matches against
 * SMO objects.
 */
using System.Linq.Expressions;
namespace zalmenex.Models.Export
{
    public class ExportRecord
    {
        private string _schema;
        private string _name;
        public string Schema
        {
            get { return _schema; }
            set { _schema = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
