using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace DeviceApplication1.Tests
{
    /// <summary>
    /// Answers the modal dialogs (message boxes, the contact chooser) that open while it lives
    /// with the answers given to Expect, in order, and records what each said. A dialog with no
    /// answer left is cancelled, so that a broken job fails its test instead of hanging it.
    /// </summary>
    sealed class Dialogs : IDisposable
    {
        public readonly List<string> Said = new List<string>();
        private readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        private readonly Timer timer = new Timer();

        public Dialogs()
        {
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form dialog in Application.OpenForms)
                {
                    if (!dialog.Modal || !dialog.Visible) continue;
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    Said.Add(text != null ? (string)text.GetValue(dialog) : dialog.Text);
                    if (this.answers.Count > 0) this.answers.Dequeue()(dialog);
                    else dialog.DialogResult = DialogResult.Cancel;
                    return;
                }
            };
            timer.Start();
        }

        public void Expect(params Action<Form>[] answers)
        {
            foreach (Action<Form> answer in answers) this.answers.Enqueue(answer);
        }

        public static Action<Form> Answer(DialogResult result)
        {
            return dialog => dialog.DialogResult = result;
        }

        /// <summary>Picks the contact at index in the chooser and presses OK.</summary>
        public static Action<Form> Choose(int index, Action<ListBox> look = null)
        {
            return dialog =>
            {
                ListBox list = (ListBox)dialog.Controls["listBox1"];
                if (look != null) look(list);
                list.SelectedIndex = index;
                ((Button)dialog.Controls["ok"]).PerformClick();
            };
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
