/*
 * Turns one row of a parameters query into a parameter object, using position 0 for the ordinal
 * and position 10 for the description.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Data;

namespace zalmenex.Models.DataAccessLayer
{
	public class MyParameter : SsL2Oblect
	{
		#region Constructor


		public MyParameter(SsL1Object parent, SqlDataReader reader) : base(parent)
		{


			Ordinal = Convert.ToInt32(reader.GetValue(0));
			Name = reader[MagicStrings.NAME].ToString();
			// The type string comes from DAL.FormatDataTypeString, which is given the whole row.
			SQLDataType = DAL.FormatDataTypeString(reader);
			ParameterMode = reader[MagicStrings.PARAMETERMODE].ToString();
			// A database null description becomes an empty string.
			Description = reader.IsDBNull(10) ? string.Empty : reader.GetString(10);

		}

		#endregion Constructor

		#region Overrides

		public override string GetTypeName()
		{
			return MagicStrings.TYPE_PARAMETER;
		}
		#endregion//overrides

		#region Internal and Private properties and fields
		public int Ordinal;
		public string SQLDataType;
		public string ParameterMode;

		#endregion
	}
}
