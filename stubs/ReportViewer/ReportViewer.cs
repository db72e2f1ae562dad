// Stand-in for Microsoft.Reporting.WebForms (the ReportViewer control), which no registry here serves. It is a
// renderer, so the stand-in does not lay out the report file: it shows the rows of each of the local report's
// data sources (the page's data source control named by DataSourceId) as an HTML table.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class ReportViewer : WebControl
    {
        readonly LocalReport localReport = new LocalReport();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LocalReport LocalReport
        {
            get { return localReport; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (ReportDataSource source in localReport.DataSources)
            {
                Control found = NamingContainer.FindControl(source.DataSourceId) ?? Page.FindControl(source.DataSourceId);
                IDataSource dataSource = found as IDataSource;
                if (dataSource == null)
                {
                    throw new HttpException(string.Format("ReportViewer '{0}': no data source control with ID '{1}'.", ID, source.DataSourceId));
                }
                dataSource.GetView("").Select(DataSourceSelectArguments.Empty, rows => RenderTable(writer, source.Name, rows));
            }
        }

        static void RenderTable(HtmlTextWriter writer, string name, IEnumerable rows)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Caption);
            writer.WriteEncodedText(name ?? "");
            writer.RenderEndTag();
            bool first = true;
            foreach (object row in rows ?? new object[0])
            {
                PropertyDescriptorCollection columns = TypeDescriptor.GetProperties(row);
                if (first)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    foreach (PropertyDescriptor column in columns)
                    {
                        writer.RenderBeginTag(HtmlTextWriterTag.Th);
                        writer.WriteEncodedText(column.Name);
                        writer.RenderEndTag();
                    }
                    writer.RenderEndTag();
                    first = false;
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                foreach (PropertyDescriptor column in columns)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    writer.WriteEncodedText(string.Format("{0}", column.GetValue(row)));
                    writer.RenderEndTag();
                }
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }

    /// <summary>The report run on the web server: its file (layout, not read here) and its data sources.</summary>
    [ParseChildren(true)]
    public class LocalReport
    {
        readonly ReportDataSourceCollection dataSources = new ReportDataSourceCollection();

        public string ReportPath { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ReportDataSourceCollection DataSources
        {
            get { return dataSources; }
        }

        /// <summary>Nothing is kept between renders: the viewer reads its data sources afresh each time it renders.</summary>
        public void Refresh()
        {
        }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    /// <summary>A data set of the report, filled from the data source control with ID DataSourceId.</summary>
    public class ReportDataSource
    {
        public string Name { get; set; }

        public string DataSourceId { get; set; }
    }
}
