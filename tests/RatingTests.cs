/*
 * Drives the online rating through the main window. Each test writes a rating list into the local
 * server's data folder, opens the window and presses btnRang, while Play's Answer chooses the
 * rating prompt's button and InputName gives the typed name. The tests then read back the list
 * file, the saved class.iq, mainform.runrang and the recorded messages.
 */
using System.IO;
using System.Linq;
using Xunit;
using zalvinia;

namespace Tests
{
    public class RatingTests
    {
        /// <summary>Starts the stand-in with the rating's list and the main window; returns the list's file.</summary>
        private static string Open(Play play, string list)
        {
            // Serve returns the server's data folder, and the list goes to en/rang beneath it;
            // CreateDirectory does nothing when the folder is already there.
            string file = Path.Combine(play.Serve(), "en", "rang");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, list);
            // The window opens only after Serve has pointed the default proxy at the server, so
            // its requests reach this list.
            play.Open();
            // A rated game plays over all categories, whichever one is checked.
            play.Check(1);
            return file;
        }

        [Fact]
        public void NewPlayerRegistersAndARatedRoundEndsWithTheRankingTable()
        {
            // Geography holds 4 rated questions: the round of 5 is drawn from all categories.
            using (Play play = new Play("en", round: 5))
            {
                play.InputName = "Zoe";
                play.Answer = text => text == play.Text("msgRating") ? "&Yes" : "OK";
                string list = Open(play, "Anna|a1|en|01.01.2026|01.01.2026 10:00|10|10|5|2\r\n");
                play.Press("btnRang");
                Assert.True(mainform.runrang);
                // The check that Open set on index 1 is gone after registering, and only index 0
                // stays checked.
                Assert.Equal(new[] { 0 }, play.DB.lstCategory.CheckedIndices.Cast<int>());
                Assert.Contains(File.ReadAllLines(list), l => l.StartsWith("Zoe|") && l.EndsWith("|0|0|0"));
                foreach (bool right in new[] { true, true, false, true, true })
                {
                    Assert.Contains(play.Form.G._question, play.DB.inet);
                    // ChooseWrong presses Right % 4 + 1, which never equals Right: for Right 4 it
                    // presses 1.
                    if (right) play.Choose(play.Right);
                    else play.ChooseWrong();
                }
                Assert.EndsWith(play.Text("msgRangAnswer", 1, 1, 0), play.Messages[1]);
                // 4 points and 5 games; ranking 4 - 1 = 3, fixed ranking 4 / 5 = 0.
                Assert.EndsWith("|4|5|3|0", File.ReadAllLines(list).Single(l => l.StartsWith("Zoe|")));
                Assert.Contains(play.Text("msgRang", 3, 3), play.DB.txtResult.Text);
                // The table lists players by ranking, one per line, with Anna at 5 above Zoe at 3.
                Assert.Contains(play.Text("msgRangAll", 1, 5, "Anna", 10, 10) + System.Environment.NewLine + play.Text("msgRangAll", 2, 3, "Zoe", 4, 5), play.DB.txtResult.Text);

                // With the server out of reach, a registered player plays on and can close the game.
                play.StopServer();
                // Only two questions of this round are answered before the window is closed.
                play.Press("btnRang");
                play.Choose(play.Right);
                play.Choose(play.Right);
                play.Form.Close();
                Assert.True(play.Form.IsDisposed);
                // The list is unchanged, since nothing could be written while the server was down.
                Assert.EndsWith("|4|5|3|0", File.ReadAllLines(list).Single(l => l.StartsWith("Zoe|")));
            }
        }

        [Fact]
        public void RegistrationIsRestoredByNameAndEndsWhenTheLineIsBlocked()
        {
            using (Play play = new Play("en", round: 3))
            {
                // The name is typed in lowercase and still finds Zoe's line.
                play.InputName = "zoe";
                play.Answer = text => text == play.Text("msgRating") ? "&Restore" : "OK";
                string list = Open(play, "Zoe|z1|en|01.01.2026|01.01.2026 10:00|7|9|4\r\n");
                play.Press("btnRang");
                Assert.True(mainform.runrang);
                // class.iq holds the server's line exactly, without the line break that follows it
                // in the list.
                using (StreamReader saved = new StreamReader(play.DB._stream("class.iq", false)))
                    Assert.Equal("Zoe|z1|en|01.01.2026|01.01.2026 10:00|7|9|4", saved.ReadToEnd());
                for (int i = 0; i < 3; i++)
                    play.Choose(play.Right);

                // A leading '|' leaves the first field empty, which is how a blocked line is
                // written, as with Bob's line in the next test.
                File.WriteAllText(list, "|" + File.ReadAllText(list));
                play.Answer = text => text == play.Text("msgRating") ? "&No" : "OK";
                play.Press("btnRang");
                Assert.Contains(play.Text("msgRangName"), play.Messages);
                Assert.False(File.Exists("class.iq"));
                Assert.False(mainform.runrang);
            }
        }

        [Fact]
        public void TakenOrBlockedNameIsRefused()
        {
            using (Play play = new Play("en", round: 3))
            {
                play.Answer = text => text == play.Text("msgRating") ? "&Yes" : "OK";
                // Anna's name is given in another case, and Bob's line starts with '|', so it is
                // blocked.
                string list = Open(play, "Anna|a1|en|01.01.2026|01.01.2026 10:00|10|10|5\r\n|Bob|b1|en|01.01.2026|01.01.2026 10:00|0|0|0\r\n");
                foreach (string name in new[] { "anna", "Bob" })
                {
                    play.InputName = name;
                    play.Press("btnRang");
                }
                Assert.Equal(2, play.Messages.Count(m => m == play.Text("msgRangName")));
                Assert.False(File.Exists("class.iq"));
                Assert.Equal(2, File.ReadAllLines(list).Length);
                Assert.False(play.DB.txtQuestion.Visible);
            }
        }
    }
}
