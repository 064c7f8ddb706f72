/*
 * Wraps caller delegates as commands built on DelegateCommandBase. Each constructor turns a typed
 * Action, a Task-returning Func or a parameterless delegate into object-taking lambdas, which cast
 * the incoming parameter to T before calling the caller's code. The generic class rejects value
 * types other than Nullable<> at construction, so a null parameter from a binding always casts
 * cleanly; the parameterless class ignores the parameter entirely. Public constructors take
 * synchronous actions, the static FromAsyncHandler factories route Task-returning delegates to
 * private constructors, and the typed Execute and CanExecute methods forward to the base.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ObnoVan.Properties;

namespace ObnoVan.Commands
{
    /// <summary>
    /// An <see cref="ICommand"/> whose delegates can be attached for <see cref="Execute"/> and <see cref="CanExecute"/>.
    /// </summary>
    /// <typeparam name="T">Parameter type.</typeparam>
    /// <remarks>
    /// The constructor deliberately prevents the use of value types.
    /// Because ICommand takes an object, having a value type for T would cause unexpected behavior when CanExecute(null) is called during XAML initialization for command bindings.
    /// Using default(T) was considered and rejected as a solution because the implementor would not be able to distinguish between a valid and defaulted values.
    /// </remarks>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="executeMethod">Delegate to execute when Execute is called on the command.  This can be null to just hook up a CanExecute delegate.</param>
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, o => true)
        {
        }

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="executeMethod">Delegate to execute when Execute is called on the command.  This can be null to just hook up a CanExecute delegate.</param>
        /// <param name="canExecuteMethod">Delegate to execute when CanExecute is called on the command. This can be null.</param>
        /// <exception cref="ArgumentNullException">When both <paramref name="executeMethod"/> and <paramref name="canExecuteMethod"/> ar <see langword="null" />.</exception>
        /// <exception cref="InvalidCastException">When <typeparamref name="T"/> is not <see langword="null" />, <see cref="object"/> or Nullable.</exception>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(o =>
            {
                // The object parameter is cast to T on every call, so a non-null argument of the
                // wrong type throws InvalidCastException when the command runs, not when it is
                // built.
                executeMethod((T)o);
                return;
            }, o => canExecuteMethod((T)o))
        {
            // This runs after the base constructor has received the wrapping lambdas, which only
            // capture the delegates, so a null is still rejected before the command can be used.
            // Either delegate being null throws, and the one-argument overload always supplies a
            // canExecute that returns true.
            if ((executeMethod == null) || (canExecuteMethod == null))
                throw new ArgumentNullException(nameof(executeMethod), Resources.DelegateCommandDelegatesCannotBeNull);

            var typeInfo = typeof(T).GetTypeInfo();

            // DelegateCommand allows object or Nullable<>.
            // note: Nullable<> is a struct so we cannot use a class constraint.
            if (typeInfo.IsValueType)
            {
                // Example: int is a non-generic value type, so it throws. int? is Nullable<int>,
                // whose generic definition matches Nullable<>, so it passes. object and string
                // never reach this branch because they are not value types.
                if ((!typeInfo.IsGenericType) || (!typeof(Nullable<>).GetTypeInfo().IsAssignableFrom(typeInfo.GetGenericTypeDefinition().GetTypeInfo())))
                {
                    throw new InvalidCastException(Resources.DelegateCommandInvalidGenericPayloadType);
                }
            }
        }
        
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="executeMethod">Delegate to execute when Execute is called on the command.  This can be null to just hook up a CanExecute delegate.</param>
        public static DelegateCommand<T> FromAsyncHandler(Func<T, Task> executeMethod)
        {
            // The argument's type is Func<T, Task>, so this resolves to the private constructor,
            // which hands the returned Task to the base instead of discarding it as the Action
            // overloads do.
            return new DelegateCommand<T>(executeMethod);
        }

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="executeMethod">Delegate to execute when Execute is called on the command.  This can be null to just hook up a CanExecute delegate.</param>
        /// <param name="canExecuteMethod">Delegate to execute when CanExecute is called on the command. This can be null.</param>
        /// <exception cref="ArgumentNullException">When both <paramref name="executeMethod"/> and <paramref name="canExecuteMethod"/> ar <see langword="null" />.</exception>
        /// <exception cref="InvalidCastException">When <typeparamref name="T"/> is not <see langword="null" />, <see cref="object"/> or Nullable.</exception>
        public static DelegateCommand<T> FromAsyncHandler(Func<T, Task> executeMethod,
            Func<T, bool> canExecuteMethod)
        {
            // The private constructor checks both delegates for null but, unlike the public one,
            // runs no value-type check on T.
            return new DelegateCommand<T>(executeMethod, canExecuteMethod);
        }

        /// <summary>
        /// Executes the command and invokes the <see cref="DelegateCommandBase.ExecuteMethod"/> delegates.
        /// </summary>
        /// <param name="parameter">Command Parameter.</param>
        public virtual async Task Execute(T parameter)
        {
            // Passes the typed argument to the base as object; the wrapping lambda casts it back
            // to T.
            await base.Execute(parameter);
        }

        /// <summary>
        /// Determines if the command can execute by invoked the <see cref="DelegateCommandBase.CanExecuteMethod"/> delegate.
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        /// <returns><see langword="true" /> if the Command Parameter is valid, otherwise <see langword="false" />.</returns>
        public virtual bool CanExecute(T parameter)
        {
            // The base invokes the lambda that casts the argument to T before calling
            // canExecuteMethod.
            return base.CanExecute(parameter);
        }

        /// <summary>
        /// Defaults canExecute to a delegate that always returns true.
        /// </summary>
        private DelegateCommand(Func<T, Task> executeMethod)
            : this(executeMethod, o => true)
        {
        }

        /// <summary>
        /// The lambda returns the handler's Task, so it passes through to the base rather than
        /// being dropped.
        /// </summary>
        private DelegateCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod)
            : base(o => executeMethod((T)o), o => canExecuteMethod((T)o))
        {
            if ((executeMethod == null) || (canExecuteMethod == null))
                throw new ArgumentNullException(nameof(executeMethod), Resources.DelegateCommandDelegatesCannotBeNull);
        }
    }

    /// <summary>
    /// An <see cref="ICommand"/> whose delegates do not take any parameters for <see cref="Execute()"/> and <see cref="CanExecute()"/>.
    /// </summary>
    /// <seealso cref="DelegateCommand{T}"/>
    public class DelegateCommand : DelegateCommandBase
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="executeMethod">Delegate to execute when Execute is called on the command.  This can be null to just hook up a CanExecute delegate.</param>
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="executeMethod">Delegate to execute when Execute is called on the command.  This can be null to just hook up a CanExecute delegate.</param>
        /// <param name="canExecuteMethod">Delegate to execute when CanExecute is called on the command. This can be null.</param>
        /// <exception cref="ArgumentNullException">When both <paramref name="executeMethod"/> and <paramref name="canExecuteMethod"/> ar <see langword="null"/>.</exception>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(o =>
            {
                // The parameter o is never read, so whatever the binding passes has no effect on
                // the action.
                executeMethod();
                return;
            }, o => canExecuteMethod())
        {
            if ((executeMethod == null) || (canExecuteMethod == null))
                throw new ArgumentNullException(nameof(executeMethod), Resources.DelegateCommandDelegatesCannotBeNull);
        }

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="executeMethod">Delegate to execute when Execute is called on the command.  This can be null to just hook up a CanExecute delegate.</param>
        public static DelegateCommand FromAsyncHandler(Func<Task> executeMethod)
        {
            return new DelegateCommand(executeMethod);
        }

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="executeMethod">Delegate to execute when Execute is called on the command.  This can be null to just hook up a CanExecute delegate.</param>
        /// <param name="canExecuteMethod">Delegate to execute when CanExecute is called on the command. This can be null.</param>
        /// <exception cref="ArgumentNullException">When both <paramref name="executeMethod"/> and <paramref name="canExecuteMethod"/> ar <see langword="null"/>.</exception>
        public static DelegateCommand FromAsyncHandler(Func<Task> executeMethod, Func<bool> canExecuteMethod)
        {
            return new DelegateCommand(executeMethod, canExecuteMethod);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        public virtual async Task Execute()
        {
            // Passes null as the command parameter; the wrapping lambdas ignore it, so any
            // argument would behave the same.
            await Execute(null);
        }

        /// <summary>
        /// Determines if the command can be executed.
        /// </summary>
        /// <returns>Returns <see langword="true" /> if the command can execute,otherwise returns <see langword="false"/>.</returns>
        public virtual bool CanExecute()
        {
            // Returns whatever the canExecute delegate gives; the null parameter is never read.
            return CanExecute(null);
        }

        private DelegateCommand(Func<Task> executeMethod)
            : this(executeMethod, () => true)
        {
        }

        /// <summary>
        /// As in the Action overload the parameter is ignored, but the handler's Task is returned
        /// to the base.
        /// </summary>
        private DelegateCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod)
            : base(o => executeMethod(), o => canExecuteMethod())
        {
            if ((executeMethod == null) || (canExecuteMethod == null))
                throw new ArgumentNullException(nameof(executeMethod), Resources.DelegateCommandDelegatesCannotBeNull);
        }
    }
}
