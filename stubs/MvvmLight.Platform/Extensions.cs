// Stand-in for MVVM Light's Android binding helpers: SetBinding (a Binding between two property expressions) and
// SetCommand (a command run by a view's event, found by name, with the view enabled while the command can execute).
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;

namespace GalaSoft.MvvmLight.Helpers
{
    public static class Extensions
    {
        public static Binding<TSource, TTarget> SetBinding<TSource, TTarget>(this object source, Expression<Func<TSource>> sourcePropertyExpression,
            Expression<Func<TTarget>> targetPropertyExpression = null, BindingMode mode = BindingMode.Default,
            TSource fallbackValue = default, TSource targetNullValue = default)
            => new Binding<TSource, TTarget>(source, sourcePropertyExpression, targetPropertyExpression, mode, fallbackValue, targetNullValue);

        /// <summary>Runs the command when the element raises the named event (if it can execute then); an element with an
        /// Enabled property is kept enabled only while the command can execute.</summary>
        public static void SetCommand(this object element, string eventName, ICommand command)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            var info = element.GetType().GetEvent(eventName, BindingFlags.Public | BindingFlags.Instance)
                ?? throw new ArgumentException($"Event not found: {eventName} on {element.GetType().Name}", nameof(eventName));
            info.AddEventHandler(element, EventHandlers.Create(info.EventHandlerType, () =>
            {
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }));
            var enabled = element.GetType().GetProperty("Enabled", typeof(bool));
            if (enabled != null && enabled.CanWrite)
            {
                enabled.SetValue(element, command.CanExecute(null));
                command.CanExecuteChanged += (sender, e) => enabled.SetValue(element, command.CanExecute(null));
            }
        }
    }
}
