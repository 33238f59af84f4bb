using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.Users;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.WPF.MVVM;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Users
{
    /// <summary>
    /// Edits a role: its name, whether it counts in the projects a user sees, its region and the
    /// rights it gives. A project-based role gives only the rights of project-based modules and
    /// those of no module. The ticked rights reach the role through SaveChanges.
    /// </summary>
    public class RoleViewModel : ViewModel, IValidatingViewModel
    {
        private readonly List<SpecialRight> allRights;
        private readonly string name;
        private readonly bool isProjectBased;
        private readonly int? regionID;
        private List<SelectableItem<SpecialRight>> rights;

        public RoleViewModel(UsersController manager, Role role)
        {
            CurrentRole = role;
            name = role.Name;
            isProjectBased = role.IsProjectBased;
            regionID = role.RegionID;
            allRights = manager.GetRights();
            Regions = manager.GetRegions();
            rights = GetRights(role.Rights);
        }

        public Role CurrentRole { get; }

        public List<Region> Regions { get; }

        public Region SelectedRegion
        {
            get { return Regions.FirstOrDefault(x => x.ID == CurrentRole.RegionID); }
            set
            {
                CurrentRole.RegionID = value?.ID;
                OnPropertyChanged(() => SelectedRegion);
            }
        }

        /// <summary>
        /// A change offers the rights the role can now give; the ticks of those it still can stay.
        /// </summary>
        public bool IsProjectBased
        {
            get { return CurrentRole.IsProjectBased; }
            set
            {
                if (CurrentRole.IsProjectBased != value)
                {
                    var ticked = rights.Where(x => x.IsSelected).Select(x => x.Item).ToList();
                    CurrentRole.IsProjectBased = value;
                    rights = GetRights(ticked);
                    OnPropertyChanged(() => IsProjectBased);
                    OnPropertyChanged(() => Rights);
                }
            }
        }

        public List<SelectableItem<SpecialRight>> Rights => rights;

        public bool Validate()
        {
            if (string.IsNullOrWhiteSpace(CurrentRole.Name))
            {
                UserNotificationService.Instance.Notify(ResX.CMS.NameRequired, MessageType.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The role gives the ticked rights and no others.
        /// </summary>
        public void SaveChanges()
        {
            var ticked = rights.Where(x => x.IsSelected).Select(x => x.Item).ToList();
            CurrentRole.Rights.Where(x => !ticked.Contains(x)).ToList().ForEach(x => CurrentRole.Rights.Remove(x));
            ticked.Where(x => !CurrentRole.Rights.Contains(x)).ToList().ForEach(x => CurrentRole.Rights.Add(x));
        }

        /// <summary>
        /// Sets the role's data back as the dialog found them.
        /// </summary>
        public void RevertChanges()
        {
            CurrentRole.Name = name;
            CurrentRole.IsProjectBased = isProjectBased;
            CurrentRole.RegionID = regionID;
        }

        private List<SelectableItem<SpecialRight>> GetRights(ICollection<SpecialRight> ticked)
        {
            return allRights.Where(x => !CurrentRole.IsProjectBased || x.Module == null || x.Module.IsProjectBased)
                .Select(x => new SelectableItem<SpecialRight>(x, x.Name) { IsSelected = ticked.Contains(x) })
                .ToList();
        }
    }
}
