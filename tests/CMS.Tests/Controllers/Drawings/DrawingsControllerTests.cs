/*
 * Runs DrawingsController against a new client database whose file server is the shared
 * DirectoryFileServer directory, calling it the way the drawings screens do. Most tests use
 * several controllers one after another, so each later controller reads back from the database
 * what an earlier one saved instead of reusing its entities. The Upload helper writes a local file
 * in the test's own temp folder, stores it through the file manager factory, attaches the returned
 * ID to a new drawing's first version and saves. Stored files stay in the shared folder after a
 * test, and Dispose removes only the local folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using CMS.Controllers.Drawings;
using CMS.Controllers.Files;
using CMS.Controllers.Projects;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.Drawings
{
	/// <summary>
	/// The drawings module's jobs through DrawingsController, called as its view models call it.
	/// </summary>
	public sealed class DrawingsControllerTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets a new ClientDatabase and
		/// temp folder, both released in Dispose.
		/// </summary>
		readonly ClientDatabase database = new ClientDatabase();
		/// <summary>
		/// The local folder holds files waiting to be uploaded and receives downloads and exports.
		/// It is separate from the shared folder the file server stores into.
		/// </summary>
		readonly string folder = Directory.CreateTempSubdirectory().FullName;
		readonly int projectID;

		public DrawingsControllerTests()
		{
			// Points the connection at the shared directory and resets the file manager factory,
			// which has to happen before Upload asks the factory for its FileManager.
			DirectoryFileServer.Use(database.Connection);
			using var context = database.CreateContext();
			// Every controller in these tests works on this project, the first one the database
			// holds.
			projectID = context.Projects.First().ID;
		}

		public void Dispose()
		{
			database.Dispose();
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// The user name "admin" is what the history test later reads back as InitiatedBy.
		/// </summary>
		DrawingsController Controller() => new DrawingsController(projectID, "admin");

		/// <summary>
		/// The upload handler of DrawingsViewModel: the file is stored first, then a drawing with a
		/// version holding it is added and saved.
		/// </summary>
		Drawing Upload(DrawingsController controller, string name, string content)
		{
			var fileName = Path.Combine(folder, name);
			File.WriteAllText(fileName, content);
			var id = FileManagerFactory.Instance.FileManager.Upload(fileName);
			var drawing = controller.AddDrawing();
			// For "A-101.pdf" this sets "A-101", the description the tests later use to find
			// drawings.
			drawing.Description = Path.GetFileNameWithoutExtension(fileName);
			var file = controller.AddDrawingFile(controller.AddDrawingVersion(drawing), fileName);
			// Links the drawing file to the content stored under this ID in the shared folder.
			file.GUID = id;
			Assert.True(controller.SaveChanges());
			// The local file is removed once saved, so later reads in the tests come from the file
			// server alone.
			File.Delete(fileName);
			return drawing;
		}

		[SkippableFact]
		public void DrawingsWithVersionsAndChangesAreAddedCopiedEditedAndDeleted()
		{
			// This controller adds one drawing with two versions, the first of them holding two
			// changes, and saves everything in one call.
			using (var controller = Controller())
			{
				var drawing = controller.AddDrawing();
				drawing.Number = "A-1";
				drawing.Description = "Ground floor";
				var first = controller.AddDrawingVersion(drawing);
				first.DrawnBy = "Testfirma";
				controller.AddDrawingChange(first).Employee = "Muster, Max";
				controller.AddDrawingChange(first);
				controller.AddDrawingVersion(drawing).ApprovedBy = "Testfirma";
				Assert.True(controller.SaveChanges());
			}
			using (var controller = Controller())
			{
				// A new controller reads the drawing back from the database, and
				// LoadDrawingDetails fills in the versions the next lines check.
				var drawing = Assert.Single(controller.GetDrawings());
				controller.LoadDrawingDetails(new List<Drawing> { drawing });
				// Versions get indexes in the order they are added, 0 then 1, and the current
				// version is the one added last.
				Assert.Equal("1", drawing.CurrentVersion.Index);
				var first = drawing.Versions.Single(x => x.Index == "0");
				Assert.Equal("Testfirma", first.DrawnBy);
				var changes = controller.GetDrawingChanges(first);
				// OrderBy puts null before "Muster, Max", so the change without an employee comes
				// first in the expected sequence.
				Assert.Equal(new[] { null, "Muster, Max" }, changes.Select(x => x.Employee).OrderBy(x => x));
				controller.DeleteDrawingChange(changes.Single(x => x.Employee == null));

				// The copy keeps the number and the current version's approval, as the next lines
				// check.
				var copy = controller.CopyDrawing(drawing);
				Assert.True(controller.SaveChanges());
				Assert.Equal("A-1", copy.Number);
				Assert.Equal("Testfirma", copy.CurrentVersion.ApprovedBy);

				// Several drawings edited at once get the same value, as in the multi-edit dialog.
				var phase = controller.AddDesignPhase("Draft", "D");
				// Both the original and the copy get the phase; once the original is deleted, only
				// the copy is left to show it.
				controller.GetDrawings().ForEach(x => x.DesignPhase = phase);
				Assert.True(controller.SaveChanges());

				controller.DeleteDrawing(drawing);
				Assert.True(controller.SaveChanges());
			}
			using (var controller = Controller())
			{
				var drawing = Assert.Single(controller.GetDrawings());
				Assert.Equal("Ground floor", drawing.Description);
				Assert.Equal("D", drawing.DesignPhase.Symbol);
				// Only one version remains after the original is deleted, so the saved copy holds
				// a single version.
				Assert.Single(controller.GetDrawingVersions());
			}
			using (var context = database.CreateContext())
			{
				// No changes are stored: neither the deleted drawing's remaining change nor any on
				// the copy.
				Assert.Empty(context.Set<DrawingChange>());
			}
		}

		[SkippableFact]
		public void UploadedFilesBecomeDrawingsWithTheirFile()
		{
			using (var controller = Controller())
			{
				Upload(controller, "A-101.pdf", "plan A-101");
				Upload(controller, "A-102.pdf", "plan A-102");
			}
			using (var controller = Controller())
			{
				var drawings = controller.GetDrawings();
				// The descriptions come from the uploaded file names without their extension.
				Assert.Equal(new[] { "A-101", "A-102" }, drawings.Select(x => x.Description).OrderBy(x => x));
				var file = Assert.Single(drawings.Single(x => x.Description == "A-102").Files);
				Assert.Equal("A-102.pdf", file.FileName);
				Assert.Equal("plan A-102", Encoding.UTF8.GetString(controller.DownloadFile(file)));

				// A saved copy keeps its copied file when later edits are reverted.
				var copy = controller.CopyDrawing(drawings[0]);
				Assert.True(controller.SaveChanges());
				controller.RevertChanges();
				Assert.True(DirectoryFileServer.Holds(copy.CurrentVersion.Files.Single().GUID.Value));
			}
		}

		[SkippableFact]
		public void DrawingFilesDownloadIntoAFolder()
		{
			using var controller = Controller();
			var drawing = Upload(controller, "A-101.pdf", "plan A-101");
			// A file with the same name already sits in the target folder.
			File.WriteAllText(Path.Combine(folder, "A-101.pdf"), "older plan");

			// Called with true, the download leaves the uploaded content in place of the older
			// file.
			controller.DownloadFile(drawing, folder, true);

			Assert.Equal("plan A-101", File.ReadAllText(Path.Combine(folder, "A-101.pdf")));
		}

		[SkippableFact]
		public void SendingsHoldTheirDrawingsAndAnswerOneAnother()
		{
			using (var controller = Controller())
			{
				var drawing = controller.AddDrawing();
				var version = controller.AddDrawingVersion(drawing);
				Assert.True(controller.SaveChanges());
				var outgoing = controller.AddOutgoingSendingItem();
				outgoing.SendingNumber = "T-1";
				outgoing.SentBy = "Testfirma";
				outgoing.SentTo = "Architect";
				// The sending drawing refers to the same version instance added above, found again
				// through GetDrawingVersions.
				Assert.Same(version, controller.AddSendingDrawing(outgoing, Assert.Single(controller.GetDrawingVersions())).DrawingVersion);
				Assert.True(controller.SaveChanges());

				// The incoming item answers the outgoing one: it keeps the sending number and
				// swaps sender and receiver.
				var incoming = controller.AddIncomingSendingItem((OutgoingSendingItem)outgoing);
				Assert.True(controller.SaveChanges());
				Assert.Equal(("T-1", "Architect", "Testfirma"), (incoming.SendingNumber, incoming.SentBy, incoming.SentTo));

				// The answer to the incoming item is deleted before any save, and so is the
				// outgoing item, which leaves only the incoming item stored.
				var cancelled = controller.AddOutgoingSendingItem((IncomingSendingItem)incoming);
				controller.DeleteSendingItem(cancelled);
				controller.DeleteSendingItem(outgoing);
				Assert.True(controller.SaveChanges());
			}
			using (var controller = Controller())
			{
				var incoming = Assert.IsAssignableFrom<IncomingSendingItem>(Assert.Single(controller.GetSendingItems()));
				// The incoming item still holds the drawing that was sent with the deleted
				// outgoing item.
				Assert.Equal(controller.GetDrawings().Single(), Assert.Single(controller.GetSendingDrawings(incoming)).Drawing);
			}
		}

		[SkippableFact]
		public void SentDrawingFilesAreDownloadedForTheEmailAndTheSendingIsRecorded()
		{
			using (var controller = Controller())
			{
				var drawing = Upload(controller, "A-101.pdf", "plan A-101");
				var item = controller.AddOutgoingSendingItem();
				controller.AddSendingDrawing(item, drawing.CurrentVersion);
				Assert.True(controller.SaveChanges());
			}
			using (var controller = Controller())
			{
				var sending = Assert.Single(controller.GetSendingDrawings(Assert.Single(controller.GetSendingItems())));
				var file = Assert.Single(sending.Drawing.Files);
				Assert.Equal("plan A-101", Encoding.UTF8.GetString(controller.DownloadFile(file)));
				// The entry records the controller's user name as its initiator.
				controller.AddHistoryItem(sending.Drawing, "Drawing sent to Architect");
				Assert.True(controller.SaveChanges());
			}
			using (var context = database.CreateContext())
			{
				var entry = context.DrawingHistoryItems.Single();
				Assert.Equal(("Drawing sent to Architect", "admin"), (entry.Text, entry.InitiatedBy));
			}
		}

		[SkippableFact]
		public void OptionsAreSetAndTheLibraryAddsOnlyWhatTheProjectLacks()
		{
			using (var context = database.CreateContext())
			{
				// The library templates are stored directly through a context, outside any
				// project.
				context.DesignPhaseTemplates.Add(new DesignPhaseTemplate { Name = "Draft", Symbol = "D" });
				context.DesignPhaseTemplates.Add(new DesignPhaseTemplate { Name = "Construction", Symbol = "C" });
				context.DrawingTypeTemplates.Add(new DrawingTypeTemplate { Name = "Floor plan", Symbol = "FP" });
				context.SaveChanges();
			}
			List<string> added;
			using (var controller = Controller())
			{
				controller.AddDesigner(controller.GetCompanies().First()).Symbol = "TF";
				var draft = controller.AddDesignPhase("Draft", "D");
				controller.AddDesignState("Released", "R");
				controller.AddDrawingKind("Architecture", "A");
				controller.AddCustomAttribute("Building 1", "B1");
				var drawing = controller.AddDrawing();
				drawing.DesignPhase = draft;
				Assert.True(controller.SaveChanges());

				// Only the library phase the project lacks, C, is added because D already exists,
				// and a second call adds nothing.
				added = controller.AddDesignPhasesFromLibrary().ConvertAll(x => x.Symbol);
				Assert.Contains("C", added);
				Assert.DoesNotContain("D", added);
				Assert.Empty(controller.AddDesignPhasesFromLibrary());
				Assert.Contains("FP", controller.AddDrawingTypesFromLibrary().Select(x => x.Symbol));
				// Deleting the phase a drawing uses leaves that drawing without a phase after the
				// save.
				controller.DeleteDesignPhase(draft);
				Assert.True(controller.SaveChanges());
			}
			using (var controller = Controller())
			{
				Assert.Equal("TF", Assert.Single(controller.GetDesigners()).Symbol);
				var phases = controller.GetDesignPhases();
				// Only the phases added from the library remain, in the same order, and the first
				// of them has Order 1.
				Assert.Equal(added, phases.Select(x => x.Symbol));
				Assert.Equal(1, phases[0].Order);
				Assert.Equal("R", Assert.Single(controller.GetDesignStates()).Symbol);
				Assert.Equal("A", Assert.Single(controller.GetDrawingKinds()).Symbol);
				Assert.Contains(controller.GetDrawingTypes(), x => x.Symbol == "FP");
				Assert.Equal("B1", Assert.Single(controller.GetCustomAttributes()).Symbol);
				Assert.Null(controller.GetDrawings().Single().DesignPhase);
			}
		}

		[SkippableFact]
		public void OptionsAreCopiedFromAnotherProject()
		{
			int otherID;
			using (var context = database.CreateContext())
			{
				var other = new Project { Name = "Other project", DesignPhasesName = "Phases" };
				other.DesignPhases.Add(new DesignPhase { Name = "Draft", Symbol = "D" });
				other.DrawingKinds.Add(new DrawingKind { Name = "Architecture", Symbol = "A" });
				context.Projects.Add(other);
				context.SaveChanges();
				otherID = other.ID;
			}
			// The options dialog copies through its own controller, saves, and reloads its lists.
			using (var options = new ProjectOptionsController(projectID, "admin"))
			{
				// With these flags, the copy brings over the other project's design phases, its
				// drawing kinds and the name of its phase list, all of which the drawings
				// controller then reads.
				options.CopyOptionsFromProject(otherID, false, false, true);
				Assert.True(options.SaveChanges());
			}
			using var controller = Controller();

			Assert.Equal("D", Assert.Single(controller.GetDesignPhases()).Symbol);
			Assert.Equal("A", Assert.Single(controller.GetDrawingKinds()).Symbol);
			Assert.Equal("Phases", controller.GetProject(projectID).DesignPhasesName);
		}

		[SkippableFact]
		public void SelectedDrawingsAreArchivedWithEveryVersionIntoAFolderOrAZipFile()
		{
			using var controller = Controller();
			var drawing = Upload(controller, "A-101.pdf", "plan A-101");
			drawing.Number = "A-101";
			var id = FileManagerFactory.Instance.FileManager.Upload(Encoding.UTF8.GetBytes("plan A-101, index 1"));
			// This second version is not saved here; the SaveChanges inside the next Upload stores
			// it together with the number set above.
			controller.AddDrawingVersion(drawing).Files.Add(new DrawingFile { FileName = "A-101.pdf", GUID = id });
			Upload(controller, "A-102.pdf", "plan A-102");

			// Passing false writes folders under the target and passing true writes one zip file
			// named after the project; only the drawing passed in is exported.
			controller.ExportAllDrawings(folder, false, new[] { drawing });
			controller.ExportAllDrawings(folder, true, new[] { drawing });

			// Each file goes under the drawing number, then the version index, then its file name,
			// so A-101 gets the folders 0 and 1.
			Assert.Equal("plan A-101", File.ReadAllText(Path.Combine(folder, "A-101", "0", "A-101.pdf")));
			Assert.Equal("plan A-101, index 1", File.ReadAllText(Path.Combine(folder, "A-101", "1", "A-101.pdf")));
			Assert.False(Directory.Exists(Path.Combine(folder, "A-102")));
			using var archive = ZipFile.OpenRead(Path.Combine(folder, controller.GetProject(projectID).Name + ".zip"));
			// The zip holds the same paths, written with forward slashes.
			Assert.Equal(new[] { "A-101/0/A-101.pdf", "A-101/1/A-101.pdf" }, archive.Entries.Select(x => x.FullName).OrderBy(x => x));
		}

		[SkippableFact]
		public void DrawingsAreRenumberedByTheProjectsNumberScheme()
		{
			using var controller = Controller();
			var architecture = controller.AddDrawingKind("Architecture", "A");
			var structure = controller.AddDrawingKind("Structure", "S");
			var first = controller.AddDrawing();
			first.DrawingKind = architecture;
			var second = controller.AddDrawing();
			second.DrawingKind = structure;
			var third = controller.AddDrawing();
			third.DrawingKind = architecture;
			// This number was set by hand; renumbering replaces it once the definition is valid.
			third.Number = "manual";
			Assert.True(controller.SaveChanges());
			var project = controller.GetProject(projectID);

			// Unknown or unclosed parts make a definition invalid; renumbering then changes nothing.
			Assert.False(controller.DrawingNumberIsValid(null));
			// {Floor} is not a known part, and in the next definition {DrawingKind is never
			// closed.
			Assert.False(controller.DrawingNumberIsValid("{DrawingKind}-{Floor}"));
			Assert.False(controller.DrawingNumberIsValid("{DrawingKind-{##}"));
			Assert.Null(controller.GetDrawingNumberExample("{Floor}"));
			project.DrawingNumberDefinition = "{Floor}";
			// An invalid definition leaves every number unchanged, and computing a number from it
			// throws FormatException.
			controller.RefreshDrawingsNumbers();
			Assert.Equal("manual", third.Number);
			Assert.Throws<FormatException>(() => controller.GetDrawingNumberFromData(third));

			// The running number counts the drawings that differ in nothing else, in the order they
			// were added; a new drawing comes last.
			project.DrawingNumberDefinition = "P-{DrawingKind}{DesignPhase}-{###}";
			Assert.True(controller.DrawingNumberIsValid(project.DrawingNumberDefinition));
			// The example shows A for the kind, nothing for the unset design phase and 001 for
			// ###.
			Assert.Equal("P-A-001", controller.GetDrawingNumberExample(project.DrawingNumberDefinition));
			controller.RefreshDrawingsNumbers();
			// first and third share kind A and have no phase, so they count 001 and 002; second,
			// of kind S, starts again at 001.
			Assert.Equal(new[] { "P-A-001", "P-S-001", "P-A-002" }, new[] { first.Number, second.Number, third.Number });
			var next = controller.AddDrawing();
			next.DrawingKind = architecture;
			// The unsaved new drawing comes after the three, so it gets 003, while third keeps
			// 002.
			Assert.Equal("P-A-003", controller.GetDrawingNumberFromData(next));
			Assert.Equal("P-A-002", controller.GetDrawingNumberFromData(third));
			// The copy of first is numbered like a new drawing and also gets P-A-003.
			Assert.Equal("P-A-003", controller.CopyDrawing(first).Number);
		}
	}
}
