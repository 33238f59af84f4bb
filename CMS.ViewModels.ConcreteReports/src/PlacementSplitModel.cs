/*
 * Pairs a concrete placement with an integer percentage share that can be set freely and is not
 * range-checked.
 */
using CMS.Model;

namespace CMS.ViewModels.ConcreteReports
{
    public class PlacementSplitModel
    {
        public PlacementSplitModel(ConcretePlacement placement)
        {
            Placement = placement;
        }

        public ConcretePlacement Placement { get; }

        public int Percent { get; set; }
    }
}
