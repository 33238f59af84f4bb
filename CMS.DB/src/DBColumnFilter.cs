namespace CMS.DB
{
    /// <summary>
    /// Compares a column with a value; a null value tests for NULL.
    /// </summary>
    public class DBColumnFilter : DBFilterBase
    {
        public DBColumnFilter(string column, object value) : this(column, ComparisonOperator.Equal, value)
        {
        }

        public DBColumnFilter(string column, ComparisonOperator comparison, object value)
        {
            // Equal is the only comparison there is.
            Column = column;
            Value = value;
        }

        public string Column { get; }

        public object Value { get; }

        internal override string ToSQL()
        {
            if (Value == null) return SQLiteHelper.Quote(Column) + " IS NULL";
            return SQLiteHelper.Quote(Column) + " = " + SQLiteHelper.Literal(Value);
        }
    }
}
