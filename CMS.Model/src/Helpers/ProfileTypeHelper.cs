using System;
using System.Collections.Generic;
using System.Linq;

namespace CMS.Model.Helpers
{
    /// <summary>
    /// The rights of the profiles the first roles of a new database get.
    /// </summary>
    public static class ProfileTypeHelper
    {
        /// <summary>
        /// An administrator gets every right but the ones meant for clients; a site manager gets the
        /// rights of the work on a project.
        /// </summary>
        public static List<Rights> GetProfileRights(ProfileType type)
        {
            if (type == ProfileType.Administrator)
            {
                return Enum.GetValues(typeof(Rights)).Cast<Rights>().Where(x => x != Rights.EditPhotosAsClient && x != Rights.DailyReportsEditAsClient && x != Rights.EditDeficienciesAsClient).ToList();
            }
            return new List<Rights>
            {
                Rights.ConcreteAdd, Rights.ConcreteEdit, Rights.ConcreteDelete, Rights.DownloadPhotos, Rights.EditPhotos, Rights.PrintPhotos,
                Rights.ProjectOptions, Rights.ParticipateInOpeningMeeting, Rights.EditDrawings, Rights.DownloadDrawings, Rights.PrintDrawings,
                Rights.EditSendingSlips, Rights.EditDeficiencies, Rights.PrintDeficiencies
            };
        }
    }
}
