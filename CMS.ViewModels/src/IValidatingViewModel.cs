namespace CMS.ViewModels
{
    /// <summary>
    /// Implemented by view models that must check their data before it is accepted.
    /// </summary>
    public interface IValidatingViewModel
    {
        /// <summary>
        /// Returns whether viewmodel data is in a valid state
        /// </summary>
        /// <returns></returns>
        bool Validate();
    }
}
