using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Backend.Tests
{
    /// <summary>
    /// Answers the dialogs that a call opens, as a user would: each dialog whose type name is a
    /// key gets the next of its answers (a MessageBox is "MessageBoxForm"), on whichever thread it runs.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        private readonly Timer timer = new Timer { Interval = 100 };
        private readonly Dictionary<string, Queue<DialogResult>> answers = new Dictionary<string, Queue<DialogResult>>();
        public readonly List<string> Seen = new List<string>();

        public Dialogs Answer(string dialog, params DialogResult[] results)
        {
            answers[dialog] = new Queue<DialogResult>(results);
            return this;
        }

        public Dialogs()
        {
            timer.Tick += delegate
            {
                foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
                {
                    Queue<DialogResult> queue;
                    if (form.Modal && form.Visible && answers.TryGetValue(form.GetType().Name, out queue) && queue.Count > 0)
                    {
                        Seen.Add(form.GetType().Name);
                        DialogResult answer = queue.Dequeue();
                        form.BeginInvoke((Action)(() => form.DialogResult = answer));
                    }
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
