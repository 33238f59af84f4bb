using CMS.ViewModels.Drawings;
using Xunit;

namespace CMS.Tests.ViewModels.Drawings
{
	/// <summary>
	/// The prompt of the drawing options for a new option.
	/// </summary>
	public class GetOptionViewModelTests
	{
		[Fact]
		public void AnOptionNeedsAName()
		{
			Assert.False(new GetOptionViewModel { Name = " ", Symbol = "A" }.Validate());
			Assert.True(new GetOptionViewModel { Name = "Architecture" }.Validate());
		}
	}
}
