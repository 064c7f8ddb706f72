/*
 * Base class for delegate commands. Both constructors store the execute delegate as a
 * Task-returning function; a plain Action is wrapped so it returns a completed task. A can-execute
 * predicate is also required. The explicit ICommand members forward to these delegates. IsActive
 * is a flag that raises IsActiveChanged only when its value actually changes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ObnoVan.Properties;

namespace ObnoVan.Commands
{
    /// <summary>
    /// DelegateCommand的基类：把委托包装成ICommand，并带有IActiveAware
    /// </summary>
    public abstract class DelegateCommandBase : ICommand, IActiveAware
    {
        private bool m_isActive;
        protected readonly Func<object, Task> m_executeMethod;
        protected readonly Func<object, bool> m_canExecuteMethod;

        protected DelegateCommandBase(Action<object> executeMethod, Func<object, bool> canExecuteMethod)
        {
            // Both delegates are required; the exception names executeMethod even when only the
            // predicate is null.
            if (executeMethod == null || canExecuteMethod == null)
                throw new ArgumentNullException(nameof(executeMethod), Resources.DelegateCommandDelegatesCannotBeNull);

            m_executeMethod = (arg) => { executeMethod(arg); return Task.FromResult(0); };
            m_canExecuteMethod = canExecuteMethod;
        }

        protected DelegateCommandBase(Func<object, Task> executeMethod, Func<object, bool> canExecuteMethod)
        {
            if (executeMethod == null || canExecuteMethod == null)
                throw new ArgumentNullException(nameof(executeMethod), Resources.DelegateCommandDelegatesCannotBeNull);

            m_executeMethod = executeMethod;
            m_canExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// Nothing in this class raises CanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get { return m_isActive; }
            set
            {
                if (m_isActive != value)
                {
                    m_isActive = value;
                    if (IsActiveChanged != null)
                    {
                        IsActiveChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Declared async void, so the caller regains control at the first incomplete await and
        /// never receives the task.
        /// </summary>
        async void ICommand.Execute(object parameter)
        {
            await Execute(parameter);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter);
        }

        protected async Task Execute(object parameter)
        {
            await m_executeMethod(parameter);
        }

        protected bool CanExecute(object parameter)
        {
            return m_canExecuteMethod(parameter);
        }
    }
}
