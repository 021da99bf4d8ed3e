// Stand-in for the WinRT Windows.Foundation async types (not available to net48 on this machine):
// an IAsyncAction / IAsyncOperation<T> is a Task; the Completed handler runs once the Task ends.
using System;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    public enum AsyncStatus { Started = 0, Completed = 1, Canceled = 2, Error = 3 }

    public delegate void AsyncActionCompletedHandler(IAsyncAction asyncInfo, AsyncStatus asyncStatus);
    public delegate void AsyncOperationCompletedHandler<TResult>(IAsyncOperation<TResult> asyncInfo, AsyncStatus asyncStatus);
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public interface IAsyncAction
    {
        AsyncActionCompletedHandler Completed { get; set; }
    }

    public interface IAsyncOperation<TResult>
    {
        AsyncOperationCompletedHandler<TResult> Completed { get; set; }
        TResult GetResults();
    }

    internal sealed class AsyncTask<T> : IAsyncAction, IAsyncOperation<T>
    {
        private readonly Task<T> task;
        private AsyncActionCompletedHandler actionHandler;
        private AsyncOperationCompletedHandler<T> operationHandler;

        internal AsyncTask(Task<T> task) { this.task = task; }

        private AsyncStatus Status
        {
            get
            {
                if (task.IsCanceled) return AsyncStatus.Canceled;
                if (task.IsFaulted) return AsyncStatus.Error;
                return task.IsCompleted ? AsyncStatus.Completed : AsyncStatus.Started;
            }
        }

        AsyncActionCompletedHandler IAsyncAction.Completed
        {
            get { return actionHandler; }
            // Each assignment adds another continuation, so every handler ever set runs, whereas
            // WinRT lets Completed be set only once. If the Task has already ended, the handler
            // runs at once.
            set { actionHandler = value; task.ContinueWith(t => value(this, Status), TaskContinuationOptions.ExecuteSynchronously); }
        }

        AsyncOperationCompletedHandler<T> IAsyncOperation<T>.Completed
        {
            get { return operationHandler; }
            set { operationHandler = value; task.ContinueWith(t => value(this, Status), TaskContinuationOptions.ExecuteSynchronously); }
        }

        /// <summary>
        /// Blocks until the Task ends and rethrows its exception, whereas WinRT's GetResults fails
        /// when called before completion.
        /// </summary>
        public T GetResults() { return task.GetAwaiter().GetResult(); }
    }

    internal static class AsyncTask
    {
        internal static AsyncTask<T> Run<T>(Func<T> work) { return new AsyncTask<T>(Task.Run(work)); }

        internal static AsyncTask<bool> Run(Action work) { return Run(() => { work(); return true; }); }

        internal static AsyncTask<T> Done<T>(Func<T> work)
        {
            TaskCompletionSource<T> done = new TaskCompletionSource<T>();
            try { done.SetResult(work()); }
            catch (Exception e) { done.SetException(e); }
            return new AsyncTask<T>(done.Task);
        }
    }
}
