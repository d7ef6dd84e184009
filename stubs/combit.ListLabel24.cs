// Stand-in for combit List & Label 24 (a commercial label designer and print engine, a host program that
// is not rebuilt here). It keeps the members that FrmMain uses and gives Design and Print a plain
// behaviour of its own: a label project is a small text file (see LabelProject); Design shows the
// project's path and the variables its layout uses and saves it on OK; Print renders one label as the
// layout places it (QR codes by ZXing.Net) and "prints" it as a PNG into the preview temp folder.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using combit.ListLabel24.DataProviders;
using combit.ListLabel24.Preview;
using ZXing;
using ZXing.QrCode;

namespace combit.ListLabel24
{
    public enum DataBindingMode { BasicObject }

    public enum LlUnits { SysDefault }

    public enum LlProject { Label }

    public enum LlFieldType { Text, Barcode_QRCode }

    public class ListLabelException : Exception
    {
        public ListLabelException(string message) : base(message)
        {
        }
    }

    public class Variable
    {
        public Variable(string name, string value, LlFieldType fieldType)
        {
            Name = name;
            Value = value;
            FieldType = fieldType;
        }

        public string Name { get; }
        public string Value { get; }
        public LlFieldType FieldType { get; }
    }

    public class VariableCollection : IEnumerable<Variable>
    {
        private readonly List<Variable> variables = new List<Variable>();

        /// <summary>Registers a variable; one of the same name is replaced.</summary>
        public void Add(string name, string value, LlFieldType fieldType)
        {
            variables.RemoveAll(v => v.Name == name);
            variables.Add(new Variable(name, value, fieldType));
        }

        public Variable this[string name] => variables.FirstOrDefault(v => v.Name == name);

        public IEnumerator<Variable> GetEnumerator() => variables.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class LlCore
    {
        internal string PreviewTempPath = Path.GetTempPath();

        public void LlPreviewSetTempPath(string path)
        {
            PreviewTempPath = path;
        }
    }

    /// <summary>
    /// A label project: its size in pixels and its objects, each a QR code or a text line placed at a
    /// rectangle and showing one variable. On disk, one line each: "Label width height", then
    /// "QRCode variable x y width height" or "Text variable x y width height".
    /// </summary>
    public class LabelProject
    {
        public int Width = 300;
        public int Height = 360;
        public readonly List<LabelObject> Objects = new List<LabelObject>();

        /// <summary>The default layout: the QR codes, then the text lines, one below the other.</summary>
        public static LabelProject FromVariables(IEnumerable<Variable> variables)
        {
            var project = new LabelProject();
            int y = 10;
            foreach (var variable in variables.OrderBy(v => v.FieldType == LlFieldType.Text))
            {
                int height = variable.FieldType == LlFieldType.Barcode_QRCode ? 280 : 30;
                project.Objects.Add(new LabelObject(variable.FieldType == LlFieldType.Barcode_QRCode ? "QRCode" : "Text", variable.Name, new Rectangle(10, y, 280, height)));
                y += height + 10;
            }
            project.Height = Math.Max(y, 50);
            return project;
        }

        public static LabelProject Load(string path)
        {
            if (!File.Exists(path))
                throw new ListLabelException("Die Projektdatei wurde nicht gefunden: " + path);
            var project = new LabelProject();
            foreach (var line in File.ReadAllLines(path).Where(l => l.Trim() != "" && !l.StartsWith("#")))
            {
                var f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (f[0] == "Label")
                    {
                        project.Width = int.Parse(f[1], CultureInfo.InvariantCulture);
                        project.Height = int.Parse(f[2], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        var n = f.Skip(2).Select(x => int.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                        project.Objects.Add(new LabelObject(f[0], f[1], new Rectangle(n[0], n[1], n[2], n[3])));
                    }
                }
                catch (Exception ex) when (ex is System.FormatException || ex is IndexOutOfRangeException)
                {
                    throw new ListLabelException("Ungültige Zeile in der Projektdatei " + path + ": " + line);
                }
            }
            return project;
        }

        public void Save(string path)
        {
            var lines = new List<string> { "# List & Label stand-in label project", $"Label {Width} {Height}" };
            lines.AddRange(Objects.Select(o => $"{o.Kind} {o.Variable} {o.Bounds.X} {o.Bounds.Y} {o.Bounds.Width} {o.Bounds.Height}"));
            File.WriteAllLines(path, lines);
        }

        /// <summary>One label with each object's variable filled in; an unknown variable stays empty.</summary>
        public Bitmap Render(VariableCollection variables)
        {
            var bitmap = new Bitmap(Width, Height);
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 12f))
            {
                g.Clear(Color.White);
                foreach (var o in Objects)
                {
                    var value = variables[o.Variable]?.Value ?? "";
                    if (o.Kind == "QRCode")
                    {
                        if (value == "") continue;
                        var writer = new BarcodeWriter
                        {
                            Format = BarcodeFormat.QR_CODE,
                            Options = new QrCodeEncodingOptions { Width = o.Bounds.Width, Height = o.Bounds.Height, Margin = 1, CharacterSet = "UTF-8" }
                        };
                        using (var qr = writer.Write(value))
                            g.DrawImage(qr, o.Bounds);
                    }
                    else
                    {
                        g.DrawString(value, font, Brushes.Black, o.Bounds);
                    }
                }
            }
            return bitmap;
        }
    }

    public class LabelObject
    {
        public LabelObject(string kind, string variable, Rectangle bounds)
        {
            Kind = kind;
            Variable = variable;
            Bounds = bounds;
        }

        public string Kind { get; }
        public string Variable { get; }
        public Rectangle Bounds { get; }
    }

    public class ListLabel : Component
    {
        public ListLabel(IContainer container)
        {
            container?.Add(this);
        }

        public Stream AutoPrinterSettingsStream { get; set; }
        public Stream AutoProjectStream { get; set; }
        public DataBindingMode DataBindingMode { get; set; }
        public bool DrilldownAvailable { get; set; }
        public short EMFResolution { get; set; }
        public object FileRepository { get; set; }
        public int GenericMaximumRecordCount { get; set; }
        public int LockNextChar { get; set; }
        public int MaxRTFVersion { get; set; }
        public int PhantomSpace { get; set; }
        public ListLabelPreviewControl PreviewControl { get; set; }
        public LlUnits Unit { get; set; }
        public bool UseHardwareCopiesForLabels { get; set; }
        public bool UseTableSchemaForDesignMode { get; set; }

        public object DataSource { get; set; }
        public string LicensingInfo { get; set; }
        public string AutoProjectFile { get; set; }
        public LlProject AutoProjectType { get; set; }
        public bool AutoShowSelectFile { get; set; }
        public bool AutoShowPrintOptions { get; set; }
        public VariableCollection Variables { get; } = new VariableCollection();
        public LlCore Core { get; } = new LlCore();

        /// <summary>
        /// Prints one label of AutoProjectFile as a PNG named after the project into the preview temp
        /// folder, after the print-options dialog when AutoShowPrintOptions is set.
        /// </summary>
        public void Print()
        {
            var project = LabelProject.Load(AutoProjectFile);
            var target = Path.Combine(Core.PreviewTempPath, Path.GetFileNameWithoutExtension(AutoProjectFile) + ".png");
            if (AutoShowPrintOptions && ShowDialog("Druckoptionen", "Drucker: PNG-Datei", target, "Drucken") != DialogResult.OK)
                throw new ListLabelException("Der Benutzer hat den Vorgang abgebrochen.");
            using (var label = project.Render(Variables))
                label.Save(target, System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>
        /// Shows the designer on AutoProjectFile, or on the default layout of the registered variables
        /// when the file does not exist; OK saves the project.
        /// </summary>
        public void Design()
        {
            var project = File.Exists(AutoProjectFile) ? LabelProject.Load(AutoProjectFile) : LabelProject.FromVariables(Variables);
            var used = string.Join(Environment.NewLine, project.Objects.Select(o => o.Kind + ": " + o.Variable));
            if (ShowDialog("Designer", AutoProjectFile, "Variablen im Layout:" + Environment.NewLine + used, "OK") == DialogResult.OK)
                project.Save(AutoProjectFile);
        }

        private static DialogResult ShowDialog(string title, string heading, string text, string okText)
        {
            using (var form = new Form { Text = "List & Label - " + title, Name = "ListLabel" + title, ClientSize = new Size(420, 220), StartPosition = FormStartPosition.CenterScreen, MinimizeBox = false, MaximizeBox = false })
            {
                var ok = new Button { Text = okText, Name = "OkButton", DialogResult = DialogResult.OK, Location = new Point(230, 180), Size = new Size(85, 28) };
                var cancel = new Button { Text = "Abbrechen", Name = "CancelButton", DialogResult = DialogResult.Cancel, Location = new Point(325, 180), Size = new Size(85, 28) };
                form.Controls.Add(new Label { Text = heading, Location = new Point(10, 10), Size = new Size(400, 40) });
                form.Controls.Add(new TextBox { Text = text, Multiline = true, ReadOnly = true, Location = new Point(10, 55), Size = new Size(400, 115) });
                form.Controls.Add(ok);
                form.Controls.Add(cancel);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog();
            }
        }
    }
}

namespace combit.ListLabel24.DataProviders
{
    /// <summary>Data provider over an object or a list of objects: each element is one record.</summary>
    public class ObjectDataProvider
    {
        public ObjectDataProvider(object source)
        {
            Source = source;
        }

        public object Source { get; }
    }
}

namespace combit.ListLabel24.Preview
{
    public class ListLabelPreviewControl : UserControl
    {
    }
}
