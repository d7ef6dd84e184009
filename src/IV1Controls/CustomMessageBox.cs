/*
 * Builds borderless, dark-colored modal dialogs entirely in code. Each public method measures its
 * text with TextRenderer and derives a box size from it. It then creates a Form with a docked
 * title bar panel, a close icon, labels and sometimes a text box, places the buttons right to left
 * through AddButtonToForm and blocks in ShowDialog until a button or the close icon ends the
 * dialog. Drag state lives in local variables captured by the mouse handlers, so nothing is shared
 * between calls. The input dialogs return the edited text through a ref parameter, and CursorWait
 * shows a wait cursor for the span of a using block.
 */
using FontAwesome.Sharp;
using System;
using System.Drawing;
using System.Windows.Forms;
using IV1Controls.IVControls;
using IV1Controls.UserControls;
using Garlevex;

namespace IV1Controls
{
    /// <summary>
    /// Stateless helper: every call builds a fresh Form, so dialogs never share controls or
    /// handlers, and the two constants below are the only values common to all layouts.
    /// </summary>
    public static class CustomMessageBox
    {
        /// <summary>
        /// Fixed width of every dialog button; Show also uses it to compute how wide the button row
        /// must be before any button exists.
        /// </summary>
        private const int buttonWidth = 90;
        /// <summary>
        /// Gap between neighbouring buttons and between the bottom button edge and the form edge;
        /// it also serves as the vertical offset of the title label and close icon inside the title
        /// bar.
        /// </summary>
        private const int buttonSpacing = 10;

        /// <summary>
        /// Places one button against a moving right edge: the caller passes the x where the next
        /// button should end, and the ref value is moved left after each call, so buttons added
        /// first sit furthest right.
        /// </summary>
        private static Button AddButtonToForm(Form form, string text, DialogResult dialogResult, Size formSize, ref int currentRightPosition)
        {
            Button button = new Button
            {
                DialogResult = dialogResult,
                Name = text + "Button",
                Text = text,
                Font = new Font("Microsoft Sans Serif", 9.75f),
                Size = new Size(buttonWidth, 30),
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                BackColor = MainColorVars.RGBColors.ButtonBackColor,
                FlatStyle = FlatStyle.Flat,
                ForeColor = Color.Gainsboro,
                TabStop = false
            };
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.MouseOverBackColor = MainColorVars.RGBColors.MouseHover;
            // The right edge of the button lands on currentRightPosition and its bottom sits
            // buttonSpacing above the form's bottom. With a 126-high box and a 30-high button, y =
            // 126 - 30 - 10 = 86.
            button.Location = new Point(currentRightPosition - button.Width, formSize.Height - button.Height - buttonSpacing);
            // Moves the edge left by one button plus one gap. From 200 it becomes 200 - (90 + 10)
            // = 100, so the next button ends at x = 100 with a 10-pixel gap.
            currentRightPosition -= (button.Width + buttonSpacing);

            // Adding to form.Controls gives the form ownership of the button; because DialogResult
            // is set, clicking it closes the modal form with that result.
            form.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Shortcut that always shows a single OK button; a null or empty title is replaced before
        /// the layout is built.
        /// </summary>
        public static DialogResult Show(string message, string title = "")
        {
            if (string.IsNullOrEmpty(title))
            {
                title = MyFunctions.PKtName;
            }
            // Default to OK button
            return Show(message, title, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Sizes the box from the measured message and the number of buttons, builds the title bar
        /// and message label, adds the buttons for the requested set, and returns whatever
        /// ShowDialog reports.
        /// </summary>
        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            int titleBarHeight = 35;
            int buttonsRowHeight = 45;
            int spacingBetweenButtons = 30;

            // Measured with the same 10-point font the message label uses below, so the computed
            // box matches the rendered text; multi-line messages grow messageSize.Height.
            Size messageSize = TextRenderer.MeasureText(message, new Font("Microsoft Sans Serif", 10));

            int numberOfButtons = 1;
            // Only OK, YesNo and YesNoCancel change the count; every other MessageBoxButtons value
            // keeps 1, which matches the single OK button the default branch adds later.
            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    numberOfButtons = 1;
                    break;
                case MessageBoxButtons.YesNo:
                    numberOfButtons = 2;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    numberOfButtons = 3;
                    break;
            }
            // Row width is the buttons, the gaps between them, and 20 pixels of margin. For YesNo:
            // 2 * 90 + 1 * 10 + 20 = 210; for YesNoCancel: 3 * 90 + 2 * 10 + 20 = 310.
            int totalButtonsWidth = numberOfButtons * buttonWidth + (numberOfButtons - 1) * buttonSpacing + 20; // Additional padding for the buttons width

            // Width is the largest of the button row, the message plus 40 pixels of margin and the
            // form's 300-pixel minimum. A 150-wide message with YesNo gives max(300, 210, 190) =
            // 300; height stacks message, title bar, button row and spacing: 16 + 35 + 45 + 30 = 126.
            Size boxSize = new Size(Math.Max(300, Math.Max(totalButtonsWidth, messageSize.Width + 40)),
                                    messageSize.Height + titleBarHeight + buttonsRowHeight + spacingBetweenButtons);

            // MinimumSize keeps the window at least 300 pixels wide and never shorter than the
            // computed height; with FormBorderStyle.None there is no system caption, so the panel
            // below supplies the title bar and the close control.
            Form inputBox = new Form
            {
                MinimumSize = new Size(300, boxSize.Height),
                FormBorderStyle = FormBorderStyle.None,
                BackColor = MainColorVars.RGBColors.FormBackColor,
                ClientSize = boxSize,
                Text = title,
                MaximizeBox = false,
                MinimizeBox = false,
                StartPosition = FormStartPosition.CenterParent
            };

            // Docked to the top, so it always spans the full form width and pushes its Bottom to
            // titleBarHeight, which the message label uses for its y position.
            Panel titleBar = new Panel
            {
                BackColor = MainColorVars.RGBColors.TitleBar,
                Dock = DockStyle.Top,
                Height = titleBarHeight
            };
            inputBox.Controls.Add(titleBar);

            Label titleLabel = new Label
            {
                Text = title,
                ForeColor = Color.Gainsboro,
                Location = new Point(12, buttonSpacing),
                Font = new Font("Microsoft Sans Serif", 11.25f),
                AutoSize = true
            };
            titleBar.Controls.Add(titleLabel);

            // The close icon is placed 25 pixels from the computed right edge and anchored
            // top-right inside the title bar.
            IconPictureBox closeIconPictureBox = new IconPictureBox
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Flip = FontAwesome.Sharp.FlipOrientation.Normal,
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                BackColor = MainColorVars.RGBColors.FormBackColor,
                ForeColor = System.Drawing.Color.Gainsboro,
                IconChar = FontAwesome.Sharp.IconChar.WindowClose,
                IconColor = System.Drawing.Color.Gainsboro,
                IconFont = FontAwesome.Sharp.IconFont.Auto,
                IconSize = 20,
                Location = new System.Drawing.Point(boxSize.Width - 25, buttonSpacing),
                Size = new System.Drawing.Size(20, 20),
                TabIndex = 95,
                TabStop = false
            };
            // Closing a modal form without a button makes ShowDialog return DialogResult.Cancel,
            // even when the dialog offers only OK or Yes/No.
            closeIconPictureBox.Click += (s, e) => inputBox.Close();
            titleBar.Controls.Add(closeIconPictureBox);

            // Drag state shared by the six handlers below through closure capture; it lives only
            // as long as this dialog.
            bool isDragging = false;
            Point startPoint = new Point(0, 0);

            // Remembers where inside the pressed control the cursor went down, so the window can
            // follow the cursor by the same offset.
            titleBar.MouseDown += (s, e) =>
            {
                isDragging = true;
                startPoint = new Point(e.X, e.Y);
            };

            titleBar.MouseUp += (s, e) =>
            {
                isDragging = false;
            };

            // PointToScreen gives the form's screen origin plus e.Location, and subtracting
            // startPoint leaves the old location shifted by the cursor's movement since the press.
            // Pressing at (40, 12) and moving to (55, 20) moves the window by (15, 8).
            titleBar.MouseMove += (s, e) =>
            {
                if (isDragging)
                {
                    Point newLocation = inputBox.PointToScreen(e.Location);
                    inputBox.Location = new Point(newLocation.X - startPoint.X, newLocation.Y - startPoint.Y);
                }
            };
            // The label covers part of the title bar and would swallow mouse events there, so it
            // gets the same three handlers; only the difference between e and startPoint matters,
            // so its own coordinate origin does not shift the window.
            titleLabel.MouseDown += (s, e) =>
            {
                isDragging = true;
                startPoint = new Point(e.X, e.Y);
            };

            titleLabel.MouseUp += (s, e) =>
            {
                isDragging = false;
            };

            titleLabel.MouseMove += (s, e) =>
            {
                if (isDragging)
                {
                    Point newLocation = inputBox.PointToScreen(e.Location);
                    inputBox.Location = new Point(newLocation.X - startPoint.X, newLocation.Y - startPoint.Y);
                }
            };


            // Starts 10 pixels under the title bar, the 40 horizontal margin added to the measured
            // width leaves room for the 12-pixel indent on the left.
            Label label = new Label
            {
                Text = message,
                ForeColor = Color.Gainsboro,
                Location = new Point(12, titleBar.Height + buttonSpacing),
                Font = new Font("Microsoft Sans Serif", 10),
                AutoSize = true
            };
            inputBox.Controls.Add(label);

            // The first button ends 10 pixels in from the right edge of the computed box; for a
            // 300-wide box that is x = 290.
            int currentRightPosition = boxSize.Width - buttonSpacing;
       
            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    AddButtonToForm(inputBox, "OK", DialogResult.OK, boxSize, ref currentRightPosition);
                    break;
                case MessageBoxButtons.YesNo:
                    // Added right to left, so Nein is rightmost and Ja appears to its left. In the
                    // 300-wide example Nein spans 200 to 290 and Ja spans 100 to 190.
                    AddButtonToForm(inputBox, "Nein", DialogResult.No, boxSize, ref currentRightPosition);
                    AddButtonToForm(inputBox, "Ja", DialogResult.Yes, boxSize, ref currentRightPosition);
                    break;
                case MessageBoxButtons.YesNoCancel:
                    // Three buttons give the order Ja, Nein, Abbrechen from left to right;
                    // Abbrechen returns Cancel, the same result the close icon produces.
                    AddButtonToForm(inputBox, "Abbrechen", DialogResult.Cancel, boxSize, ref currentRightPosition);
                    AddButtonToForm(inputBox, "Nein", DialogResult.No, boxSize, ref currentRightPosition);
                    AddButtonToForm(inputBox, "Ja", DialogResult.Yes, boxSize, ref currentRightPosition);
                    break;
                // Any other button set falls back to a single OK button, consistent with the count
                // of 1 used for the width calculation.
                default:
                    AddButtonToForm(inputBox, "OK", DialogResult.OK, boxSize, ref currentRightPosition);
                    break;
            }



            // Blocks until a button or the close icon closes the form, and returns that
            // DialogResult to the caller; the form is disposed afterwards.
            using (inputBox)
            {
                return inputBox.ShowDialog();
            }
        }

        /// <summary>
        /// Shows an info label above a text box prefilled with input; only an OK close writes the
        /// edited text back, every other outcome empties input and reports Cancel.
        /// </summary>
        public static DialogResult ShowInputDialog(string info, ref string input, Form parentForm)
        {
            // The prefilled text is measured with the text box font and the info text with the
            // label font, so the wider of the two sets the box width.
            Size textSize = TextRenderer.MeasureText(input, new Font("Microsoft Sans Serif", 10));
            Size labelSize = TextRenderer.MeasureText(info, new Font("Microsoft Sans Serif", 11.25f));
            int titleBarHeight = 35;
            int textBoxHeight = 30;  // Estimated height of the textbox
            int spaceBetweenElements = 20;  // Space between labelText and the textbox

            // Calculate max width
            int padding = 20;  // Additional padding for margins
            // Width is the widest of input, info, the two-button row and a floor of 350. With
            // input 30 wide and info 200 wide: max(30, 200) = 200, then 200 vs 190 stays 200, then
            // the floor raises it to 350.
            int maxWidth = Math.Max(textSize.Width, labelSize.Width);
            int buttonRowWidth = 190;  // Width for two buttons + space
            maxWidth = Math.Max(maxWidth, buttonRowWidth);
            maxWidth = Math.Max(maxWidth, 350);

            // Stacks input height, title bar, text box estimate, spacing and info height. With 16
            // and 18 for the texts: 16 + 35 + 30 + 20 + 18 = 119.
            int totalHeight = textSize.Height + titleBarHeight + textBoxHeight + spaceBetweenElements + labelSize.Height;
            // Adds 20 pixels of padding on each side: 350 wide becomes 390, and 119 high becomes
            // 159.
            Size boxSize = new Size(maxWidth + padding * 2, totalHeight + padding * 2);

            Form inputBox = new Form
            {
                MinimumSize = new Size(300, boxSize.Height),
                FormBorderStyle = FormBorderStyle.None,
                BackColor = MainColorVars.RGBColors.FormBackColor,
                ClientSize = boxSize,
                Text = MyFunctions.PKtName,
                MaximizeBox = false,
                MinimizeBox = false,
                StartPosition = FormStartPosition.CenterParent
            };

            // Titelleiste
            Panel titleBar = new Panel
            {
                BackColor = MainColorVars.RGBColors.TitleBar,
                Dock = DockStyle.Top,
                Height = titleBarHeight
            };
            inputBox.Controls.Add(titleBar);

            Label titleLabel = new Label
            {
                Text = MyFunctions.PKtName,
                ForeColor = Color.Gainsboro,
                Location = new Point(12, buttonSpacing),
                Font = new Font("Microsoft Sans Serif", 11.25f),
                AutoSize = true
            };
            titleBar.Controls.Add(titleLabel);

            // X-Symbol zum Schließen der Box
            IconPictureBox closeIconPictureBox = new IconPictureBox
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Flip = FontAwesome.Sharp.FlipOrientation.Normal,
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                BackColor = MainColorVars.RGBColors.FormBackColor,
                ForeColor = System.Drawing.Color.Gainsboro,
                IconChar = FontAwesome.Sharp.IconChar.WindowClose,
                IconColor = System.Drawing.Color.Gainsboro,
                IconFont = FontAwesome.Sharp.IconFont.Auto,
                IconSize = 20,
                Location = new System.Drawing.Point(boxSize.Width-25, buttonSpacing),
                Size = new System.Drawing.Size(20, 20),
                TabIndex = 95,
                TabStop = false
            };
            closeIconPictureBox.Click += (s, e) => inputBox.Close();
            titleBar.Controls.Add(closeIconPictureBox);

            // Implementing window dragging
            bool isDragging = false;
            Point startPoint = new Point(0, 0);

            titleBar.MouseDown += (s, e) =>
            {
                isDragging = true;
                startPoint = new Point(e.X, e.Y);
            };

            titleBar.MouseUp += (s, e) =>
            {
                isDragging = false;
            };

            titleBar.MouseMove += (s, e) =>
            {
                if (isDragging)
                {
                    Point newLocation = inputBox.PointToScreen(e.Location);
                    inputBox.Location = new Point(newLocation.X - startPoint.X, newLocation.Y - startPoint.Y);
                }
            };
            titleLabel.MouseDown += (s, e) =>
            {
                isDragging = true;
                startPoint = new Point(e.X, e.Y);
            };

            titleLabel.MouseUp += (s, e) =>
            {
                isDragging = false;
            };

            titleLabel.MouseMove += (s, e) =>
            {
                if (isDragging)
                {
                    Point newLocation = inputBox.PointToScreen(e.Location);
                    inputBox.Location = new Point(newLocation.X - startPoint.X, newLocation.Y - startPoint.Y);
                }
            };

            // titleBar is docked and therefore already 35 high, so the info label starts at y = 40
            // below it.
            Label label = new Label
            {
                Text = info,
                ForeColor = Color.Gainsboro,
                Location = new Point(12, titleBar.Bottom + 5),
                Font = new Font("Microsoft Sans Serif", 11.25f),
                AutoSize = true
            };
            inputBox.Controls.Add(label);

            // Width is the box minus 10 at x = 5, leaving 5 pixels on each side; in the 390-wide
            // example it spans 5 to 385. It is placed under the label, whose Bottom depends on the
            // label's auto-sized height.
            IVTextBox textBox = new IVTextBox
            {
                Size = new Size(boxSize.Width - buttonSpacing, 23),
                Location = new Point(5, label.Bottom + 5),
                Customizable = true,
                Style = IVControls.TextBoxStyle.MatteLine,
                BackColor = MainColorVars.RGBColors.FormBackColor,
                ForeColor = Color.Gainsboro,
                BorderFocusColor = MainColorVars.RGBColors.MouseHover,
                Text = input,
                Font = new Font("Microsoft Sans Serif", 10)
            };
            inputBox.Controls.Add(textBox);



            // Starts 15 pixels in from the right rather than the 10 used by Show. For a 390-wide
            // box Speichern spans 285 to 375 and Abbrechen 185 to 275, both with y = 159 - 30 - 10
            // = 119.
            int currentRightPosition = boxSize.Width - 15;  // Begin from the right
            // Added first so it is rightmost; the ampersand marks the following letter as the
            // keyboard mnemonic.
            Button okButton = AddButtonToForm(inputBox, "&Speichern", DialogResult.OK, boxSize, ref currentRightPosition);
            Button cancelButton = AddButtonToForm(inputBox, "&Abbrechen", DialogResult.Cancel, boxSize, ref currentRightPosition);

            // Registering these buttons lets the form's Enter and Escape handling click them,
            // producing OK or Cancel without the mouse.
            inputBox.AcceptButton = okButton;
            inputBox.CancelButton = cancelButton;

            // Passing parentForm makes it the owner, so CenterParent centers the dialog over it
            // and the owner stays blocked until the dialog closes.
            if (inputBox.ShowDialog(parentForm) == DialogResult.OK)
            {
                // The text box contents are read only on OK, so edits made before cancelling are
                // discarded.
                input = textBox.Text;
                inputBox.Dispose();
                return DialogResult.OK;
            }
            else
            {
                // Cancel, Escape and the close icon all end here; input is overwritten with an
                // empty string, so callers cannot fall back on their prefilled value after a
                // cancel.
                input = "";
                inputBox.Dispose();
                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Same layout, sizing and result contract as ShowInputDialog; only the confirming button
        /// reads Ausführen instead of Speichern and still returns OK.
        /// </summary>
        public static DialogResult ShowInputDialogAusführen(string info, ref string input, Form parentForm)
        {
            Size textSize = TextRenderer.MeasureText(input, new Font("Microsoft Sans Serif", 10));
            Size labelSize = TextRenderer.MeasureText(info, new Font("Microsoft Sans Serif", 11.25f));
            int titleBarHeight = 35;
            int textBoxHeight = 30;  // Estimated height of the textbox
            int spaceBetweenElements = 20;  // Space between labelText and the textbox

            // Calculate max width
            int padding = 20;  // Additional padding for margins
            int maxWidth = Math.Max(textSize.Width, labelSize.Width);
            int buttonRowWidth = 190;  // Width for two buttons + space
            maxWidth = Math.Max(maxWidth, buttonRowWidth);
            maxWidth = Math.Max(maxWidth, 350);

            int totalHeight = textSize.Height + titleBarHeight + textBoxHeight + spaceBetweenElements + labelSize.Height;
            Size boxSize = new Size(maxWidth + padding * 2, totalHeight + padding * 2);

            Form inputBox = new Form
            {
                MinimumSize = new Size(300, boxSize.Height),
                FormBorderStyle = FormBorderStyle.None,
                BackColor = MainColorVars.RGBColors.FormBackColor,
                ClientSize = boxSize,
                Text = MyFunctions.PKtName,
                MaximizeBox = false,
                MinimizeBox = false,
                StartPosition = FormStartPosition.CenterParent
            };

            // Titelleiste
            Panel titleBar = new Panel
            {
                BackColor = MainColorVars.RGBColors.TitleBar,
                Dock = DockStyle.Top,
                Height = titleBarHeight
            };
            inputBox.Controls.Add(titleBar);

            Label titleLabel = new Label
            {
                Text = MyFunctions.PKtName,
                ForeColor = Color.Gainsboro,
                Location = new Point(12, buttonSpacing),
                Font = new Font("Microsoft Sans Serif", 11.25f),
                AutoSize = true
            };
            titleBar.Controls.Add(titleLabel);

            // X-Symbol zum Schließen der Box
            IconPictureBox closeIconPictureBox = new IconPictureBox
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Flip = FontAwesome.Sharp.FlipOrientation.Normal,
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                BackColor = MainColorVars.RGBColors.FormBackColor,
                ForeColor = System.Drawing.Color.Gainsboro,
                IconChar = FontAwesome.Sharp.IconChar.WindowClose,
                IconColor = System.Drawing.Color.Gainsboro,
                IconFont = FontAwesome.Sharp.IconFont.Auto,
                IconSize = 20,
                Location = new System.Drawing.Point(boxSize.Width - 25, buttonSpacing),
                Size = new System.Drawing.Size(20, 20),
                TabIndex = 95,
                TabStop = false
            };
            closeIconPictureBox.Click += (s, e) => inputBox.Close();
            titleBar.Controls.Add(closeIconPictureBox);

            // Implementing window dragging
            bool isDragging = false;
            Point startPoint = new Point(0, 0);

            titleBar.MouseDown += (s, e) =>
            {
                isDragging = true;
                startPoint = new Point(e.X, e.Y);
            };

            titleBar.MouseUp += (s, e) =>
            {
                isDragging = false;
            };

            titleBar.MouseMove += (s, e) =>
            {
                if (isDragging)
                {
                    Point newLocation = inputBox.PointToScreen(e.Location);
                    inputBox.Location = new Point(newLocation.X - startPoint.X, newLocation.Y - startPoint.Y);
                }
            };
            titleLabel.MouseDown += (s, e) =>
            {
                isDragging = true;
                startPoint = new Point(e.X, e.Y);
            };

            titleLabel.MouseUp += (s, e) =>
            {
                isDragging = false;
            };

            titleLabel.MouseMove += (s, e) =>
            {
                if (isDragging)
                {
                    Point newLocation = inputBox.PointToScreen(e.Location);
                    inputBox.Location = new Point(newLocation.X - startPoint.X, newLocation.Y - startPoint.Y);
                }
            };

            Label label = new Label
            {
                Text = info,
                ForeColor = Color.Gainsboro,
                Location = new Point(12, titleBar.Bottom + 5),
                Font = new Font("Microsoft Sans Serif", 11.25f),
                AutoSize = true
            };
            inputBox.Controls.Add(label);

            IVTextBox textBox = new IVTextBox
            {
                Size = new Size(boxSize.Width - buttonSpacing, 23),
                Location = new Point(5, label.Bottom + 5),
                Customizable = true,
                Style = IVControls.TextBoxStyle.MatteLine,
                BackColor = MainColorVars.RGBColors.FormBackColor,
                ForeColor = Color.Gainsboro,
                BorderFocusColor = MainColorVars.RGBColors.MouseHover,
                Text = input,
                Font = new Font("Microsoft Sans Serif", 10)
            };
            inputBox.Controls.Add(textBox);



            int currentRightPosition = boxSize.Width - 15;  // Begin from the right
            // Rightmost button with DialogResult.OK; its caption is the only difference from the
            // save variant above.
            Button okButton = AddButtonToForm(inputBox, "&Ausführen", DialogResult.OK, boxSize, ref currentRightPosition);
            Button cancelButton = AddButtonToForm(inputBox, "&Abbrechen", DialogResult.Cancel, boxSize, ref currentRightPosition);

            inputBox.AcceptButton = okButton;
            inputBox.CancelButton = cancelButton;

            // On OK the edited text goes back through input; any other close empties it and
            // returns Cancel, exactly as in ShowInputDialog.
            if (inputBox.ShowDialog(parentForm) == DialogResult.OK)
            {
                input = textBox.Text;
                inputBox.Dispose();
                return DialogResult.OK;
            }
            else
            {
                input = "";
                inputBox.Dispose();
                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Variant without an info label: title becomes the window text and the title bar label,
        /// and the text box sits directly under the title bar.
        /// </summary>
        public static DialogResult ShowInputDialogOld(string title, ref string input, Form parentForm)
        {
            Size textSize = TextRenderer.MeasureText(input, new Font("Microsoft Sans Serif", 10));
            // The title is measured with the label font and only affects the width; unlike the
            // other input dialogs its height is not added to the total.
            Size labelSize = TextRenderer.MeasureText(title, new Font("Microsoft Sans Serif", 11.25f));
            int titleBarHeight = 35;
            int textBoxHeight = 30;  // Estimated height of the textbox
            int spaceBetweenElements = 20;  // Space between labelText and the textbox

            // Calculate max width
            int padding = 20;  // Additional padding for margins
            int maxWidth = Math.Max(textSize.Width, labelSize.Width);
            int buttonRowWidth = 190;  // Width for two buttons + space
            maxWidth = Math.Max(maxWidth, buttonRowWidth);
            maxWidth = Math.Max(maxWidth, 350);

            // Without an info label the height sums input, title bar, text box estimate and
            // spacing. With a 16-high input: 16 + 35 + 30 + 20 = 86, plus 40 padding gives 126.
            int totalHeight = textSize.Height + titleBarHeight + textBoxHeight + spaceBetweenElements;
            Size boxSize = new Size(maxWidth + padding * 2, totalHeight + padding * 2);

            Form inputBox = new Form
            {
                MinimumSize = new Size(300, boxSize.Height),
                FormBorderStyle = FormBorderStyle.None,
                BackColor = MainColorVars.RGBColors.FormBackColor,
                ClientSize = boxSize,
                Text = title,
                MaximizeBox = false,
                MinimizeBox = false,
                StartPosition = FormStartPosition.CenterParent
            };

            // Titelleiste
            Panel titleBar = new Panel
            {
                BackColor = MainColorVars.RGBColors.TitleBar,
                Dock = DockStyle.Top,
                Height = titleBarHeight
            };
            inputBox.Controls.Add(titleBar);

            Label titleLabel = new Label
            {
                Text = title,
                ForeColor = Color.Gainsboro,
                Location = new Point(12, buttonSpacing),
                Font = new Font("Microsoft Sans Serif", 11.25f),
                AutoSize = true
            };
            titleBar.Controls.Add(titleLabel);

            // X-Symbol zum Schließen der Box
            IconPictureBox closeIconPictureBox = new IconPictureBox
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Flip = FontAwesome.Sharp.FlipOrientation.Normal,
                BorderStyle = System.Windows.Forms.BorderStyle.None,
                BackColor = MainColorVars.RGBColors.FormBackColor,
                ForeColor = System.Drawing.Color.Gainsboro,
                IconChar = FontAwesome.Sharp.IconChar.WindowClose,
                IconColor = System.Drawing.Color.Gainsboro,
                IconFont = FontAwesome.Sharp.IconFont.Auto,
                IconSize = 20,
                Location = new System.Drawing.Point(boxSize.Width - 25, buttonSpacing),
                Size = new System.Drawing.Size(20, 20),
                TabIndex = 95,
                TabStop = false
            };
            closeIconPictureBox.Click += (s, e) => inputBox.Close();
            titleBar.Controls.Add(closeIconPictureBox);

            // Implementing window dragging
            bool isDragging = false;
            Point startPoint = new Point(0, 0);

            titleBar.MouseDown += (s, e) =>
            {
                isDragging = true;
                startPoint = new Point(e.X, e.Y);
            };

            titleBar.MouseUp += (s, e) =>
            {
                isDragging = false;
            };

            titleBar.MouseMove += (s, e) =>
            {
                if (isDragging)
                {
                    Point newLocation = inputBox.PointToScreen(e.Location);
                    inputBox.Location = new Point(newLocation.X - startPoint.X, newLocation.Y - startPoint.Y);
                }
            };
            titleLabel.MouseDown += (s, e) =>
            {
                isDragging = true;
                startPoint = new Point(e.X, e.Y);
            };

            titleLabel.MouseUp += (s, e) =>
            {
                isDragging = false;
            };

            titleLabel.MouseMove += (s, e) =>
            {
                if (isDragging)
                {
                    Point newLocation = inputBox.PointToScreen(e.Location);
                    inputBox.Location = new Point(newLocation.X - startPoint.X, newLocation.Y - startPoint.Y);
                }
            };

            IVTextBox textBox = new IVTextBox
            {
                Size = new Size(boxSize.Width - buttonSpacing, 23),
                Location = new Point(5, 5),
                Customizable = true,
                Style = IVControls.TextBoxStyle.MatteLine,
                BackColor = MainColorVars.RGBColors.FormBackColor,
                ForeColor = Color.Gainsboro,
                BorderFocusColor = MainColorVars.RGBColors.MouseHover,
                Text = input,
                Font = new Font("Microsoft Sans Serif", 10)
            };
            // Replaces the provisional location from the initializer, putting the text box 5
            // pixels below the docked title bar at y = 40.
            textBox.Location = new Point(5, titleBar.Bottom + 5);
            inputBox.Controls.Add(textBox);



            int currentRightPosition = boxSize.Width - 15;  // Begin from the right
            // Button placement and the ref write-back below follow the same rules as
            // ShowInputDialog: Speichern on the right returns OK, everything else clears input.
            Button okButton = AddButtonToForm(inputBox, "&Speichern", DialogResult.OK, boxSize, ref currentRightPosition);
            Button cancelButton = AddButtonToForm(inputBox, "&Abbrechen", DialogResult.Cancel, boxSize, ref currentRightPosition);

            inputBox.AcceptButton = okButton;
            inputBox.CancelButton = cancelButton;

            if (inputBox.ShowDialog(parentForm) == DialogResult.OK)
            {
                input = textBox.Text;
                inputBox.Dispose();
                return DialogResult.OK;
            }
            else
            {
                input = "";
                inputBox.Dispose();
                return DialogResult.Cancel;
            }
        }
    }

    /// <summary>
    /// Meant to be wrapped in a using block around UI-thread work: the constructor switches the
    /// cursor and Dispose always switches back, even when the block throws.
    /// </summary>
    public class CursorWait : IDisposable
    {
        /// <summary>
        /// appStarting picks the arrow-with-hourglass cursor instead of the plain wait cursor;
        /// applicationCursor also turns on Application.UseWaitCursor so every open form shows the
        /// wait cursor.
        /// </summary>
        public CursorWait(bool appStarting = false, bool applicationCursor = false)
        {
            // Wait
            Cursor.Current = appStarting ? Cursors.AppStarting : Cursors.WaitCursor;

            // Application's Cursor
            if (applicationCursor) Application.UseWaitCursor = true;
        }

        /// <summary>
        /// Resets both settings unconditionally, so it also clears Application.UseWaitCursor when
        /// this instance never set it, ending any wait cursor another part of the application
        /// turned on.
        /// </summary>
        public void Dispose()
        {
            // Arrow
            Cursor.Current = Cursors.Default;

            // Application's Arrow
            Application.UseWaitCursor = false;
        }
    }
}
