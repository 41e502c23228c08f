/*
 * Composes a short message with a recipient, a subject and a body, then sends it by running an
 * external program on a text file. Form1_Load reads command-line switches, a contact list and a
 * template list from the application folder, and builds menus from them; the menu handlers fill
 * the three fields. The send handler checks the Shift_JIS byte size and writes the fields to
 * sendmail.txt. It then offers to hang up a matching dial-up connection through the RAS calls and
 * runs the sender until it succeeds or the user stops retrying. Finally it archives or deletes the
 * file. The template dictionary and closeFlg are set at load and read by later handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices; // DllImport, et al.
using System.IO;
using System.Text;
using System.Reflection; //Assembly
using System.Diagnostics;


namespace DeviceApplication1
{
    public partial class Form1 : Form
    {
        #region GetAllConnections
        /// <summary>
        /// On input, cb holds the buffer size in bytes; on output it holds the size needed, and
        /// connections holds the number of entries written.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RasEnumConnections
        (
            [In, Out] RASCONN[] rasconn, // buffer to receive connections data
            [In, Out] ref int cb, // size in bytes of buffer
            out int connections // number of connections written to buffer
        );

        /// <summary>
        /// Sequential layout lets the array be marshalled as the native structure, and dwSize of
        /// the first element tells the native side which layout it got.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct RASCONN
        {
            public int dwSize;
            public IntPtr hrasconn;
            /// <summary>
            /// Fixed inline character buffer of RAS_MaxEntryName plus one, the extra slot holding
            /// the terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxEntryName + 1)]
            public string szEntryName;
        }

        private const int ERROR_BUFFER_TOO_SMALL = 603;

        private const int ERROR_INVALID_SIZE = 632;

        private const int ERROR_NOT_ENOUGH_MEMORY = 8;

        private const int MAX_PATH = 260;

        private const int RAS_MaxDeviceName = 128;

        private const int RAS_MaxDeviceType = 16;

        private const int RAS_MaxEntryName = 20;

        private const int RAS_MaxPhoneNumber = 128;
        private const int RASBASE = 600;

        private const int SUCCESS = 0;



        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/ms910301.aspx
        /// </summary>
        /// <returns></returns>
        private RASCONN[] GetAllConnections()
        {
            // Allocate one RASCONN structure. We do not know at the moment
            // how many connections we have in the system.
            RASCONN[] rasconn = new RASCONN[1];
            // A dwSize that does not match the expected layout makes the call return
            // ERROR_INVALID_SIZE, which is turned into an exception below.
            rasconn[0].dwSize = Marshal.SizeOf(typeof(RASCONN));
            // Call RasEnumConnections to fill the rasconn structure. If we do not
            // receive an error (ERROR_BUFFER_TOO_SMALL), then other programs don't
            // have active Remote Access connections; otherwise, find out the
            // required buffer size that will be used in the second call to
            // RasEnumConnections. (Remote Access API requires this 2 step-process.)

            int cb = rasconn[0].dwSize;
            int connections = 0;
            // The first call has room for one entry, so with zero or one connection it can succeed
            // directly; with more, it reports the required byte size in cb.
            uint result = RasEnumConnections(rasconn, ref cb, out connections);
            if (result == ERROR_INVALID_SIZE)
            {
                throw new Exception("RAS: RASCONN data structure has invalid format");
            }



            // Example: with three connections, cb comes back as three structure sizes, so the new
            // array holds 3 elements and the second call fills them all.
            if (result == ERROR_BUFFER_TOO_SMALL && cb > 0) // The buffer has returned the buffer size that we will use.
            {
                // We know how many connections we have now. Declare an array
                // of RASCONN structures of appropriate size.
                rasconn = new RASCONN[cb / Marshal.SizeOf(typeof(RASCONN))];
                // Define the dwSize member.
                rasconn[0].dwSize = Marshal.SizeOf(typeof(RASCONN));
                // Call RasEnumConnections again with the correct buffer size.
                result = RasEnumConnections(rasconn, ref cb, out connections);
            }
            // Have the connection(s) already been returned? Else, indicate
            // an error.
            if (result != SUCCESS)
            {
                // Any other nonzero code, including a second call that still fails, ends
                // enumeration with an exception carrying the numeric code.
                throw new Exception("RAS returns error: " + result);
            }
            // How many connections do we have?
            if (connections > rasconn.Length)
            {
                throw new Exception("RAS: error retrieving correct connection count");
            }
            // Are there no connections?
            if (connections == 0)
            {
                // With no connections, the one-element buffer from the first call would otherwise
                // be returned as a blank entry, so an empty array replaces it.
                rasconn = new RASCONN[0];
            }
            return rasconn;
        }

        /// <summary>
        /// Ends the connection identified by its handle; the caller does not check the return code.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern uint RasHangUp(IntPtr pRasConn);
        #endregion


        /// <summary>
        /// 現在接続中のコネクションを切る
        /// 
        /// </summary>
        /// <returns></returns>
        private bool CloseAllConnections()
        {
            // Exceptions from enumeration are not caught here, so they reach the catch in the send
            // handler.
            RASCONN[] points = GetAllConnections();
            for (int ix = 0; ix < points.Length; ++ix)
            {
                // Only connections whose entry name equals this exact literal prompt the user;
                // others are left alone.
                if (points[ix].szEntryName.Equals("CLUB AIR-EDGE"))
                {
                    if (MessageBox.Show("ネット接続中です。接続を停止しますか？", "接続停止確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                    {
                        RasHangUp(points[ix].hrasconn);
                    }
                    else
                    {
                        // Declining stops at once, but connections hung up earlier in the loop
                        // stay disconnected.
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Folder of the running executable's main module; sendmail.txt, SendLightMail.exe,
        /// contact.txt, template.txt and the Log folder are all resolved against it.
        /// </summary>
        private string strAppDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
        //Dictionary 使ってみたかっただけ
        private Dictionary<int, string> template = null;
        /// <summary>
        /// Command-line arguments from Program.Main, kept until Form1_Load parses them.
        /// </summary>
        private string[] _args = null;

        /// <summary>
        /// Set when "/c" is among the first two arguments; a send that ends with exit code 0 then
        /// closes the form.
        /// </summary>
        private bool closeFlg = false;


        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="args"></param>
        public Form1(string[] args)
        {
            InitializeComponent();
            _args = args;
        }


        /// <summary>
        /// 送信ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Only the recipient is required; the subject and the body may be empty.
                if (userControl11.textBox1.Text.Trim().Length == 0)
                {
                    MessageBox.Show("宛先を設定してください");
                    return;
                }


                // Both menus are disabled so no second send or menu action can start meanwhile,
                // and the finally block re-enables them on every exit, including the early returns
                // below.
                this.menuItem1.Enabled = false;
                this.menuItem2.Enabled = false;
                // save sendmail.txt

                string smPath = System.IO.Path.Combine(strAppDir, @"sendmail.txt");
                
                // ライトメールの起動先
                string lmPath = System.IO.Path.Combine(strAppDir, @"SendLightMail.exe");

                // Recipient, subject and body become three lines, and this same text is both
                // measured and written to the file.
                StringBuilder data = new StringBuilder();
                StringWriter sw = new StringWriter(data);

                sw.WriteLine(userControl11.textBox1.Text); 
                sw.WriteLine(textBox2.Text);
                sw.WriteLine(textBox1.Text);
                sw.Close();

                sw = null;
                
                // 90文字チェック
                Encoding enc = Encoding.GetEncoding("Shift_JIS");


                // The Shift_JIS count includes the three line breaks at two bytes each; ASCII
                // characters take one byte and full-width characters two. Example: a 10-byte
                // recipient, a 4-byte subject and a 20-byte body give 40 bytes, which is within
                // 90; 91 or more stops here.
                int cnt = enc.GetByteCount(data.ToString());
                if (90 - cnt < 0)
                {
                    MessageBox.Show("文字数オーバー（多分）");
                    return;
                }
                label1.Text = "送信中...";
                // DoEvents lets the status label repaint before the blocking file write, hang-up
                // prompt and process wait.
                Application.DoEvents();

                // The file is written, overwriting any earlier copy, before the hang-up prompt, so
                // declining that prompt returns with the file still on disk and the finally block
                // clears the status.
                StreamWriter file = new StreamWriter(smPath, false, Encoding.GetEncoding("SHIFT-JIS"));
                file.Write(data.ToString());
                file.Close();
                file = null;
                data = null;

                // net接続を切る等あれば安心なのだが・・・
                if (!CloseAllConnections()) return;

                Application.DoEvents();

                // 送信成功するまでループ


                for (bool isSending = true; isSending; )
                {

                    // 実行
                    ProcessStartInfo pi = new ProcessStartInfo(lmPath, "*900 sendmail.txt");// 起動するプロセスを定める ProcessStartInfoクラスのインスタンスの作成
                    // Starts the sender with a fixed argument followed by the file name; the UI
                    // thread blocks in WaitForExit until the program ends.
                    Process p = System.Diagnostics.Process.Start(pi);

                    p.WaitForExit();

                    // The exit code is read before Close releases the process object.
                    int result = p.ExitCode;
                    p.Close();


                    // 0:正常終了 1:正常終了（ライトメールプロセス終了に失敗）2以降:送信失敗
                    label1.Text = string.Empty;

                    // Exit codes 0 and 1 both end the loop as completed and differ only in the
                    // label. Any other code, for example 5, shows it in the label and offers a
                    // retry, where Yes relaunches with the same file.
                    switch (result)
                    {
                        case 0:
                            label1.Text = "完了";
                            isSending = false;
                            break;
                        case 1:
                            label1.Text = "完了（ライトメールプロセス終了に失敗）";
                            isSending = false;
                            break;
                        default:
                            label1.Text = string.Format("送信失敗:コード{0}", result);
                            if (System.Windows.Forms.MessageBox.Show("送信に失敗しました。リトライしますか？", "失敗",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != System.Windows.Forms.DialogResult.Yes)
                            {
                                isSending = false;
                            }
                            else
                            {
                                label1.Text = "送信中...";
                                Application.DoEvents();
                            }
                            break;
                    }

                }

                // Reached after success or after the user gives up retrying, so the file is
                // handled in both cases.
                if (System.IO.File.Exists(smPath))
                {

                    // ログ対応

                    string log_path = System.IO.Path.Combine(strAppDir, "Log");

                    if (System.IO.Directory.Exists(log_path))
                    {
                        // When a Log folder exists the file is kept there under a name stamped to
                        // the second; without one it is deleted.
                        System.IO.File.Move(smPath, System.IO.Path.Combine(log_path, "log_"+ System.DateTime.Now.ToString("yyyyMMddHHmmss") +".txt"));
                    }
                    else
                    {
                        System.IO.File.Delete(smPath);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from enumeration, process start or file handling lands here and is
                // only reported.
                MessageBox.Show("予期せぬエラー:" + ex.Message, "エラー");
            }
            finally
            {
                this.menuItem1.Enabled = true;
                this.menuItem2.Enabled = true;
                // Clears the in-progress text left by an early return or an exception, while
                // result labels stay.
                if (label1.Text == "送信中...") label1.Text = string.Empty;
            }
            
            // Closing needs both the "/c" switch and the exit-code-0 label; exit code 1, a failure
            // or an over-limit stop keeps the form open, and Activate brings it back to the front.
            if (label1.Text == "完了" && closeFlg)
            {
                Close();
            }
            else this.Activate();

        }

        private void menuItem3_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// テキストドを変更したらカウントが変わる
        /// とりあえず90バイト以下はいはい。ライトメール側でチェックするからそんな厳密にはしない
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_TextChanged(object sender, System.EventArgs e)
        {

            // Same 90-byte limit as the send check.
            int str_cnt = 90;


            // Builds the same three-line text as the send handler so the remainder shown matches
            // what sending measures, going negative once over. Only the body box raises this
            // event, so edits to the recipient or subject show up at the next body change.
            StringBuilder data = new StringBuilder();
            StringWriter sw = new StringWriter(data);

            sw.WriteLine(userControl11.textBox1.Text);
            sw.WriteLine(textBox2.Text);
            sw.WriteLine(textBox1.Text);
            sw.Close();

            sw = null;
                
            // 90文字チェック
            Encoding enc = Encoding.GetEncoding("Shift_JIS");


            int cnt = enc.GetByteCount(data.ToString());
            // Example: 40 bytes counted displays 50.
            label1.Text = string.Format("残り文字数:{0}", (str_cnt - cnt));
        }

        /// <summary>
        /// 初期処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            // Stays empty unless one of the first two arguments is something other than "/c".
            string arg = string.Empty;
            // "/c" is matched case-insensitively in either of the first two positions.
            if (_args.Length >= 1)
            {
                if (_args[0].ToLower().Equals("/c")) closeFlg = true;
            }

            if (_args.Length >= 2)
            {
                if (_args[1].ToLower().Equals("/c")) closeFlg = true;
            }




            // The first non-"/c" argument among the first two fills the recipient box. Examples:
            // {"/c","x"} and {"x","/c"} both give "x" with closeFlg set; {"/c"} alone empties the
            // box; no arguments leave it untouched.
            if (_args.Length > 0)
            {
                if (_args[0].ToLower().Equals("/c"))
                {
                    if (_args.Length > 1)
                    {
                        if (_args[1].ToLower().Equals("/c"))
                        {
                            // 指定なしなら空欄。
                        }
                        else
                        {
                            arg = _args[1];
                        }
                    }
                }
                else
                {
                    arg = _args[0];
                }
                userControl11.textBox1.Text = arg;
            }

            // UserControlの最後のコントロールに次の項目を紐づけ
            userControl11.NextControl = this.textBox2;


            //過去の宛先に追加
            string contact_path = System.IO.Path.Combine(strAppDir, @"contact.txt");
            // Each non-blank line of contact.txt is "address" or "address,name"; the text before
            // the first comma is the address, and a non-blank second field becomes the display
            // name.
            if (System.IO.File.Exists(contact_path))
            {
                StreamReader sr = new StreamReader(contact_path);
                string ln;
                while ((ln = sr.ReadLine()) != null)
                {
                    if (ln.Trim().Length > 0)
                    {
                        string[] sp = ln.Split(new char[] { ',' });
                        string mailaddr = sp[0];
                        string contactname = sp[0];
                        if (sp.Length > 1)
                        {
                            if (sp[1].Trim().Length > 0)
                            {
                                contactname = sp[1].Trim();
                            }
                        }

                        string menutxt = contactname;
                        if (contactname != mailaddr)
                        {
                            // A name that differs from the address gives the menu text
                            // "name<address>", which newItem_Click later splits at the angle
                            // brackets.
                            menutxt = contactname + "<" + mailaddr + ">";
                        }

                        System.Windows.Forms.MenuItem item = new MenuItem();
                        item.Text = menutxt;
                        item.Click += new System.EventHandler(newItem_Click);
                        // Entries follow the fixed browse item in the recipient submenu.
                        this.menuItem4.MenuItems.Add(item);

                    }
                }
                sr.Close();
                sr = null;
            }

            // テンプレート


            template = new Dictionary<int, string>();

            // Each template line is "index,recipient,subject[,body]" with a numeric, unique index.
            string emlTpl = System.IO.Path.Combine(strAppDir, @"template.txt");

            bool hasTpl = false;

            try
            {
                if (System.IO.File.Exists(emlTpl))
                {
                    using (StreamReader sr = new StreamReader(emlTpl))
                    {

                        string ln;

                        while ((ln = sr.ReadLine()) != null)
                        {
                            // Lines with at most two non-space characters are skipped.
                            if (ln.Trim().Length > 2)
                            {
                                hasTpl = true;
                                string[] sp = ln.Split(new char[] { ',' });

                                string index = sp[0];

                                // Fewer than three fields, a non-numeric index or a repeated index
                                // throws here, at Parse or at Add, and the catch below handles it.
                                string subject = sp[2];

                                int i = int.Parse(index);
                                System.Windows.Forms.MenuItem item = new MenuItem();
                                item.Text = index + ":" + subject;
                                item.Click += new System.EventHandler(this.newItem2_Click);

                                // 構造体のライブラリがそもそもないからクラスにしたほうが良かったかな
                                this.template.Add(i, ln);

                                // When the command-line argument equals this index, the template
                                // is applied at once and replaces the recipient that the same
                                // argument filled in.
                                if (arg.Equals(index))
                                {
                                    // The item is not in the menu yet, but newItem2_Click only
                                    // reads its Text.
                                    newItem2_Click(item, System.EventArgs.Empty);
                                }

                                this.menuItem7.MenuItems.Add(item);


                            }
                        }
                        sr.Close();
                    }
                }
            }
            catch
            {
                // After any read failure, the whole template submenu is removed, even if some
                // entries were already added.
                MessageBox.Show("テンプレート読み込みに失敗しました。中身を確認してください", "エラー");
                hasTpl = false;
            }

            if (!hasTpl)
            {
                // Without a usable template, the submenu is taken out of the main menu.
                this.menuItem2.MenuItems.Remove(this.menuItem7);

            }


        }

        /// <summary>
        /// メニューから選択した項目項目の条件に当てはまる件名のテンプレートを取出し、
        /// 画面に表示する文 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newItem2_Click(object sender, System.EventArgs e)
        {
            // The menu text has the form "index:subject", and only the part before the first colon
            // is used as the key. Example: "3:Hello" gives key 3, and fields 1, 2 and 3 of the
            // stored line fill the recipient, subject and body.
            string capstring = ((MenuItem)sender).Text;

            string smIndex = capstring.Split(new char[] { ':' })[0];

            int i = int.Parse(smIndex);

            string wk_tpl = template[i];

            string[] smTemplate = wk_tpl.Split(new char[] { ',' });

            userControl11.textBox1.Text = smTemplate[1];
            this.textBox2.Text = smTemplate[2];
            if (smTemplate.Length > 3)
            {
                // The body is optional, and each "<r>" becomes a line break; text after a further
                // comma is not shown.
                this.textBox1.Text = smTemplate[3].Replace("<r>", "\r\n");
            }

        }

        /// <summary>
        /// メニューから選択した項目をテキストボックスに入れる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newItem_Click(object sender, System.EventArgs e)
        {
            // Example: for "ab<cd>", '<' is at 2 and the next '>' at 5, so Substring(3, 2) yields
            // "cd". Text without '<' is used as it is.
            string capstring = ((MenuItem)sender).Text;
            if (capstring.IndexOf('<') >= 0)
            {
                capstring = capstring.Substring(capstring.IndexOf('<') + 1, capstring.IndexOf('>', capstring.IndexOf('<')) - capstring.IndexOf('<') - 1);
            }
            userControl11.textBox1.Text = capstring;
        }

        private void menuItem5_Click(object sender, System.EventArgs e)
        {
            // Opens the contact picker as if its button were pressed.
            userControl11.showSansho();
        }



        /// <summary>
        /// 件名から上下矢印で宛先・本文へ移動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox2_KeyDown(object sender, KeyEventArgs e)
        {
            // Up moves to the recipient box and Down moves to the body.
            switch (e.KeyCode)
            {
                case Keys.Up:
                    userControl11.textBox1.Focus();
                    break;
                case Keys.Down:
                    this.textBox1.Focus();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 本文から上ボタンでとびだす
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    // Only the first line of the body is read; empty text yields null.
                    StringReader sr = new StringReader(this.textBox1.Text);
                    string ln = sr.ReadLine();
                    sr.Close();
                    sr = null;

                    if (ln != null)
                    {
                        // With the caret anywhere in the first line, including its end, Up moves
                        // to the subject, and Handled keeps the box from also moving its caret; on
                        // later lines Up works as usual.
                        if (textBox1.SelectionStart <= ln.Length)
                        {
                            textBox2.Focus();
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        textBox2.Focus();
                        e.Handled = true;
                    }
                    break;
            }
        }
    }
}
