// Stand-in for the MKB.TimePicker control (TimeSelector), which no registry here serves: a time picker of three
// drop-down lists, hour (1-12), minute (00-59) and AM/PM, posted with the form, so the chosen time stays across
// postbacks. Their client IDs are this control's ClientID followed by _Hour, _Minute and _AmPm.
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MKB.TimePicker
{
    public class TimeSelector : CompositeControl
    {
        public enum AmPmSpec { AM, PM }

        readonly DropDownList hour = new DropDownList { ID = "Hour" };
        readonly DropDownList minute = new DropDownList { ID = "Minute" };
        readonly DropDownList amPm = new DropDownList { ID = "AmPm" };

        public int Hour
        {
            get { EnsureChildControls(); return int.Parse(hour.SelectedValue); }
        }

        public int Minute
        {
            get { EnsureChildControls(); return int.Parse(minute.SelectedValue); }
        }

        public AmPmSpec AmPm
        {
            get { EnsureChildControls(); return amPm.SelectedValue == "PM" ? AmPmSpec.PM : AmPmSpec.AM; }
        }

        /// <summary>Shows the time; an hour of 0-23 is shown on the 12-hour clock.</summary>
        public void SetTime(int hour, int minute, AmPmSpec amPm)
        {
            EnsureChildControls();
            this.hour.SelectedValue = ((hour + 11) % 12 + 1).ToString();
            this.minute.SelectedValue = minute.ToString("00");
            this.amPm.SelectedValue = amPm.ToString();
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            hour.DataSource = Enumerable.Range(1, 12).Select(h => h.ToString());
            minute.DataSource = Enumerable.Range(0, 60).Select(m => m.ToString("00"));
            amPm.DataSource = new[] { "AM", "PM" };
            foreach (DropDownList list in new[] { hour, minute, amPm })
            {
                list.DataBind();
                Controls.Add(list);
            }
        }
    }
}
