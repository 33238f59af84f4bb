/*
 * Checks that UserNotificationService passes each notification to every listener that isn't
 * suspended, and that the returned answer comes from a listener able to resolve it, not from a
 * plain one.
 */
using System.Collections.Generic;
using CMS.Infrastructure.UserNotifications;
using Xunit;

namespace CMS.Tests.Tools
{
	public class UserNotificationTests
	{
		class Listener : INotificationListener
		{
			public readonly List<string> Messages = new List<string>();
			public bool? Answer;
			public bool IsSuspended { get; set; }
			public bool CanResolve { get; set; }
			public bool? Notify(string message, MessageType type, bool canCancel)
			{
				Messages.Add(type + ": " + message);
				return Answer;
			}
		}

		[Fact]
		public void NotificationReachesActiveListenersAndTheResolverAnswers()
		{
			var service = new UserNotificationService();
			// The plain listener answers true and the suspended one could resolve with true, so a
			// false result can only come from the dialog listener.
			var log = new Listener { Answer = true };
			var suspended = new Listener { IsSuspended = true, CanResolve = true, Answer = true };
			var dialog = new Listener { CanResolve = true, Answer = false };
			service.RegisterListener(log);
			service.RegisterListener(suspended);
			service.RegisterListener(dialog);

			Assert.False(service.Notify("Delete?", MessageType.YesNo));
			// A notification with only a message is typed Error, and the YesNo question arrives as
			// Question, as the recorded texts show.
			service.Notify("failed");

			Assert.Equal(new[] { "Question: Delete?", "Error: failed" }, log.Messages);
			Assert.Empty(suspended.Messages);
			Assert.Equal(log.Messages, dialog.Messages);
		}
	}
}
