using System;
using System.Windows.Input;

namespace ES.Tools.Core.MVVM
{
    /// <summary>
    /// A command that runs a delegate, with a parameter of type T.
    /// </summary>
    public class ActionCommand<T> : ICommand
    {
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;
        EventHandler canExecuteChanged;

        /// <param name="canExecute">null: the command can always run</param>
        public ActionCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Raised by <see cref="RaiseCanExecuteChanged"/> and, for the handlers of WPF's command
        /// sources, whenever WPF requeries its commands (focus changes, input, ...).
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                canExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                canExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute(object parameter) => canExecute == null || canExecute((T)parameter);

        public void Execute(object parameter) => execute((T)parameter);

        public void RaiseCanExecuteChanged() => canExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// A command that runs a delegate; the parameter, if any, is passed as object.
    /// </summary>
    public class ActionCommand : ActionCommand<object>
    {
        public ActionCommand(Action<object> execute, Func<object, bool> canExecute = null)
            : base(execute, canExecute)
        {
        }

        public ActionCommand(Action execute, Func<bool> canExecute = null)
            : base(p => execute(), canExecute == null ? null : p => canExecute())
        {
        }
    }
}
