using System.Collections.Specialized;
using System.Web.UI.WebControls;

namespace ProjectMonitor.Controls
{
    /// <summary>
    /// A DropDownList whose items the page's script fills in the browser (html/FillDetails.aspx fills
    /// its project, activity, stage and task lists from its page methods, while its postback handlers
    /// read the lists' SelectedValue). The server never held those items, so on a postback the posted
    /// value is added as an item before the list loads it, and SelectedValue is what the user picked.
    /// </summary>
    public class ClientFilledDropDownList : DropDownList
    {
        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string value = postCollection[postDataKey];
            if (value != null && Items.FindByValue(value) == null)
            {
                Items.Add(value);
            }
            return base.LoadPostData(postDataKey, postCollection);
        }
    }
}
