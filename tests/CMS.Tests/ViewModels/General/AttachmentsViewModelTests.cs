/*
 * Tests AttachmentsViewModel the way the projects module opens it. Two attachments are stored from
 * one temporary file on a DirectoryFileServer. One is deleted and the other renamed in the dialog,
 * then both the stored files and the database rows are checked after SaveChanges.
 */
using System.IO;
using System.Linq;
using CMS.Controllers.Projects;
using CMS.Model;
using CMS.Tests.Controllers;
using CMS.ViewModels.General;
using Xunit;

namespace CMS.Tests.ViewModels.General
{
	public class AttachmentsViewModelTests
	{
		[SkippableFact]
		public void AttachmentsDeletedAndRenamedInTheDialogAreSavedWithTheItem()
		{
			using var database = new ClientDatabase();
			// Attachment files are kept by DirectoryFileServer, and Holds checks at the end
			// whether a file is still stored.
			DirectoryFileServer.Use(database.Connection);
			var fileName = Path.GetTempFileName();
			File.WriteAllText(fileName, "contract");
			// As the projects module opens the dialog: the project of a controller of its own.
			using var controller = new ProjectsController("admin");
			var project = controller.GetProject(database.ProjectID);
			var kept = controller.AddAttachment(project, fileName);
			// The same file is added twice, which gives two attachments with separate stored
			// files.
			var deleted = controller.AddAttachment(project, fileName);
			Assert.True(controller.SaveChanges());
			// The source file is removed after saving, so the dialog can only work with the stored
			// copies.
			File.Delete(fileName);

			using (var viewModel = new AttachmentsViewModel<Project, ProjectAttachment>(project, controller))
			{
				Assert.Equal(2, viewModel.Attachments.Count);
				// Delete is disabled until an attachment is selected.
				Assert.False(viewModel.DeleteAttachmentCommand.CanExecute(null));
				viewModel.CurrentAttachment = deleted;
				using (YesAnswer.Begin())
				{
					viewModel.DeleteAttachmentCommand.Execute(null);
				}
				// As the attachment data dialog edits it.
				Assert.Same(kept, Assert.Single(viewModel.Attachments));
				kept.FileName = "Contract.pdf";
				viewModel.SaveChanges();
			}

			// After SaveChanges the deleted attachment's file is gone from the file server, while
			// the kept one's file remains.
			Assert.False(DirectoryFileServer.Holds(deleted.GUID.Value));
			Assert.True(DirectoryFileServer.Holds(kept.GUID.Value));
			using var context = database.CreateContext();
			Assert.Equal("Contract.pdf", context.Set<ProjectAttachment>().Single().FileName);
		}
	}
}
