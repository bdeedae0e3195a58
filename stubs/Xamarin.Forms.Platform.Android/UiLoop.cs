// Stand-in for Xamarin.Forms.Platform.Android (not served here): the phone's main (UI) thread, a single loop that runs posted work in order.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
	/// <summary>
	/// The UI thread: one thread running posted callbacks in order, installed as its
	/// SynchronizationContext so awaits in UI code come back to it. It counts running
	/// async-void operations (event handlers) and remembers when work last ran, so the
	/// screen can tell when the app has settled.
	/// </summary>
	sealed class UiLoop : SynchronizationContext
	{
		static readonly object s_lock = new object();
		static UiLoop s_main;

		readonly BlockingCollection<(SendOrPostCallback callback, object state, bool quiet)> _queue = new BlockingCollection<(SendOrPostCallback, object, bool)>();
		readonly Thread _thread;
		readonly Stopwatch _clock = Stopwatch.StartNew();
		int _operations;
		volatile bool _busy;
		long _lastWorkMs;

		/// <summary>Unhandled exceptions from UI work (an async void handler that threw), for the screen to show.</summary>
		internal readonly ConcurrentQueue<Exception> Errors = new ConcurrentQueue<Exception>();

		UiLoop()
		{
			_thread = new Thread(Run) { IsBackground = true, Name = "main" };
			_thread.Start();
		}

		internal static UiLoop Main
		{
			get
			{
				lock (s_lock)
					return s_main ?? (s_main = new UiLoop());
			}
		}

		internal bool IsCurrentThread => Thread.CurrentThread == _thread;
		internal int RunningOperations => Volatile.Read(ref _operations);
		internal bool IsIdle => _queue.Count == 0 && !_busy;
		internal long QuietMs => _clock.ElapsedMilliseconds - Interlocked.Read(ref _lastWorkMs);

		void Run()
		{
			SetSynchronizationContext(this);
			foreach (var (callback, state, quiet) in _queue.GetConsumingEnumerable())
			{
				_busy = true;
				try
				{
					callback(state);
				}
				catch (Exception e)
				{
					Errors.Enqueue(e);
				}
				finally
				{
					if (!quiet)
						Interlocked.Exchange(ref _lastWorkMs, _clock.ElapsedMilliseconds);
					_busy = false;
				}
			}
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			Interlocked.Exchange(ref _lastWorkMs, _clock.ElapsedMilliseconds);
			_queue.Add((d, state, false));
		}

		public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state), false);

		/// <summary>Runs the action on the UI thread and waits for it; <paramref name="quiet"/> work (the screen's own) does not count as app activity.</summary>
		internal void Invoke(Action action, bool quiet)
		{
			if (IsCurrentThread)
			{
				action();
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				_queue.Add((_ =>
				{
					try { action(); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				}, null, quiet));
				done.Wait();
			}
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		internal T Invoke<T>(Func<T> func, bool quiet)
		{
			T result = default;
			Invoke(() => { result = func(); }, quiet);
			return result;
		}

		public override void OperationStarted() => Interlocked.Increment(ref _operations);
		public override void OperationCompleted() => Interlocked.Decrement(ref _operations);
		public override SynchronizationContext CreateCopy() => this;
	}
}
