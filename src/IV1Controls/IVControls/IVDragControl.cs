/*
 * Lets a chosen control drag its owning form: a mouse press on the control releases mouse capture
 * and sends a message to the form's window handle. The form is either passed to a constructor or,
 * when the control is assigned through DragControl, looked up from that control once its handle
 * exists.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IV1Controls.IVControls
{
    public class IVDragControl : Component
    {
        private Control dragControl;
        private Form targetForm;

        [DllImport("user32.DLL", EntryPoint = "ReleaseCapture")]
        private extern static void ReleaseCapture();

        [DllImport("user32.DLL", EntryPoint = "SendMessage")]
        private extern static void SendMessage(System.IntPtr hWnd, int wMsg, int wParam, int lParam);

        public IVDragControl()
        {
        }

        public IVDragControl(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// Uses the given form directly; HandleCreated is not subscribed here, so targetForm is
        /// never replaced by a lookup.
        /// </summary>
        public IVDragControl(Control _dragControl, Form _targetForm)
        {
            targetForm = _targetForm;
            dragControl = _dragControl;

            dragControl.MouseDown += new MouseEventHandler(Control_MouseDown);
        }

        public IVDragControl(Control _dragControl, Form _targetForm, IContainer container)
        {
            container.Add(this);
            targetForm = _targetForm;
            dragControl = _dragControl;

            dragControl.MouseDown += new MouseEventHandler(Control_MouseDown);
        }

        [Category("IV Code Advance"), Description("Set the control responsible for dragging the form")]
        public Control DragControl
        {
            get
            {
                return this.dragControl;
            }

            set
            {
                if (this.dragControl != null)
                {
                    this.dragControl.HandleCreated -= new System.EventHandler(this.Control_Created);
                    dragControl.MouseDown -= new MouseEventHandler(Control_MouseDown);
                }
                this.dragControl = value;

                // A null value only clears the field, with no handlers attached.
                if (this.dragControl != null)
                {
                    this.dragControl.HandleCreated += new System.EventHandler(this.Control_Created);
                    dragControl.MouseDown += new MouseEventHandler(Control_MouseDown);
                    // A control whose handle already exists raises no HandleCreated any more.
                    if (this.dragControl.IsHandleCreated)
                        Control_Created(this.dragControl, EventArgs.Empty);
                }
            }
        }

        private void Control_Created(object sender, EventArgs e)
        {
            // Skipped at design time, so targetForm stays unset in the designer.
            if (!this.DesignMode)
                this.targetForm = this.dragControl.FindForm();
        }

        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            // Runs on every mouse button press, so targetForm must already be set.
            ReleaseCapture();
            SendMessage(this.targetForm.Handle, 0x112, 0xf012, 0);
        }
    }
}
