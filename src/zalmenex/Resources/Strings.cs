/*
 * Typed access to the Strings resources. Each property looks up its name for the current UI
 * culture, and ResourceManager falls back through parent cultures to the neutral resources.
 */
using System.Globalization;
using System.Resources;

namespace Resources
{
    /// <summary>
    /// The global string resources (Strings.resx).
    /// </summary>
    public static class Strings
    {
        private static readonly ResourceManager Manager = new ResourceManager("Resources.Strings", typeof(Strings).Assembly);

        public static string Tables { get { return Get("Tables"); } }
        public static string Views { get { return Get("Views"); } }
        public static string Procedures { get { return Get("Procedures"); } }
        public static string StoredProcedures { get { return Get("StoredProcedures"); } }
        public static string Functions { get { return Get("Functions"); } }

        private static string Get(string name)
        {
            // A name absent from every culture gives null.
            return Manager.GetString(name, CultureInfo.CurrentUICulture);
        }
    }
}
