// Stand-in for MVVM Light's Android binding helpers (GalaSoft.MvvmLight.Platform, Android build): a binding reads its
// source and target from property expressions (the object the last member is read from is evaluated along the path),
// copies source to target at once and on each change of the source, and for TwoWay copies target to source on each
// change of the target. A change is known from INotifyPropertyChanged on any object along a path, from an event named
// with ObserveSourceEvent/ObserveTargetEvent (found by reflection), or, for a view that raises none, from its usual
// event: TextChanged for a text view's Text, CheckedChange for a compound button's Checked.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Android.Widget;

namespace GalaSoft.MvvmLight.Helpers
{
    /// <summary>
    /// Keeps a property on one object in step with a property on another, each named by a lambda
    /// that reads a member chain. Binding turns each lambda into a PropertyPath and copies the
    /// source to the target when it is built and on each source change unless the mode is OneTime.
    /// It copies the target back to the source only in TwoWay mode. The _updatingTarget and
    /// _updatingSource flags stop a copy from echoing back the other way. PropertyPath walks the
    /// chain again on each read, and it re-subscribes whenever an inner link raises
    /// PropertyChanged, so a replaced link is followed. EventHandlers compiles a handler for any
    /// event type that ignores its arguments and runs the change callback.
    /// </summary>
    public enum BindingMode
    {
        Default = 0,
        OneTime = 1,
        OneWay = 2,
        TwoWay = 3
    }

    public abstract class Binding
    {
        public BindingMode Mode { get; protected set; }

        /// <summary>The object the source property is read from (null when the path is broken).</summary>
        public object Source { get; protected set; }

        public string SourcePath { get; protected set; }

        /// <summary>The object the target property is written to (null when the path is broken).</summary>
        public object Target { get; protected set; }

        public string TargetPath { get; protected set; }

        public event EventHandler ValueChanged;

        /// <summary>Stops following the source and the target.</summary>
        public abstract void Detach();

        public abstract void ForceUpdateValueFromSourceToTarget();

        public abstract void ForceUpdateValueFromTargetToSource();

        protected void RaiseValueChanged() => ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    public class Binding<TSource, TTarget> : Binding
    {
        private readonly PropertyPath _source;
        private readonly PropertyPath _target;
        private readonly TSource _fallbackValue;
        private readonly TSource _targetNullValue;
        private Func<TSource, TTarget> _toTarget = DefaultConvert<TSource, TTarget>;
        private Func<TTarget, TSource> _toSource = DefaultConvert<TTarget, TSource>;
        private bool _updatingTarget;
        private bool _updatingSource;
        private bool _detached;

        public Binding(object owner, Expression<Func<TSource>> sourcePropertyExpression, Expression<Func<TTarget>> targetPropertyExpression,
            BindingMode mode = BindingMode.Default, TSource fallbackValue = default, TSource targetNullValue = default)
        {
            Mode = mode;
            _fallbackValue = fallbackValue;
            _targetNullValue = targetNullValue;
            _source = new PropertyPath(sourcePropertyExpression.Body, OnSourceChanged);
            _target = targetPropertyExpression == null ? null : new PropertyPath(targetPropertyExpression.Body, OnTargetChanged);
            SourcePath = _source.Path;
            TargetPath = _target?.Path;
            Refresh();
            if (mode != BindingMode.OneTime)
            {
                _source.Observe(useDefaultEvent: true);
            }
            if (mode == BindingMode.TwoWay)
            {
                _target?.Observe(useDefaultEvent: true);
            }
            ForceUpdateValueFromSourceToTarget();
        }

        /// <summary>The target's current value.</summary>
        public TTarget Value => _target == null ? _toTarget(SourceValue()) : (TTarget)(_target.Read() ?? default(TTarget));

        public Binding<TSource, TTarget> ConvertSourceToTarget(Func<TSource, TTarget> convert)
        {
            _toTarget = convert ?? DefaultConvert<TSource, TTarget>;
            ForceUpdateValueFromSourceToTarget();
            return this;
        }

        /// <summary>Follows the source through its usual event (TextChanged, CheckedChange).</summary>
        public Binding<TSource, TTarget> ObserveSourceEvent() => ObserveSourceEvent(null);

        /// <summary>Follows the source through the named event of the object its property is read from.</summary>
        public Binding<TSource, TTarget> ObserveSourceEvent(string eventName)
        {
            _source.Observe(useDefaultEvent: eventName == null, eventName);
            return this;
        }

        public Binding<TSource, TTarget> ObserveSourceEvent<TEventArgs>(string eventName) where TEventArgs : EventArgs => ObserveSourceEvent(eventName);

        /// <summary>Follows the target through its usual event (TextChanged, CheckedChange), copying it to the source.</summary>
        public Binding<TSource, TTarget> ObserveTargetEvent() => ObserveTargetEvent(null);

        /// <summary>Follows the target through the named event of the object its property is written to.</summary>
        public Binding<TSource, TTarget> ObserveTargetEvent(string eventName)
        {
            _target?.Observe(useDefaultEvent: eventName == null, eventName);
            return this;
        }

        public Binding<TSource, TTarget> ObserveTargetEvent<TEventArgs>(string eventName) where TEventArgs : EventArgs => ObserveTargetEvent(eventName);

        public override void Detach()
        {
            _detached = true;
            _source.Detach();
            _target?.Detach();
        }

        public override void ForceUpdateValueFromSourceToTarget()
        {
            if (_target == null || _detached || _updatingSource)
            {
                return;
            }
            _updatingTarget = true;
            try
            {
                _target.Write(_toTarget(SourceValue()));
            }
            finally
            {
                _updatingTarget = false;
            }
            RaiseValueChanged();
        }

        public override void ForceUpdateValueFromTargetToSource()
        {
            if (_target == null || _detached || _updatingTarget)
            {
                return;
            }
            _updatingSource = true;
            try
            {
                var value = _target.Read();
                _source.Write(_toSource(value == null ? default : (TTarget)value));
            }
            finally
            {
                _updatingSource = false;
            }
            RaiseValueChanged();
        }

        private TSource SourceValue()
        {
            if (!_source.IsComplete)
            {
                return _fallbackValue;
            }
            var value = _source.Read();
            return value == null ? _targetNullValue : (TSource)value;
        }

        private void OnSourceChanged()
        {
            Refresh();
            if (Mode != BindingMode.OneTime)
            {
                ForceUpdateValueFromSourceToTarget();
            }
        }

        private void OnTargetChanged()
        {
            Refresh();
            if (Mode == BindingMode.TwoWay)
            {
                ForceUpdateValueFromTargetToSource();
            }
        }

        private void Refresh()
        {
            Source = _source.Owner;
            Target = _target?.Owner;
        }

        private static TOut DefaultConvert<TIn, TOut>(TIn value)
        {
            if (value is TOut same)
            {
                return same;
            }
            if (value == null)
            {
                return default;
            }
            try
            {
                var type = Nullable.GetUnderlyingType(typeof(TOut)) ?? typeof(TOut);
                return (TOut)Convert.ChangeType(value, type, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
                return default;
            }
        }
    }

    /// <summary>A chain of member reads (a.b.c) from the root of an expression, following changes along it.</summary>
    internal sealed class PropertyPath
    {
        private readonly object _root;
        private readonly List<MemberInfo> _members = new List<MemberInfo>();
        private readonly Action _changed;
        private readonly List<Action> _unsubscribe = new List<Action>();
        private bool _observing;
        private bool _defaultEvent;
        private readonly List<string> _events = new List<string>();

        public PropertyPath(Expression body, Action changed)
        {
            _changed = changed;
            var expression = body;
            while (expression is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                expression = unary.Operand;
            }
            while (expression is MemberExpression member)
            {
                _members.Insert(0, member.Member);
                expression = member.Expression;
            }
            if (_members.Count == 0)
            {
                throw new ArgumentException("The binding expression must read a property: " + body);
            }
            _root = expression == null ? null
                : expression is ConstantExpression constant ? constant.Value
                : Expression.Lambda<Func<object>>(Expression.Convert(expression, typeof(object))).Compile()();
            Path = string.Join(".", _members.Select(m => m.Name));
        }

        public string Path { get; }

        /// <summary>The object the last member is read from (null when a link of the path is null).</summary>
        public object Owner => Owners().Last();

        public bool IsComplete => Owner != null || _members.Count == 1 && IsStatic(_members[0]);

        private MemberInfo Last => _members[_members.Count - 1];

        public object Read() => IsComplete ? Get(Last, Owner) : null;

        public void Write(object value)
        {
            var owner = Owner;
            if (owner == null && !IsStatic(Last))
            {
                return;
            }
            switch (Last)
            {
                case PropertyInfo property when property.CanWrite:
                    property.SetValue(owner, value);
                    break;
                case FieldInfo field:
                    field.SetValue(owner, value);
                    break;
                default:
                    throw new InvalidOperationException($"{Path} cannot be written");
            }
        }

        /// <summary>Starts following changes (again): INotifyPropertyChanged along the path, plus the named events or the
        /// owner's usual event.</summary>
        public void Observe(bool useDefaultEvent, string eventName = null)
        {
            _observing = true;
            _defaultEvent |= useDefaultEvent && eventName == null;
            if (eventName != null && !_events.Contains(eventName))
            {
                _events.Add(eventName);
            }
            Resubscribe();
        }

        public void Detach()
        {
            _observing = false;
            Unsubscribe();
        }

        private void Resubscribe()
        {
            Unsubscribe();
            if (!_observing)
            {
                return;
            }
            var owners = Owners();
            for (var i = 0; i < _members.Count; i++)
            {
                if (owners[i] is INotifyPropertyChanged notifying)
                {
                    var name = _members[i].Name;
                    var isLast = i == _members.Count - 1;
                    PropertyChangedEventHandler handler = (sender, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                        {
                            if (!isLast)
                            {
                                Resubscribe();
                            }
                            _changed();
                        }
                    };
                    notifying.PropertyChanged += handler;
                    _unsubscribe.Add(() => notifying.PropertyChanged -= handler);
                }
            }
            var owner = owners[owners.Count - 1];
            if (owner == null)
            {
                return;
            }
            var events = _events.ToList();
            if (_defaultEvent && events.Count == 0 && !(owner is INotifyPropertyChanged) && DefaultEvent(owner, Last.Name) is string usual)
            {
                events.Add(usual);
            }
            foreach (var name in events)
            {
                var info = owner.GetType().GetEvent(name, BindingFlags.Public | BindingFlags.Instance)
                    ?? throw new ArgumentException($"Event not found: {name} on {owner.GetType().Name}", nameof(name));
                var handler = EventHandlers.Create(info.EventHandlerType, () => _changed());
                info.AddEventHandler(owner, handler);
                _unsubscribe.Add(() => info.RemoveEventHandler(owner, handler));
            }
        }

        private void Unsubscribe()
        {
            _unsubscribe.ForEach(u => u());
            _unsubscribe.Clear();
        }

        /// <summary>The objects each member is read from: the root, then each link (null past a null link).</summary>
        private List<object> Owners()
        {
            var owners = new List<object> { _root };
            for (var i = 0; i < _members.Count - 1; i++)
            {
                var owner = owners[i];
                owners.Add(owner == null && !IsStatic(_members[i]) ? null : Get(_members[i], owner));
            }
            return owners;
        }

        private static string DefaultEvent(object owner, string member)
            => owner is CompoundButton && member == nameof(CompoundButton.Checked) ? nameof(CompoundButton.CheckedChange)
                : owner is TextView && member == nameof(TextView.Text) ? nameof(TextView.TextChanged)
                : null;

        private static object Get(MemberInfo member, object owner)
            => member is PropertyInfo property ? property.GetValue(owner) : ((FieldInfo)member).GetValue(owner);

        private static bool IsStatic(MemberInfo member)
            => member is PropertyInfo property ? (property.GetMethod ?? property.SetMethod).IsStatic : ((FieldInfo)member).IsStatic;
    }

    /// <summary>Handlers of any event type that run an action.</summary>
    internal static class EventHandlers
    {
        public static Delegate Create(Type delegateType, Action action)
        {
            var invoke = delegateType.GetMethod("Invoke");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression body = Expression.Invoke(Expression.Constant(action));
            if (invoke.ReturnType != typeof(void))
            {
                body = Expression.Block(body, Expression.Default(invoke.ReturnType));
            }
            return Expression.Lambda(delegateType, body, parameters).Compile();
        }
    }
}
