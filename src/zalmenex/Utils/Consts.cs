namespace zalmenex.Utils
{
    public static class Consts
    {
        /// <summary>
        /// Names of the request parameters that AppContext reads. They are static fields, not
        /// const, so they can be reassigned at run time.
        /// </summary>
        public static string Server = "Server";
        public static string Database = "Database";
        public static string AuthenticationType = "Authentication";
        public static string UserName = "UserName";
        public static string Password = "Password";
        // The API login: the controller the login page hands on to, and its password.
        public static string ApiLogin = "Admin";
        public static string ApiPwd = "Admin";
    }
}
