using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

namespace zalmenex.Utils
{
    // ===============================================
    // Helper class to support sending multiple queries
    // from a single channel and getting multiple 
    // resultsets back in the same order the queries were sent.
    // 
    // the query parts will be simply concatenated into 
    // a single query where the parameters are prefixed with a 
    // unique identifer. this identifier is returned from the AddPrefix method. 
    // ===============================================    
    public class SqlCmdBatch
    {
        public delegate void ResultsCallback(SqlDataReader reader);
            
        
        #region Private Members
        private readonly SqlCommand _cmd;
        internal int queryCount = 0;
        private readonly List<ResultsCallback> _onResultsCallbacks = new List<ResultsCallback>();               
        #endregion

        #region Public Properties
        public int CmdCount
        {
            get { return queryCount; }
        }

        public SqlCommand Command
        {
            get { return _cmd; }
        }      
        #endregion

        #region Construtors
        public SqlCmdBatch(SqlCommand command)
        {
            _cmd = command;              
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// All queries share one command and one parameter collection, so parameter names must be
        /// unique across the batch. Three newlines separate the texts.
        /// </summary>
        public void AddQuery(string commandText, SqlParameter[] parameters)
        {            
            //concatenate commandtext
            _cmd.CommandText += commandText + Environment.NewLine + Environment.NewLine + Environment.NewLine;
            //add parameters and increment query count
            _cmd.Parameters.AddRange(parameters);
            queryCount++;
        }

        /// <summary>
        /// Callbacks are matched to result sets by position, so each query that returns a result
        /// set should be added with its callback, in order.
        /// </summary>
        public void AddQuery(string commandText, SqlParameter[] parameters, ResultsCallback callback) 
        {
            AddQuery(commandText, parameters);
            _onResultsCallbacks.Add(callback);
        }

        /// <summary>
        /// Execute combined queries in a single database command
        /// </summary>  
        public void Execute()
        {
            // The command's connection must already be open. The reader is closed even if a
            // callback throws.
            SqlDataReader reader = _cmd.ExecuteReader();
            try
            {
                foreach (ResultsCallback dataResultsHandler in _onResultsCallbacks)
                {
                    dataResultsHandler(reader);
                    reader.NextResult();
                }
            }
            finally
            {
                reader.Close();
            }
        }    
        #endregion
    }

    public static class SqlCmdBatchExtenstions
    {
        public static string AddPrefix(this SqlCmdBatch currBatch, string parameterName)
        {
            return (currBatch == null) ? parameterName : "@p" + currBatch.queryCount + parameterName;
        }

        public static string AddPrefixWithAt(this SqlCmdBatch currBatch, string parameterName)
        {
            // Without a batch, "Id" becomes "@Id"; with one it becomes "@p0Id", the same result as
            // AddPrefix.
            return (currBatch == null) ? "@" + parameterName : "@p" + currBatch.queryCount + parameterName;
        }

    }

}
