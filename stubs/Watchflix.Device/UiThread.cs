// Stand-in for a phone's UI thread: one queue of work, pumped by the thread that drives the
// device, on which Forms calls, timers and the app's async continuations run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Watchflix.Device
{
    public class UiThread : SynchronizationContext, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int operations;
        int requests;

        public UiThread()
        {
            DiagnosticListener.AllListeners.Subscribe(this);
        }

        public Thread Thread { get; set; } = Thread.CurrentThread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => d(state);

        public override SynchronizationContext CreateCopy() => this;

        // async void methods started here count as work in progress until they end.
        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>
        /// Runs queued work until nothing is queued, no async void method and no HTTP request is
        /// running (unless the app waits on the user) and it stayed so for a tenth of a second.
        /// </summary>
        public void Settle(Func<bool> waitsOnUser)
        {
            var quiet = Stopwatch.StartNew();
            var total = Stopwatch.StartNew();
            while (total.ElapsedMilliseconds < 20000)
            {
                if (queue.TryTake(out var work, 10))
                {
                    try { work(); }
                    catch (Exception e) { Console.Error.WriteLine("unhandled: " + e); }
                    quiet.Restart();
                }
                else if ((operations > 0 || requests > 0) && !waitsOnUser())
                    quiet.Restart();
                else if (quiet.ElapsedMilliseconds > 100)
                    return;
            }
        }

        // HTTP requests in flight, from the framework's own diagnostic events.
        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref requests);
            if (value.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref requests);
        }

        void IObserver<DiagnosticListener>.OnCompleted() { }
        void IObserver<DiagnosticListener>.OnError(Exception error) { }
        void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
        void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }
    }
}
