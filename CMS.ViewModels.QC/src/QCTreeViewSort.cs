/*
 * Defines two sort orders as enum values: phase then trade, or trade then phase.
 */
namespace CMS.ViewModels.QC
{
    public enum QCTreeViewSort
    {
        byPhaseAndTrade,
        byTradeAndPhase
    }
}
