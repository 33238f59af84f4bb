/*
 * Lists the outcomes a connection check can report, from success to database problems.
 */
namespace CMS.Config.ViewModels
{
    public enum ConnectionStatus
    {
        Success,
        Failed,
        DatabaseMissing,
        DatabaseNotUpToDate,
        WrongStructure
    }
}
