/*
 * Turns several filters into one parenthesised SQL condition.
 */
using System.Linq;

namespace CMS.DB
{
    /// <summary>
    /// Combines filters with AND or OR.
    /// </summary>
    public class DBMultiFilter : DBFilterBase
    {
        public DBMultiFilter(FilterCombinationType combination, params DBFilterBase[] filters)
        {
            Combination = combination;
            Filters = filters;
        }

        public FilterCombinationType Combination { get; }

        public DBFilterBase[] Filters { get; }

        internal override string ToSQL()
        {
            // The enum member's name, upper-cased, is the operator: filters a and b with OR give
            // "(a OR b)", and no filters give "()".
            return "(" + string.Join(" " + Combination.ToString().ToUpperInvariant() + " ", Filters.Select(x => x.ToSQL())) + ")";
        }
    }
}
