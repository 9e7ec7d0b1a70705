/*
 * Checks rules that need no server: settings missing an entry are repaired on opening, a round
 * larger than a category is refused, the language files agree, and each category of every question
 * bank is a contiguous id range.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;
using zalvinia;

namespace Tests
{
    public class RuleTests
    {
        [Fact]
        public void SettingsMissingAnEntryAreWrittenAgainWithItsDefault()
        {
            using (Play play = new Play("de", "normal", round: 4))
            {
                XmlDocument settings = new XmlDocument();
                settings.Load("settings.ini");
                XmlNode round = settings.SelectSingleNode("classiq/settings/set/round");
                // Removing the round entry makes opening write the file again: round falls back to
                // 10, while view and language keep their values.
                round.ParentNode.RemoveChild(round);
                settings.Save("settings.ini");

                play.Open();
                settings.Load("settings.ini");
                Assert.Equal("10", settings.SelectSingleNode("classiq/settings/set/round").InnerText);
                Assert.Equal("normal", settings.SelectSingleNode("classiq/settings/set/view").InnerText);
                Assert.Equal("de", play.DB.sprache["lang"]);
            }
        }

        [Fact]
        public void TooFewQuestionsForARoundStayOnTheStartScreen()
        {
            // A round of 11 asks for more questions than category 1 supplies, so starting shows
            // msgNoQuestion and draws nothing.
            using (Play play = new Play("en", round: 11))
            {
                play.Open();
                play.Check(1);
                play.Press("btnStart");
                Assert.Equal(new[] { play.Text("msgNoQuestion") }, play.Messages);
                Assert.True(play.DB.lstCategory.Visible);
                Assert.Empty(play.DB.tmpBingo);
            }
        }

        [Fact]
        public void LanguagesHaveTheSameKeysAndFormatArguments()
        {
            start en = new start();
            en.Read_Lngfile("en");
            foreach (string language in new[] { "de", "ru" })
            {
                start other = new start();
                other.Read_Lngfile(language);
                Assert.Equal(en.sprache.Keys.OrderBy(k => k), other.sprache.Keys.OrderBy(k => k));
                foreach (string key in en.sprache.Keys)
                    Assert.True(Arguments(en.sprache[key]) == Arguments(other.sprache[key]), language + ": " + key);
            }
        }

        [Theory]
        [InlineData("en")]
        [InlineData("de")]
        [InlineData("ru")]
        public void QuestionBankKeepsEachCategoryTogether(string language)
        {
            start bank = new start();
            bank.Read_Lngfile(language);
            bank._all(bank._stream("questions.xml", true), null);
            string[,] categories = bank.categories2();
            // These are lower bounds on the bank's size: at least 3 categories, max at least 30
            // and at least 12 ids in inet.
            Assert.True(categories.GetLength(0) >= 3 && bank.max >= 30 && bank.inet.Count >= 12);
            // categories() takes a category's first and last id as its range.
            for (int i = 0; i < categories.GetLength(0); i++)
                Assert.Equal(int.Parse(categories[i, 1]), int.Parse(categories[i, 3]) - int.Parse(categories[i, 2]) + 1);
        }

        private static string Arguments(string text) =>
            string.Join(",", Regex.Matches(text, @"\{\d+\}").Cast<Match>().Select(m => m.Value).OrderBy(a => a));
    }
}
