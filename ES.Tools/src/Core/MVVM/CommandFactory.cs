/*
 * Wraps an execute delegate and a canExecute check into a WPF ICommand.
 */
using System;
using System.Windows.Input;

namespace ES.Tools.Core.MVVM
{
    public static class CommandFactory
    {
        /// <summary>
        /// A null canExecute makes CanExecute always return true.
        /// </summary>
        public static ICommand CreateCommand(Action<object> execute, Func<object, bool> canExecute) => new ActionCommand(execute, canExecute);
    }
}
