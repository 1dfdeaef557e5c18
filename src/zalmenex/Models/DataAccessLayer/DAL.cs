/*
 * Reads and writes SQL Server metadata through one lazily opened SqlConnection and an optional SMO
 * ServerConnection: object types, lists of tables, views, procedures and functions, object
 * definitions, extended properties at database and nested levels, and search results. Query text
 * comes from a SqlDialect that GetScriptProvider builds from the opened connection and caches, so
 * the first call that needs the dialect, including one from the constructor, opens the database
 * connection. Methods that return a SqlDataReader leave it open, and every command shares the same
 * connection, so a caller must close each reader before running the next command unless the
 * connection string enables multiple active result sets. Connection details come from the given
 * connection string or, for the parameterless constructor and the SMO helpers, from the current
 * session's ConnectionInfo. Dispose closes the SqlConnection and disconnects the cached SMO
 * connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using zalmenex.Utils;
using AppContext = zalmenex.Utils.AppContext;
using zalmenex.Models.Search;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;

namespace zalmenex.Models.DataAccessLayer
{
  public partial class DAL: IDisposable
  {
    /// <summary>
    /// Stores the connection string without opening anything. A non-empty extendedPropertyName is
    /// the one case that reaches the server here, because applying it needs the dialect, and
    /// GetScriptProvider builds the dialect from an opened connection.
    /// </summary>
    public DAL(string connectionString, string extendedPropertyName = null)
    {
      connectionString_ = connectionString;

      // A null or empty name leaves the dialect's property name as it is and also defers creating
      // the dialect until the first query.
      if (!string.IsNullOrEmpty(extendedPropertyName))
        GetScriptProvider().SetExtendedPropertyName(extendedPropertyName);
    }

    /// <summary>
    /// Takes the connection string and the property name from the current session. When the
    /// session holds no connection info, CreateSmoConnection returns null and so does the string.
    /// </summary>
    public DAL() : this(CreateSmoConnection()?.ConnectionString, AppContext.ExtendedPropertyName)
    {
    }

    // server connection
    private static ServerConnection CreateSmoConnection()
    {
      // Null session info gives a null result, which the parameterless constructor turns into a
      // null connection string and which SmoConnection does not cache.
      ConnectionInfo info = AppContext.GetSessionConnectionInfo();
      if (info != null)
      {
        ServerConnection sc;
        // AUTH_WINDOWS selects the server-only ServerConnection constructor, which uses integrated
        // security. Any other AuthType value passes User and Password as a SQL Server login, even
        // when they are null.
        if (info.AuthType == AUTH_WINDOWS)
          sc = new ServerConnection(info.Server);
        else
          sc = new ServerConnection(info.Server, info.User, info.Password);

        // Setting DatabaseName makes this connection's ConnectionString target the session
        // database, and the parameterless constructor reuses that string for its SqlConnection.
        sc.DatabaseName = info.Database;
        return sc;
      }
      return null;
    }

    #region IDisposable
    /// <summary>
    /// Each read goes through GetConnection, so reading this property can open a closed connection.
    /// </summary>
    public SqlConnection Connection
    {
      get {
        return GetConnection();
      }
    }

    /// <summary>
    /// Creates the single SqlConnection on the first call and reuses it afterward. Any state other
    /// than Open triggers Open, so a caller gets an opened connection or the exception that Open
    /// raises.
    /// </summary>
    public SqlConnection GetConnection()
    {
      if (connection == null)
        connection = new SqlConnection(connectionString_);

      if (connection.State != ConnectionState.Open)
        connection.Open();

      return connection;
    }

    public ServerConnection SmoConnection
    {
      get
      {
        // When CreateSmoConnection returns null, the assignment stores null, so the next access
        // asks the session again instead of keeping the failure.
        return serverConnection_ ?? (serverConnection_ = CreateSmoConnection());
      }
    }

    internal SqlDialect GetScriptProvider()
    {
      // The dialect is chosen once from the opened connection and kept in repository_. Later calls
      // reuse it even if the session's settings change, and every query builder below sees the
      // property name that the constructor set on it.
      return repository_ ?? (repository_ = SqlDialect.CreateDialect(GetConnection()));
    }

    public void Dispose()
    {
      // Releases both connections through Dispose(true). The disposed_ flag makes any later call
      // do nothing.
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
      if (!disposed_)
      {
        if (disposing)
        {
          // Closes, disposes and then clears the field. Because the field is cleared, a
          // GetConnection call after Dispose would create and open a new SqlConnection rather than
          // throw.
          if (connection != null)
          {
            connection.Close();
            connection.Dispose();
            connection = null;
          }
          if (serverConnection_ != null)
          {
            // Only the cached SMO connection is disconnected here. The ServerConnection objects
            // that ListDatabases creates are separate instances, and this object does not track
            // them.
            serverConnection_.Disconnect();
            serverConnection_ = null;
          }
        }

        // Set even when disposing is false, so a later Dispose(true) would skip releasing the
        // connections.
        disposed_ = true;
      }
    }

    #endregion

    // get database list
    public List<string> ListDatabases()
    {
      // Stays null, not an empty list, when the session has no connection info, so callers must
      // check for null.
      List<string> dblist = null;

      // Builds a new SMO connection for this call instead of using SmoConnection, so the cached
      // connection is left untouched.
      ServerConnection sc = CreateSmoConnection();
      if (sc != null)
      {
        Server sqlserver = new Server(sc);
        // Reading Databases makes SMO query the server through sc. Each Database contributes its
        // Name, in the order the collection yields them.
        dblist = sqlserver.Databases.Cast<Database>().Select(m => m.Name).ToList<string>();
      }

      return dblist;
    }

    // static method to get database list with different parameters from the login form
    public static List<string> ListDatabases(string Server, string UserName, string Password, string AuthType)
    {
      // A null from GetConnection means a missing server, auth type or SQL credentials. In that
      // case this method returns null without contacting the server.
      ServerConnection sc = DAL.GetConnection(Server, AuthType, UserName, Password);

      List<string> dblist = null;
      if (sc != null)
        try
        {
          // Raises the one-second timeout that GetConnection sets to ten seconds for this listing.
          sc.ConnectTimeout = 10;
          // Connects explicitly so that both the success path and the failure path can disconnect.
          sc.Connect();
          Microsoft.SqlServer.Management.Smo.Server sqlserver = new Microsoft.SqlServer.Management.Smo.Server(sc);
          dblist = sqlserver.Databases.Cast<Database>().Select(m => m.Name).ToList<string>();
          sc.Disconnect();
        }
        catch (Exception e)
        {
          // Disconnects before rethrowing, so a failed listing does not leave the connection open.
          // The caller receives the same exception object.
          sc.Disconnect();
          throw e;
        }

      return dblist;
    }

    // static method to create a SMO server connection for login form
    public static ServerConnection GetConnection(string Server, string AuthType, string UserName, string Password)
    {
      // For example, Server "srv" with AuthType AUTH_WINDOWS gives an integrated-login connection.
      // AuthType "sql" with UserName "u" and Password "p" gives a SQL login, and the same call
      // with a null Password returns null.
      if (AuthType == null || Server == null)
        return null;

      if (AuthType == AUTH_WINDOWS)
      {
        ServerConnection sc1 = new ServerConnection(Server);
        // One-second timeout for both login kinds; ListDatabases raises it before connecting.
        sc1.ConnectTimeout = 1;
        return sc1;
      }

      if (UserName != null && Password != null)
      {
        ServerConnection sc1 = new ServerConnection(Server, UserName, Password);
        sc1.ConnectTimeout = 1;
        return sc1;
      }

      return null;
    }

    /// <summary>
    /// Resolves the object with the dialect's type query, reads only the first row and maps its
    /// first column with the static overload. No row, or a NULL type, gives DBObjectType.Unknown.
    /// </summary>
    public DBObjectType GetObjectType(string schemaName, string objectName)
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().getObjectTypeQuery();
      // ST_SCHEMA_NAME and ST_OBJECT_NAME must match the parameter names in the dialect's query
      // text, since SqlClient binds parameters by name.
      cmd.Parameters.Add(ST_SCHEMA_NAME, SqlDbType.NVarChar);
      cmd.Parameters[ST_SCHEMA_NAME].Value = schemaName;
      cmd.Parameters.Add(ST_OBJECT_NAME, SqlDbType.NVarChar);
      cmd.Parameters[ST_OBJECT_NAME].Value = objectName;

      // Closed before returning on both paths, because the shared connection cannot run another
      // command while this reader is open unless MARS is enabled.
      SqlDataReader sqlReader = cmd.ExecuteReader();
      if (sqlReader.Read())
        if (!sqlReader.IsDBNull(0))
        {
          string sqlType = sqlReader.GetString(0);
          sqlReader.Close();
          return DAL.GetObjectType(sqlType);
        }

      sqlReader.Close();
      return DBObjectType.Unknown;  //no records
    }

    public static DBObjectType GetObjectType(String sqlTypeCode)
    {
      // Trim lets a blank-padded code such as "U " match case "U". Matching is case-sensitive, any
      // unlisted code returns Unknown, and a null code throws on Trim.
      switch (sqlTypeCode.Trim())
      {
        case "AF": return DBObjectType.AggregateFunction;
        case "C": return DBObjectType.CheckConstraint;
        case "D": return DBObjectType.DefaultConstraint;
        case "F": return DBObjectType.ForeignKeyConstraint;
        case "FN": return DBObjectType.SQLScalarFunction;
        case "FS": return DBObjectType.CLRScalarFunction;
        case "FT": return DBObjectType.CLRTableValuedFunction;
        case "IF": return DBObjectType.SQLInlineTableValuedFunction;
        case "IT": return DBObjectType.InternalTable;
        case "P": return DBObjectType.SQLStoredProcedure;
        case "PC": return DBObjectType.CLRStoredProcedure;
        case "PG": return DBObjectType.PlanGuide;
        case "PK": return DBObjectType.PrimaryConstraint;
        case "R": return DBObjectType.Rule;
        case "RF": return DBObjectType.ReplicationFilterProcedure;
        case "S": return DBObjectType.SystemTable;
        case "SN": return DBObjectType.Synonym;
        case "SQ": return DBObjectType.ServiceQueue;
        case "TA": return DBObjectType.CLRTrigger;
        case "TF": return DBObjectType.SQLTableValuedFunction;
        case "TR": return DBObjectType.SQLTrigger;
        case "U": return DBObjectType.UserTable;
        case "UQ": return DBObjectType.UniqueConstraint;
        case "V": return DBObjectType.View;
        case "X": return DBObjectType.ExtendedStoredProcedure;
        default: return DBObjectType.Unknown;
      }
    }

    public static String GetTypeName(String sqlTypeCode)
    {
      // Returns a coarse category word; several codes share one, for example "FN", "FS", "FT",
      // "IF", "AF" and "TF" all give "function". "X" is not listed here, so it returns null like
      // any unknown code, whereas GetObjectType maps it.
      switch (sqlTypeCode.Trim())
      {
        case "AF": return "function";
        case "C":
        case "D":
        case "F": return "constraint";
        case "FN":
        case "FS":
        case "FT":
        case "IF": return "function";
        case "IT": return "table";
        case "P":
        case "PC": return "procedure";
        case "PG": return "plan guide";
        case "PK": return "constraint";
        case "R": return "rule";
        case "RF": return "replication";
        case "S": return "table";
        case "SN": return "synonym";
        case "SQ": return "queue";
        case "TA": return "trigger";
        case "TF": return "function";
        case "TR": return "trigger";
        case "U": return "table";
        case "UQ": return "constraint";
        case "V": return "view";
        default: return null;
      }
    }

    /// <summary>
    /// The first two columns of each row, read as strings, become Key and Value in query order. A
    /// NULL in either column makes GetString throw. The view, procedure and function lists below
    /// follow the same shape with their own dialect queries.
    /// </summary>
    public List<KeyValuePair<string, string>> GetTablesList()
    {
      List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetTablesListQuery();
      SqlDataReader rdr = cmd.ExecuteReader();
      while (rdr.Read())
        list.Add(new KeyValuePair<string, string>(rdr.GetString(0), rdr.GetString(1)));

      // Closing the reader frees the shared connection for the next command.
      rdr.Close();

      return list;
    }

    /// <summary>
    /// Same pattern as GetTablesList, driven by the dialect's view list query.
    /// </summary>
    public List<KeyValuePair<string, string>> GetViewsList()
    {
      List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetViewsListQuery();
      SqlDataReader rdr = cmd.ExecuteReader();
      while (rdr.Read())
        list.Add(new KeyValuePair<string, string>(rdr.GetString(0), rdr.GetString(1)));

      rdr.Close();

      return list;
    }

    /// <summary>
    /// Same pattern, driven by the dialect's stored procedure list query.
    /// </summary>
    public List<KeyValuePair<string, string>> GetStoredProceduresList()
    {
      List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetStoredProceduresListQuery();
      SqlDataReader rdr = cmd.ExecuteReader();
      while (rdr.Read())
        list.Add(new KeyValuePair<string, string>(rdr.GetString(0), rdr.GetString(1)));

      rdr.Close();

      return list;
    }

    /// <summary>
    /// Same pattern, driven by the dialect's function list query.
    /// </summary>
    public List<KeyValuePair<string, string>> GetFunctionsList()
    {
      List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetFunctionsListQuery();
      SqlDataReader rdr = cmd.ExecuteReader();
      while (rdr.Read())
        list.Add(new KeyValuePair<string, string>(rdr.GetString(0), rdr.GetString(1)));

      rdr.Close();

      return list;
    }

    /// <summary>
    /// Returns the reader still open, and the caller owns it: it must be closed before another
    /// command runs on this connection. GetExtendedPropertyNames below does this.
    /// </summary>
    public SqlDataReader GetExtendedPropertyNamesReader()
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetExtendedPropertyNamesQuery();

      return cmd.ExecuteReader();
    }

    public List<string> GetExtendedPropertyNames()
    {
      SqlDataReader rdr = GetExtendedPropertyNamesReader();
      List<string> names = new List<string>();
      // Only the first column is read, and a NULL name would make GetString throw.
      while (rdr.Read())
        names.Add(rdr.GetString(0));

      rdr.Close();

      return names;
    }

    /// <summary>
    /// Exposes the dialect's GetExtendedPropertyName value. The same value is bound as a parameter
    /// in GetFunctionInfo and in several search queries below.
    /// </summary>
    public string CurrentExtendedproperty
    {
      get
      {
        return GetScriptProvider().GetExtendedPropertyName();
      }
    }

    /// <summary>
    /// Looks up a database-level property. The dialect builds the query around the SQL_VALUE_GETTER
    /// placeholder, and only the property name is bound. The result is the first column of the
    /// first row, or null when no row comes back.
    /// </summary>
    public string GetDbExtendedProperty(string propertyName)
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();

      cmd.CommandText = GetScriptProvider().GetExtendedPropertyQuery(SqlDialect.SQL_VALUE_GETTER);
      cmd.Parameters.Add(new SqlParameter(SqlDialect.SQL_PROPERTYNAME, propertyName));

      SqlDataReader rdr = cmd.ExecuteReader();
      string value = null;

      if (rdr.Read())
        value = rdr.GetString(0);

      rdr.Close();

      return value;
    }

    /// <summary>
    /// The dialect receives both the getter and the setter placeholders, and the name and value are
    /// bound as SQL_PROPERTYNAME and SQL_PROPERTYVALUE. Returns true whenever ExecuteNonQuery
    /// completes; a failure surfaces as an exception, never as false.
    /// </summary>
    public bool SetDbExtendedProperty(string propertyName, string value)
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();

      cmd.CommandText = GetScriptProvider().SetExtendedPropertyQuery(SqlDialect.SQL_VALUE_GETTER, SqlDialect.SQL_VALUE_SETTER);
      cmd.Parameters.AddRange(new SqlParameter[] { new SqlParameter(SqlDialect.SQL_PROPERTYNAME, propertyName),
          new SqlParameter(SqlDialect.SQL_PROPERTYVALUE, value) });
      cmd.ExecuteNonQuery();

      return true;
    }

    /// <summary>
    /// As with the setter, success is true and failure arrives only as an exception.
    /// </summary>
    public bool DeleteDbExtendedProperty(string propertyName)
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();

      cmd.CommandText = GetScriptProvider().DeleteExtendedPropertyQuery(SqlDialect.SQL_VALUE_GETTER);

      cmd.Parameters.Add(new SqlParameter(SqlDialect.SQL_PROPERTYNAME, propertyName));

      cmd.ExecuteNonQuery();

      return true;
    }

    /// <summary>
    /// Scopes the lookup to one level-0 object. L0Type goes to the dialect's builder as text along
    /// with SQL_L0NAME_GETTER, while L0Name and the property name are bound as parameters. Because
    /// SqlClient matches parameters by name, the AddRange order need not follow the query.
    /// </summary>
    public string GetL0ExtendedProperty(string propertyName, string L0Type, String L0Name)
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();

      cmd.CommandText = GetScriptProvider().GetExtendedPropertyQuery(SqlDialect.SQL_VALUE_GETTER, L0Type,
          SqlDialect.SQL_L0NAME_GETTER);

      cmd.Parameters.AddRange(new SqlParameter[] { new SqlParameter(SqlDialect.SQL_L0NAME, L0Name),
          new SqlParameter(SqlDialect.SQL_PROPERTYNAME, propertyName) });

      SqlDataReader rdr = cmd.ExecuteReader();
      string value = null;

      if (rdr.Read())
        value = rdr.GetString(0);

      rdr.Close();

      return value;
    }

    /// <summary>
    /// Uses the same L0 scoping as GetL0ExtendedProperty and adds the value parameter. Returns true
    /// once execution completes.
    /// </summary>
    public bool SetL0ExtendedProperty(string propertyName, string L0Type, String L0Name, string value)
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();

      cmd.CommandText = GetScriptProvider().SetExtendedPropertyQuery(SqlDialect.SQL_VALUE_GETTER, SqlDialect.SQL_VALUE_SETTER, L0Type,
          SqlDialect.SQL_L0NAME_GETTER);

      cmd.Parameters.AddRange(new SqlParameter[] { new SqlParameter(SqlDialect.SQL_L0NAME, L0Name),
          new SqlParameter(SqlDialect.SQL_PROPERTYNAME, propertyName),
          new SqlParameter(SqlDialect.SQL_PROPERTYVALUE, value) });

      cmd.ExecuteNonQuery();

      return true;
    }

    /// <summary>
    /// Removes the property at L0 scope. The type string again goes to the builder, and only the
    /// names are bound.
    /// </summary>
    public bool DeleteL0ExtendedProperty(string propertyName, string L0Type, String L0Name)
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();

      cmd.CommandText = GetScriptProvider().DeleteExtendedPropertyQuery(SqlDialect.SQL_VALUE_GETTER, L0Type,
          SqlDialect.SQL_L0NAME_GETTER);

      cmd.Parameters.AddRange(new SqlParameter[] { new SqlParameter(SqlDialect.SQL_L0NAME, L0Name),
          new SqlParameter(SqlDialect.SQL_PROPERTYNAME, propertyName) });

      cmd.ExecuteNonQuery();

      return true;
    }

    /// <summary>
    /// Adds a second level under L0. Each level gives a type to the builder and a name bound as
    /// SQL_L0NAME or SQL_L1NAME. Returns null when no row is read.
    /// </summary>
    public string GetL1ExtendedProperty(string propertyName, string L0Type, String L0Name, string L1Type, String L1Name)
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();

      cmd.CommandText = GetScriptProvider().GetExtendedPropertyQuery(SqlDialect.SQL_VALUE_GETTER, L0Type, SqlDialect.SQL_L0NAME_GETTER,
          L1Type, SqlDialect.SQL_L1NAME_GETTER);

      cmd.Parameters.AddRange(new SqlParameter[] { new SqlParameter(SqlDialect.SQL_L0NAME, L0Name),
          new SqlParameter(SqlDialect.SQL_L1NAME, L1Name),
          new SqlParameter(SqlDialect.SQL_PROPERTYNAME, propertyName) });

      SqlDataReader rdr = cmd.ExecuteReader();
      String value = null;

      if (rdr.Read())
        value = rdr.GetString(0);

      rdr.Close();

      return value;
    }

    /// <summary>
    /// Two-level write. All four names and the value are bound, and both type strings go to the
    /// builder.
    /// </summary>
    public bool SetL1ExtendedProperty(string propertyName, string L0Type, String L0Name, string L1Type, String L1Name, string value)
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();

      cmd.CommandText = GetScriptProvider().SetExtendedPropertyQuery(SqlDialect.SQL_VALUE_GETTER, SqlDialect.SQL_VALUE_SETTER,
          L0Type, SqlDialect.SQL_L0NAME_GETTER,
          L1Type, SqlDialect.SQL_L1NAME_GETTER);

      cmd.Parameters.AddRange(new SqlParameter[] { new SqlParameter(SqlDialect.SQL_L0NAME, L0Name),
          new SqlParameter(SqlDialect.SQL_L1NAME, L1Name),
          new SqlParameter(SqlDialect.SQL_PROPERTYNAME, propertyName),
          new SqlParameter(SqlDialect.SQL_PROPERTYVALUE, value) });

      cmd.ExecuteNonQuery();

      return true;
    }

    /// <summary>
    /// GetConnection opens the connection if needed, so the command can run without a separate
    /// state check.
    /// </summary>
    public bool DeleteL1ExtendedProperty(string propertyName, string L0Type, String L0Name, string L1Type, String L1Name)
    {
      SqlCommand cmd = GetConnection().CreateCommand();

      cmd.CommandText = GetScriptProvider().DeleteExtendedPropertyQuery(SqlDialect.SQL_VALUE_GETTER, L0Type, SqlDialect.SQL_L0NAME_GETTER,
          L1Type, SqlDialect.SQL_L1NAME_GETTER);

      cmd.Parameters.AddRange(new SqlParameter[] { new SqlParameter(SqlDialect.SQL_L0NAME, L0Name),
          new SqlParameter(SqlDialect.SQL_L1NAME, L1Name),
          new SqlParameter(SqlDialect.SQL_PROPERTYNAME, propertyName) });

      cmd.ExecuteNonQuery();

      return true;
    }

    /// <summary>
    /// Three-level lookup: the L0, L1 and L2 types go to the builder, while their names and the
    /// property name are bound. The result is the first column of the first row, or null.
    /// </summary>
    public string GetL2ExtendedProperty(string propertyName, string L0Type, String L0Name, string L1Type, String L1Name, string L2Type, String L2Name)
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();

      cmd.CommandText = GetScriptProvider().GetExtendedPropertyQuery(SqlDialect.SQL_VALUE_GETTER, L0Type, SqlDialect.SQL_L0NAME_GETTER,
          L1Type, SqlDialect.SQL_L1NAME_GETTER, L2Type, SqlDialect.SQL_L2NAME_GETTER);

      cmd.Parameters.AddRange(new SqlParameter[] { new SqlParameter(SqlDialect.SQL_L0NAME, L0Name),
          new SqlParameter(SqlDialect.SQL_L1NAME, L1Name),
          new SqlParameter(SqlDialect.SQL_L2NAME, L2Name),
          new SqlParameter(SqlDialect.SQL_PROPERTYNAME, propertyName) });

      SqlDataReader rdr = cmd.ExecuteReader();
      String value = null;

      if (rdr.Read())
        value = rdr.GetString(0);

      rdr.Close();

      return value;
    }

    /// <summary>
    /// Three-level write; returns true once ExecuteNonQuery completes.
    /// </summary>
    public bool SetL2ExtendedProperty(string propertyName, string L0Type, String L0Name, string L1Type, String L1Name, string L2Type, String L2Name, string value)
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();

      cmd.CommandText = GetScriptProvider().SetExtendedPropertyQuery(SqlDialect.SQL_VALUE_GETTER, SqlDialect.SQL_VALUE_SETTER,
          L0Type, SqlDialect.SQL_L0NAME_GETTER,
          L1Type, SqlDialect.SQL_L1NAME_GETTER, L2Type, SqlDialect.SQL_L2NAME_GETTER);

      cmd.Parameters.AddRange(new SqlParameter[] { new SqlParameter(SqlDialect.SQL_L0NAME, L0Name),
          new SqlParameter(SqlDialect.SQL_L1NAME, L1Name),
          new SqlParameter(SqlDialect.SQL_L2NAME, L2Name),
          new SqlParameter(SqlDialect.SQL_PROPERTYNAME, propertyName),
          new SqlParameter(SqlDialect.SQL_PROPERTYVALUE, value) });

      cmd.ExecuteNonQuery();

      return true;
    }

    /// <summary>
    /// Three-level delete; GetConnection opens the connection before the command is created.
    /// </summary>
    public bool DeleteL2ExtendedProperty(string propertyName, string L0Type, String L0Name, string L1Type, String L1Name, string L2Type, String L2Name)
    {
      SqlCommand cmd = GetConnection().CreateCommand();

      cmd.CommandText = GetScriptProvider().DeleteExtendedPropertyQuery(SqlDialect.SQL_VALUE_GETTER, L0Type, SqlDialect.SQL_L0NAME_GETTER,
          L1Type, SqlDialect.SQL_L1NAME_GETTER, L2Type, SqlDialect.SQL_L2NAME_GETTER);

      cmd.Parameters.AddRange(new SqlParameter[] { new SqlParameter(SqlDialect.SQL_L0NAME, L0Name),
          new SqlParameter(SqlDialect.SQL_L1NAME, L1Name),
          new SqlParameter(SqlDialect.SQL_L2NAME, L2Name),
          new SqlParameter(SqlDialect.SQL_PROPERTYNAME, propertyName) });

      cmd.ExecuteNonQuery();

      return true;
    }

    /// <summary>
    /// Leaves the reader open for the caller. Each prefixed name from AddPrefix is used both to add
    /// a parameter and to index it, so the two calls must yield the same string.
    /// </summary>
    public SqlDataReader GetTableColumnsReader(string schemaName, string tableName)
    {
      SqlCmdBatch batch = null;
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetTableColumnsQuery(null);
      cmd.Parameters.Add(batch.AddPrefix(ST_SCHEMA_NAME), SqlDbType.NVarChar);
      cmd.Parameters[batch.AddPrefix(ST_SCHEMA_NAME)].Value = schemaName;
      cmd.Parameters.Add(batch.AddPrefix(ST_TABLE_NAME), SqlDbType.NVarChar);
      cmd.Parameters[batch.AddPrefix(ST_TABLE_NAME)].Value = tableName;

      return cmd.ExecuteReader();
    }

    public SqlDataReader getFunctionParametersReader(string schemaName, string functionName)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetFunctionParametersQuery(null);

      cmd.Parameters.Add("@schemaName", SqlDbType.NVarChar);
      cmd.Parameters["@schemaName"].Value = schemaName;
      cmd.Parameters.Add("@functionName", SqlDbType.NVarChar);
      cmd.Parameters["@functionName"].Value = functionName;

      return cmd.ExecuteReader();
    }

    /// <summary>
    /// Binds the function name under ST_OBJECT_NAME, the same name the type lookup uses. Leaves the
    /// reader open for the caller.
    /// </summary>
    public SqlDataReader GetTableFunctionColumns(string schemaName, string functionName)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetTableFunctionColumnsQuery(null);
      cmd.Parameters.Add(ST_SCHEMA_NAME, SqlDbType.NVarChar);
      cmd.Parameters[ST_SCHEMA_NAME].Value = schemaName;
      cmd.Parameters.Add(ST_OBJECT_NAME, SqlDbType.NVarChar);
      cmd.Parameters[ST_OBJECT_NAME].Value = functionName;

      return cmd.ExecuteReader();
    }

    public SqlDataReader GetFunctionInfo(string schemaName, string functionName)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetFunctionInfoQuery(null);
      cmd.Parameters.Add(ST_SCHEMA_NAME, SqlDbType.NVarChar);
      cmd.Parameters[ST_SCHEMA_NAME].Value = schemaName;
      cmd.Parameters.Add(ST_OBJECT_NAME, SqlDbType.NVarChar);
      cmd.Parameters[ST_OBJECT_NAME].Value = functionName;
      cmd.Parameters.Add("@Extendedproperty", SqlDbType.NVarChar);
      // repository_ is already set at this point because GetScriptProvider ran for CommandText
      // above. The value equals CurrentExtendedproperty.
      cmd.Parameters["@Extendedproperty"].Value = repository_.GetExtendedPropertyName();

      return cmd.ExecuteReader();
    }

    /// <summary>
    /// The name is bracketed before OBJECT_ID resolves it. For example, schema dbo and object
    /// Orders become "[dbo].[Orders]". Returns null when no row is read or the definition is NULL,
    /// as for a table or a name that does not resolve.
    /// </summary>
    public string GetObjectDefinition(string schemaName, string objectName)
    {
      if (GetConnection().State != ConnectionState.Open)
        GetConnection().Open();

      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = @"select object_definition (OBJECT_ID(@objName))";
      cmd.Parameters.Add("@objName", SqlDbType.NVarChar);
      SqlParameter p = cmd.Parameters["@objName"];
      // For example, schema "sales" and object "Order Lines" give "[sales].[Order Lines]", so a
      // name containing a space resolves as one identifier.
      p.Value = '[' + schemaName + "].[" + objectName + ']';

      SqlDataReader sqlReader = cmd.ExecuteReader();

      string script = null;

      // script starts as null, and C# concatenation treats null as empty, so the first non-NULL
      // row yields exactly that row's text. NULL rows leave script unchanged.
      while (sqlReader.Read())
        if (!sqlReader.IsDBNull(0))
          script += sqlReader.GetString(0);

      sqlReader.Close();

      return script;
    }

    /// <summary>
    /// The reader is left open for the caller. Here and in the other table and view searches, the
    /// dialect's GetExtendedPropertyName value is bound to the ST_USER_NAME parameter alongside the
    /// search string.
    /// </summary>
    public SqlDataReader GetSearchTableNames(SearchType st, string searchString, SqlCmdBatch batch = null)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetTableNamesSearchQuery(st, null);
      cmd.Parameters.AddRange(new SqlParameter[] {new SqlParameter(batch.AddPrefix(SS_SEARCH_STRING), searchString),
                                                    new SqlParameter(batch.AddPrefix(ST_USER_NAME), GetScriptProvider().GetExtendedPropertyName())});

      return cmd.ExecuteReader();
    }

    public SqlDataReader GetSearchTableDesc(SearchType st, string searchString, SqlCmdBatch batch = null)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetTableCommentsSearchQuery(st, null);
      cmd.Parameters.AddRange(new SqlParameter[] {new SqlParameter(SS_SEARCH_STRING, searchString),
                                                    new SqlParameter(ST_USER_NAME, GetScriptProvider().GetExtendedPropertyName())});

      return cmd.ExecuteReader();
    }

    /// <summary>
    /// Column-name search over tables, binding the same two parameters as the table description
    /// search.
    /// </summary>
    public SqlDataReader GetSearchTableColumnNames(SearchType st, string searchString, SqlCmdBatch batch = null)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetTableColumnNamesSearchQuery(st, null);
      cmd.Parameters.AddRange(new SqlParameter[] {new SqlParameter(SS_SEARCH_STRING, searchString),
                                                    new SqlParameter(ST_USER_NAME, GetScriptProvider().GetExtendedPropertyName())});

      return cmd.ExecuteReader();
    }

    /// <summary>
    /// Column-description search over tables, with the same two bound parameters.
    /// </summary>
    public SqlDataReader GetSearchTableColumnDesc(SearchType st, string searchString, SqlCmdBatch batch = null)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetTableColumnCommentsSearchQuery(st, null);
      cmd.Parameters.AddRange(new SqlParameter[] {new SqlParameter(SS_SEARCH_STRING, searchString),
                                                    new SqlParameter(ST_USER_NAME, GetScriptProvider().GetExtendedPropertyName())});

      return cmd.ExecuteReader();
    }

    /// <summary>
    /// View name and view description searches also bind the property name under ST_USER_NAME.
    /// </summary>
    public SqlDataReader GetSearchViewNames(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetViewNamesSearchQuery(st, null);
      cmd.Parameters.AddRange(new SqlParameter[] { new SqlParameter(SS_SEARCH_STRING, searchString),
                                                   new SqlParameter(ST_USER_NAME, GetScriptProvider().GetExtendedPropertyName())});

      return cmd.ExecuteReader();
    }

    public SqlDataReader GetSearchViewDesc(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetViewCommentsSearchQuery(st, null);
      cmd.Parameters.AddRange(new SqlParameter[] {new SqlParameter(SS_SEARCH_STRING, searchString),
                                                    new SqlParameter(ST_USER_NAME, GetScriptProvider().GetExtendedPropertyName()) });

      return cmd.ExecuteReader();
    }

    /// <summary>
    /// From here on, the view column, procedure and function searches bind only the search string,
    /// so their dialect queries must not refer to ST_USER_NAME. Each reader is left open for the
    /// caller.
    /// </summary>
    public SqlDataReader GetSearchViewColumnNames(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetViewColumnNamesSearchQuery(st, null);
      cmd.Parameters.Add(SS_SEARCH_STRING, SqlDbType.NVarChar);
      cmd.Parameters[SS_SEARCH_STRING].Value = searchString;

      return cmd.ExecuteReader();
    }

    /// <summary>
    /// Procedure searches use names, descriptions, parameter names and parameter descriptions, each
    /// with its own dialect query.
    /// </summary>
    public SqlDataReader GetSearchProcedureNames(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetProcedureNamesSearchQuery(st, null);
      cmd.Parameters.Add(SS_SEARCH_STRING, SqlDbType.NVarChar);
      cmd.Parameters[SS_SEARCH_STRING].Value = searchString;

      return cmd.ExecuteReader();
    }

    public SqlDataReader GetSearchProcedureDesc(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetProcedureCommentsSearchQuery(st, null);
      cmd.Parameters.Add(SS_SEARCH_STRING, SqlDbType.NVarChar);
      cmd.Parameters[SS_SEARCH_STRING].Value = searchString;

      return cmd.ExecuteReader();
    }

    public SqlDataReader GetSearchProcedureParameterNames(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetProcedureParameterNamesSearchQuery(st, null);
      cmd.Parameters.Add(SS_SEARCH_STRING, SqlDbType.NVarChar);
      cmd.Parameters[SS_SEARCH_STRING].Value = searchString;

      return cmd.ExecuteReader();
    }

    public SqlDataReader GetSearchProcedureParameterDesc(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetProcedureParameterCommentsSearchQuery(st, null);
      cmd.Parameters.Add(SS_SEARCH_STRING, SqlDbType.NVarChar);
      cmd.Parameters[SS_SEARCH_STRING].Value = searchString;

      return cmd.ExecuteReader();
    }

    /// <summary>
    /// Scalar and table-valued SQL function searches follow the same single-parameter pattern.
    /// </summary>
    public SqlDataReader GetSearchFunctionNames(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetSQLFunctionNamesSearchQuery(st, null);
      cmd.Parameters.Add(SS_SEARCH_STRING, SqlDbType.NVarChar);
      cmd.Parameters[SS_SEARCH_STRING].Value = searchString;

      return cmd.ExecuteReader();
    }

    public SqlDataReader GetSearchFunctionDesc(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetSQLFunctionCommentsSearchQuery(st, null);
      cmd.Parameters.Add(SS_SEARCH_STRING, SqlDbType.NVarChar);
      cmd.Parameters[SS_SEARCH_STRING].Value = searchString;

      return cmd.ExecuteReader();
    }

    public SqlDataReader GetSearchFunctionParameterNames(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetSQLFunctionParameterNamesSearchQuery(st, null);
      cmd.Parameters.Add(SS_SEARCH_STRING, SqlDbType.NVarChar);
      cmd.Parameters[SS_SEARCH_STRING].Value = searchString;

      return cmd.ExecuteReader();
    }

    public SqlDataReader GetSearchFunctionParameterDesc(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetSQLFunctionParameterCommentsSearchQuery(st, null);
      cmd.Parameters.Add(SS_SEARCH_STRING, SqlDbType.NVarChar);
      cmd.Parameters[SS_SEARCH_STRING].Value = searchString;

      return cmd.ExecuteReader();
    }

    /// <summary>
    /// Searches over table-valued function columns use the dialect's SQL function column queries.
    /// </summary>
    public SqlDataReader GetSearchTableFunctionColumnNames(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetSQLFunctionColumnNamesSearchQuery(st, null);
      cmd.Parameters.Add(SS_SEARCH_STRING, SqlDbType.NVarChar);
      cmd.Parameters[SS_SEARCH_STRING].Value = searchString;

      return cmd.ExecuteReader();
    }

    public SqlDataReader GetSearchTableFunctionColumnDesc(SearchType st, string searchString)
    {
      SqlCommand cmd = GetConnection().CreateCommand();
      cmd.CommandText = GetScriptProvider().GetSQLFunctionColumnCommentsSearchQuery(st, null);
      cmd.Parameters.Add(SS_SEARCH_STRING, SqlDbType.NVarChar);
      cmd.Parameters[SS_SEARCH_STRING].Value = searchString;

      return cmd.ExecuteReader();
    }

    public static string FormatDataTypeString(SqlDataReader reader)
    {
      // Looks up the four type columns by name, so the reader's query must expose ST_DATA_TYPE,
      // ST_CHARACTER_MAXIMUM_LENGTH, ST_NUMERIC_PRECISION and ST_NUMERIC_SCALE.
      int dataTypeIdx = reader.GetOrdinal(ST_DATA_TYPE);
      int charMaxLengthIdx = reader.GetOrdinal(ST_CHARACTER_MAXIMUM_LENGTH);
      int numericPrecisionIdx = reader.GetOrdinal(ST_NUMERIC_PRECISION);
      int numericScaleIdx = reader.GetOrdinal(ST_NUMERIC_SCALE);

      string dataType = reader.GetString(dataTypeIdx);
      // A NULL in any of the three numeric columns leaves its value at 0.
      int charMaxLength = 0;
      int numericPrecision = 0;
      int numericScale = 0;
      if (!reader.IsDBNull(charMaxLengthIdx))
        charMaxLength = reader.GetInt32(charMaxLengthIdx);
      // Precision is read with GetByte and scale with GetInt32, so the query's column types must
      // match these getters or the reads throw.
      if (!reader.IsDBNull(numericPrecisionIdx))
        numericPrecision = reader.GetByte(numericPrecisionIdx);
      if (!reader.IsDBNull(numericScaleIdx))
        numericScale = reader.GetInt32(numericScaleIdx);

      return FormatDataTypeString(dataType, charMaxLength, numericPrecision, numericScale);
    }

    /// <summary>
    /// Worked values: ("nvarchar", 50, 0, 0) gives "NVARCHAR(50)", ("varchar", -1, 0, 0) gives
    /// "VARCHAR(MAX)", and ("decimal", 0, 18, 2) gives "DECIMAL(18,2)". Unlisted types such as
    /// "int" are only upper-cased, giving "INT".
    /// </summary>
    public static string FormatDataTypeString(string dataType, int charMaxLength, int numericPrecision, int numericScale)
    {
      switch (dataType)
      {
        case "char":
        case "nchar":
        case "varchar":
        case "nvarchar":
        case "binary":
          // A negative length, such as the -1 that stands for max, selects "(max)". Zero or more
          // is printed as the number.
          if (charMaxLength >= 0)
            dataType += '(' + charMaxLength.ToString() + ')';
          else
            dataType += "(max)";
          break;
        case "decimal":
        case "numeric":

          // The length is ignored here; precision and scale always appear, even when both are 0,
          // giving "(0,0)".
          dataType += '(' + numericPrecision.ToString() + ',' + numericScale.ToString() + ')';
          break;

        default:
          break;
      }
      // Upper-casing happens after the suffix is added, so "(max)" becomes "(MAX)".
      return dataType.ToUpper();
    }
    /// <summary>
    /// Set by Dispose(bool) and checked only there.
    /// </summary>
    private bool disposed_ = false;

    /// <summary>
    /// Cached by SmoConnection and disconnected and cleared by Dispose.
    /// </summary>
    private ServerConnection serverConnection_;
    /// <summary>
    /// Dialect built by GetScriptProvider from the first opened connection. Nothing resets it, so
    /// it lasts as long as this object.
    /// </summary>
    private SqlDialect repository_;

    /// <summary>
    /// Set once by the constructor. It is null when the parameterless constructor finds no session
    /// info, and opening the connection then throws.
    /// </summary>
    private readonly string connectionString_;
    /// <summary>
    /// The one SqlConnection that every command in this class uses; GetConnection creates and opens
    /// it, and Dispose releases it.
    /// </summary>
    private SqlConnection connection;
  }
}
