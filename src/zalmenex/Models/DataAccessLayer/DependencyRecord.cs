/*
 * Holds one row of a dependency query, read by fixed column position, and turns the raw type code
 * into a display name through DAL.GetTypeName on each access.
 */
using System.Text;
using System.Data.SqlClient;
using System.Web;
using zalmenex.Utils;

namespace zalmenex.Models.DataAccessLayer
{
	public class DependencyRecord
	{
		public string SchemaName;
		public string ObjectName;

		readonly string _typeString;

		public string ParentSchema;
		public string ParentObjectName;

		public bool IsSelected;
		public bool IsSelectAll;
		public bool IsUpdated;

		/// <summary>
		/// Expects columns 0 to 7 in order: schema, name, type code, three flags, then the parent
		/// schema and parent name, which stay null when the database value is null.
		/// </summary>
		public DependencyRecord(SqlDataReader reader)
		{
			SchemaName = reader.GetString(0);
			ObjectName = reader.GetString(1);
			
			_typeString = reader.GetString(2);
			IsSelected = reader.GetBoolean(3);
			IsSelectAll = reader.GetBoolean(4);
			IsUpdated = reader.GetBoolean(5);
			
			ParentSchema = reader.IsDBNull(6) ? null : reader.GetString(6);
			ParentObjectName = reader.IsDBNull(7) ? null : reader.GetString(7);
		}

		public string TypeName
		{
			get { return DAL.GetTypeName(_typeString); }
		}
	}
}
