// Stand-in for the phone's contact store (Microsoft.WindowsMobile.PocketOutlook) and its contact
// chooser (Microsoft.WindowsMobile.Forms.ChooseContactDialog), with only the members the program
// calls. The contacts are read from addressbook.txt beside this library, one a line:
// `name,email address` (the address may be empty).
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public enum ContactProperty
    {
        Email1Address
    }

    public class Contact
    {
        internal string Name;

        public string Email1Address { get; internal set; }

        internal bool Has(ContactProperty property)
        {
            return property == ContactProperty.Email1Address && Email1Address.Length > 0;
        }

        public override string ToString()
        {
            return Name + " <" + Email1Address + ">";
        }
    }
}

namespace Microsoft.WindowsMobile.Forms
{
    public class ChooseContactDialog : Form
    {
        private ListBox listBox1;

        public ContactProperty[] RequiredProperties { get; set; }

        public Contact SelectedContact { get; private set; }

        public ChooseContactDialog()
        {
            RequiredProperties = new ContactProperty[0];
            Text = "連絡先の選択";
            listBox1 = new ListBox();
            listBox1.Name = "listBox1";
            listBox1.Dock = DockStyle.Fill;
            Button ok = new Button();
            ok.Name = "ok";
            ok.Text = "OK";
            ok.Dock = DockStyle.Bottom;
            ok.Click += delegate
            {
                SelectedContact = listBox1.SelectedItem as Contact;
                DialogResult = SelectedContact != null ? DialogResult.OK : DialogResult.Cancel;
            };
            Button cancel = new Button();
            cancel.Name = "cancel";
            cancel.Text = "キャンセル";
            cancel.Dock = DockStyle.Bottom;
            cancel.DialogResult = DialogResult.Cancel;
            Controls.Add(listBox1);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string store = Path.Combine(Path.GetDirectoryName(typeof(Contact).Assembly.Location), "addressbook.txt");
            if (!File.Exists(store)) return;
            foreach (string line in File.ReadAllLines(store))
            {
                if (line.Trim().Length == 0) continue;
                string[] sp = line.Split(new char[] { ',' }, 2);
                Contact contact = new Contact();
                contact.Name = sp[0].Trim();
                contact.Email1Address = sp.Length > 1 ? sp[1].Trim() : string.Empty;
                if (Array.TrueForAll(RequiredProperties, contact.Has)) listBox1.Items.Add(contact);
            }
        }
    }
}
