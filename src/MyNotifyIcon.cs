using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvveRix.MyNotifyIcon
{
    /// <summary>
    /// The program's icon in the system tray; Click is raised when the user clicks it.
    /// </summary>
    public class MyNotifyIcon
    {
        NotifyIcon myIcon;

        public event System.EventHandler Click;

        public MyNotifyIcon()
        {
            myIcon = new NotifyIcon();
            myIcon.Icon = SystemIcons.Application;
            myIcon.Text = "mPhoneSchedule";
            myIcon.Click += new System.EventHandler(this.myIcon_Click);
        }

        public void Add()
        {
            myIcon.Visible = true;
        }

        public void Remove()
        {
            myIcon.Visible = false;
        }

        private void myIcon_Click(object sender, System.EventArgs e)
        {
            if (Click != null)
                Click(this, e);
        }
    }
}
