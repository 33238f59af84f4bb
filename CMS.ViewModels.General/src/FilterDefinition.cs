/*
 * A bindable filter condition made of a column, a relation and a value typed as text, which tests
 * one Project. Compare chooses the project property for the column and the kind of comparison. The
 * text is parsed into an int, decimal or date, while object values are compared through their
 * string form. Text that fails to parse becomes null, and the lifted nullable operators then make
 * every ordering relation false. EqualTo is then true only when the property is null too. Column
 * types not listed throw.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.Linq.Expressions;

namespace CMS.ViewModels.General;

public class FilterDefinition : ViewModel
{
    /// <summary>
    /// All three properties raise change notification only when the value differs.
    /// </summary>
    public ColumnType ColumnType
    {
        get => columnType;
        set
        {
            if (columnType != value)
            {
                columnType = value;
                OnPropertyChanged(() => ColumnType);
            }
        }
    }
    public FilterRelation RelationType
    {
        get => relationType;
        set
        {
            if (relationType != value)
            {
                relationType = value;
                OnPropertyChanged(() => RelationType);
            }
        }
    }
    public string? ObjectString
    {
        get => objectString;
        set
        {
            if (objectString != value)
            {
                objectString = value;
                OnPropertyChanged(() => ObjectString);
            }
        }
    }

    private ColumnType columnType;
    private FilterRelation relationType;
    private string? objectString;


    /// <summary>
    /// Any column type outside the listed ones throws ApplicationException rather than returning
    /// false.
    /// </summary>
    public bool Compare(Project p)
    {
        return columnType switch
        {
            // Int
            ColumnType.ProjectID => CompareInteger(p.ID, ObjectString, relationType),
            // Object (Id)
            ColumnType.ProjectContractNumber => CompareObjects(p.Contract, ObjectString, relationType),
            // String
            ColumnType.ProjectNumber => CompareStrings(p.ProjectNumber, ObjectString, relationType),
            ColumnType.ProjectSolicitationNumber => CompareStrings(p.SolicitationNumber, ObjectString, relationType),
            ColumnType.ProjectName => CompareStrings(p.Name, ObjectString, relationType),
            ColumnType.ProjectCostAccount => CompareStrings(p.CostAccount, ObjectString, relationType),
            // Decimal
            ColumnType.ProjectAmount => CompareDecimal(p.Amount, ObjectString, relationType),
            ColumnType.ProjectTotalAmount => CompareDecimal(p.TotalAmount, ObjectString, relationType),
            // Object
            ColumnType.ProjectStatus => CompareObjects(p.Status, ObjectString, relationType),
            // Date
            ColumnType.ProjectAwardDate => CompareDates(p.AwardDate, ObjectString, relationType),
            ColumnType.ProjectProjectManager => CompareObjects(p.ProjectManager, ObjectString, relationType),
            // Enum
            ColumnType.ProjectRegion => CompareObjects(p.Region, ObjectString, relationType),
            _ => throw new ApplicationException("ColumnType wurde nicht gefunden."),
        };
    }

    /// <summary>
    /// String vergleich.
    /// In der Regel Abfrage nach "Gleichheit"
    /// </summary>
    private static bool CompareObjects<T>(T obj, string? s2, FilterRelation relation)
    {
        // A null object compares as an empty string, so it equals "" but not a null filter text.
        // Enum values such as the region compare by their name.
        string s1 = "";
        if (obj != null)
        {
            s1 = obj.ToString()!;
        }

        return CompareStrings(s1, s2, relation);
    }
    /// <summary>
    /// String vergleich.
    /// In der Regel Abfrage nach "Gleichheit"
    /// </summary>
    private static bool CompareStrings(string? s1, string? s2, FilterRelation relation)
    {
        // EqualTo and NotEqualTo compare characters exactly, so "abc" differs from "ABC". The
        // ordering relations use culture-sensitive string.Compare, where null sorts before any
        // string. An unknown relation yields false.
        return relation switch
        {
            FilterRelation.EqualTo => s1 == s2,
            FilterRelation.GreaterThan => string.Compare(s1, s2) > 0,
            FilterRelation.GreaterThanOrEqualTo => string.Compare(s1, s2) >= 0,
            FilterRelation.LessThan => string.Compare(s1, s2) < 0,
            FilterRelation.LessThanOrEqualTo => string.Compare(s1, s2) <= 0,
            FilterRelation.NotEqualTo => s1 != s2,
            _ => false,
        };
    }
    /// <summary>
    /// Parse to date and compare to source value.
    /// In der Regel Abfrage nach "Größe"
    /// </summary>
    private static bool CompareDates(DateTime? d1, string? obj, FilterRelation relation)
    {
        DateTime? d2 = null;
        // Parsing follows the current culture, and a time part in the text is kept. Text such as
        // "abc" leaves d2 null, so GreaterThan is false for every project and NotEqualTo is true
        // for every project with a date.
        if (DateTime.TryParse(obj, out DateTime date))
        {
            d2 = date;
        }

        return relation switch
        {
            FilterRelation.EqualTo => d1 == d2,
            FilterRelation.GreaterThan => d1 > d2,
            FilterRelation.GreaterThanOrEqualTo => d1 >= d2,
            FilterRelation.LessThan => d1 < d2,
            FilterRelation.LessThanOrEqualTo => d1 <= d2,
            FilterRelation.NotEqualTo => d1 != d2,
            _ => false,
        };
    }
    /// <summary>
    /// Parse to decimal and compare to source value.
    /// In der Regel Abfrage nach "Größe"
    /// </summary>
    private static bool CompareDecimal(decimal? d1, string? obj, FilterRelation relation)
    {
        decimal? d2 = null;
        // Parsing follows the current culture's number format; unparseable text gives null, with
        // the same outcomes as for dates.
        if (decimal.TryParse(obj, out decimal result))
        {
            d2 = result;
        }

        return relation switch
        {
            FilterRelation.EqualTo => d1 == d2,
            FilterRelation.GreaterThan => d1 > d2,
            FilterRelation.GreaterThanOrEqualTo => d1 >= d2,
            FilterRelation.LessThan => d1 < d2,
            FilterRelation.LessThanOrEqualTo => d1 <= d2,
            FilterRelation.NotEqualTo => d1 != d2,
            _ => false,
        };
    }
    /// <summary>
    /// Parse to double and compare to source value.
    /// In der Regel Abfrage nach "Größe"
    /// </summary>
    private static bool CompareDouble(double? d1, string? obj, FilterRelation relation)
    {
        double? d2 = null;
        if (double.TryParse(obj, out double result))
        {
            d2 = result;
        }

        return relation switch
        {
            FilterRelation.EqualTo => d1 == d2,
            FilterRelation.GreaterThan => d1 > d2,
            FilterRelation.GreaterThanOrEqualTo => d1 >= d2,
            FilterRelation.LessThan => d1 < d2,
            FilterRelation.LessThanOrEqualTo => d1 <= d2,
            FilterRelation.NotEqualTo => d1 != d2,
            _ => false,
        };
    }
    /// <summary>
    /// Parse to integer and compare to source value.
    /// In der Regel Abfrage nach "Größe"
    /// </summary>
    private static bool CompareInteger(int? i1, string? obj, FilterRelation relation)
    {
        int? i2 = null;
        // Only whole numbers parse, so "12.0" gives null and no ID matches EqualTo.
        if (int.TryParse(obj, out int result))
        {
            i2 = result;
        }

        return relation switch
        {
            FilterRelation.EqualTo => i1 == i2,
            FilterRelation.GreaterThan => i1 > i2,
            FilterRelation.GreaterThanOrEqualTo => i1 >= i2,
            FilterRelation.LessThan => i1 < i2,
            FilterRelation.LessThanOrEqualTo => i1 <= i2,
            FilterRelation.NotEqualTo => i1 != i2,
            _ => false,
        };
    }
}
