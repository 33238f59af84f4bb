/*
 * Wraps a company and its deficiency count with a display name. Equality, hashing and == follow
 * Company.ID, while CompareTo and the relational operators compare Name, with null below any
 * instance.
 */
using System;

namespace CMS.ViewModels.Deficiencies
{
    public class WizardCompanyModel : IComparable<WizardCompanyModel>
    {
        public int Deficiencies { get; set; }
        public Model.Company Company { get; set; }

        public string Name
        {
            // For a company named X with 3 deficiencies this yields "X (3)"; it throws if Company
            // is null.
            get { return string.Format("{0} ({1})", Company.Name, Deficiencies); }
        }

        /// <summary>
        /// Compares display text, so equal company names are ordered by the count text, and a null
        /// argument sorts below this.
        /// </summary>
        public int CompareTo(WizardCompanyModel obj)
        {
            if (ReferenceEquals(obj, null))
                return 1;
            return string.Compare(this.Name, obj.Name);
        }


        /// <summary>
        /// Ignores Deficiencies; two models whose Company is null count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;

            var inputObj = obj as WizardCompanyModel;

            return (inputObj != null && object.Equals(Company?.ID, inputObj.Company?.ID));
        }

        public override int GetHashCode()
        {
            // A null Company hashes to 3, in line with Equals treating null IDs as equal.
            return ((Company?.ID)?.GetHashCode() ^ 7) ?? 3;
        }

        #region Operators
        public static bool operator ==(WizardCompanyModel left, WizardCompanyModel right)
        {
            return left?.Equals(right) ?? ReferenceEquals(right, null);
        }

        public static bool operator !=(WizardCompanyModel left, WizardCompanyModel right) { return !(left == right); }

        public static bool operator <(WizardCompanyModel left, WizardCompanyModel right)
        {
            return ReferenceEquals(left, null) ? !ReferenceEquals(right, null) : left.CompareTo(right) < 0;
        }
        public static bool operator <=(WizardCompanyModel left, WizardCompanyModel right)
        {
            return ReferenceEquals(left, null) || left.CompareTo(right) <= 0;
        }
        public static bool operator >(WizardCompanyModel left, WizardCompanyModel right)
        {
            return !ReferenceEquals(left, null) && left.CompareTo(right) > 0;
        }
        public static bool operator >=(WizardCompanyModel left, WizardCompanyModel right)
        {
            // Two nulls give true: null?.CompareTo yields null, so the right-null check decides.
            return left?.CompareTo(right) >= 0 || ReferenceEquals(right, null);
        }
        #endregion
    }
}
