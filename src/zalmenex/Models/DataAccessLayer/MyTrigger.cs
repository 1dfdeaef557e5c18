/*
 * Holds one trigger read from a single result row: its name, type, dates, option flags and the
 * statements it fires on. Columns are read by name, so the query feeding this constructor must
 * return every listed column. The definition text is taken from the row when present and otherwise
 * fetched on first use through the parent's DAL. The event list is built once and then cached.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using zalmenex.Utils;
namespace zalmenex.Models.DataAccessLayer
{
    public class MyTrigger : SsL2Oblect
    {
        public string Type;
       
        public readonly DateTime DateCreated;
        public readonly DateTime DateModified;
        public readonly bool IsDisabled;
        public readonly bool IsAnsiNullsOn;
        public readonly bool IsQuotedIdentOn;
        public readonly bool IsEncrypted;
        public readonly bool IsMSShipped;
        public readonly bool IsNotForReplication;
        public readonly bool InsteadOfTrigger;
        public readonly bool IsAfterTrigger;

        public readonly bool IsInsertTrigger;
        public readonly bool IsUpdateTrigger;
        public readonly bool IsDeleteTrigger;

        private string _tsqlDefinition;
        private string _exceuteOn;
      
        /// <summary>
        /// Convert.ToDateTime and Convert.ToBoolean are applied to the raw values, so these columns
        /// need values those conversions accept.
        /// </summary>
        public MyTrigger(MyTableViewBase parent, SqlDataReader reader)
            : base(parent)
        {
            int oTextOrdinal = reader.GetOrdinal("OTEXT");
            int oDescOrdinal = reader.GetOrdinal("DESC");
            Name = reader["NAME"].ToString();
            Type = reader["TYPE"].ToString();
            DateCreated = Convert.ToDateTime(reader["CREATED"]);
            DateModified = Convert.ToDateTime(reader["MODIFIED"]);
            IsDisabled = Convert.ToBoolean(reader["IS_DISABLED"]);
            IsAnsiNullsOn = Convert.ToBoolean(reader["IS_ANSI_NULLS_ON"]);
            IsQuotedIdentOn = Convert.ToBoolean(reader["IS_QUOTED_IDENT_ON"]);
            IsEncrypted = Convert.ToBoolean(reader["IS_ENCRYPTED"]);
            IsMSShipped = Convert.ToBoolean(reader["IS_MS_SHIPPED"]);
            IsNotForReplication = Convert.ToBoolean(reader["IS_NOT_FOR_REPLICATION"]);
            InsteadOfTrigger = Convert.ToBoolean(reader["INSTEAD_OF_TRIGGER"]);
            IsAfterTrigger = Convert.ToBoolean(reader["IS_AFTER_TRIGGER"]);
            IsInsertTrigger = Convert.ToBoolean(reader["IS_INSERT_TRIGGER"]);
            IsUpdateTrigger = Convert.ToBoolean(reader["IS_UPDATE_TRIGGER"]);
            IsDeleteTrigger = Convert.ToBoolean(reader["IS_DELETE_TRIGGER"]);
            // A missing definition stays null so TsqlDefinition can fetch it later, while a
            // missing description becomes an empty string.
            _tsqlDefinition = reader.IsDBNull(oTextOrdinal) ? null : reader.GetString(oTextOrdinal);
            Description = reader.IsDBNull(oDescOrdinal) ? string.Empty : reader.GetString(oDescOrdinal);
        }

        #region Properties


        public string TsqlDefinition
        {
            get
            {
                // Encrypted triggers are never fetched and return whatever the row gave, possibly
                // null. If the fetch itself yields null, the next access tries again.
                if (_tsqlDefinition == null && !IsEncrypted)
                    _tsqlDefinition = this.Parent.Dal.GetObjectDefinition(Parent.SchemaName, Name);
                return _tsqlDefinition;
            }
        }

        #endregion
        #region Overrides
        public override string GetTypeName()
        {
            return "Trigger";
        }
        #endregion

        /// <summary>
        /// Only InsteadOfTrigger is checked; IsAfterTrigger has no effect on this text.
        /// </summary>
        public string TriggerType { get { return InsteadOfTrigger ? "Instead of" : "After"; } }

        public string ExececuteOn
        {
            get
            {
                // The text is cached after the first build, and an empty result is cached too
                // because it is not null.
                if (_exceuteOn == null)
                {
                    StringBuilder sb = new StringBuilder();
                    // Events appear in the order INSERT, UPDATE, DELETE, separated by commas; an
                    // insert-and-delete trigger gives "INSERT, DELETE".
                    if (IsInsertTrigger)
                        sb.Append("INSERT");
                    if (IsUpdateTrigger)
                    {
                        if (sb.Length > 0)
                            sb.Append(", ");
                        sb.Append("UPDATE");
                    }
                    if (IsDeleteTrigger)
                    {
                        if (sb.Length > 0)
                            sb.Append(", ");
                        sb.Append("DELETE");
                    }
                    _exceuteOn = sb.ToString();
                }

                return _exceuteOn;
            }
        }


    }
} // namespace
