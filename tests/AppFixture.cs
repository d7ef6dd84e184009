using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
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
    }
}
