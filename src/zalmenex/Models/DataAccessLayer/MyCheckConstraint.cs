/*
 * Wraps one check constraint row of a table or view, read by column name. When the row carried no
 * T-SQL text, the text is fetched from the parent's DAL on first use. A null check column marks a
 * constraint that spans the whole table.
 */
using System;
using System.Text;

namespace zalmenex.Models.DataAccessLayer
{
	public class MyCheckConstraint : SsL2Oblect
	{
		#region Constructor


		public MyCheckConstraint(MyTableViewBase Parent, System.Data.SqlClient.SqlDataReader reader)
			: base(Parent)
		{
			var SCORD_TSQL_DEFINITION = reader.GetOrdinal(MagicStrings.TSQL_DEFINITION);
			var SCORD_DESCRIPTION = reader.GetOrdinal(MagicStrings.DESCRIPTION);
			var SCORD_CHECK_COLUMN_NAME = reader.GetOrdinal(MagicStrings.CHECK_COLUMN_NAME);

			Name = reader[MagicStrings.NAME].ToString();
			// A database null is kept as null here, because IsTableLevel and CheckColumnName both
			// depend on it.
			_checkColumnName = reader.IsDBNull(SCORD_CHECK_COLUMN_NAME) ? null : reader.GetString(SCORD_CHECK_COLUMN_NAME);

			IsEncrypted = Convert.ToBoolean(reader[MagicStrings.IS_ENCRYPTED]);
			IsMSShipped = Convert.ToBoolean(reader[MagicStrings.IS_MS_SHIPPED]);
			IsDisabled = Convert.ToBoolean(reader[MagicStrings.IS_DISABLED]);


			_tsqlDefinition = reader.IsDBNull(SCORD_TSQL_DEFINITION) ? null : reader.GetString(SCORD_TSQL_DEFINITION);
			// Unlike the definition, a missing description becomes an empty string rather than
			// null.
			Description = reader.IsDBNull(SCORD_DESCRIPTION) ? string.Empty : reader.GetString(SCORD_DESCRIPTION);
		}

		#endregion Constructor

		#region Public Properties


		/// <summary>
		/// empty if constraint on entire table
		/// </summary>
		public string CheckColumnName
		{
			get
			{
				if (_checkColumnName == null)
					return string.Empty;
				return _checkColumnName;
			}
		}

		public bool IsTableLevel
		{
			get
			{
				return _checkColumnName == null;
			}
		}
		#endregion Public Properties

		#region Internal and Private properties and fields

		public string Type;
		public readonly bool IsDisabled;
		public readonly bool IsEncrypted;
		public bool IsMSShipped;

		readonly string _checkColumnName;
		string _tsqlDefinition;

		public override string GetTypeName()
		{
			return "CHECK_CONSTRAINT";
		}


		public string TsqlDefinition
		{
			get
			{
				// Encrypted constraints are never fetched and stay null; otherwise the fetched
				// text is cached in _tsqlDefinition for later reads.
				if(_tsqlDefinition == null && IsEncrypted == false)
					_tsqlDefinition = Parent.Dal.GetObjectDefinition(Parent.SchemaName,Name);

				return _tsqlDefinition;
			}
		}
		#endregion
	}
}
