using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CMS.Controllers;
using CMS.Controllers.QC;
using CMS.Model;
using CMS.Tests.Controllers.Files;
using Xunit;

namespace CMS.Tests.Controllers.QC
{
	/// <summary>
	/// The quality control jobs through QCController as QCViewModel and its dialogs call it (the
	/// server's checks through QCServerHelper from the stand-in stubs/QCServer), on a database made
	/// as the configuration tool makes it (one phase and one trade); then the rules they rest on.
	/// </summary>
	public sealed class QCControllerTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();
		readonly int projectID;

		public QCControllerTests()
		{
			using var context = database.CreateContext();
			projectID = context.Projects.Single().ID;
		}

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void EmptyListOrMatrixTableIsAddedForPhaseAndTrade()
		{
			using var manager = new QCController(projectID, "admin");
			Assert.True(manager.CanEdit());
			// SelectPhaseAndTradeViewModel offers these; the list's editor (QCListViewModel,
			// QCMatrixViewModel) starts the list with its checks in its own controller and saves it,
			// then AddEmptyListCommand/AddMatrixTableCommand read it back.
			var phase = manager.GetQCPhases().Single();
			var trade = manager.GetQCTrades().Single();
			int id;
			using (var editor = new QCController(projectID, "admin"))
			{
				var list = editor.AddQCList(phase.ID, trade.ID);
				list.Name = "Floor 1";
				list.IsMatrix = true;
				editor.AddQCItem(list).Check = "Formwork clean";
				// A check removed again before the save is not stored.
				editor.DeleteQCItem(editor.AddQCItem(list));
				Assert.True(editor.SaveChanges());
				id = list.ID;
			}

			var added = manager.GetQCList(id);

			Assert.True(added.IsMatrix);
			Assert.Same(added, manager.GetQCLists(phase, trade).Single());
			Assert.Equal("Formwork clean", added.QCItems.Single().Check);
		}

		[SkippableFact]
		public void ListIsAddedFromTheTemplateLibrary()
		{
			using (var context = database.CreateContext())
			{
				context.Set<QCTemplate>().Add(new QCTemplate { Check = "Formwork clean", QCPhase = context.QCPhases.First(), QCTrade = context.QCTrades.First() });
				context.Set<QCTemplate>().Add(new QCTemplate { Check = "Joints sealed", QCPhase = context.QCPhases.First(), QCTrade = context.QCTrades.First() });
				context.SaveChanges();
			}
			using (var manager = new QCController(projectID, "admin"))
			{
				// AddQCItemsFromLibraryViewModel.SelectedTemplates, then AddListFromLibraryCommand.
				manager.AddQCList(manager.GetQCTemplates().ToArray());
				manager.SaveChanges();
			}

			using (var manager = new QCController(projectID, "admin"))
			{
				var list = manager.GetQCLists().Single();
				Assert.Equal("Shell construction", list.QCTrade.NameEN);
				Assert.Equal("Execution", list.QCPhase.NameEN);
				Assert.Equal(new[] { "Formwork clean", "Joints sealed" }, manager.GetQCItems(list).Select(x => x.Check));
			}
		}

		[SkippableFact]
		public void ListIsAddedFromTheChecksOfTheQCServer()
		{
			using var server = new QCServerStandIn();
			var helper = new QCServerHelper();
			helper.RequestPassword += (sender, e) => e.Item = Tuple.Create("qc", "qc");
			// GetPhasesAndTradesCommand, then GetItemsCommand for the chosen trade and phase.
			var trade = helper.GetTrades().First(x => x.Name == "Shell construction");
			var phase = helper.GetPhases().First(x => x.Name == "Execution");
			var items = helper.GetQCItems(trade.ID, phase.ID);

			using (var manager = new QCController(projectID, "admin"))
			{
				// AddListFromServerCommand with AddQCItemsFromServerViewModel.SelectedItems.
				manager.AddQCList(items.ToArray());
				manager.SaveChanges();
			}

			using (var manager = new QCController(projectID, "admin"))
			{
				var list = manager.GetQCLists().Single();
				Assert.Equal(trade.ID, list.QCTrade.GUID);
				Assert.Equal(phase.ID, list.QCPhase.GUID);
				Assert.Equal(new[] { "Concrete cover checked", "Reinforcement laid as drawn" }, list.QCItems.Select(x => x.Check).OrderBy(x => x));
			}
		}

		[SkippableFact]
		public void ListsAreCopiedEditedAndDeleted()
		{
			int id = AddList("Floor 1", "Formwork clean", "Joints sealed");
			using (var manager = new QCController(projectID, "admin"))
			{
				// CopyListCommand.
				var copy = manager.CopyQCList(manager.GetQCList(id));
				manager.SaveChanges();
				// EditItemCommand: QCItemViewModel saves the item in its own controller, and the
				// screen reloads it.
				var item = manager.GetQCItems(copy).First();
				using (var editor = new QCController(projectID, "admin"))
				{
					var edited = editor.GetQCItems(editor.GetQCList(copy.ID)).First();
					edited.CheckOK = true;
					edited.Comments = "Checked with the site manager";
					editor.SaveChanges();
				}
				manager.RefreshQCItem(item);
				manager.LoadQCItemDetails(new List<QCItem> { item });
				Assert.True(item.CheckOK);
				// DeleteListCommand on the original.
				manager.DeleteQCList(manager.GetQCList(id));
				manager.SaveChanges();
			}

			using (var manager = new QCController(projectID, "admin"))
			{
				var list = manager.GetQCLists().Single();
				Assert.NotEqual(id, list.ID);
				Assert.Equal("Floor 1", list.Name);
				Assert.Equal(new[] { "Formwork clean", "Joints sealed" }, manager.GetQCItems().Select(x => x.Check));
				Assert.Equal(new bool[] { true, false }, list.QCItems.OrderBy(x => x.ID).Select(x => x.CheckOK));
			}
		}

		[SkippableFact]
		public void ListsAreFoundByPhaseAndTradeOfTheProjectOnly()
		{
			AddList("Shell", "Formwork clean");
			using (var context = database.CreateContext())
			{
				var other = context.Projects.Add(new Project { Name = "Other site" });
				context.SaveChanges();
				context.Set<QCList>().Add(new QCList { ProjectID = other.ID, Name = "Other", QCPhase = context.QCPhases.First(), QCTrade = context.QCTrades.First() });
				context.QCTrades.Add(new QCTrade { NameEN = "Roofing", Order = 2 });
				context.SaveChanges();
			}
			using var manager = new QCController(projectID, "admin");
			var phase = manager.GetQCPhases().Single();
			var trades = manager.GetQCTrades();

			// A phase node alone (no trade), a phase with its trade, a trade without lists, no node.
			Assert.Equal("Shell", manager.GetQCLists(phase, null).Single().Name);
			Assert.Single(manager.GetQCLists(phase, trades[0]));
			Assert.Empty(manager.GetQCLists(phase, trades[1]));
			Assert.Single(manager.GetQCLists());
			Assert.Single(manager.GetQCItems());
		}

		[SkippableFact]
		public void RefreshedListShowsTheEditorsChangesAndDropsUnsavedOnes()
		{
			int id = AddList("Floor 1", "Formwork clean", "Joints sealed");
			using var manager = new QCController(projectID, "admin");
			var list = manager.GetQCList(id);
			list.Name = "Unsaved";
			// EditListCommand: the list's editor renames it, removes and adds items and saves.
			using (var context = database.CreateContext())
			{
				var edited = context.Set<QCList>().Find(id);
				edited.Name = "Floor 2";
				context.QCItems.Remove(edited.QCItems.First(x => x.Check == "Joints sealed"));
				edited.QCItems.Add(new QCItem { Check = "Anchors set" });
				context.SaveChanges();
			}

			manager.RefreshQCList(list);

			Assert.Equal("Floor 2", list.Name);
			Assert.Equal(new[] { "Anchors set", "Formwork clean" }, list.QCItems.Select(x => x.Check).OrderBy(x => x));
			Assert.False(manager.HasChanges());
		}

		[SkippableFact]
		public void QCServerGivesNothingWhenTheLoginFailsOrIsCancelled()
		{
			using var server = new QCServerStandIn();
			var helper = new QCServerHelper();
			var errors = new List<string>();
			helper.Error += (sender, e) => errors.Add(e.Message);
			helper.RequestPassword += (sender, e) => e.Item = Tuple.Create("qc", "wrong");

			Assert.Null(helper.GetTrades());
			Assert.False(helper.HasValidToken);
			Assert.Contains("The user name or password is incorrect.", errors.Single());

			var cancelling = new QCServerHelper();
			cancelling.RequestPassword += (sender, e) => e.Cancel = true;
			Assert.Null(cancelling.GetPhases());
		}

		int AddList(string name, params string[] checks)
		{
			using var context = database.CreateContext();
			var list = new QCList { ProjectID = projectID, Name = name, QCPhase = context.QCPhases.First(), QCTrade = context.QCTrades.First() };
			foreach (var check in checks)
				list.QCItems.Add(new QCItem { Check = check });
			context.Set<QCList>().Add(list);
			context.SaveChanges();
			return list.ID;
		}

		/// <summary>
		/// The stand-in QC server on a free port of 127.0.0.1 with its data file, named in the
		/// program setting QCServer while it runs.
		/// </summary>
		sealed class QCServerStandIn : IDisposable
		{
			readonly QCServer.QCServer server;
			readonly string setting = ProgramSettingsHelper.Settings.QCServer;

			public QCServerStandIn()
			{
				var port = FileManagerTests.FreePort();
				server = new QCServer.QCServer(port, Path.Combine(AppContext.BaseDirectory, "qc.json"));
				ProgramSettingsHelper.Settings.QCServer = "http://127.0.0.1:" + port + "/";
			}

			public void Dispose()
			{
				ProgramSettingsHelper.Settings.QCServer = setting;
				server.Dispose();
			}
		}
	}
}
