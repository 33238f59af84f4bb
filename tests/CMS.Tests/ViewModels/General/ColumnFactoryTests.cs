using System.Linq;
using CMS.Model;
using CMS.ViewModels.General;
using Xunit;

namespace CMS.Tests.ViewModels.General
{
	public class ColumnFactoryTests
	{
		/// <summary>
		/// The project overview draws the project list's default columns while the user stored
		/// none; the performance grid edits a month's percent complete and comments in place.
		/// </summary>
		[Fact]
		public void TheOverviewHasColumnsAndThePerformanceGridEditsItsMonth()
		{
			Assert.Equal(new[] { ColumnType.ID, ColumnType.Contract, ColumnType.ProjectNumber, ColumnType.SolicitationNumber, ColumnType.Title, ColumnType.CostAccount, ColumnType.Amount, ColumnType.TotalAmount, ColumnType.Status, ColumnType.DateOfAward, ColumnType.ProjectManager, ColumnType.Owner },
				new ColumnFactory(ModuleType.ProjectList).GetColumns().Select(x => x.ColumnType));

			var editable = new ColumnFactory(ModuleType.Performance).GetColumns().Where(x => !x.IsReadOnly).Select(x => x.ColumnType);
			Assert.Equal(new[] { ColumnType.PercentComplete, ColumnType.Comments }, editable);
			Assert.All(new ColumnFactory(ModuleType.Projects).GetColumns(), x => Assert.True(x.IsReadOnly));
		}
	}
}
