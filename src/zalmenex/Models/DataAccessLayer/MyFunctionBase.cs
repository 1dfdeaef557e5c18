/*
 * Base for function objects that adds a function info query to the load batch inherited from
 * procedures and functions, and supplies the description and parameter queries. Each query goes
 * into an SqlCmdBatch with a reader callback that fills this object's fields when the batch runs.
 */
using System;
using System.Data.SqlClient;
using System.Text;

using zalmenex.Utils;

namespace zalmenex.Models.DataAccessLayer
{
	public abstract class MyFunctionBase : MyProcedureOrFunctionBase
	{
		public DateTime DateCreated;
		public DateTime DateAltered;

		public override string GetTypeName()
		{
			return MagicStrings.TYPE_SCALAR_FUNCTION;
		}

		#region constructors and destructiros

		protected MyFunctionBase(string schemaName, string functionName, DAL Dal) : base(schemaName, functionName, Dal) { }
		
		protected MyFunctionBase(string schemaName, string functionName, DAL Dal, bool loadChildren) 
						: base(schemaName, functionName, Dal,loadChildren) { }

		#endregion constructors and destructiros



		/// <summary>
		/// Base queries are queued first, then the function info query, so a single batch carries
		/// all of them.
		/// </summary>
		protected override void QueueLoad(SqlCmdBatch batch)
		{
			base.QueueLoad(batch);
			QueueFunctionInfoRead(batch);
		}

		protected void QueueFunctionInfoRead(SqlCmdBatch batch)
		{
			string script = Dal.GetScriptProvider().GetFunctionInfoScript(batch);
			batch.AddQuery(script, new SqlParameter[]
									{
										new SqlParameter(batch.AddPrefix(MagicStrings.SCHEMA),SchemaName),
										new SqlParameter(batch.AddPrefix(MagicStrings.NAME),Name),
									}, ReadFunctionInfo);
		}

		protected override void QueueDescriptionRead(SqlCmdBatch batch)
		{
			string script = Dal.GetScriptProvider().GetFunctionDescriptionScript(batch);
			batch.AddQuery(script, new SqlParameter[]
										{
											new SqlParameter(batch.AddPrefix(MagicStrings.SCHEMA),SchemaName),
											new SqlParameter(batch.AddPrefix(MagicStrings.NAME),Name),
											new SqlParameter(batch.AddPrefix(MagicStrings.ONAME),Dal.GetScriptProvider().GetExtendedPropertyName()),
										},
									delegate(SqlDataReader reader)
									{
										// Only the first row is used, and a database null
										// description is stored as null.
										if (reader.Read())
										{
											var SCORD_DESCRIPTION = reader.GetOrdinal(MagicStrings.DESCRIPTION);
											_description = reader.IsDBNull(SCORD_DESCRIPTION) ? null : reader.GetString(SCORD_DESCRIPTION);		
										}

									});
		}

		/// <summary>
		/// Unlike the procedure version, the name is bound under the NAME parameter. Rows are
		/// turned into MyParameter objects by LoadParametersFromReader.
		/// </summary>
		protected override void QueueParametersRead(SqlCmdBatch batch)
		{
			string script = Dal.GetScriptProvider().GetFunctionParametersScript(batch);
			batch.AddQuery(script, new SqlParameter[]
						{
							new SqlParameter(batch.AddPrefix(MagicStrings.SCHEMA),SchemaName),
							new SqlParameter(batch.AddPrefix(MagicStrings.NAME),Name),
							new SqlParameter(batch.AddPrefix(MagicStrings.ONAME),Dal.GetScriptProvider().GetExtendedPropertyName()),							
						},
						LoadParametersFromReader);
		}

		/// <summary>
		/// Virtual so that derived functions can read more columns from the same row. Columns are
		/// found by name, and a null date throws when .Value is read.
		/// </summary>
		protected virtual void LoadFromReader(SqlDataReader reader)
		{
			var SCORD_DATE_CREATED = reader.GetOrdinal("DateCreated");
			var SCORD_DATE_ALTERED = reader.GetOrdinal("DateAltered");

			DateCreated = reader.GetSqlDateTime(SCORD_DATE_CREATED).Value;
			DateAltered = reader.GetSqlDateTime(SCORD_DATE_ALTERED).Value;
		}

		private void ReadFunctionInfo(SqlDataReader reader)
		{
			// An empty result leaves both dates at DateTime.MinValue, their default value.
			if (reader.Read())
				LoadFromReader(reader);
		}
	}
}
