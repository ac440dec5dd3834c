// Stand-in for the ReflectionIT time entry control of the device build: a small working
// replacement with only the members frmMain uses. A TimeBox is a text box that shows its Time
// as "HH:mm"; Up and Down step it by MinuteIncrement minutes round midnight, and a typed time
// is taken on Enter or when the box is left.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace ReflectionIT
{
    public class Time
    {
        int myHours;
        int myMinutes;

        public Time() : this(0, 0)
        {
        }

        public Time(int inHours, int inMinutes)
        {
            myHours = inHours;
            myMinutes = inMinutes;
        }

        public int Hours { get { return myHours; } }
        public int Minutes { get { return myMinutes; } }

        public override string ToString()
        {
            return myHours.ToString("00") + ":" + myMinutes.ToString("00");
        }
    }
}

namespace ReflectionIT.Windows.Forms
{
    public class TimeBox : TextBox
    {
        Time myTime = new Time();

        public event EventHandler TimeChanged;

        public TimeBox()
        {
            Text = myTime.ToString();
            MinuteIncrement = 1;
        }

        public int MinuteIncrement { get; set; }

        /// <summary>
        /// Setting it shows the new time; TimeChanged is raised when the value differs.
        /// </summary>
        public Time Time
        {
            get { return myTime; }
            set
            {
                bool bChanged = value.Hours != myTime.Hours || value.Minutes != myTime.Minutes;
                myTime = value;
                Text = myTime.ToString();
                if (bChanged && TimeChanged != null)
                    TimeChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                int inStep = e.KeyCode == Keys.Up ? MinuteIncrement : -MinuteIncrement;
                int inTotal = ((myTime.Hours * 60 + myTime.Minutes + inStep) % 1440 + 1440) % 1440;
                Time = new Time(inTotal / 60, inTotal % 60);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                MyTakeText();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            MyTakeText();
            base.OnLeave(e);
        }

        /// <summary>
        /// Takes a typed "H:mm" or "HH:mm" time; any other text is put back to the current Time.
        /// </summary>
        private void MyTakeText()
        {
            DateTime dtTyped;
            if (DateTime.TryParseExact(Text.Trim(), new string[] { "H:mm", "HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtTyped))
                Time = new Time(dtTyped.Hour, dtTyped.Minute);
            else
                Text = myTime.ToString();
        }
    }
}
