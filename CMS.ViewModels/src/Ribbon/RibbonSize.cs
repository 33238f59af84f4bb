namespace CMS.ViewModels.Ribbon
{
    /// <summary>
    /// Used to define the size of a RibbonItem. 
    /// </summary>
    public enum RibbonSize
    {
        /// <summary>
        /// Zero is the default, so an unset RibbonSize means Large.
        /// </summary>
        Large = 0,
        Middle = 1,
        Small = 2,
    }
}
