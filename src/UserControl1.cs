/*
 * Recipient row: a text box and a button that opens the device contact picker and copies the
 * chosen contact's first e-mail address into the box. Form1 reads and writes the public text box
 * directly, opens the picker through showSansho and sets NextControl, which both key handlers
 * focus on Down.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices; // DllImport, et al.


namespace DeviceApplication1
{
    public partial class UserControl1 : UserControl
    {

        /// <summary>
        /// Stays null, so Dispose skips it.
        /// </summary>
        private IContainer components = null;
        public UserControl1()
        {
            InitializeComponent();
        }
        private void Sansho_Click(object sender, System.EventArgs e)
        {

            Microsoft.WindowsMobile.Forms.ChooseContactDialog dialog = new Microsoft.WindowsMobile.Forms.ChooseContactDialog();

            // Only contacts that have a first e-mail address are offered.
            dialog.RequiredProperties = new Microsoft.WindowsMobile.PocketOutlook.ContactProperty[] {
                        Microsoft.WindowsMobile.PocketOutlook.ContactProperty.Email1Address};

            // Only OK copies the address; cancelling keeps the current text, and the dialog is
            // disposed in both cases.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                textBox1.Text = dialog.SelectedContact.Email1Address;
            }
            dialog.Dispose();
        }


        /// <summary>
        /// 外部から参照ボタンを起動します
        /// </summary>
        public void showSansho()
        {
            Sansho_Click(this.Sansho, System.EventArgs.Empty);
        }



        /// <summary>
        /// テキストボックスのキー制御
        /// 下矢印では次の項目へ移動し、LButtonでは参照ダイアログを呼び出す
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyData includes modifier keys, so only an unmodified Down moves focus, while the
            // button's handler below checks KeyCode alone.
            switch (e.KeyData)
            {
                case Keys.Down:
                    this.NextControl.Focus();
                    break;
                case Keys.LButton:
                    showSansho();
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// Form1_Load points this at the subject box; it must be set before Down is pressed in this
        /// control.
        /// </summary>
        public Control NextControl;

        private void Sansho_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                    this.NextControl.Focus();
                    break;
            }
        }
    }
}
