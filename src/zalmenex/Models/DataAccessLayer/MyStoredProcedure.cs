/*
 * Stored procedure object that supplies its own description and parameter queries, binding the
 * procedure name under the PROC parameter instead of NAME.
 */
using System.Data.SqlClient;

using zalmenex.Utils;

namespace zalmenex.Models.DataAccessLayer
{

	public class MyStoredProcedure : MyProcedureOrFunctionBase
	{
		#region constructors and destructiros
		public MyStoredProcedure(string schemaName, string procedureName, DAL Dal) : base(schemaName, procedureName, Dal) { }
		
		public MyStoredProcedure(string schemaName, string procedureName, DAL Dal, bool loadChildren) : base(schemaName, procedureName, Dal, loadChildren) { }

		#endregion constructors and destructiros

		public override string GetTypeName()
		{
			return "SQL_STORED_PROCEDURE";
		}

		/// <summary>
		/// Reads column 0 of the first row only; an empty result leaves _description unset.
		/// </summary>
		protected override void QueueDescriptionRead(SqlCmdBatch batch)
		{
			string script = Dal.GetScriptProvider().GetProcedureDescriptionScript(batch);
			batch.AddQuery(script, new SqlParameter[]
						{
							new SqlParameter(batch.AddPrefix(MagicStrings.SCHEMA),SchemaName),
							new SqlParameter(batch.AddPrefix(MagicStrings.PROC),Name),
							new SqlParameter(batch.AddPrefix(MagicStrings.ONAME),Dal.GetScriptProvider().GetExtendedPropertyName()),
						},
						delegate(SqlDataReader reader)
						{
							if (reader.Read())
							{
								// Column 0 must not be a database null, since GetString throws on
								// it.
								_description = reader.GetString(0);
							}
						});
		}

		/// <summary>
		/// Parameter rows go through the shared LoadParametersFromReader, so Parameters gets the
		/// same kind of list whether it came from a full load or a lazy read.
		/// </summary>
		protected override void QueueParametersRead(SqlCmdBatch batch)
		{
			string script = Dal.GetScriptProvider().GetProcedureParametersScript(batch);
			// Custom prefixes -> To allow this query to be done in one batch
			batch.AddQuery(script, new SqlParameter[]
									{
										new SqlParameter(batch.AddPrefix(MagicStrings.SCHEMA),SchemaName),
										new SqlParameter(batch.AddPrefix(MagicStrings.PROC),Name),
										new SqlParameter(batch.AddPrefix(MagicStrings.ONAME),Dal.GetScriptProvider().GetExtendedPropertyName()),
									}, 
									LoadParametersFromReader);
		}
	}
}
