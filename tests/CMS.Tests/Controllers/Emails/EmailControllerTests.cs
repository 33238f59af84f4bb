/*
 * Runs the e-mail functions on a fresh client database, with the directory file server holding
 * attachments. The first test sends a mail through the view model to a local SMTP server started
 * for that test, then reads the kept copy through a new controller. The other tests use
 * EmailController alone to save, list, forward and delete mails, the signature and the e-mail
 * lists, and reopen a controller after each save so that the checks read stored data. Dispose
 * resets the file manager factory before dropping the database.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CMS.Controllers.Emails;
using CMS.Controllers.Files;
using CMS.Controllers.Users;
using CMS.Model;
using CMS.Tools.Net;
using CMS.ViewModels.Emails;
using Xunit;

namespace CMS.Tests.Controllers.Emails
{
	/// <summary>
	/// The e-mail jobs: a mail sent through EmailViewModel, and EmailController as EmailsViewModel
	/// and EmailListsViewModel call it, on a database made as the configuration tool makes it; mail
	/// goes to Debian's msmtpd on 127.0.0.1, attachments to a folder as the file server.
	/// </summary>
	public sealed class EmailControllerTests : IDisposable
	{
		/// <summary>
		/// Attachment bytes that each round trip is compared against, byte for byte.
		/// </summary>
		static readonly byte[] content = Encoding.UTF8.GetBytes("Slump 42 cm, 14:10");

		readonly ClientDatabase database = new ClientDatabase();

		public EmailControllerTests()
		{
			DirectoryFileServer.Use(database.Connection);
		}

		public void Dispose()
		{
			// FileManagerFactory.Instance outlives the test; resetting it makes the next test
			// build its file manager from its own connection.
			FileManagerFactory.Instance.Reset();
			database.Dispose();
		}

		[SkippableFact]
		public void MailReachesTheSMTPServerAndIsKept()
		{
			// The connection is pointed at this server's port before any mail is sent.
			using var server = new SmtpServer();
			database.Connection.SMTPServer = "127.0.0.1";
			database.Connection.SMTPPort = server.Port;
			database.Connection.EmailAddress = "site@testfirma.de";
			using (var users = new UserController())
				users.SetUserData("admin", "admin", null);
			// A fresh GUID in the subject lets FindMail pick out this test's mail even if the
			// server holds others.
			var subject = "Slab 3 poured " + Guid.NewGuid();

			// The mail written in the e-mail dialog: sent from the connection's address, replies
			// to the user's.
			using var viewModel = new EmailViewModel();
			viewModel.To = "tanja.test@testfirma.de";
			viewModel.CC = "office@testfirma.de";
			viewModel.BCC = "archive@testfirma.de";
			viewModel.Subject = subject;
			// The new text goes before the body the view model started with, which is kept.
			viewModel.Body = "<p>Slab 3 is poured.</p>" + viewModel.Body;
			viewModel.Attachments.Add(new MailAttachment(content, "slump.txt"));
			viewModel.SendMailCommand.Execute(null);

			Assert.True(viewModel.IsSent);
			var mail = server.FindMail(subject);
			// The first line of the received mail lists the recipients after its first
			// space-separated field; To, CC and BCC all appear and are sorted for comparison.
			Assert.Equal(new[] { "archive@testfirma.de", "office@testfirma.de", "tanja.test@testfirma.de" }, mail.Split('\n')[0].Split(' ').Skip(1).OrderBy(x => x));
			Assert.Contains("From: \"Administrator\" <site@testfirma.de>", mail);
			Assert.Contains("Reply-To: \"Administrator\" <max.muster@testfirma.de>", mail);
			Assert.Contains("slump.txt", mail);
			using var again = new EmailController("admin");
			var email = again.GetEmails().Single();
			// The kept mail stores To and BCC separately, along with the sender's display name.
			Assert.Equal(("tanja.test@testfirma.de", "archive@testfirma.de", "Administrator"), (email.ToAddresses, email.BCCAddresses, email.FromName));
			Assert.Equal(content, again.SaveAttachment(email.Attachments.Single()));
		}

		[SkippableFact]
		public void SentMailsAreListedForwardedAndDeletedAndTheSignatureKept()
		{
			using (var context = database.CreateContext())
			{
				var other = context.Users.Add(new User { UserName = "site" });
				// A mail of another user, which the admin's list must leave out.
				context.Set<Email>().Add(new Email { Subject = "Of another user", Sent = DateTime.Now, User = other });
				context.SaveChanges();
			}
			using (var manager = new EmailController("admin"))
			{
				// EditSignatureCommand.
				manager.SetSignature("<p>Max Muster, site manager</p>");
				manager.SaveChanges();
				// Only the first mail has an attachment; the two are given different sent dates,
				// so the listing order can be checked.
				manager.AddEmail("Plan", "<p>The plan</p>", null, null, "office@testfirma.de", null, null, new DateTime(2026, 1, 5), new[] { new MailAttachment(content, "plan.txt") });
				manager.AddEmail("Dates", "<p>The dates</p>", null, null, "office@testfirma.de", null, null, new DateTime(2026, 2, 1), new MailAttachment[0]);
				manager.SaveChanges();
			}

			Guid id;
			using (var manager = new EmailController("admin"))
			{
				Assert.Equal("<p>Max Muster, site manager</p>", manager.GetSignature());
				var emails = manager.GetEmails();
				// The list holds only the admin's mails, the later sent one first.
				Assert.Equal(new[] { "Dates", "Plan" }, emails.Select(x => x.Subject));
				var attachment = emails[1].Attachments.Single();
				id = attachment.GUID.Value;
				// ForwardEmailCommand, then ShowAttachmentCommand.
				Assert.Equal(content, manager.SaveAttachment(attachment));
				var file = Path.Combine(DirectoryFileServer.Folder, "plan.txt");
				manager.SaveAttachment(attachment, file);
				Assert.Equal(content, File.ReadAllBytes(file));
				File.Delete(file);
				// RemoveEmailCommand.
				manager.DeleteEmail(emails[1]);
				manager.SaveChanges();
			}

			using (var manager = new EmailController("admin"))
				Assert.Equal("Dates", manager.GetEmails().Single().Subject);
			using (var context = database.CreateContext())
				Assert.Empty(context.Set<EmailAttachment>());
			Assert.False(DirectoryFileServer.Holds(id));
		}

		[SkippableFact]
		public void ProjectEmailListsKeepTheirAddresses()
		{
			int projectID;
			using (var context = database.CreateContext())
				projectID = context.Projects.Single().ID;
			using (var manager = new EmailController("admin"))
			{
				Assert.True(manager.CanEditEmailLists());
				// AddEmailListCommand and AddEmailAddressCommand of a project's lists.
				var list = manager.AddEmailList(projectID);
				list.Name = "Site";
				manager.AddEmailListItem(list).EmailAddress = "office@testfirma.de";
				manager.SaveChanges();
				manager.AddEmailList().Name = "Company";
				manager.SaveChanges();
			}

			using (var manager = new EmailController("admin"))
			{
				var list = manager.GetEmailLists(projectID).Single();
				Assert.Equal("office@testfirma.de", list.Items.Single().EmailAddress);
				Assert.Equal("Company", manager.GetEmailLists(null).Single().Name);
				// RemoveEmailListCommand.
				manager.DeleteEmailList(list);
				manager.SaveChanges();
				Assert.Empty(manager.GetEmailLists(projectID));
			}
		}
	}
}
