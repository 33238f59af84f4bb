using System.Data.SQLite;

namespace CMS.DB
{
    /// <summary>
    /// SQLite has no DbFunctions.TruncateTime, which the SQLite provider writes as a call of a
    /// function of that name: this one gives the date of a date and time, in the text form
    /// System.Data.SQLite stores dates in.
    /// </summary>
    [SQLiteFunction(Name = "TruncateTime", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal class TruncateTimeFunction : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] == null || args[0] is System.DBNull) return null;
            return SQLiteConvert.ToString(SQLiteConvert.ToDateTime(args[0].ToString()).Date);
        }
    }
}
