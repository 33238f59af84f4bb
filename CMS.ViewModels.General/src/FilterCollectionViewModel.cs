/*
 * Defines the comparison relations and the And/Or combination modes used to build filter
 * conditions.
 */
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using ES.Tools.Core.MVVM;
using System.Linq.Expressions;
using System.Timers;

namespace CMS.ViewModels.General
{
  public enum FilterRelation
  {
    EqualTo,
    GreaterThan,
    GreaterThanOrEqualTo,
    LessThan,
    LessThanOrEqualTo,
    NotEqualTo
  }

  public enum FilterCombinationType
  {
    And,
    Or
  }
}
