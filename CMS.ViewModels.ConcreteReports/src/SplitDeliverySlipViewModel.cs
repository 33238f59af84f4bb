using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CMS.ViewModels.ConcreteReports
{
    /// <summary>
    /// Splits a delivery slip across the placements: each placement with its share of the slip in
    /// whole percent, at first the shares the slip has.
    /// </summary>
    public class SplitDeliverySlipViewModel : ViewModel, IValidatingViewModel
    {
        public SplitDeliverySlipViewModel(ConcreteDeliverySlip deliverySlip, IEnumerable<ConcretePlacement> placements)
        {
            DeliverySlip = deliverySlip;
            Placements = placements.Select(x => new PlacementSplitModel(x)
            {
                Percent = (int)Math.Round(100 * deliverySlip.Placements.Where(y => y.Placement == x).Sum(y => y.Percent))
            }).ToList();
        }

        public ConcreteDeliverySlip DeliverySlip { get; }

        public List<PlacementSplitModel> Placements { get; }

        /// <summary>
        /// The whole slip is split: each share lies between 0 and 100 and they add up to 100.
        /// </summary>
        public bool Validate()
        {
            if (Placements.Any(x => x.Percent < 0 || x.Percent > 100) || Placements.Sum(x => x.Percent) != 100)
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessagePercentagesMustAddUpTo100, MessageType.Warning, false);
                return false;
            }
            return true;
        }
    }
}
