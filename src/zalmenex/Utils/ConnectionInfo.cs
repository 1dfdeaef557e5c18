/*
 * Mutable holder for one database connection's server, database, authentication type and
 * credentials. In the session dictionary it is identified by a key built from server and database
 * only.
 */
using System;

namespace zalmenex.Utils
{
    public class ConnectionInfo
    {
        private string _server;
        private string _database;
        // Authentication type ("win" for Windows Authentication, "sql" for SQL Server Authentication)        
        private string _authType;
        private string _user;
        private string _password;

        public ConnectionInfo()
        {
        }

        public string Server
        {
            get { return _server; }
            set { _server = value; }
        }

        public string Database
        {
            get { return _database; }
            set { _database = value; }
        }

        public string AuthType
        {
            get { return _authType; }
            set { _authType = value; }
        }

        public string User
        {
            get { return _user; }
            set { _user = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string Key
        {
            // The key ignores authentication type and credentials, so changing those keeps the
            // same session entry; changing Server or Database after storing leaves the entry under
            // its old key.
            get { return ComputeKey(Server, Database); }
        }

        public static string ComputeKey(string Server, string Database)
        {
            // "srv1" and "db1" give "srv1", a newline, then "db1"; a null part concatenates as
            // empty, so (null, "db1") gives a newline followed by "db1".
            return Server + Environment.NewLine + Database;
        }
    }
}
