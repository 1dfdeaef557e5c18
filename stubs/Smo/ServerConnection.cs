// Stand-in for SMO's Microsoft.SqlServer.Management.Common.ServerConnection: a connection to a
// PostgreSQL server through Npgsql, with only the members the project calls. PostgreSQL stands in
// for SQL Server here; ConnectionString keeps SQL Server's form because DAL builds a SqlConnection
// from it.
using System;
using Npgsql;

namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        private readonly string _server;
        private readonly string _login;
        private readonly string _password;
        private NpgsqlConnection _connection;

        /// <summary>Integrated (Windows) authentication: PostgreSQL is asked as the current OS user.</summary>
        public ServerConnection(string serverInstance) : this(serverInstance, null, null)
        {
        }

        /// <summary>SQL authentication: the login and password are handed to PostgreSQL.</summary>
        public ServerConnection(string serverInstance, string userName, string password)
        {
            _server = serverInstance;
            _login = userName;
            _password = password;
            ConnectTimeout = 15;
        }

        public string DatabaseName { get; set; }

        public int ConnectTimeout { get; set; }

        public string ServerInstance { get { return _server; } }

        public string ConnectionString
        {
            get
            {
                string auth = _login == null
                    ? "Integrated Security=True"
                    : "User ID=" + _login + ";Password=" + _password;
                string db = string.IsNullOrEmpty(DatabaseName) ? string.Empty : ";Initial Catalog=" + DatabaseName;
                return "Data Source=" + _server + db + ";" + auth + ";Connect Timeout=" + ConnectTimeout;
            }
        }

        public void Connect()
        {
            if (_connection == null)
                _connection = Open(DatabaseName);
        }

        public void Disconnect()
        {
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
        }

        /// <summary>Opens a new Npgsql connection to the given database ("postgres" when none).</summary>
        internal NpgsqlConnection Open(string database)
        {
            // "host" or "host,port", as SQL Server names an instance.
            string[] parts = (_server ?? string.Empty).Split(',');
            var builder = new NpgsqlConnectionStringBuilder
            {
                Host = parts[0].Trim(),
                Port = parts.Length > 1 ? int.Parse(parts[1].Trim()) : 5432,
                Database = string.IsNullOrEmpty(database) ? "postgres" : database,
                Username = _login ?? Environment.UserName,
                Timeout = Math.Max(ConnectTimeout, 1),
                Pooling = false
            };
            if (_password != null)
                builder.Password = _password;
            var conn = new NpgsqlConnection(builder.ConnectionString);
            conn.Open();
            return conn;
        }
    }
}
