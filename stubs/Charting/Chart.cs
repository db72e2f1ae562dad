// Stand-in for System.Web.UI.DataVisualization.Charting (the ASP.NET Chart control), which Mono lacks and no
// registry here serves. It is a renderer, so the stand-in draws no picture: it shows each series' points as an
// HTML table (X label, Y values), filled from DataSource/DataBind or from Points.DataBindXY.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace System.Web.UI.DataVisualization.Charting
{
    /// <summary>
    /// Shows chart data instead of drawing it: binding fills each series' points from the data
    /// rows, and rendering writes one HTML table per series (caption, X/Y header, one row per
    /// point), where the real control outputs a chart image. SeriesChartType holds only six of the
    /// real enum's many chart types.
    /// </summary>
    public enum SeriesChartType { Point, Line, Bar, Column, Area, Pie }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class Chart : DataBoundControl
    {
        readonly SeriesCollection series = new SeriesCollection();
        readonly ChartAreaCollection chartAreas = new ChartAreaCollection();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public SeriesCollection Series
        {
            get { return series; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ChartAreaCollection ChartAreas
        {
            get { return chartAreas; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        /// <summary>Each series with YValueMembers takes its points from the rows: X from XValueMember, Y from each member.</summary>
        protected override void PerformDataBinding(IEnumerable data)
        {
            List<object> rows = data == null ? new List<object>() : data.Cast<object>().ToList();
            foreach (Series s in series.Where(s => !string.IsNullOrEmpty(s.YValueMembers)))
            {
                IEnumerable x = rows.Select((row, i) => string.IsNullOrEmpty(s.XValueMember) ? i + 1 : DataBinder.GetPropertyValue(row, s.XValueMember));
                IEnumerable[] y = s.YValueMembers.Split(',')
                    .Select(member => (IEnumerable)rows.Select(row => DataBinder.GetPropertyValue(row, member.Trim())))
                    .ToArray();
                s.Points.DataBindXY(x, y);
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Only the first chart area's Y maximum is used, and only as header text; nothing is
            // scaled by it.
            double max = chartAreas.Count > 0 ? chartAreas[0].AxisY.Maximum : double.NaN;
            foreach (Series s in series)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Table);
                writer.RenderBeginTag(HtmlTextWriterTag.Caption);
                writer.WriteEncodedText((s.LegendText ?? s.Name) + " (" + s.ChartType + ")");
                writer.RenderEndTag();
                Row(writer, HtmlTextWriterTag.Th, "X", double.IsNaN(max) ? "Y" : "Y (max " + max.ToString(CultureInfo.CurrentCulture) + ")");
                foreach (DataPoint point in s.Points)
                {
                    Row(writer, HtmlTextWriterTag.Td, point.AxisLabel, string.Join(", ", point.YValues.Select(v => double.IsNaN(v) ? "" : v.ToString(CultureInfo.CurrentCulture))));
                }
                writer.RenderEndTag();
            }
        }

        static void Row(HtmlTextWriter writer, HtmlTextWriterTag cell, params string[] texts)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            foreach (string text in texts)
            {
                writer.RenderBeginTag(cell);
                writer.WriteEncodedText(text);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        public Series this[string name]
        {
            get
            {
                Series found = this.FirstOrDefault(s => s.Name == name);
                if (found == null)
                {
                    throw new ArgumentException("No series named '" + name + "'.");
                }
                return found;
            }
        }

        public Series Add(string name)
        {
            if (this.Any(s => s.Name == name))
            {
                throw new ArgumentException("A series named '" + name + "' already exists.");
            }
            Series added = new Series { Name = name };
            Add(added);
            return added;
        }
    }

    public class Series
    {
        readonly DataPointCollection points = new DataPointCollection();

        public string Name { get; set; }

        public SeriesChartType ChartType { get; set; }

        public string LegendText { get; set; }

        public string XValueMember { get; set; }

        /// <summary>The Y columns, separated by commas.</summary>
        public string YValueMembers { get; set; }

        public DataPointCollection Points
        {
            get { return points; }
        }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        /// <summary>Replaces the points with one per X value, its Y values taken at the same place in each yValues list.</summary>
        public void DataBindXY(IEnumerable xValue, params IEnumerable[] yValues)
        {
            Clear();
            List<object[]> ys = yValues.Select(list => list.Cast<object>().ToArray()).ToList();
            int i = 0;
            foreach (object x in xValue)
            {
                // X is kept only as a text label; the real DataPoint also has a numeric XValue,
                // which this stub lacks.
                Add(new DataPoint(Convert.ToString(x, CultureInfo.CurrentCulture), ys.Select(list => YValue(list[i])).ToArray()));
                i++;
            }
        }

        /// <summary>A missing value (null or DBNull) makes an empty point, NaN.</summary>
        static double YValue(object value)
        {
            return value == null || value is DBNull ? double.NaN : Convert.ToDouble(value, CultureInfo.CurrentCulture);
        }
    }

    public class DataPoint
    {
        public DataPoint(string axisLabel, double[] yValues)
        {
            AxisLabel = axisLabel;
            YValues = yValues;
        }

        public string AxisLabel { get; private set; }

        public double[] YValues { get; private set; }
    }

    public class ChartAreaCollection : Collection<ChartArea>
    {
    }

    [ParseChildren(true)]
    public class ChartArea
    {
        readonly Axis axisY = new Axis();

        public string Name { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public Axis AxisY
        {
            get { return axisY; }
        }
    }

    public class Axis
    {
        public Axis()
        {
            Maximum = double.NaN;
        }

        public double Maximum { get; set; }
    }
}
