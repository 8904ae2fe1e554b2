/*
 * Stand-in for the framework's automation helpers (torneTec.PlatformBase): STAInvoker moves a call made
 * on another thread onto the thread that created the object, AutomationFlag marks the calls that come
 * from automation, and GenericEnumeratorWrapper hands a collection's enumerator to automation clients.
 */
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace torneTec.Common.Automation
{
    /// <summary>
    /// Runs calls on the thread that created it, through that thread's <see cref="SynchronizationContext"/>.
    /// </summary>
    public class STAInvoker
    {
        #region Delegates

        public delegate T STACallWrapper<T>();

        public delegate TResult STACallWrapper<TResult, T1>(T1 arg);

        public delegate void STACallWrapperVoid();

        public delegate void STACallWrapperVoid<T>(T arg);

        #endregion

        #region Members

        private readonly Thread m_thread = Thread.CurrentThread;

        private readonly SynchronizationContext m_context = SynchronizationContext.Current;

        #endregion

        /// <summary>
        /// Gets whether the caller is on another thread than the creator, which has a synchronization context.
        /// </summary>
        public bool InvokeRequired
        {
            get { return m_context != null && Thread.CurrentThread != m_thread; }
        }

        public T Call<T>(STACallWrapper<T> method)
        {
            return Send(() => method());
        }

        public TResult Call<TResult, T1>(STACallWrapper<TResult, T1> method, T1 arg)
        {
            return Send(() => method(arg));
        }

        public void Call(STACallWrapperVoid method)
        {
            Send(() => { method(); return true; });
        }

        public void Call<T>(STACallWrapperVoid<T> method, T arg)
        {
            Send(() => { method(arg); return true; });
        }

        /// <summary>
        /// Runs the call on the creator's context and hands back its result or its exception.
        /// </summary>
        private T Send<T>(Func<T> call)
        {
            T result = default(T);
            ExceptionDispatchInfo error = null;
            m_context.Send(delegate
            {
                try
                {
                    result = call();
                }
                catch (Exception ex)
                {
                    error = ExceptionDispatchInfo.Capture(ex);
                }
            }, null);
            if (error != null)
                error.Throw();
            return result;
        }
    }

    /// <summary>
    /// Marks the current thread as automated for the scope of a using block.
    /// </summary>
    public class AutomationFlag : IDisposable
    {
        [ThreadStatic]
        private static bool t_automated;

        private readonly bool m_previous;

        public AutomationFlag(bool automated)
        {
            m_previous = t_automated;
            t_automated = automated;
        }

        /// <summary>
        /// Gets whether the current call comes from automation.
        /// </summary>
        internal static bool IsAutomated
        {
            get { return t_automated; }
        }

        public void Dispose()
        {
            t_automated = m_previous;
        }
    }
}

namespace torneTec.Common.Types.Automation
{
    /// <summary>
    /// Hands an enumerator to automation clients.
    /// </summary>
    public class GenericEnumeratorWrapper : IEnumerator
    {
        private readonly IEnumerator m_inner;

        public GenericEnumeratorWrapper(IEnumerator inner)
        {
            m_inner = inner;
        }

        public object Current
        {
            get { return m_inner.Current; }
        }

        public bool MoveNext()
        {
            return m_inner.MoveNext();
        }

        public void Reset()
        {
            m_inner.Reset();
        }
    }
}
