/*
 * Wraps one EmailListItem so a dialog view created by ViewFactory can edit it through
 * CurrentEmailListItem. Debug builds assert that the item is not null.
 */
using CMS.Model;
using System.Diagnostics;
using System.Linq.Expressions;

namespace CMS.ViewModels.Emails
{
    public class EmailListItemViewModel : ES.Tools.Core.MVVM.ViewModel
    {
        #region --------------- CTOR ---------------

        public EmailListItemViewModel(EmailListItem item)
        {
            Debug.Assert(item != null);
            CurrentEmailListItem = item;
        }

        #endregion --------------- CTOR ---------------

        #region --------------- Properties ---------------

        public EmailListItem CurrentEmailListItem { get; }

        #endregion --------------- Properties ---------------
    }
}
