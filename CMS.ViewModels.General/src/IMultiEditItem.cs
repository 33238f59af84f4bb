/*
 * Declares the contract for a multi-edit item: a read-only display name.
 */
using System.Linq.Expressions;
using CMS.ResX;
using ES.Tools.Core.MVVM;
using CMS.Model;

namespace CMS.ViewModels.General
{
  public interface IMultiEditItem
  {
    string Name { get; }
  }
}
