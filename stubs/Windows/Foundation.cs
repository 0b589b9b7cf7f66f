// Stand-in for the Windows Runtime (the UWP host): Windows.Foundation over .NET tasks.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    public interface IStringable
    {
        string ToString();
    }

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public interface IAsyncAction
    {
        Task AsTask();
        TaskAwaiter GetAwaiter();
    }

    public interface IAsyncOperation<TResult>
    {
        Task<TResult> AsTask();
        TaskAwaiter<TResult> GetAwaiter();
    }

    internal sealed class AsyncAction : IAsyncAction
    {
        private readonly Task _task;
        public AsyncAction(Task task) { _task = task; }
        public Task AsTask() { return _task; }
        public TaskAwaiter GetAwaiter() { return _task.GetAwaiter(); }
    }

    internal sealed class AsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        private readonly Task<TResult> _task;
        public AsyncOperation(Task<TResult> task) { _task = task; }
        public Task<TResult> AsTask() { return _task; }
        public TaskAwaiter<TResult> GetAwaiter() { return _task.GetAwaiter(); }
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        public static Task AsTask(this global::Windows.Foundation.IAsyncAction source, Threading.CancellationToken cancellationToken)
        {
            // Cancelling the token here only stops the wait; the operation keeps running. The
            // library's AsTask with a token also cancels the underlying operation.
            return source.AsTask().WaitAsync(cancellationToken);
        }

        public static Task<TResult> AsTask<TResult>(this global::Windows.Foundation.IAsyncOperation<TResult> source, Threading.CancellationToken cancellationToken)
        {
            return source.AsTask().WaitAsync(cancellationToken);
        }

        public static global::Windows.Foundation.IAsyncAction AsAsyncAction(this Task source)
        {
            return new global::Windows.Foundation.AsyncAction(source);
        }

        public static global::Windows.Foundation.IAsyncOperation<TResult> AsAsyncOperation<TResult>(this Task<TResult> source)
        {
            return new global::Windows.Foundation.AsyncOperation<TResult>(source);
        }
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ReadOnlyArrayAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class WriteOnlyArrayAttribute : Attribute
    {
    }
}

namespace Windows.Foundation
{
    public interface IAsyncOperationWithProgress<TResult, TProgress>
    {
        Task<TResult> AsTask();
        TaskAwaiter<TResult> GetAwaiter();
    }
}

namespace Windows.Foundation
{
    /// <summary>The WinRT date and time: 100-ns intervals since 1601-01-01 UTC.</summary>
    public struct DateTime
    {
        public long UniversalTime;
    }
}

namespace Windows.Foundation
{
    internal sealed class AsyncOperationWithProgress<TResult, TProgress> : IAsyncOperationWithProgress<TResult, TProgress>
    {
        private readonly Task<TResult> _task;
        public AsyncOperationWithProgress(Task<TResult> task) { _task = task; }
        public Task<TResult> AsTask() { return _task; }
        public TaskAwaiter<TResult> GetAwaiter() { return _task.GetAwaiter(); }
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class AsyncInfo
    {
        public static global::Windows.Foundation.IAsyncOperationWithProgress<TResult, TProgress> Run<TResult, TProgress>(Func<Threading.CancellationToken, IProgress<TProgress>, Task<TResult>> taskProvider)
        {
            // The provider gets CancellationToken.None and a Progress that no one listens to, so
            // it cannot be cancelled and its reports go nowhere. The library's AsyncInfo.Run ties
            // the token to the operation's Cancel and forwards progress to the operation's
            // handler.
            return new global::Windows.Foundation.AsyncOperationWithProgress<TResult, TProgress>(taskProvider(Threading.CancellationToken.None, new Progress<TProgress>()));
        }
    }
}
