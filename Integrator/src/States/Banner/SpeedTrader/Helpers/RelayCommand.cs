using System;
using System.Windows.Input;
using System.Diagnostics;

namespace Integrator.States.Banner.SpeedTrader.Helpers
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class RelayCommand : ICommand
    {
        #region Fields

        /// <summary>
        /// Never null; the constructor enforces this.
        /// </summary>
        readonly Action<object> _execute;
        /// <summary>
        /// Null means the command can always run.
        /// </summary>
        readonly Predicate<object> _canExecute;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Создает новый экземпляр команды RelayCommand и определяет действия
        /// (execute) и условия выполнения команды (canExecute).
        /// </summary>
        /// <param name="execute">Действия.</param>
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Создает новый экземпляр команды RelayCommand и определяет действия и условия ее
        /// выполнения.
        /// </summary>
        /// <param name="execute">Действия.</param>
        /// <param name="canExecute">Условия выполнения команды.</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion // Constructors

        #region ICommand Members

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // Returns true when no predicate was given.
            return _canExecute == null ? true : _canExecute(parameter);
        }

        /// <summary>
        /// Relays to CommandManager.RequerySuggested, so WPF requeries CanExecute on its own input
        /// events; subscribers are held only weakly there, so they must keep their own handler
        /// reference alive.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Does not check CanExecute first; callers outside WPF binding must check it themselves.
        /// </summary>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        #endregion // ICommand Members
    }
}
