// Stand-in for AndroidX Fragment: fragments, their managers and transactions, FragmentActivity. A manager follows its
// host (an activity, or a fragment for its child manager) through created, view-created, started and resumed, and moves
// each added fragment there: OnCreate, OnCreateView (the view goes into its container, looked up in the host's views when
// the transaction runs), OnStart, OnResume, and back down through OnPause, OnStop, OnDestroyView, OnDestroy. Commits run
// on the main looper after the current work; back-stack transactions are undone by the back key.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        internal const int Initializing = 0, Created = 1, ViewCreated = 2, Started = 3, Resumed = 4;

        private FragmentManager _childManager;

        public Fragment()
        {
        }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FragmentActivity Activity => Manager?.HostActivity;

        public Context Context => Activity;

        public View View { get; internal set; }

        public Bundle Arguments { get; set; }

        /// <summary>
        /// Nothing in this stub reads RetainInstance; in AndroidX a retained fragment outlives the
        /// recreation of its activity without OnDestroy and OnCreate.
        /// </summary>
        public bool RetainInstance { get; set; }

        public string Tag { get; internal set; }

        /// <summary>The id of the container the fragment's view is in (0 for none).</summary>
        public int Id { get; internal set; }

        public bool IsAdded => Manager != null && Manager.Added.Contains(this);

        public bool IsHidden { get; internal set; }

        /// <summary>
        /// Created on first use, even before the fragment has a manager; AndroidX throws
        /// IllegalStateException when the fragment has not been attached yet.
        /// </summary>
        public FragmentManager ChildFragmentManager => _childManager ??= new FragmentManager(this);

        internal FragmentManager Manager { get; set; }

        internal int State { get; set; }

        internal FragmentManager ChildManagerIfAny => _childManager;

        /// <summary>A fragment created again after being destroyed gets a new child manager, as AndroidX gives it.</summary>
        internal void DropDestroyedChildManager()
        {
            if (_childManager?.IsDestroyed == true)
            {
                _childManager = null;
            }
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// No path in this stub calls OnLowMemory, while AndroidX forwards the activity's
        /// low-memory call to its fragments.
        /// </summary>
        public virtual void OnLowMemory()
        {
        }

        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        public override string ToString() => $"{GetType().Name}{{{(Tag != null ? " tag=" + Tag : string.Empty)}{(Id != 0 ? " id=" + (AppResources.ResourceName(Id) ?? Id.ToString()) : string.Empty)} }}";
    }

    /// <summary>
    /// Accepts any child view here. The AndroidX FragmentContainerView throws IllegalStateException
    /// for an added view that belongs to no fragment, and it can create a fragment named in its
    /// attributes.
    /// </summary>
    public class FragmentContainerView : FrameLayout
    {
        public FragmentContainerView(Context context) : base(context)
        {
        }

        public FragmentContainerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FragmentContainerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        private FragmentManager _fragments;

        public FragmentActivity()
        {
        }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FragmentManager SupportFragmentManager => _fragments ??= new FragmentManager(this);

        /// <summary>Pops the fragment back stack when it has entries, else finishes, as AndroidX does.</summary>
        public override void OnBackPressed()
        {
            if (SupportFragmentManager.PopBackStackImmediate())
            {
                return;
            }
            base.OnBackPressed();
        }

        internal override void AfterCreate()
        {
            base.AfterCreate();
            SupportFragmentManager.DispatchState(Fragment.Created);
        }

        internal override void AfterStart()
        {
            base.AfterStart();
            SupportFragmentManager.NoteStateNotSaved();
            SupportFragmentManager.ExecutePendingTransactions();
            SupportFragmentManager.DispatchState(Fragment.ViewCreated);
            SupportFragmentManager.DispatchState(Fragment.Started);
        }

        internal override void AfterResume()
        {
            base.AfterResume();
            SupportFragmentManager.NoteStateNotSaved();
            SupportFragmentManager.DispatchState(Fragment.Resumed);
        }

        internal override void AfterPause()
        {
            SupportFragmentManager.DispatchState(Fragment.Started);
            base.AfterPause();
        }

        internal override void AfterStop()
        {
            // Marks the state saved at every stop, including a finishing activity's; AndroidX
            // marks it when onSaveInstanceState runs, which the platform skips for an activity
            // that is finishing.
            SupportFragmentManager.SaveState();
            SupportFragmentManager.DispatchState(Fragment.ViewCreated);
            base.AfterStop();
        }

        internal override void AfterDestroy()
        {
            SupportFragmentManager.DispatchDestroy();
            base.AfterDestroy();
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity _activity;
        private readonly Fragment _parent;
        private readonly List<Fragment> _added = new List<Fragment>();
        private readonly List<FragmentTransaction> _pending = new List<FragmentTransaction>();
        private readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();
        private int _state;
        private bool _stateSaved;
        private bool _destroyed;
        private bool _executing;

        internal FragmentManager(FragmentActivity activity)
        {
            _activity = activity;
        }

        internal FragmentManager(Fragment parent)
        {
            _parent = parent;
            _state = parent.State;
        }

        /// <summary>The fragments added to this manager, in the order they were added.</summary>
        public IList<Fragment> Fragments => _added.ToList();

        internal List<Fragment> Added => _added;

        internal FragmentActivity HostActivity => _activity ?? _parent.Activity;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag)
            => tag == null ? null : _added.LastOrDefault(f => f.Tag == tag) ?? _backStack.SelectMany(t => t.Fragments).LastOrDefault(f => f.Tag == tag && f.Manager == this);

        /// <summary>Runs the committed transactions now.</summary>
        public bool ExecutePendingTransactions()
        {
            if (_executing)
            {
                throw new Java.Lang.IllegalStateException("FragmentManager is already executing transactions");
            }
            var ran = false;
            _executing = true;
            try
            {
                while (_pending.Count > 0 && !_destroyed)
                {
                    var transaction = _pending[0];
                    _pending.RemoveAt(0);
                    transaction.Execute();
                    if (transaction.OnBackStack)
                    {
                        _backStack.Add(transaction);
                    }
                    ran = true;
                }
            }
            finally
            {
                _executing = false;
            }
            return ran;
        }

        /// <summary>Undoes the last back-stack transaction now; false when the back stack is empty.</summary>
        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (_backStack.Count == 0)
            {
                return false;
            }
            var last = _backStack[_backStack.Count - 1];
            _backStack.RemoveAt(_backStack.Count - 1);
            last.Reverse();
            return true;
        }

        internal int Enqueue(FragmentTransaction transaction, bool allowStateLoss)
        {
            if (_destroyed)
            {
                if (allowStateLoss)
                {
                    return -1;
                }
                throw new Java.Lang.IllegalStateException("FragmentManager has been destroyed");
            }
            if (!allowStateLoss && _stateSaved)
            {
                throw new Java.Lang.IllegalStateException("Can not perform this action after onSaveInstanceState");
            }
            _pending.Add(transaction);
            Phone.Post(() =>
            {
                if (!_executing)
                {
                    ExecutePendingTransactions();
                }
            });
            return transaction.OnBackStack ? _backStack.Count + _pending.Count(t => t.OnBackStack) - 1 : -1;
        }

        internal void NoteStateNotSaved() => _stateSaved = false;

        internal void SaveState() => _stateSaved = true;

        /// <summary>The host moved to a new state: every added fragment follows.</summary>
        internal void DispatchState(int state)
        {
            _state = state;
            if (state >= Fragment.ViewCreated && !_executing)
            {
                ExecutePendingTransactions();
            }
            foreach (var fragment in _added.ToList())
            {
                MoveToState(fragment, _state);
            }
        }

        internal void DispatchDestroy()
        {
            _state = Fragment.Initializing;
            foreach (var fragment in _added.ToList())
            {
                MoveToState(fragment, Fragment.Initializing);
            }
            _pending.Clear();
            _destroyed = true;
        }

        internal bool IsDestroyed => _destroyed;

        internal void Add(Fragment fragment)
        {
            if (_added.Contains(fragment))
            {
                throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment);
            }
            fragment.Manager = this;
            _added.Add(fragment);
            MoveToState(fragment, _state);
        }

        /// <summary>Removes the fragment: its view goes; it is destroyed unless a back-stack entry keeps it.</summary>
        internal void Remove(Fragment fragment, bool keep)
        {
            if (!_added.Remove(fragment))
            {
                return;
            }
            MoveToState(fragment, keep ? Fragment.Created : Fragment.Initializing);
        }

        internal void SetHidden(Fragment fragment, bool hidden)
        {
            if (fragment.IsHidden == hidden)
            {
                return;
            }
            fragment.IsHidden = hidden;
            if (fragment.View != null)
            {
                fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            }
            fragment.OnHiddenChanged(hidden);
        }

        private void MoveToState(Fragment f, int target)
        {
            while (f.State < target)
            {
                switch (f.State)
                {
                    // Upward moves call only the callbacks shown. AndroidX also calls onAttach
                    // before OnCreate and onViewCreated after OnCreateView, and it passes the
                    // saved state where this stub always passes null.
                    case Fragment.Initializing:
                        f.Manager = this;
                        f.DropDestroyedChildManager();
                        f.State = Fragment.Created;
                        f.OnCreate(null);
                        f.ChildManagerIfAny?.DispatchState(Fragment.Created);
                        break;
                    case Fragment.Created:
                        CreateView(f);
                        f.State = Fragment.ViewCreated;
                        f.ChildManagerIfAny?.DispatchState(Fragment.ViewCreated);
                        break;
                    case Fragment.ViewCreated:
                        f.State = Fragment.Started;
                        f.OnStart();
                        f.ChildManagerIfAny?.DispatchState(Fragment.Started);
                        break;
                    case Fragment.Started:
                        f.State = Fragment.Resumed;
                        f.OnResume();
                        f.ChildManagerIfAny?.DispatchState(Fragment.Resumed);
                        break;
                }
            }
            while (f.State > target)
            {
                switch (f.State)
                {
                    case Fragment.Resumed:
                        f.ChildManagerIfAny?.DispatchState(Fragment.Started);
                        f.State = Fragment.Started;
                        f.OnPause();
                        break;
                    case Fragment.Started:
                        f.ChildManagerIfAny?.DispatchState(Fragment.ViewCreated);
                        f.State = Fragment.ViewCreated;
                        f.OnStop();
                        break;
                    case Fragment.ViewCreated:
                        f.ChildManagerIfAny?.DispatchState(Fragment.Created);
                        f.State = Fragment.Created;
                        f.OnDestroyView();
                        (f.View?.Parent as ViewGroup)?.RemoveView(f.View);
                        f.View = null;
                        break;
                    case Fragment.Created:
                        f.ChildManagerIfAny?.DispatchDestroy();
                        f.State = Fragment.Initializing;
                        f.OnDestroy();
                        if (!_added.Contains(f))
                        {
                            // AndroidX also calls onDetach at this point; this stub has no such
                            // callback.
                            f.Manager = null;
                        }
                        break;
                }
            }
        }

        private void CreateView(Fragment f)
        {
            ViewGroup container = null;
            if (f.Id != 0)
            {
                var views = _parent != null ? _parent.View : HostActivity.Window.DecorView;
                container = views?.FindViewById(f.Id) as ViewGroup
                    ?? throw new Java.Lang.IllegalArgumentException(
                        $"No view found for id 0x{f.Id:x} ({AppResources.ResourceName(f.Id) ?? "unknown"}) for fragment {f}");
            }
            var view = f.OnCreateView(LayoutInflater.From(HostActivity), container, null);
            f.View = view;
            if (view != null)
            {
                if (f.IsHidden)
                {
                    view.Visibility = ViewStates.Gone;
                }
                container?.AddView(view);
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private enum Op { Add, Remove, Show, Hide }

        private readonly FragmentManager _manager;
        private readonly List<(Op Op, Fragment Fragment)> _ops = new List<(Op, Fragment)>();
        private bool _committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        internal bool OnBackStack { get; private set; }

        internal IEnumerable<Fragment> Fragments => _ops.Select(o => o.Fragment);

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            if (fragment == null)
            {
                throw new ArgumentNullException(nameof(fragment));
            }
            if (tag != null && fragment.Tag != null && fragment.Tag != tag)
            {
                throw new Java.Lang.IllegalStateException($"Can't change tag of fragment {fragment}: was {fragment.Tag} now {tag}");
            }
            // Here only an already added fragment is refused a new container. AndroidX refuses any
            // non-zero container id that differs from the one the fragment already has, whether it
            // is added or not.
            if (containerViewId != 0 && fragment.Id != 0 && fragment.Id != containerViewId && fragment.IsAdded)
            {
                throw new Java.Lang.IllegalStateException($"Can't change container ID of fragment {fragment}");
            }
            fragment.Tag = tag ?? fragment.Tag;
            // Overwritten even by 0; AndroidX keeps the old container id when 0 is passed.
            fragment.Id = containerViewId;
            _ops.Add((Op.Add, fragment));
            return this;
        }

        /// <summary>Removes the fragments in the container (when the transaction runs), then adds this one.</summary>
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        /// <summary>
        /// No check of the container id here; AndroidX's replace throws IllegalArgumentException
        /// when it is 0.
        /// </summary>
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            _ops.Add((Op.Remove, new ReplaceMarker(containerViewId)));
            return Add(containerViewId, fragment, tag);
        }

        public FragmentTransaction Remove(Fragment fragment) => Operation(Op.Remove, fragment);

        public FragmentTransaction Show(Fragment fragment) => Operation(Op.Show, fragment);

        public FragmentTransaction Hide(Fragment fragment) => Operation(Op.Hide, fragment);

        /// <summary>
        /// The name is ignored here. AndroidX keeps it for popBackStack by name, and it throws
        /// IllegalStateException when adding to the back stack was disallowed.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name)
        {
            OnBackStack = true;
            return this;
        }

        public int Commit() => CommitInternal(false);

        public int CommitAllowingStateLoss() => CommitInternal(true);

        private FragmentTransaction Operation(Op op, Fragment fragment)
        {
            _ops.Add((op, fragment ?? throw new ArgumentNullException(nameof(fragment))));
            return this;
        }

        private int CommitInternal(bool allowStateLoss)
        {
            if (_committed)
            {
                throw new Java.Lang.IllegalStateException("commit already called");
            }
            _committed = true;
            return _manager.Enqueue(this, allowStateLoss);
        }

        internal void Execute()
        {
            for (var i = 0; i < _ops.Count; i++)
            {
                var (op, fragment) = _ops[i];
                switch (op)
                {
                    case Op.Add:
                        _manager.Add(fragment);
                        break;
                    case Op.Remove when fragment is ReplaceMarker marker:
                        var replaced = _manager.Added.Where(f => f.Id == marker.Container).ToList();
                        _ops.RemoveAt(i);
                        _ops.InsertRange(i, replaced.Select(f => (Op.Remove, f)));
                        i += replaced.Count - 1;
                        foreach (var f in replaced)
                        {
                            _manager.Remove(f, OnBackStack);
                        }
                        break;
                    case Op.Remove:
                        _manager.Remove(fragment, OnBackStack);
                        break;
                    case Op.Show:
                        _manager.SetHidden(fragment, false);
                        break;
                    case Op.Hide:
                        _manager.SetHidden(fragment, true);
                        break;
                }
            }
        }

        /// <summary>The back key undoes the transaction: added fragments go, removed ones come back, hidden ones show.</summary>
        internal void Reverse()
        {
            for (var i = _ops.Count - 1; i >= 0; i--)
            {
                var (op, fragment) = _ops[i];
                switch (op)
                {
                    case Op.Add:
                        _manager.Remove(fragment, keep: false);
                        break;
                    case Op.Remove:
                        _manager.Add(fragment);
                        break;
                    case Op.Show:
                        _manager.SetHidden(fragment, true);
                        break;
                    case Op.Hide:
                        _manager.SetHidden(fragment, false);
                        break;
                }
            }
        }

        /// <summary>Stands for "the fragments in this container" until a Replace runs.</summary>
        private sealed class ReplaceMarker : Fragment
        {
            public ReplaceMarker(int container)
            {
                Container = container;
            }

            public int Container { get; }
        }
    }
}

namespace AndroidX.AppCompat.App
{
    /// <summary>
    /// Adds nothing to FragmentActivity in this stub; the AndroidX class also supplies the support
    /// action bar and the AppCompat delegate.
    /// </summary>
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity()
        {
        }

        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
