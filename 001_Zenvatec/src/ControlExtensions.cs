using System.Windows.Forms;

namespace Zenvatec
{
    /// <summary>
    /// Helpers of the presentation controls.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Runs the method on the control's thread: queued when called from another thread, at once
        /// otherwise.
        /// </summary>
        public static void BeginInvokeIfRequired(this Control control, MethodInvoker method)
        {
            if (control.InvokeRequired)
            {
                control.BeginInvoke(method);
            }
            else
            {
                method();
            }
        }

        /// <summary>
        /// Runs the method on the control's thread and waits for it when called from another thread.
        /// </summary>
        public static void InvokeIfRequired(this Control control, MethodInvoker method)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(method);
            }
            else
            {
                method();
            }
        }

        /// <summary>
        /// The form that holds the control, or null.
        /// </summary>
        public static Form GetParentForm(this Control control)
        {
            return control.FindForm();
        }
    }
}
