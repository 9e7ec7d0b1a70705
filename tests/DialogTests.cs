/*
 * Drives the question dialog and the message dialog through their controls by name, with Fill and
 * Add standing in for typing and clicking, and checks what the player is told, what is written to
 * disk and what reaches the served files. The title-named .xml and .log files sit in the working
 * directory, and a test makes a write fail by creating a directory under the file's name. The
 * first test opens the window a second time in the same Play to act as a restart, so each of its
 * steps depends on the ones before it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using zalvinia;

namespace Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Takes pairs of control name and text, so an odd count reads past the end; Find searches
        /// nested controls, and [0] throws when no control carries the name.
        /// </summary>
        private static void Fill(Form dialog, params string[] nameAndText)
        {
            for (int i = 0; i < nameAndText.Length; i += 2)
                dialog.Controls.Find(nameAndText[i], true)[0].Text = nameAndText[i + 1];
        }

        /// <summary>
        /// Needs exactly three wrong answers, as wrong[2] is read; the category is chosen by its
        /// index in the dialog's list before Add is clicked.
        /// </summary>
        private static void Add(maske dialog, int category, string question, string answer, params string[] wrong)
        {
            ((ListBox)dialog.Controls.Find("lstCategory", true)[0]).SelectedIndex = category;
            Fill(dialog, "txtQuestion", question, "txtAnswer", answer, "txtVariant1", wrong[0], "txtVariant2", wrong[1], "txtVariant3", wrong[2]);
            ((Button)dialog.Controls.Find("btnAdd", true)[0]).PerformClick();
        }

        [Fact]
        public void AddedQuestionsAreSavedSentAndAskedAfterTheRestart()
        {
            using (Play play = new Play("en", round: 1))
            {
                // The box that shows msgNext is answered Yes, and any other box gets OK.
                play.Answer = text => text == play.Text("msgNext") ? "Yes" : "OK";
                string server = play.Serve();
                play.Open();
                play.Dialog<maske>("mnuAdd", dialog =>
                {
                    // An entry with every field empty comes first, to bring up msgEmpty, the first
                    // message expected below.
                    Add(dialog, 3, "", "", "", "", "");
                    // 3 is "new category".
                    Fill(dialog, "txtCategory", "Music");
                    Add(dialog, 3, "How many strings has a violin?", "Four", "Five", "Six", "Three");
                    Add(dialog, 0, "Which is the highest mountain on Earth?", "Everest", "K2", "Elbrus", "Olympus");
                    Add(dialog, 0, "What is the capital of France?", "Paris", "Rome", "Madrid", "Lisbon");
                });
                // One message for each Add, in order: msgEmpty for the empty entry, msgNext after
                // each of the two saved questions, and msgDouble for the capital of France, which
                // is not saved.
                Assert.Equal(new[] { "msgEmpty", "msgNext", "msgNext", "msgDouble" }.Select(k => play.Text(k)), play.Messages);
                XmlDocument added = new XmlDocument();
                added.Load(play.DB.titel.ToLower() + ".xml");
                // Only two entries are marked add: the violin question under the new category, and
                // the mountain under index 0, which comes out as Geography.
                Assert.Equal(new[] { "Music", "Geography" }, added.SelectNodes("games/game/id[@int='add']/category").Cast<XmlNode>().Select(n => n.InnerText));
                string[] sent = File.ReadAllLines(Path.Combine(server, "add.txt"));
                Assert.Equal(2, sent.Length);
                Assert.Contains("<question>How many strings has a violin?</question>", sent[0].Replace("\\u003c", "<").Replace("\\u003e", ">"));

                // The restart: the window is built again and loads the added questions.
                play.Open();
                string list = null;
                play.Dialog<maske>("mnuAdd", dialog =>
                {
                    // The same mountain question with a new answer: instead of being saved, it
                    // fills txtAnswer2 with the answers already known for it, numbered and
                    // lower-cased, and add.txt stays at two lines.
                    Add(dialog, 0, "Which is the highest mountain on Earth?", "Chomolungma", "K2", "Elbrus", "Olympus");
                    list = dialog.Controls.Find("txtAnswer2", true)[0].Text;
                });
                Assert.Equal(play.Text("msgDouble2", "Which is the highest mountain on Earth?", 2, "Answers") + "\r\n1. mount everest\r\n2. everest", list);
                Assert.Equal(2, File.ReadAllLines(Path.Combine(server, "add.txt")).Length);

                // A save that fails, with a log that can't be written either: reported, and still sent.
                File.Delete(play.DB.titel.ToLower() + ".xml");
                Directory.CreateDirectory(play.DB.titel.ToLower() + ".xml");
                Directory.CreateDirectory(play.DB.titel.ToLower() + ".log");
                play.Dialog<maske>("mnuAdd", dialog => Add(dialog, 0, "Which river flows through Vienna?", "Danube", "Rhine", "Elbe", "Volga"));
                // After the first four messages come the error naming the title and then msgNext,
                // so the dialog goes on; add.txt still gains a third line.
                Assert.Equal(new[] { play.Text("msgError", play.DB.titel), play.Text("msgNext") }, play.Messages.Skip(4));
                Assert.Equal(3, File.ReadAllLines(Path.Combine(server, "add.txt")).Length);

                // Music holds only the violin question, so it must be asked first, which shows
                // that the restart loaded the added file.
                play.Check(play.DB.lstCategory.FindItemWithText("Music").Index);
                play.Press("btnStart");
                Assert.Equal("How many strings has a violin?", play.DB.txtQuestion.Text);
            }
        }

        [Fact]
        public void MessageToTheAuthorIsSentAndAFailureIsLogged()
        {
            using (Play play = new Play("en"))
            {
                string server = play.Serve();
                play.Open();
                // Each call opens the about dialog again and fills the address, subject and text
                // before clicking Send.
                Action send = () => play.Dialog<about>("mnuAbout", dialog =>
                {
                    Fill(dialog, "txtMail", "player@mail.example", "txtSub", "A question", "txtMsg", "Hello");
                    ((Button)dialog.Controls.Find("btnSend", true)[0]).PerformClick();
                });
                send();
                Assert.Equal(play.Text("msgMailSend"), play.Messages.Single());
                Assert.Contains("\"from\": \"player@mail.example\"", File.ReadAllText(Path.Combine(server, "mail.txt")));

                // With the server stopped, the send fails: the error names the title, and the log
                // gets a ***begin*** entry.
                play.StopServer();
                send();
                Assert.Equal(play.Text("msgError", play.DB.titel), play.Messages.Last());
                Assert.Contains("***begin***", File.ReadAllText(play.DB.titel.ToLower() + ".log"));

                // A log that can't be written: the failure is still reported, and the dialog goes on.
                File.Delete(play.DB.titel.ToLower() + ".log");
                // The log's path is now a directory; three messages in all show that this send
                // showed one box, the error, and nothing more.
                Directory.CreateDirectory(play.DB.titel.ToLower() + ".log");
                send();
                Assert.Equal(3, play.Messages.Count);
                Assert.Equal(play.Text("msgError", play.DB.titel), play.Messages.Last());
            }
        }

        [Fact]
        public void MessageToTheAuthorNeedsItsFieldsAndAnAddress()
        {
            using (Play play = new Play("en"))
            {
                play.Open();
                play.Dialog<about>("mnuAbout", dialog =>
                {
                    Button send = (Button)dialog.Controls.Find("btnSend", true)[0];
                    // Three clicks, each with one field off: a blank message text, then an address
                    // without @, then the subject cut to "Hi", matched in order by msgEmpty,
                    // msgMailError and msgMailMin.
                    Fill(dialog, "txtMail", "player@mail.example", "txtSub", "A question", "txtMsg", " ");
                    send.PerformClick();
                    Fill(dialog, "txtMail", "player at mail", "txtMsg", "Hello");
                    send.PerformClick();
                    Fill(dialog, "txtMail", "player@mail.example", "txtSub", "Hi");
                    send.PerformClick();
                });
                Assert.Equal(new[] { "msgEmpty", "msgMailError", "msgMailMin" }.Select(k => play.Text(k)), play.Messages);
            }
        }
    }
}
