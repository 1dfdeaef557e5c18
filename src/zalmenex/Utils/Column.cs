using System.Data.SqlClient;
using zalmenex.Models.DataAccessLayer;

namespace zalmenex.Utils
{
    /// <summary>
    /// A column of a table, a view or a table-valued function, read from a row that names NAME,
    /// the data type columns, IS_NULLABLE and DESCRIPTION.
    /// </summary>
    public class Column : SsL2Oblect
    {
        public readonly string SQLDataType;
        public readonly bool IsNullable;

        public Column(SsL1Object parent, SqlDataReader reader)
            : base(parent)
        {
            int descriptionIdx = reader.GetOrdinal(MagicStrings.DESCRIPTION);
            Name = reader[MagicStrings.NAME].ToString();
            SQLDataType = DAL.FormatDataTypeString(reader);
            IsNullable = reader[MagicStrings.IS_NULLABLE].ToString() == "YES";
            Description = reader.IsDBNull(descriptionIdx) ? null : reader.GetString(descriptionIdx);
        }

        public override string GetTypeName()
        {
            return MagicStrings.TYPE_COLUMN;
        }
    }
}
