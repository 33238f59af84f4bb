/*
 * Loads the QC phase and trade lists from the controller once, at construction, and preselects the
 * first entry of each non-empty list. Validate checks the phase before the trade. It notifies the
 * user about only the first missing selection and returns false, so a missing trade is reported
 * only after a phase is chosen.
 */
using System.Linq;
using System.Collections.Generic;

using ES.Tools.Core.MVVM;

using CMS.Infrastructure.UserNotifications;
using CMS.Controllers.QC;
using CMS.Model;
using CMS.ResX;

namespace CMS.ViewModels.QC
{
    public class SelectPhaseAndTradeViewModel : ViewModel, IValidatingViewModel
    {
        public SelectPhaseAndTradeViewModel(QCController manager)
        {
            QCPhases = manager.GetQCPhases();
            // An empty list leaves the selection null, which makes Validate fail.
            if (QCPhases.Any())
            {
                SelectedQCPhase = QCPhases.First();
            }

            QCTrades = manager.GetQCTrades();
            if (QCTrades.Any())
            {
                SelectedQCTrade = QCTrades.First();
            }
        }

        public List<QCPhase> QCPhases { get; set; }
        public QCPhase SelectedQCPhase { get; set; }

        public List<QCTrade> QCTrades { get; set; }
        public QCTrade SelectedQCTrade { get; set; }

        public bool Validate()
        {
            if (SelectedQCPhase == null)
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessagePhaseRequiredError);
                return false;
            }

            if (SelectedQCTrade == null)
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageTradeRequiredError);
                return false;
            }

            return true;
        }
    }
}
