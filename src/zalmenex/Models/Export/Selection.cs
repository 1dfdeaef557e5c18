/*
 * Holds which tables, views, stored procedures and functions the user picked for export. The four
 * lists start empty rather than null.
 */
using System.Collections.Generic;
using System.Web;

namespace zalmenex.Models.Export
{
    public class Selection
    {
        public Selection()
        {
            Tables = new List<ExportRecord>();
            Views = new List<ExportRecord>();
            StoredProcedures = new List<ExportRecord>();
            Functions = new List<ExportRecord>();
        }

        public List<ExportRecord> Tables { get; set; }

        public List<ExportRecord> Views { get; set; }

        public List<ExportRecord> StoredProcedures { get; set; }

        public List<ExportRecord> Functions { get; set; }

        /// <summary>
        /// These flags are not tied to the lists and start false; nothing here keeps them in line
        /// with the list contents.
        /// </summary>
        public bool SelectAll { get; set; }
        public bool SelectAllTables { get; set; }
        public bool SelectAllViews { get; set; }
        public bool SelectAllStoredProcedures { get; set; }
        public bool SelectAllFunctions { get; set; }
    }
}
