/*
 * Checks that EditColumnsViewModel moves and hides columns and saves them for the module. The
 * Links module's default columns are added to the user settings, the Area column is moved up and
 * the last one unchecked, and a new view model reads the saved order back. The finally block
 * removes those columns and the settings file.
 */
using System.IO;
using System.Linq;
using CMS.Model;
using CMS.ViewModels.General;
using Xunit;

namespace CMS.Tests.ViewModels.General
{
	public class EditColumnsViewModelTests
	{
		[Fact]
		public void ColumnsMovedAndHiddenAreSavedForTheModule()
		{
			// The module's list stores its default columns before the dialog opens.
			var columns = UserSettingsHelper.Settings.Columns;
			// The defaults are added to the shared settings object, so the finally block must
			// remove them again.
			columns.AddRange(new ColumnFactory(ModuleType.Links).GetColumns());
			try
			{
				var viewModel = new EditColumnsViewModel(ModuleType.Links);
				viewModel.SelectedColumn = viewModel.Columns.First();
				// The first column cannot move up.
				Assert.False(viewModel.MoveColumnUpCommand.CanExecute(null));
				viewModel.SelectedColumn = viewModel.Columns.Single(x => x.Column.ColumnType == ColumnType.Area);
				// Moving Area up places it second in the saved order, right after ID.
				viewModel.MoveColumnUpCommand.Execute(null);
				// Unchecking a column selects it; the last one can't move further down.
				viewModel.Columns.Last().IsChecked = false;
				Assert.False(viewModel.MoveColumnDownCommand.CanExecute(null));
				viewModel.SaveColumns();

				// A new view model reads the saved order and checked state back.
				var saved = new EditColumnsViewModel(ModuleType.Links).Columns;
				Assert.Equal(new[] { ColumnType.ID, ColumnType.Area, ColumnType.Description, ColumnType.Category, ColumnType.Usage }, saved.Select(x => x.Column.ColumnType));
				Assert.Equal(new[] { true, true, true, true, false }, saved.Select(x => x.IsChecked));
				Assert.True(File.Exists(Path.Combine(Globals.SettingsPath, "UserSettings.xml")));
			}
			finally
			{
				// Removes every Links column, including the defaults added above, and the saved
				// file, so other tests start without them.
				columns.RemoveAll(x => x.Module == ModuleType.Links);
				File.Delete(Path.Combine(Globals.SettingsPath, "UserSettings.xml"));
			}
		}
	}
}
