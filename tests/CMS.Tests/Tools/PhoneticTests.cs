using CMS.Tools.Text;
using Xunit;

namespace CMS.Tests.Tools
{
	// The module filters call Phonetic.Contains(text word, search word) in phonetic mode.
	public class PhoneticTests
	{
		[Theory]
		[InlineData("Meier", "Mayer", true)]
		[InlineData("Schmitt", "schmidt", true)]
		[InlineData("Müller", "Mueller", true)]
		[InlineData("Hans-Peter Maier", "Meyer", true)]
		[InlineData("Meier", "Müller", false)]
		[InlineData("Meier", "1234", false)]
		public void SoundAlikeWordsMatch(string text, string search, bool expected)
		{
			Assert.Equal(expected, Phonetic.Contains(text, search));
		}
	}
}
