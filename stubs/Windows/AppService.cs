// Stand-in for the Windows Runtime (the UWP host): Windows.ApplicationModel.AppService routed in process.
// OpenAsync on a client connection starts the task that BackgroundTaskRegistry.RegisterAppService
// names for its AppServiceName, with a server-side connection paired to the client in the task's
// AppServiceTriggerDetails. A message sent on one side raises RequestReceived on the other side
// (on a thread-pool thread); the sender gets the response sent with SendResponseAsync, or Failure
// once the handler has returned and its deferrals are completed without one. Dispose, or the end
// of the task, closes the pair and raises ServiceClosed on the other side.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace Windows.ApplicationModel.AppService
{
    public enum AppServiceConnectionStatus { Success = 0, AppNotInstalled = 1, AppUnavailable = 2, AppServiceUnavailable = 3, Unknown = 4 }

    public enum AppServiceResponseStatus { Success = 0, Failure = 1, ResourceLimitsExceeded = 2, Unknown = 3 }

    public enum AppServiceClosedStatus { Completed = 0, Canceled = 1, ResourceLimitsExceeded = 2, Unknown = 3 }

    public sealed class AppServiceConnection : IDisposable
    {
        private AppServiceConnection _peer;

        public AppServiceConnection()
        {
        }

        public string AppServiceName { get; set; }

        public string PackageFamilyName { get; set; }

        public event TypedEventHandler<AppServiceConnection, AppServiceRequestReceivedEventArgs> RequestReceived;

        public event TypedEventHandler<AppServiceConnection, AppServiceClosedEventArgs> ServiceClosed;

        public IAsyncOperation<AppServiceConnectionStatus> OpenAsync()
        {
            return OpenCoreAsync().AsAsyncOperation();
        }

        private async Task<AppServiceConnectionStatus> OpenCoreAsync()
        {
            // Only AppServiceName picks the task here, and PackageFamilyName is just copied onto
            // the server side. Windows looks the service up in the package that PackageFamilyName
            // names, and reports AppNotInstalled when that package is missing.
            Type taskType = BackgroundTaskRegistry.FindAppService(AppServiceName);
            if (taskType == null)
            {
                return AppServiceConnectionStatus.AppServiceUnavailable;
            }

            AppServiceConnection server = new AppServiceConnection { AppServiceName = AppServiceName, PackageFamilyName = PackageFamilyName };
            server._peer = this;
            _peer = server;

            BackgroundTaskInstance instance = new BackgroundTaskInstance(AppServiceName, new AppServiceTriggerDetails(AppServiceName, server));
            try
            {
                await instance.StartAsync(taskType);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("APPSERVICE " + AppServiceName + " failed to start: " + ex);
                Close(AppServiceClosedStatus.Unknown);
                return AppServiceConnectionStatus.Unknown;
            }

            // The task's end closes the connection.
            _ = instance.Finished.ContinueWith(t => server.Close(AppServiceClosedStatus.Completed), TaskScheduler.Default);
            return AppServiceConnectionStatus.Success;
        }

        public IAsyncOperation<AppServiceResponse> SendMessageAsync(ValueSet message)
        {
            return SendCoreAsync(message).AsAsyncOperation();
        }

        private async Task<AppServiceResponse> SendCoreAsync(ValueSet message)
        {
            AppServiceConnection peer = _peer;
            if (peer == null)
            {
                return new AppServiceResponse(AppServiceResponseStatus.Failure, null);
            }

            AppServiceRequest request = new AppServiceRequest(Copy(message));
            AppServiceRequestReceivedEventArgs args = new AppServiceRequestReceivedEventArgs(request);
            await Task.Run(() =>
            {
                try
                {
                    peer.RequestReceived?.Invoke(peer, args);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("APPSERVICE " + AppServiceName + " request handler failed: " + ex);
                }
                finally
                {
                    args.HandlerReturned();
                }
            });
            return await request.Response;
        }

        /// <summary>Unpairs the two sides and tells the other side.</summary>
        private void Close(AppServiceClosedStatus status)
        {
            AppServiceConnection peer = Interlocked.Exchange(ref _peer, null);
            if (peer == null)
            {
                return;
            }
            Interlocked.CompareExchange(ref peer._peer, null, this);
            Task.Run(() => peer.ServiceClosed?.Invoke(peer, new AppServiceClosedEventArgs(status)));
        }

        public void Dispose()
        {
            Close(AppServiceClosedStatus.Completed);
        }

        /// <summary>
        /// The copy is shallow and accepts values of any type, so both sides share the same value
        /// objects. Windows serializes the set for the other side, which gets its own values, and
        /// rejects value types it cannot serialize.
        /// </summary>
        internal static ValueSet Copy(ValueSet message)
        {
            if (message == null)
            {
                return null;
            }
            ValueSet copy = new ValueSet();
            foreach (KeyValuePair<string, object> pair in message)
            {
                copy.Add(pair.Key, pair.Value);
            }
            return copy;
        }
    }

    public sealed class AppServiceTriggerDetails
    {
        internal AppServiceTriggerDetails(string name, AppServiceConnection appServiceConnection)
        {
            Name = name;
            AppServiceConnection = appServiceConnection;
        }

        public string Name { get; }

        public AppServiceConnection AppServiceConnection { get; }
    }

    public sealed class AppServiceRequestReceivedEventArgs
    {
        private readonly PendingWork _pending;

        internal AppServiceRequestReceivedEventArgs(AppServiceRequest request)
        {
            Request = request;
            _pending = new PendingWork(request.Finish);
        }

        public AppServiceRequest Request { get; }

        public AppServiceDeferral GetDeferral()
        {
            return new AppServiceDeferral(_pending.Add());
        }

        internal void HandlerReturned()
        {
            _pending.Release();
        }
    }

    public sealed class AppServiceDeferral
    {
        private Action _complete;

        internal AppServiceDeferral(Action complete) { _complete = complete; }

        public void Complete()
        {
            Interlocked.Exchange(ref _complete, null)?.Invoke();
        }
    }

    public sealed class AppServiceRequest
    {
        private readonly TaskCompletionSource<AppServiceResponse> _response = new TaskCompletionSource<AppServiceResponse>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal AppServiceRequest(ValueSet message) { Message = message; }

        public ValueSet Message { get; }

        public IAsyncOperation<AppServiceResponseStatus> SendResponseAsync(ValueSet message)
        {
            bool sent = _response.TrySetResult(new AppServiceResponse(AppServiceResponseStatus.Success, AppServiceConnection.Copy(message)));
            return Task.FromResult(sent ? AppServiceResponseStatus.Success : AppServiceResponseStatus.Failure).AsAsyncOperation();
        }

        internal Task<AppServiceResponse> Response { get { return _response.Task; } }

        /// <summary>The request is over: without a response, the sender gets Failure.</summary>
        internal void Finish()
        {
            _response.TrySetResult(new AppServiceResponse(AppServiceResponseStatus.Failure, null));
        }
    }

    public sealed class AppServiceResponse
    {
        internal AppServiceResponse(AppServiceResponseStatus status, ValueSet message)
        {
            Status = status;
            Message = message;
        }

        public AppServiceResponseStatus Status { get; }

        public ValueSet Message { get; }
    }

    public sealed class AppServiceClosedEventArgs
    {
        internal AppServiceClosedEventArgs(AppServiceClosedStatus status) { Status = status; }

        public AppServiceClosedStatus Status { get; }
    }
}
