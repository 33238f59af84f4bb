/*
 * An abstract, empty ViewModel subclass that serves as the non-generic base for
 * GetReplacementViewModel<T>.
 */
using ES.Tools.Core.MVVM;
using System.Linq.Expressions;

namespace CMS.ViewModels.Admin {
    public abstract class GetReplacementViewModelBase : ViewModel {
        protected GetReplacementViewModelBase() : base() {

        }
    }
}
