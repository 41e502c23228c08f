/*
 * Tests drive the compose window as a user would. Each test builds Form1 with start arguments,
 * shows it, and pumps messages. It then finds controls by name and menu items by their text path,
 * and asserts on the fields, the status label and the files in the program's folder. A Dialogs
 * instance answers every modal dialog and records its text. Clean runs before and after each test,
 * and parallel runs are off, because all tests share that folder, Application.OpenForms and the
 * RAS_CONNECTIONS variable.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceApplication1.Tests
{
    /// <summary>
    /// Each job of the compose window, through Form1 as Program starts it, with the data files
    /// made in the program's folder and removed after.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// Folder of Form1's assembly; every data file a test writes or checks lives here.
        /// </summary>
        private static readonly string AppDir = Path.GetDirectoryName(typeof(Form1).Assembly.Location);
        private static readonly Encoding ShiftJis = Encoding.GetEncoding("Shift_JIS");
        /// <summary>
        /// Expected texts and byte counts below depend on this; with "\r\n" each line break counts
        /// two bytes.
        /// </summary>
        private static readonly string NL = Environment.NewLine;
        private readonly Dialogs dialogs;
        private Form1 form;

        public Form1Tests()
        {
            // Cleaning first as well keeps files left by an aborted run from changing this test's
            // outcome.
            Clean();
            // Created before any Start, so dialogs that open while Form1 is being built, such as a
            // template load error, are answered rather than blocking.
            dialogs = new Dialogs();
        }

        public void Dispose()
        {
            if (form != null) form.Dispose();
            dialogs.Dispose();
            // Cleared so a simulated dial-up connection does not leak into the next test.
            Environment.SetEnvironmentVariable("RAS_CONNECTIONS", null);
            Clean();
        }

        private static void Clean()
        {
            // outbox.txt may be a directory (the failed-send test makes it one); it is removed
            // here first, because File.Delete on a directory path throws.
            foreach (string name in new[] { "Log", "outbox.txt" })
            {
                if (Directory.Exists(In(name))) Directory.Delete(In(name), true);
            }
            foreach (string name in new[] { "contact.txt", "template.txt", "sendmail.txt", "addressbook.txt", "outbox.txt" })
            {
                File.Delete(In(name));
            }
        }

        private static string In(string name)
        {
            return Path.Combine(AppDir, name);
        }

        /// <summary>
        /// Show runs the form's load; DoEvents then handles pending messages so the window is
        /// settled before assertions.
        /// </summary>
        private void Start(params string[] args)
        {
            form = new Form1(args);
            form.Show();
            Application.DoEvents();
        }

        private UserControl1 RecipientField { get { return (UserControl1)form.Controls["userControl11"]; } }
        private TextBox Recipient { get { return RecipientField.textBox1; } }
        private TextBox Subject { get { return (TextBox)form.Controls["textBox2"]; } }
        private TextBox Body { get { return (TextBox)form.Controls["textBox1"]; } }
        private string Status { get { return form.Controls["label1"].Text; } }

        /// <summary>
        /// Walks down from the main menu, and each step must match exactly one item by text or
        /// Single throws. An empty path gives the top-level items, and Items("メニュー") gives the
        /// children of that item.
        /// </summary>
        private Menu.MenuItemCollection Items(params string[] path)
        {
            Menu menu = form.Menu;
            foreach (string text in path) menu = menu.MenuItems.Cast<MenuItem>().Single(item => item.Text == text);
            return menu.MenuItems;
        }

        private void Click(params string[] path)
        {
            // The last element names the item to click among the children of the preceding path,
            // so Click("送信") searches the top-level menu.
            Items(path.Take(path.Length - 1).ToArray()).Cast<MenuItem>().Single(item => item.Text == path.Last()).PerformClick();
        }

        private static void Press(Control control, Keys key)
        {
            // OnKeyDown is protected, so it is invoked by reflection; the control's key handlers
            // run without real input or focus.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyEventArgs(key) });
            Application.DoEvents();
        }

        private string Outbox()
        {
            // A missing file reads as empty, which lets tests assert that nothing was sent.
            return File.Exists(In("outbox.txt")) ? File.ReadAllText(In("outbox.txt")) : string.Empty;
        }

        [Theory]
        [InlineData(false, "a@example.jp")]
        [InlineData(true, "/C", "a@example.jp")]
        [InlineData(true, "a@example.jp", "/c")]
        public void StartFillsRecipientAndSlashCClosesAfterSend(bool closes, params string[] args)
        {
            // The /C switch in either position and case should close the form after a successful
            // send; without it the form stays open.
            Start(args);
            Assert.Equal("a@example.jp", Recipient.Text);

            Click("送信");

            // A successful send must raise no dialog at all.
            Assert.Empty(dialogs.Said);
            Assert.Equal(closes, form.IsDisposed);
        }

        [Fact]
        public void SendHandsMessageToSenderThenArchivesIntoLogOrDeletes()
        {
            Directory.CreateDirectory(In("Log"));
            Start("a@example.jp");
            Subject.Text = "件名";
            Body.Text = "本文";

            Click("送信");

            Assert.Equal("完了", Status);
            // Contains rather than Equal, because outbox.txt is appended to and each message ends
            // with a "." line.
            Assert.Contains("To: a@example.jp" + NL + "Subject: 件名" + NL + NL + "本文" + NL, Outbox());
            string log = Assert.Single(Directory.GetFiles(In("Log")));
            Assert.Matches(@"log_\d{14}\.txt$", log);
            // The archived copy holds recipient, subject and body lines in Shift_JIS, without the
            // To:/Subject: headers.
            Assert.Equal("a@example.jp" + NL + "件名" + NL + "本文" + NL, File.ReadAllText(log, ShiftJis));
            Assert.False(File.Exists(In("sendmail.txt")));

            Directory.Delete(In("Log"), true);
            Click("送信");

            Assert.Equal("完了", Status);
            Assert.False(File.Exists(In("sendmail.txt")));
            // Without a Log folder the message file is deleted and no folder is created.
            Assert.False(Directory.Exists(In("Log")));
        }

        [Fact]
        public void SendRefusesEmptyRecipientAndMoreThan90Bytes()
        {
            Start();
            Recipient.Text = " ";
            Click("送信");

            // 3 + 0 + body bytes + three line breaks: one byte over, then exactly 90.
            Recipient.Text = "a@b";
            // In Shift_JIS "あ" is two bytes and each 'a' one byte; with CRLF that gives 80 'a's, a
            // body of 82 bytes, and 3 + 82 + 6 = 91.
            Body.Text = "あ" + new string('a', 87 - 3 * NL.Length - 1);
            Click("送信");
            // The blank recipient counts as empty after trimming; neither refusal leaves a message
            // file or sends anything.
            Assert.Equal(new[] { "宛先を設定してください", "文字数オーバー（多分）" }, dialogs.Said);
            Assert.False(File.Exists(In("sendmail.txt")));
            Assert.Equal(string.Empty, Outbox());

            Body.Text = Body.Text.Remove(Body.Text.Length - 1);
            Click("送信");
            // No third dialog appears, so exactly 90 bytes is accepted.
            Assert.Equal(2, dialogs.Said.Count);
            Assert.Equal("完了", Status);
        }

        [Fact]
        public void FailedSendAsksToRetryUntilNo()
        {
            // A directory named outbox.txt makes the sender's append fail, so every attempt fails
            // and exits with code 2.
            Directory.CreateDirectory(In("outbox.txt"));
            Start("a@example.jp", "/c");
            dialogs.Expect(Dialogs.Answer(DialogResult.Yes), Dialogs.Answer(DialogResult.No));
            Click("送信");

            Assert.Equal(new[] { "送信に失敗しました。リトライしますか？", "送信に失敗しました。リトライしますか？" }, dialogs.Said);
            Assert.Equal("送信失敗:コード2", Status);
            // Yes retries once and No gives up; even with /c the form stays open after a failed
            // send.
            Assert.False(form.IsDisposed);
            Assert.False(File.Exists(In("sendmail.txt")));
        }

        [Fact]
        public void ActiveDialUpConnectionIsOfferedForHangUpBeforeSending()
        {
            // The form is expected to see an active dial-up connection through this variable.
            Environment.SetEnvironmentVariable("RAS_CONNECTIONS", "other;CLUB AIR-EDGE");
            Start("a@example.jp");
            dialogs.Expect(Dialogs.Answer(DialogResult.No), Dialogs.Answer(DialogResult.Yes));
            Click("送信");
            // Answering No to the hang-up prompt cancels the send entirely.
            Assert.Equal(new[] { "ネット接続中です。接続を停止しますか？" }, dialogs.Said);
            Assert.Equal(string.Empty, Outbox());

            Click("送信");
            Assert.Equal("完了", Status);
            Assert.Contains("To: a@example.jp", Outbox());

            Click("送信");
            // The third send raises no prompt, so the accepted hang-up is expected to have ended
            // the connection.
            Assert.Equal(2, dialogs.Said.Count);
        }

        [Fact]
        public void EditingBodyShowsRemainingBytes()
        {
            Start("a@b");
            Subject.Text = "s";

            Body.Text = "あいう";

            // Used bytes are 3 (recipient) + 1 (subject) + 6 (three Shift_JIS characters) + three
            // line breaks, so with CRLF the label shows 74.
            Assert.Equal("残り文字数:" + (90 - 10 - 3 * NL.Length), Status);
        }

        [Fact]
        public void AddressBookFillsRecipientWithChosenContactsAddress()
        {
            // 鈴木 has no address, so the chooser lists two contacts and index 1 is 佐藤.
            File.WriteAllText(In("addressbook.txt"), "山田,yamada@example.jp\n鈴木,\n佐藤,sato@example.jp\n");
            Start("before@example.jp");
            int listed = 0;
            dialogs.Expect(Dialogs.Choose(1, list => listed = list.Items.Count), Dialogs.Answer(DialogResult.Cancel), Dialogs.Choose(0));
            ((Button)RecipientField.Controls["Sansho"]).PerformClick();
            Assert.Equal(2, listed);
            Assert.Equal("sato@example.jp", Recipient.Text);

            Click("メニュー", "宛先設定", "<参照..>");
            // The second chooser is cancelled, which leaves the recipient unchanged.
            Assert.Equal("sato@example.jp", Recipient.Text);

            // A key press in the recipient box opens the chooser again; three dialogs were
            // answered in total.
            Press(Recipient, Keys.LButton);
            Assert.Equal("yamada@example.jp", Recipient.Text);
            Assert.Equal(3, dialogs.Said.Count);
        }

        [Fact]
        public void PastRecipientsFillRecipientWithAddress()
        {
            // An "address,name" line shows as "name<address>", an address alone shows as is, and
            // the blank line adds no item.
            File.WriteAllText(In("contact.txt"), "yamada@example.jp,山田\n\nsato@example.jp\n");
            Start();

            Assert.Equal(new[] { "<参照..>", "山田<yamada@example.jp>", "sato@example.jp" }, Items("メニュー", "宛先設定").Cast<MenuItem>().Select(item => item.Text));
            Click("メニュー", "宛先設定", "山田<yamada@example.jp>");
            Assert.Equal("yamada@example.jp", Recipient.Text);
            Click("メニュー", "宛先設定", "sato@example.jp");
            Assert.Equal("sato@example.jp", Recipient.Text);
        }

        [Fact]
        public void TemplatesFillTheMessageFromMenuOrStartArgument()
        {
            // Fields are number, recipient, subject and body, with <r> becoming a line break; a
            // missing body leaves the body empty.
            File.WriteAllText(In("template.txt"), "1,a@example.jp,件名1,一行目<r>二行目\n2,b@example.jp,件名2\n");
            // A start argument equal to a template number loads that template instead of becoming
            // the recipient.
            Start("2");
            Assert.Equal(new[] { "b@example.jp", "件名2", "" }, new[] { Recipient.Text, Subject.Text, Body.Text });

            Assert.Equal(new[] { "1:件名1", "2:件名2" }, Items("メニュー", "テンプレート").Cast<MenuItem>().Select(item => item.Text));
            Click("メニュー", "テンプレート", "1:件名1");
            Assert.Equal(new[] { "a@example.jp", "件名1", "一行目\r\n二行目" }, new[] { Recipient.Text, Subject.Text, Body.Text });
        }

        [Theory]
        [InlineData("x,a@example.jp,件名\n", "テンプレート読み込みに失敗しました。中身を確認してください")]
        [InlineData(null, null)]
        public void TemplateMenuGoesWhenTemplatesCannotBeRead(string templates, string error)
        {
            // A non-numeric number field raises a load error; a missing file raises nothing. In
            // both cases the テンプレート menu is left out.
            if (templates != null) File.WriteAllText(In("template.txt"), templates);
            Start();
            Assert.Equal(error == null ? new string[0] : new[] { error }, dialogs.Said);
            Assert.Equal(new[] { "宛先設定", "-", "終了" }, Items("メニュー").Cast<MenuItem>().Select(item => item.Text));
        }

        [Fact]
        public void ArrowKeysMoveBetweenFields()
        {
            Start();
            Body.Text = "一行目\r\n二行目";

            Press(Recipient, Keys.Down);
            Assert.True(Subject.Focused);
            Press(Subject, Keys.Down);
            Assert.True(Body.Focused);
            Body.SelectionStart = Body.Text.Length;
            Press(Body, Keys.Up);
            Assert.True(Body.Focused);
            // Caret at index 2 is on the first line, so Up leaves the body; at the end it stays on
            // the second line.
            Body.SelectionStart = 2;
            Press(Body, Keys.Up);
            Assert.True(Subject.Focused);
            Press(Subject, Keys.Up);
            Assert.True(Recipient.Focused);
            // Down from the address-book button also moves to the subject.
            Press(RecipientField.Controls["Sansho"], Keys.Down);
            Assert.True(Subject.Focused);
        }

        [Fact]
        public void ExitClosesTheWindow()
        {
            Start();

            Click("メニュー", "終了");

            Assert.True(form.IsDisposed);
        }
    }
}
