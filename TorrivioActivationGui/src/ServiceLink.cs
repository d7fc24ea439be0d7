/*
 * Connects a GUI to a remoting service by registering a callback object with it, and raises that
 * side's notifications as events on the thread that created the link. ConnectAsync runs
 * ConnectWorker through a delegate's BeginInvoke, retrying Connect until it succeeds or
 * CancelAsync sets the cancelled flag. ConnectAsyncCallback then posts ConnectCompleted back to
 * the captured SynchronizationContext. The internal callback members marshal onto that same
 * context: reminder notifications are posted without waiting, while Close and the window-open
 * query are sent synchronously so the caller waits. Dispose unregisters the callback object from
 * the service.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Runtime.Remoting.Messaging;

namespace Torrivio.Activation.Gui
{
	public class ServiceLink : IDisposable
	{
		private SynchronizationContext _syncContext;
		private Remoteable _remoteable;
		private volatile bool _isBusy;
		private volatile bool _cancelled;
		private IAsyncResult _ar;

		public ServiceLink()
		{
			// Every event is marshalled through this context, so creating the link on a thread
			// without one throws instead of failing later.
			_syncContext = SynchronizationContext.Current;
			if (_syncContext == null)
			{
				throw new InvalidOperationException();
			}
			_remoteable = new Remoteable(this);
		}

		~ServiceLink()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Only an explicit Dispose unregisters from the service, and any failure during
			// removal is swallowed; the finalizer path does nothing.
			if (disposing)
			{
				if (Service != null)
				{
					try
					{
						Service.RemoveGui(_remoteable);
					}
					catch
					{
					}
				}
			}
		}

		public IService Service
		{
			get;
			private set;
		}

		public event AsyncCompletedEventHandler ConnectCompleted;

		private void ConnectAsyncCallback(IAsyncResult ar)
		{
			AsyncResult result = (AsyncResult)ar;
			ConnectWorkerDelegate worker = (ConnectWorkerDelegate)result.AsyncDelegate;
			// EndInvoke is called exactly once here, which is why CancelAsync only waits on the
			// handle.
			worker.EndInvoke(ar);
			_isBusy = false;

			_syncContext.Post(
				delegate(object state)
				{
					// A cancelled run clears Service even if Connect had just succeeded, so
					// handlers see no service together with Cancelled set to true.
					if (_cancelled)
						Service = null;
					OnConnectCompleted(new AsyncCompletedEventArgs(null, _cancelled, null));
				}, null);
		}

		private delegate void ConnectWorkerDelegate();
		private ConnectWorkerDelegate _worker;

		private void ConnectWorker()
		{
			// After each failure the wait is split into 100 sleeps of 100 ms, so a cancel is
			// noticed within about 100 ms rather than after the full 10 seconds.
			while (!_cancelled)
			{
				try
				{
					Connect();
					break;
				}
				catch
				{
					// Try again in 10 seconds
					for (int i = 0; i < 100 && !_cancelled; ++i)
						Thread.Sleep(100);
				}
			}
		}

		protected void OnConnectCompleted(AsyncCompletedEventArgs e)
		{
			if (ConnectCompleted != null)
			{
				ConnectCompleted(this, e);
			}
		}

		public void Connect()
		{
			Service = RemotingUtils.GetServerObject<IService>("TorrivioSimpleService", "Remoteable.rem");
			try
			{
				// If AddGui throws, Service is reset so no half-connected proxy is left, and the
				// exception reaches ConnectWorker's retry loop.
				Service.AddGui(_remoteable);
			}
			catch
			{
				Service = null;
				throw;
			}
		}

		public void ConnectAsync()
		{
			_cancelled = false;
			_worker = ConnectWorker;
			_isBusy = true;
			// The result is kept so CancelAsync can block on its wait handle.
			_ar = _worker.BeginInvoke(new AsyncCallback(ConnectAsyncCallback), null);
		}

		public void CancelAsync()
		{
			_cancelled = true;
			// Blocks until the worker exits; EndInvoke is left to ConnectAsyncCallback, as it may be called
			// only once. ConnectAsync must have been called first.
			_ar.AsyncWaitHandle.WaitOne();
		}

		public bool IsBusy
		{
			get { return _isBusy; }
		}

		public delegate void ShowReminderEventHandler(object sender, ShowReminderEventArgs e);

		public event ShowReminderEventHandler ShowReminder;

		public class ShowReminderEventArgs : EventArgs
		{
			public bool Expired
			{
				get;
				private set;
			}

			public ShowReminderEventArgs(bool expired)
			{
				Expired = expired;
			}
		}

		protected void OnShowReminder(ShowReminderEventArgs e)
		{
			if (ShowReminder != null)
			{
				ShowReminder(this, e);
			}
		}

		internal void ShowReminderCallback(bool expired)
		{
			_syncContext.Post(
				delegate(object state)
				{
					OnShowReminder(new ShowReminderEventArgs(expired));
				}, null);
		}

		public event EventHandler HideReminder;

		protected void OnHideReminder(EventArgs e)
		{
			if (HideReminder != null)
			{
				HideReminder(this, e);
			}
		}

		internal void HideReminderCallback()
		{
			_syncContext.Post(
				delegate(object state)
				{
					OnHideReminder(EventArgs.Empty);
				}, null);
		}

		public event EventHandler Close;

		protected void OnClose(EventArgs e)
		{
			if (Close != null)
			{
				Close(this, e);
			}
		}

		internal void CloseCallback()
		{
			// Send blocks the calling thread until the Close handlers have run on the context
			// thread.
			_syncContext.Send(
				delegate(object state)
				{
					OnClose(EventArgs.Empty);
				}, null);
		}

		public delegate void IsActivationWindowOpenEventHandler(object sender, IsActivationWindowOpenEventArgs e);

		public event IsActivationWindowOpenEventHandler IsActivationWindowOpen;

		public class IsActivationWindowOpenEventArgs : EventArgs
		{
			public bool Result
			{
				get;
				set;
			}

			public IsActivationWindowOpenEventArgs()
			{
			}
		}

		protected void OnIsActivationWindowOpen(IsActivationWindowOpenEventArgs e)
		{
			if (IsActivationWindowOpen != null)
			{
				IsActivationWindowOpen(this, e);
			}
		}

		internal bool IsActivationWindowOpenCallback
		{
			get
			{
				IsActivationWindowOpenEventArgs e = new IsActivationWindowOpenEventArgs();
				// Send is synchronous, so e.Result holds whatever the handlers set before it is
				// returned; with no handlers it stays false.
				_syncContext.Send(
					delegate(object state)
					{
						OnIsActivationWindowOpen(e);
					}, null);
				return e.Result;
			}
		}
	}
}
