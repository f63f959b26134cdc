// Stand-in for Silverlight's dispatcher and Deployment: one UI thread that runs posted actions in
// order, with a SynchronizationContext that posts to it.
using System.Collections.Concurrent;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        readonly Action<Exception> failed;

        internal Dispatcher(Action<Exception> failed)
        {
            this.failed = failed;
            thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        /// <summary>
        /// Returns nothing in this stub, while Silverlight's BeginInvoke returns a
        /// DispatcherOperation for the queued call.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            try
            {
                queue.Add(a);
            }
            catch (InvalidOperationException)
            {
                // The app has ended; late work from timers and workers is dropped.
            }
        }

        public bool CheckAccess()
        {
            return Thread.CurrentThread == thread;
        }

        /// <summary>Runs f on the UI thread and waits for its result.</summary>
        internal T Invoke<T>(Func<T> f)
        {
            if (CheckAccess())
            {
                return f();
            }
            T result = default(T);
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                BeginInvoke(() =>
                {
                    try { result = f(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                if (!done.Wait(TimeSpan.FromSeconds(30)))
                {
                    throw new TimeoutException("the UI thread did not answer");
                }
            }
            if (error != null)
            {
                throw new InvalidOperationException(error.Message, error);
            }
            return result;
        }

        internal void Stop()
        {
            queue.CompleteAdding();
        }

        void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(this));
            foreach (Action a in queue.GetConsumingEnumerable())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    failed(e);
                }
            }
        }
    }

    class DispatcherSynchronizationContext : SynchronizationContext
    {
        readonly Dispatcher dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            dispatcher.BeginInvoke(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            dispatcher.Invoke(() => { d(state); return 0; });
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}

namespace System.Windows
{
    public sealed class Deployment
    {
        public static Deployment Current { get; internal set; }

        public System.Windows.Threading.Dispatcher Dispatcher { get; internal set; }
    }
}
