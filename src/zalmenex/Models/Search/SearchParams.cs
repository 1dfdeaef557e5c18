/*
 * Holds the options for one Search: the text to match, the match mode, and eighteen flags, one per
 * query Search can queue. A new instance turns every flag on, so a caller has to clear the ones it
 * does not want before passing the object to the Search constructor. Search reads the flags in
 * QueueLoad during construction. Changing them after a Search is built does not change its
 * results.
 */
using System;
using System.Collections.Specialized;

namespace zalmenex.Models.Search
{
    public class SearchParams
    {
        private string _searchString;
        private SearchType _mode;
        /// <summary>
        /// Each flag gates one query in Search.QueueLoad. A flag ending in Comments selects a
        /// description query, and the rest select name queries.
        /// </summary>
        private bool _listTableNames;
        private bool _listTableComments;
        private bool _listTableColumnNames;
        private bool _listTableColumnComments;
        private bool _listViewNames;
        private bool _listViewComments;
        private bool _listViewColumnNames;
        private bool _listViewColumnComments;
        private bool _listProcedureNames;
        private bool _listProcedureComments;
        private bool _listProcedureParameterNames;
        private bool _listProcedureParameterComments;
        private bool _listSQLFunctionNames;
        private bool _listSQLFunctionComments;
        private bool _listSQLFunctionParameterNames;
        private bool _listSQLFunctionParameterComments;
        private bool _listSQLFunctionColumnNames;
        private bool _listSQLFunctionColumnComments;
        private NameValueCollection _parameters;

        /// <summary>
        /// Defaults are an empty search string, Contains mode and all eighteen flags true, so an
        /// untouched instance queues every query. _parameters is not set and stays null until it is
        /// assigned.
        /// </summary>
        public SearchParams()
        {
            _searchString = string.Empty;
            _mode = SearchType.Contains;
            _listTableNames = true;
            _listTableComments = true;
            _listTableColumnNames = true;
            _listTableColumnComments = true;
            _listViewNames = true;
            _listViewComments = true;
            _listViewColumnNames = true;
            _listViewColumnComments = true;
            _listProcedureNames = true;
            _listProcedureComments = true;
            _listProcedureParameterNames = true;
            _listProcedureParameterComments = true;
            _listSQLFunctionNames = true;
            _listSQLFunctionComments = true;
            _listSQLFunctionParameterNames = true;
            _listSQLFunctionParameterComments = true;
            _listSQLFunctionColumnNames = true;
            _listSQLFunctionColumnComments = true;
        }

        /// <summary>
        /// May be set to null, since Search binds null as an empty string.
        /// </summary>
        public string SearchString { get { return _searchString; } set { _searchString = value; } }

        /// <summary>
        /// SearchType.Contains, SearchType.ExactMatch, SearchType.StartsWith, SearchType.EndsWith
        /// </summary>
        public SearchType Mode { get { return _mode; } set { _mode = value; } }

        /// <summary>
        /// Queues the table-name query. Its hits go to Search.TableNames without descriptions.
        /// </summary>
        public bool ListTableNames { get { return _listTableNames; } set { _listTableNames = value; } }

        /// <summary>
        /// Queues a query that also binds the description property names, and its hits keep their
        /// description text.
        /// </summary>
        public bool ListTableComments { get { return _listTableComments; } set { _listTableComments = value; } }

        /// <summary>
        /// Table column hits are L2 items whose parent is the table.
        /// </summary>
        public bool ListTableColumnNames { get { return _listTableColumnNames; } set { _listTableColumnNames = value; } }

        public bool ListTableColumnComments { get { return _listTableColumnComments; } set { _listTableColumnComments = value; } }

        public bool ListViewNames { get { return _listViewNames; } set { _listViewNames = value; } }

        public bool ListViewComments { get { return _listViewComments; } set { _listViewComments = value; } }

        /// <summary>
        /// View column hits end up tagged "table_column" in Search.ViewColumnNames.
        /// </summary>
        public bool ListViewColumnNames { get { return _listViewColumnNames; } set { _listViewColumnNames = value; } }

        public bool ListViewColumnComments { get { return _listViewColumnComments; } set { _listViewColumnComments = value; } }

        public bool ListProcedureNames { get { return _listProcedureNames; } set { _listProcedureNames = value; } }

        public bool ListProcedureComments { get { return _listProcedureComments; } set { _listProcedureComments = value; } }

        /// <summary>
        /// Feeds Search.ProcedureParameterNames, whose items carry the "parameter" tag.
        /// </summary>
        public bool ListProcedureParameterNames { get { return _listProcedureParameterNames; } set { _listProcedureParameterNames = value; } }

        public bool ListProcedureParameterComments { get { return _listProcedureParameterComments; } set { _listProcedureParameterComments = value; } }

        public bool ListSQLFunctionNames { get { return _listSQLFunctionNames; } set { _listSQLFunctionNames = value; } }

        public bool ListSQLFunctionComments { get { return _listSQLFunctionComments; } set { _listSQLFunctionComments = value; } }

        /// <summary>
        /// Function parameters and function result columns have separate flags, so either can be
        /// searched alone.
        /// </summary>
        public bool ListSQLFunctionParameterNames { get { return _listSQLFunctionParameterNames; } set { _listSQLFunctionParameterNames = value; } }

        public bool ListSQLFunctionParameterComments { get { return _listSQLFunctionParameterComments; } set { _listSQLFunctionParameterComments = value; } }

        /// <summary>
        /// Feeds Search.SQLFunctionColumnNames, whose items carry the "table_column" tag.
        /// </summary>
        public bool ListSQLFunctionColumnNames { get { return _listSQLFunctionColumnNames; } set { _listSQLFunctionColumnNames = value; } }

        public bool ListSQLFunctionColumnComments { get { return _listSQLFunctionColumnComments; } set { _listSQLFunctionColumnComments = value; } }

        /// <summary>
        /// Not set by the constructor, so it is null until a caller assigns a collection.
        /// </summary>
        public NameValueCollection Parameters { get { return _parameters; } set { _parameters = value; } }
    }
}
