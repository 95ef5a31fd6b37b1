using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Support
{
    /// <summary>Captures what the programs write to the console (the card stand-in's call lines).</summary>
    public sealed class ConsoleCapture : IDisposable
    {
        readonly TextWriter original = Console.Out;
        readonly StringWriter writer = new StringWriter();

        public ConsoleCapture() => Console.SetOut(writer);

        public string Text => writer.ToString();

        public string[] Lines => Text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();

        public void Dispose() => Console.SetOut(original);
    }

    /// <summary>
    /// Answers the dialogs that a form opens on this thread: records and closes each message box, and
    /// types <see cref="Answer"/> into an input box and presses OK.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        readonly Timer timer = new Timer { Interval = 50 };
        public readonly List<string> Messages = new List<string>();
        public string Answer = "";

        public Dialogs()
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    var text = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    if (text != null)
                    {
                        Messages.Add((string)text.GetValue(f));
                        f.Close();
                    }
                    else if (f.Controls.OfType<TextBox>().Any() && f.Controls.OfType<Button>().Any(b => b.Text == "OK"))
                    {
                        f.Controls.OfType<TextBox>().First().Text = Answer;
                        f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                    }
                }
            };
            timer.Start();
        }

        public void Dispose() => timer.Dispose();
    }
}
