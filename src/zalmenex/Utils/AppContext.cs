/*
 * Static helpers for the current request and the application. They build URLs rooted at the
 * application's virtual path and read appSettings and the WCF client endpoint from the web
 * configuration. They also keep a per-session dictionary of database connection details keyed by
 * server and database. GetSessionConnectionInfo reads server, database and credentials from the
 * request, then finds or creates the matching ConnectionInfo in that dictionary and refreshes its
 * credentials. Members that use HttpContext.Current need a live request, and the session members
 * also need session state.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.ServiceModel.Configuration;
using System.Web.SessionState;
using System.Web.Configuration;
using System.Web.Hosting;

using Manoli.Utils.CSharpFormat;

namespace zalmenex.Utils
{
    /// <summary>
    /// Provides access to the current application context
    /// </summary>
    public static class AppContext
    {
        /// <summary>
        /// Caches the DisplayTimings setting after the first successful read; null means it has not
        /// been read yet.
        /// </summary>
        private static System.Nullable<bool> _displayTimings;

        private static TsqlFormat _tsqlFormatter = null;
        public static TsqlFormat tsqlFormatter
        {
            get
            {
                // Created on first access and reused by every later caller in the AppDomain.
                return _tsqlFormatter ?? (_tsqlFormatter = new TsqlFormat());
            }
        }

        #region virtual paths
        public static string VirtualPath
        {
            get
            {
                // Normalised to start and end with a slash: an application at "/zal" gives
                // "/zal/", and one at the site root "/" stays "/".
                string v = HttpRuntime.AppDomainAppVirtualPath;

                if (!v.StartsWith("/"))
                    v = "/" + v;

                if (!v.EndsWith("/"))
                    v += "/";

                return v;
            }
        }

        public static string RenderMode
        {
            // Request[...] searches the query string, form, cookies and server variables, and
            // gives null when "layout" is absent.
            get { return HttpContext.Current.Request["layout"]; }
        }


        public static string ExtendedPropertyName
        {
            get { return HttpContext.Current.Request.Params["EPName"]; }
        }

        public static string UrlCss(string fileName)
        {
            return VirtualPath + "Content/Css/" + fileName;
        }

        public static string UrlScripts(string fileName)
        {
            return VirtualPath + "Scripts/" + fileName;
        }

        public static string UrlImages(string fileName)
        {
            return VirtualPath + "Content/Images/" + fileName;
        }

        public static string ActivationURL
        {
            get
            {
                // Any exception while reading the configuration or the "activation_endpoint" entry
                // ends in the catch and yields null, as does a missing client section.
                try
                {
                    ClientSection clientSection = GetWebConfig()
                        .GetSection("system.serviceModel/client") as ClientSection;
                    if (clientSection == null)
                    {
                        return null;
                    }
                    ChannelEndpointElement channelEndpointElement = clientSection.Endpoints["activation_endpoint"];
                    Uri uri = channelEndpointElement.Address;

                    string port;
                    if ((uri.Scheme == "http" && uri.Port != 80) || (uri.Scheme == "https" && uri.Port != 443))
                    {
                        port = ":" + uri.Port;
                    }
                    else
                    {
                        port = string.Empty;
                    }

                    // The returnURL value is already percent-encoded, so "%2fLicense" reads as
                    // "/License" once decoded.
                    return string.Format("{0}://{1}{2}/Login?returnURL=%2fLicense", uri.Scheme, uri.Host, port);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        #endregion

        static public string DefaultSqlServer
        {
            get
            {
                return GetConfigValue("DefaultSqlServer");
            }
        }

        static public bool DisplayTimings
        {
            get
            {
                // A missing setting gives false. A value that Boolean.Parse rejects throws
                // FormatException, and because nothing is cached in that case, every later access
                // throws again.
                if (!_displayTimings.HasValue)
                {
                    string displayTimings = GetConfigValue("DisplayTimings");
                    _displayTimings = (displayTimings != null) ? Boolean.Parse(displayTimings) : false;
                }
                return _displayTimings.Value;
            }
        }

        /// <summary>
        /// Creates and stores an empty dictionary on first use, so later calls in the same session
        /// share that one instance.
        /// </summary>
        private static Dictionary<string, ConnectionInfo> GetSessionConnections()
        {
            var session = HttpContext.Current.Session;
            Dictionary<string, ConnectionInfo> connections = (Dictionary<string, ConnectionInfo>)session.Contents["Connections"];
            if (connections == null)
            {
                connections = new Dictionary<string, ConnectionInfo>();
                session.Add("Connections", connections);
            }
            return connections;
        }

        // make sure that we don't store stale datagase info
        private static void AddConnection(ConnectionInfo connectionInfo)
        {
            var connections = GetSessionConnections();
            // Removing first lets Add replace an entry with the same key; Add alone would throw on
            // a duplicate key.
            connections.Remove(connectionInfo.Key);
            connections.Add(connectionInfo.Key, connectionInfo);
        }

        public static bool RemoveConnection(string serverName, string dbName)
        {
            var session = HttpContext.Current.Session;
            // Unlike GetSessionConnections, this does not create the dictionary; it returns false
            // when there is none or the key is not present.
            Dictionary<string, ConnectionInfo> connections = (Dictionary<string, ConnectionInfo>)session["Connections"];
            if (connections == null)
            {
                return false;
            }

            return connections.Remove(ConnectionInfo.ComputeKey(serverName, dbName));
        }

        private static ConnectionInfo GetSessionConnectionInfo(string key)
        {
            ConnectionInfo result;
            if (GetSessionConnections().TryGetValue(key, out result))
            {
                return result;
            }
            return null;
        }

        public static ConnectionInfo SessionConnection
        {
            get
            {
                return GetSessionConnectionInfo();
            }
        }

        /// <summary>
        /// Both the server and database parameters must be present, or the result is null. For
        /// example, Server=srv1 and Database=db1 with no Authentication parameter create and store
        /// a ConnectionInfo with AuthType "win". A later request for the same pair with only
        /// UserName=bob changes just User on that stored object. Parameters missing from a later
        /// request keep their earlier values.
        /// </summary>
        public static ConnectionInfo GetSessionConnectionInfo()
        {
            var request = HttpContext.Current.Request;
            var session = HttpContext.Current.Session;
            string serverName = request.Params[Consts.Server];
            string dbName = request.Params[Consts.Database];
            string authType = request.Params[Consts.AuthenticationType];
            string userName = request.Params[Consts.UserName];
            string password = request.Params[Consts.Password];

            if ((serverName != null) && (dbName != null))
            {
                ConnectionInfo connection = GetSessionConnectionInfo(ConnectionInfo.ComputeKey(serverName, dbName));
                if (connection == null)
                {
                    connection = new ConnectionInfo
                    {
                        Server = serverName,
                        Database = dbName,
                        AuthType = authType??"win",
                        User = userName,
                        Password = password
                    };
                    AddConnection(connection);
                }
                else
                {
                    if (authType != null)
                    {
                        connection.AuthType = authType; //authentication type can change
                    }
                    if (userName != null)
                    {
                        connection.User = userName; // credentials may have changed
                    }
                    if (password != null)
                    {
                        connection.Password = password;
                    }
                }
                
                return connection;
            }
            return null;
        }

        //get the configuration for the current web application
        private static System.Configuration.Configuration GetWebConfig()
        {
            // Opens the configuration on each call, so GetConfigValue re-reads it every time; only
            // DisplayTimings caches its result.
            return WebConfigurationManager.OpenWebConfiguration(HostingEnvironment.ApplicationVirtualPath);
        }

        private static string GetConfigValue(string settingName)
        {
            System.Configuration.Configuration webConfig = GetWebConfig();
            KeyValueConfigurationElement value = webConfig.AppSettings.Settings[settingName];

            // A key absent from appSettings gives null instead of throwing.
            if (value == null) return null;

            return value.Value;
        }
    }
}
