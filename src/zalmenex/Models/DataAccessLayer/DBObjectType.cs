/*
 * Lists the kinds of database object a type code resolves to. The members have no explicit values,
 * so they number from 0 in declaration order and Unknown is the default of an unset field.
 * Inserting or reordering members renumbers every member after them.
 */
namespace zalmenex.Models.DataAccessLayer
{
    /// <summary>
    /// Kinds of database object, one for each type code DAL.GetObjectType maps.
    /// </summary>
    public enum DBObjectType
    {
        Unknown,
        AggregateFunction,
        CheckConstraint,
        DefaultConstraint,
        ForeignKeyConstraint,
        SQLScalarFunction,
        CLRScalarFunction,
        CLRTableValuedFunction,
        SQLInlineTableValuedFunction,
        InternalTable,
        SQLStoredProcedure,
        CLRStoredProcedure,
        PlanGuide,
        PrimaryConstraint,
        Rule,
        ReplicationFilterProcedure,
        SystemTable,
        Synonym,
        ServiceQueue,
        CLRTrigger,
        SQLTableValuedFunction,
        SQLTrigger,
        UserTable,
        UniqueConstraint,
        View,
        ExtendedStoredProcedure
    }
}
