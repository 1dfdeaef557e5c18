/*
 * Flags for which extra object details an export includes. A new instance has every flag false,
 * while GetDefault returns the usual starting selection.
 */
namespace zalmenex.Models.Export
{
    public class IncludeFeatures
    {
        public IncludeFeatures()
        { }

        public bool ExtendedProperties { get; set; }

        public bool Indexes { get; set; }

        public bool ForeignKeys { get; set; }

        public bool CheckConstraints { get; set; }

        public bool Triggers { get; set; }

        public bool Code { get; set; }

        /// <summary>
        /// Turns on extended properties, indexes and foreign keys; check constraints, triggers and
        /// code stay off.
        /// </summary>
        public static IncludeFeatures GetDefault()
        {
            var ret = new IncludeFeatures();

            ret.ExtendedProperties = true;
            ret.Indexes = true;
            ret.ForeignKeys = true;
            ret.CheckConstraints = false;
            ret.Triggers = false;
            ret.Code = false;

            return ret;
        }
    }
}
