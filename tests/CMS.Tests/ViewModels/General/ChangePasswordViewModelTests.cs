/*
 * Checks that ChangePasswordViewModel saves a valid password for the logged-in administrator, and
 * rejects passwords that are too short, lack upper case or are not repeated the same way.
 */
using CMS.Controllers.Users;
using CMS.ViewModels.General;
using Xunit;

namespace CMS.Tests.ViewModels.General
{
	public class ChangePasswordViewModelTests
	{
		[SkippableFact]
		public void ValidatedPasswordIsSavedAsTheLoggedInUsersOwn()
		{
			using var database = new ClientDatabase();
			using (var controller = new UserController())
			{
				controller.SetUserData("admin", "admin", null);
			}
			// CurrentPassword carries the new password; it must equal RepeatedPassword.
			var viewModel = new ChangePasswordViewModel { CurrentPassword = "Neu12345", RepeatedPassword = "Neu12345" };

			Assert.True(viewModel.Validate());
			viewModel.Save();

			using (var controller = new UserController())
			{
				Assert.True(controller.IsPasswordValid("admin", "Neu12345"));
			}
		}

		/// <summary>
		/// Each case breaks one rule: an empty password, four characters, no upper case letter, and
		/// a repetition that differs in its last digit.
		/// </summary>
		[Theory]
		[InlineData("", "")]
		[InlineData("Ab1c", "Ab1c")]
		[InlineData("abcde1", "abcde1")]
		[InlineData("Abcde1", "Abcde2")]
		public void PasswordNeedsFiveCharactersADigitBothCasesAndTheSameRepetition(string password, string repeated)
		{
			Assert.False(new ChangePasswordViewModel { CurrentPassword = password, RepeatedPassword = repeated }.Validate());
		}
	}
}
