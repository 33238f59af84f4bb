using System;
using CMS.Controllers.Users;
using CMS.Infrastructure.UserNotifications;

namespace CMS.Tests.ViewModels
{
	/// <summary>
	/// A new client database with "admin" logged in, as the dialogs' view models expect, and a
	/// listener that answers every question with yes until disposed.
	/// </summary>
	public sealed class DialogSession : IDisposable, INotificationListener
	{
		public DialogSession()
		{
			using (var users = new UserController())
			{
				users.SetUserData("admin", "admin", null);
			}
			UserNotificationService.Instance.RegisterListener(this);
		}

		public ClientDatabase Database { get; } = new ClientDatabase();

		public bool IsSuspended { get; set; }

		public bool CanResolve => true;

		public bool? Notify(string message, MessageType type, bool canCancel) => true;

		public void Dispose()
		{
			IsSuspended = true;
			Database.Dispose();
		}
	}
}
