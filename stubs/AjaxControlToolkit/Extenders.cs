// Stand-in for the AjaxControlToolkit library, which no registry here serves: its script manager is the
// framework's ScriptManager (page methods work through it), and each extender renders a plain form of what
// it does on its target control: a date hint, a watermark as placeholder, a popup panel shown or hidden.
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    /// <summary>The toolkit's script manager is the framework's one.</summary>
    public class ToolkitScriptManager : ScriptManager
    {
    }

    /// <summary>An extender of the control named by TargetControlID; does its work at PreRender.</summary>
    public abstract class ExtenderControlBase : Control
    {
        public string TargetControlID { get; set; }

        public bool Enabled { get; set; } = true;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Enabled)
            {
                Extend(FindNear(TargetControlID));
            }
        }

        protected abstract void Extend(Control target);

        /// <summary>The control with this ID in the extender's naming container, or else on the page.</summary>
        protected Control FindNear(string id)
        {
            Control found = NamingContainer.FindControl(id) ?? Page.FindControl(id);
            if (found == null)
            {
                throw new HttpException(string.Format("{0} '{1}': no control with ID '{2}'.", GetType().Name, ID, id));
            }
            return found;
        }

        protected static void SetAttribute(Control control, string name, string value)
        {
            ((IAttributeAccessor)control).SetAttribute(name, value);
        }
    }

    /// <summary>A date is typed into the target TextBox in Format; the hint shows the format and the allowed range.</summary>
    public class CalendarExtender : ExtenderControlBase
    {
        public string Format { get; set; } = "d";

        public string PopupButtonID { get; set; }

        public DateTime? StartDate
        {
            get { return (DateTime?)ViewState["StartDate"]; }
            set { ViewState["StartDate"] = value; }
        }

        public DateTime? EndDate
        {
            get { return (DateTime?)ViewState["EndDate"]; }
            set { ViewState["EndDate"] = value; }
        }

        protected override void Extend(Control target)
        {
            string pattern = Format == "d" ? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern : Format;
            SetAttribute(target, "placeholder", pattern);
            string range = (StartDate.HasValue ? " from " + StartDate.Value.ToString(Format) : "")
                + (EndDate.HasValue ? " to " + EndDate.Value.ToString(Format) : "");
            SetAttribute(target, "title", "Date as " + pattern + range);
            if (!string.IsNullOrEmpty(PopupButtonID))
            {
                SetAttribute(FindNear(PopupButtonID), "onclick", "document.getElementById('" + target.ClientID + "').focus();return false;");
            }
        }
    }

    /// <summary>Shows WatermarkText in the empty target TextBox (as its placeholder).</summary>
    public class TextBoxWatermarkExtender : ExtenderControlBase
    {
        public string WatermarkText { get; set; }

        public string WatermarkCssClass { get; set; }

        protected override void Extend(Control target)
        {
            SetAttribute(target, "placeholder", WatermarkText);
        }
    }

    /// <summary>
    /// The PopupControlID panel is hidden unless Show() was called in this request; in the browser, clicking the
    /// target control shows it and clicking the OK or Cancel control hides it.
    /// </summary>
    public class ModalPopupExtender : ExtenderControlBase
    {
        bool shown;

        public string PopupControlID { get; set; }

        public string BackgroundCssClass { get; set; }

        public string OkControlID { get; set; }

        public string CancelControlID { get; set; }

        public void Show()
        {
            shown = true;
        }

        public void Hide()
        {
            shown = false;
        }

        protected override void Extend(Control target)
        {
            Control popup = FindNear(PopupControlID);
            CssStyleCollection style = popup is WebControl ? ((WebControl)popup).Style : ((HtmlControl)popup).Style;
            style["display"] = shown ? "block" : "none";
            string display = "document.getElementById('" + popup.ClientID + "').style.display=";
            SetAttribute(target, "onclick", display + "'block';return false;");
            foreach (string id in new[] { OkControlID, CancelControlID })
            {
                if (!string.IsNullOrEmpty(id))
                {
                    SetAttribute(FindNear(id), "onclick", display + "'none';return false;");
                }
            }
        }
    }
}
