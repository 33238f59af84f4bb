using System;
using CMS.Infrastructure.UserNotifications;

namespace CMS.Tests.ViewModels.General
{
	/// <summary>
	/// Answers yes to the questions the view models ask through UserNotificationService, as the
	/// user would in the message box, until disposed.
	/// </summary>
	sealed class YesAnswer : INotificationListener, IDisposable
	{
		static readonly YesAnswer listener = Register();

		static YesAnswer Register()
		{
			var answer = new YesAnswer();
			UserNotificationService.Instance.RegisterListener(answer);
			return answer;
		}

		public static IDisposable Begin()
		{
			listener.IsSuspended = false;
			return listener;
		}

		public bool IsSuspended { get; set; } = true;

		public bool CanResolve => true;

		public bool? Notify(string message, MessageType type, bool canCancel) => true;

		public void Dispose() => IsSuspended = true;
	}
}
