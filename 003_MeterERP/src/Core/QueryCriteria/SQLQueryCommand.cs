/*
 * Abstract base for objects that build SQL command text through CommandString.
 */
namespace MeterERP.Core.QueryCriteria
{
    public abstract class SQLQueryCommand
    {
        public abstract string CommandString();
    }
}
