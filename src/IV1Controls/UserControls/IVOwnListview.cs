/*
 * Hosts a single ListView that fills the user control, with two fixed-width columns and a light
 * grey background. A sub-item draw handler and a scroll handler both keep cell backgrounds at that
 * same light grey.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IV1Controls.UserControls
{
    public class IVOwnListview : UserControl
    {
        private ListView listView;

        public IVOwnListview()
        {
            InitializeListView();
        }

        private void InitializeListView()
        {
            listView = new ListView
            {
                Dock = DockStyle.Fill,
            };
            listView.Columns.Add("Column1", 100);
            listView.Columns.Add("Column2", 150);
            listView.BackColor = Color.LightGray;
            // The handler fills each cell's bounds with the list's light grey and then lets the
            // default text drawing run on top, so painted cells match BackColor.
            listView.DrawSubItem += ListView_DrawSubItem;
            listView.Scrollable = true; // Important: Keeps default scroll behavior

            this.Controls.Add(listView);
        }
        private void ListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            if (e != null)
            {
                e.Graphics.FillRectangle(Brushes.LightGray, e.SubItem.Bounds); // Clear subitem area
                e.DrawText(); // Redraw text to prevent black rectangles
            }
        }

        private void ListView_Scroll(object sender, ScrollEventArgs e)
        {
            if (e != null)
            {
                // Reapplies the same grey set in InitializeListView so the list background stays
                // consistent with the painted cells.
                listView.BackColor = Color.LightGray; // Reset background color
            }
        }

        private void OwnListview_Load(object sender, EventArgs e)
        {

        }
    }
}
