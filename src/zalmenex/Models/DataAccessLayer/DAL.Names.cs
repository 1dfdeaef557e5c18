namespace zalmenex.Models.DataAccessLayer
{
  public partial class DAL
  {
    // ConnectionInfo.AuthType of Windows authentication
    public const string AUTH_WINDOWS = "win";

    // parameters
    public const string ST_SCHEMA_NAME = "@SchemaName";
    public const string ST_OBJECT_NAME = "@ObjectName";
    public const string ST_TABLE_NAME = "@TableName";
    public const string ST_USER_NAME = "@UserName";
    public const string SS_SEARCH_STRING = "@Value";

    // result columns of a data type, as INFORMATION_SCHEMA names them
    public const string ST_DATA_TYPE = "DATA_TYPE";
    public const string ST_CHARACTER_MAXIMUM_LENGTH = "CHARACTER_MAXIMUM_LENGTH";
    public const string ST_NUMERIC_PRECISION = "NUMERIC_PRECISION";
    public const string ST_NUMERIC_SCALE = "NUMERIC_SCALE";
  }
}
