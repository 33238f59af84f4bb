namespace CMS.Controllers.Addresses
{
    /// <summary>Strategy when moving employee</summary>
    public enum EmployeeMovingStrategy
    {
        /// <summary>No strategy chosen yet.</summary>
        None,

        /// <summary>Move employee.</summary>
        Move,

        /// <summary>Copies the employee.</summary>
        Copy,

        /// <summary>Creates new employee when moving.</summary>
        CreateNew
    }
}
