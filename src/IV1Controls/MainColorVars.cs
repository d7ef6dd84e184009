using System.Drawing;

namespace IV1Controls
{
    /// <summary>
    /// The program's dark palette, shared by the main window, the settings form and CustomMessageBox.
    /// </summary>
    public static class MainColorVars
    {
        public static class RGBColors
        {
            public static readonly Color FormBackColor = Color.FromArgb(23, 23, 23);
            public static readonly Color TitleBar = Color.FromArgb(11, 7, 17);
            public static readonly Color MouseHover = Color.FromArgb(222, 19, 84);
            public static readonly Color ButtonBackColor = Color.FromArgb(50, 50, 50);
            public static readonly Color LivstViewBackColor = Color.FromArgb(23, 23, 23);
        }
    }
}
