// Stand-in for the maker's IXVOTIA.Common library (IXVOTIA.Common.Utility.EventDelegate and
// CallerUtility), which it replaces. It hands the work on to plain .NET: System.Delegate,
// System.Threading.Interlocked and System.Linq.Expressions.
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace IXVOTIA.Common.Utility
{
    /// <summary>
    /// Helpers for event accessors and for raising events held as plain Delegate values.
    /// </summary>
    public static class EventDelegate
    {
        /// <summary>
        /// Adds value to the delegate in field, thread-safely (the way compiler-made event accessors do).
        /// </summary>
        public static void AddDelegate(ref EventHandler field, EventHandler value) => Change(ref field, value, true);

        /// <summary>Removes value from the delegate in field, thread-safely.</summary>
        public static void RemoveDelegate(ref EventHandler field, EventHandler value) => Change(ref field, value, false);

        /// <summary>
        /// Adds value to the delegate in field, thread-safely. TEventArgs may be any type, interfaces included.
        /// </summary>
        public static void AddDelegate<TEventArgs>(ref EventHandler<TEventArgs> field, EventHandler<TEventArgs> value) => Change(ref field, value, true);

        /// <summary>Removes value from the delegate in field, thread-safely.</summary>
        public static void RemoveDelegate<TEventArgs>(ref EventHandler<TEventArgs> field, EventHandler<TEventArgs> value) => Change(ref field, value, false);

        /// <summary>
        /// Calls every handler in the invocation list of handler, in order and on this thread, with
        /// (sender, args). A null handler does nothing. Handlers may change args, and callers read it
        /// afterwards. An exception thrown by a handler reaches the caller as it was thrown.
        /// </summary>
        /// <param name="reserved">Not used; callers pass null.</param>
        public static void NotifyEventHander(this Delegate handler, object sender, object args, object reserved = null)
        {
            if (handler == null)
                return;

            foreach (var single in handler.GetInvocationList())
            {
                if (single is EventHandler plain && (args == null || args is EventArgs))
                {
                    plain(sender, (EventArgs)args);
                    continue;
                }
                try
                {
                    single.DynamicInvoke(sender, args);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }

        private static void Change<TDelegate>(ref TDelegate field, TDelegate value, bool add) where TDelegate : Delegate
        {
            TDelegate current = field, seen;
            do
            {
                seen = current;
                var next = (TDelegate)(add ? Delegate.Combine(seen, value) : Delegate.Remove(seen, value));
                current = Interlocked.CompareExchange(ref field, next, seen);
            }
            while (!ReferenceEquals(current, seen));
        }
    }

    /// <summary>
    /// Names the member a lambda reads, for argument checks: () =&gt; option gives "option",
    /// () =&gt; option.Workspace gives "Workspace".
    /// </summary>
    public static class CallerUtility
    {
        /// <summary>The name of the last member, variable or method the lambda body reads.</summary>
        public static string GetMemberName<T>(Expression<Func<T>> expression)
        {
            if (expression == null)
                throw new ArgumentNullException(nameof(expression));

            Expression body = expression.Body;
            while (body is UnaryExpression unary && unary.Operand != null)
                body = unary.Operand;

            switch (body)
            {
                case MemberExpression member: return member.Member.Name;
                case MethodCallExpression call: return call.Method.Name;
                case ParameterExpression parameter: return parameter.Name;
                default: return body.ToString();
            }
        }
    }

    /// <summary>The same as CallerUtility.GetMemberName, with the type given on the class.</summary>
    public static class CallerUtility<T>
    {
        /// <summary>The name of the last member, variable or method the lambda body reads.</summary>
        public static string GetMemberName(Expression<Func<T>> expression) => CallerUtility.GetMemberName(expression);
    }
}
