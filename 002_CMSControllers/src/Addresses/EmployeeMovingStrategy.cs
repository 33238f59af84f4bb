namespace CMS.Controllers.Addresses
{
    /// <summary>Strategy when moving employee</summary>
    public enum EmployeeMovingStrategy
    {
        /// <summary>Move employee.</summary>
        Move,

        /// <summary>Copies the employee.</summary>
        Copy,

        /// <summary>Creates new employee when moving.</summary>
        CreateNew
    }
}
