/*
 * Holds the settings of one export: which objects are selected, which features to include, which
 * extended property names to carry and how tables are ordered by foreign key depth. The Select*
 * properties fold three levels of choice into one answer: the global SelectAll flag, a per-type
 * "all" flag and, for the Any variants, a non-empty explicit list. PrePopulate fills the job from
 * the database, so a prepared job starts with default includes and every extended property name
 * selected.
 */
using System.Collections.Generic;

namespace zalmenex.Models.Export
{
    public class ExportJob
    {
        public List<string> ExtendedProperties;
        private SortOrder _fkSortOrder;
        private Selection _objects;
        private IncludeFeatures _includes;
        /// <summary>
        /// Gives every member a value so the Select* getters can dereference Objects; FKSortOrder
        /// DontCare leaves table order unsorted.
        /// </summary>
        public ExportJob()
        {
            Includes = new IncludeFeatures();
            Objects = new Selection();
            ExtendedProperties = new List<string>();
            FKSortOrder = SortOrder.DontCare;
        }
        public SortOrder FKSortOrder
        {
            get { return _fkSortOrder; }
            set { _fkSortOrder = value; }
        }
        public Selection Objects
        {
            get { return _objects; }
            set { _objects = value; }
        }
        public IncludeFeatures Includes
        {
            get { return _includes; }
            set { _includes = value; }
        }
        public bool SelectAllObjects
        {
            get { return Objects.SelectAll; }
        }
        public bool SelectAllTables
        {
            get { return Objects.SelectAll || Objects.SelectAllTables; }
        }
        public bool SelectAnyTables
        {
            // Example: SelectAll and SelectAllTables both false with two listed tables gives true;
            // with an empty list it gives false.
            get { return Objects.SelectAll || Objects.SelectAllTables || Objects.Tables.Count > 0; }
        }
        public bool SelectAllViews
        {
            get { return Objects.SelectAll || Objects.SelectAllViews; }
        }
        public bool SelectAnyViews
        {
            get { return Objects.SelectAll || Objects.SelectAllViews || Objects.Views.Count > 0; }
        }
        public bool SelectAllFunctions
        {
            get { return Objects.SelectAll || Objects.SelectAllFunctions; }
        }
        public bool SelectAnyFunctions
        {
            get { return Objects.SelectAll || Objects.SelectAllFunctions || Objects.Functions.Count > 0; }
        }
        public bool SelectAllStoredProcedures
        {
            get { return Objects.SelectAll || Objects.SelectAllStoredProcedures; }
        }
        public bool SelectAnyStoredProcedures
        {
            get { return Objects.SelectAll || Objects.SelectAllStoredProcedures || Objects.StoredProcedures.Count > 0; }
        }
        public void PrePopulate(zalmenex.Models.DataAccessLayer.DAL dal)
        {
            // Selects every extended property name the database reports, which Exporter treats as
            // "include all" because the counts then match.
            Includes = IncludeFeatures.GetDefault();
            ExtendedProperties = dal.GetExtendedPropertyNames();
        }
    }
}
