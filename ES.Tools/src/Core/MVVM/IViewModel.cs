namespace ES.Tools.Core.MVVM
{
    /// <summary>
    /// What a view holds as its view model.
    /// </summary>
    public interface IViewModel
    {
    }
}
