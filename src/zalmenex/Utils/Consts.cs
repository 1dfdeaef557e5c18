namespace zalmenex.Utils
{
    public static class Consts
    {
        public static string Server = "Server";
        public static string Database = "Database";
        public static string AuthenticationType = "AuthenticationType";
        public static string UserName = "UserName";
        public static string Password = "Password";
    }
}
