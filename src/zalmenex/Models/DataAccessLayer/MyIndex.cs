/*
 * Reads one index row by position: name, info text, a comma-joined key list and an optional
 * description.
 */
using System;
using System.Data.SqlClient;
using System.Text;

namespace zalmenex.Models.DataAccessLayer
{
	public class MyIndex : SsL2Oblect
	{
		#region Constructor
		public MyIndex(MyTableViewBase parent, SqlDataReader reader) : base(parent)
		{
			Name = reader.GetString(0);
			// Split does not trim, so "a, b" yields "a" and " b".
			Keys = reader.GetString(2).Split(',');
			IndexInfo = reader.GetString(1);
			Description = reader.IsDBNull(3) ? null : reader.GetString(3);
		}
		#endregion Constructor

		public override string GetTypeName()
		{
			return MagicStrings.TYPE_INDEX;
		}

		public string[] Keys;
		public string IndexInfo;
	}
}
