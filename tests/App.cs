using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZXing;
using Garlevex;

namespace Ticky_Task_Printer.Tests
{
    /// <summary>
    /// Helpers of the tests: a fresh start of the program's files, FrmMain as Program builds it, its
    /// private controls, and the program's INI values.
    /// </summary>
    internal static class App
    {
        public static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), FrmMain.PKTName);

        public static string MainIni => Path.Combine(Folder, FrmMain.PKTName + ".ini");
        public static string UserIni => Path.Combine(Folder, Environment.UserName + ".ini");

        /// <summary>Removes the INI files and the label project, as before a first start.</summary>
        public static void FirstStart()
        {
            foreach (var file in new[] { MainIni, UserIni, Path.Combine(Folder, "QrCode.lbl") })
                File.Delete(file);
        }

        public static FrmMain Start()
        {
            var form = new FrmMain();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(object form, string field) =>
            (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        public static void Invoke(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

        public static string Ini(string section, string key, string file = "") => MyFunctions.Get_InI(section, key, "", file);

        /// <summary>
        /// Runs action while answering every modal window that it opens by clicking its button of the
        /// given result; returns the texts shown in those windows, one entry a window.
        /// </summary>
        public static List<string> WithDialogs(Action action, DialogResult answer)
        {
            var seen = new List<string>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    {
                        seen.Add(Texts(dialog));
                        Descendants(dialog).OfType<Button>().First(b => b.DialogResult == answer).PerformClick();
                    }
                };
                timer.Start();
                action();
            }
            return seen;
        }

        private static IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        private static string Texts(Control control) =>
            control.Text + "\n" + string.Join("\n", Descendants(control).Select(c => c.Text));

        public static string PrintedLabel => Path.Combine(Path.GetTempPath(), "QrCode.png");

        /// <summary>The text of the QR code on the printed label.</summary>
        public static string ReadPrintedQrCode()
        {
            using (var bitmap = new Bitmap(PrintedLabel))
                return new BarcodeReader().Decode(bitmap)?.Text;
        }
    }
}
