/*
 * Holds the intranet front-page address. The home address comes from the application settings,
 * read through an IntranetController created for the current user name, and a fixed fallback is
 * used when that setting is blank. URL starts at the home address and raises a change notification
 * only when it is set to a different value.
 */
using System.Linq.Expressions;
using CMS.Controllers;
using CMS.Controllers.Intranet;
using CMS.Model;
using CMS.ViewModels;

namespace CMS2.ViewModels
{
    public class IntranetViewModel : DBViewModelBase<CMSContext>
    {
        #region Fields

        private string url;

        #endregion Fields

        #region Constructors

        public IntranetViewModel()
                    : base(new IntranetController(UserSession.Instance.UserName))
        {
            var settings = manager.GetApplicationSettings();
            HomeURL = settings.FrontPageURL;

            if (string.IsNullOrWhiteSpace(HomeURL))
            {
                HomeURL = "http://www.intranet.example/";
            }

            url = HomeURL;
        }

        #endregion Constructors

        #region Properties

        public string HomeURL { get; }

        public string URL
        {
            get { return url; }
            set
            {
                if (url != value)
                {
                    url = value;
                    OnPropertyChanged(() => URL);
                }
            }
        }

        /// <summary>
        /// Hides the base manager behind this typed view; it is null if the base manager is not an
        /// IntranetController.
        /// </summary>
        protected IntranetController manager => base.manager as IntranetController;

        #endregion Properties
    }
}
