/*
 * Backs the form for adding a QC template. It holds the template being edited and offers the
 * controller's phases and trades as choices. Validate rejects a template whose Check is blank and
 * shows an error notice.
 */
using System.Collections.Generic;
using CMS.Controllers.QC;
using CMS.Model;
using CMS.ViewModels.General;
using resx = CMS.ResX.CMS;
using CMS.Infrastructure.UserNotifications;

namespace CMS.ViewModels.QC
{
    public class AddQCTemplateViewModel : ProjectViewModelBase<QCController>, IValidatingViewModel
    {
        List<QCPhase> phases;
        List<QCTrade> trades;

        public AddQCTemplateViewModel(QCController manager, QCTemplate item) : base(manager)
        {
            this.CurrentItem = item;
        }

        public QCTemplate CurrentItem { get; private set; }

        /// <summary>
        /// Loaded from the controller on first read and cached for the life of the view model;
        /// Trades works the same way.
        /// </summary>
        public List<QCPhase> Phases
        {
            get
            {
                if(phases == null)
                {
                    phases = manager.GetQCPhases();
                }
                return phases;
            }
        }

        public List<QCTrade> Trades
        {
            get
            {
                if(trades == null)
                {
                    trades = manager.GetQCTrades();
                }
                return trades;
            }
        }

        public override ModuleType Module
        {
            get
            {
                return ModuleType.QC;
            }
        }

        /// <summary>
        /// CurrentItem must not be null here, because its Check is read without a null test.
        /// </summary>
        public bool Validate()
        {
            if(string.IsNullOrWhiteSpace(this.CurrentItem.Check))
            {
                UserNotificationService.Instance.Notify(resx.MessageCheckRequiredError, MessageType.Error);
                return false;
            }
            return true;
        }

    }
}
