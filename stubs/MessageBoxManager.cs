// Stand-in for MessageBoxManager, a Windows-only library that no package registry serves.
// While it is registered, it puts the texts Yes, No and Cancel on those buttons of every
// message box that opens. A timer looks for the open boxes, as there is no window hook here.
namespace System.Windows.Forms
{
    public static class MessageBoxManager
    {
        public static string Yes = "Yes";
        public static string No = "No";
        public static string Cancel = "Cancel";

        private static Timer timer;

        public static void Register()
        {
            if (timer != null) return;
            timer = new Timer { Interval = 20 };
            timer.Tick += Relabel;
            timer.Start();
        }

        public static void Unregister()
        {
            if (timer == null) return;
            timer.Dispose();
            timer = null;
        }

        private static void Relabel(object sender, EventArgs e)
        {
            foreach (Form box in Application.OpenForms)
            {
                // A box is relabelled once, so that a new text that reads like an old one stays.
                if (box.GetType().Name != "MessageBoxForm" || box.Tag == timer) continue;
                box.Tag = timer;
                foreach (Control button in box.Controls)
                {
                    if (button.Text == "Yes") button.Text = Yes;
                    else if (button.Text == "No") button.Text = No;
                    else if (button.Text == "Cancel") button.Text = Cancel;
                }
            }
        }
    }
}
