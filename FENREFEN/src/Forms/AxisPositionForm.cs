/*
 * Plots telescope axis positions in degrees on a dark-themed ZedGraph pane, with axis 0 on X and
 * axis 1 on Y. The constructor builds three curves and an arrow once, and the public setters only
 * replace their points. Refresh must be called after the setters to rescale and redraw. The
 * hard-stop curve is a closed rectangle, while the position and target curves each hold one point
 * drawn as a symbol with no line.
 */
using System.Drawing;
using TalviRen;
using AltaNix;
using TalviRen.UserControls;
using TalviRen.Maths;
using System;
using System.Windows.Forms;
using ZedGraph;

namespace FENREFEN.Forms
{
    public partial class AxisPositionForm : SingleInstanceForm
    {
        private LineItem _hardStopLimitLine;
        private LineItem _telescopePositionLine;
        private LineItem _telescopeTargetLine;
        /// <summary>
        /// Its start follows the telescope point, and its size is set only in SetTelescopePosition.
        /// </summary>
        private ArrowObj _telescopeVelocityArrow;

        public AxisPositionForm()
        {
            InitializeComponent();

            // Set up the theme
            AltaNix.WinFormsThemer.ApplyTheme(this);
            TalviRenZed.GraphTheme.ApplyDarkMode(graphPositions);
            GraphPane pane = graphPositions.GraphPane;
            
            pane.XAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.IsVisible = true;
            pane.XAxis.Title.Text = "Axis 0 (degs)";
            pane.YAxis.Title.Text = "Axis 1 (degs)";
            pane.Title.IsVisible = false;

            _hardStopLimitLine = pane.AddCurve("Hardstop", null, Color.Red);
            _hardStopLimitLine.Symbol.IsVisible = false;

            _telescopePositionLine = pane.AddCurve("Telescope", null, Color.Green);
            _telescopePositionLine.Symbol.Type = SymbolType.Circle;
            _telescopePositionLine.Line.IsVisible = false;

            _telescopeTargetLine = pane.AddCurve("Target", null, Color.Yellow);
            _telescopeTargetLine.Symbol.Type = SymbolType.Plus;
            _telescopeTargetLine.Line.IsVisible = false;

            // Starts with size 12 and all coordinates at zero until SetTelescopePosition places
            // it.
            _telescopeVelocityArrow = new ArrowObj(Color.Green, 12, 0, 0, 0, 0);
            pane.GraphObjList.Add(_telescopeVelocityArrow);

            // Test Data
            SetLimitLine(_hardStopLimitLine, -150, 540, 10, 91);
            // Together with the limit box above, these give the pane initial content until the
            // public setters are called.
            SetPosition(_telescopePositionLine, 180, 45);
            SetPosition(_telescopeTargetLine, 220, 75);
        }


        public void SetTelescopePosition(double xValue, double yValue)
        {
            SetPosition(_telescopePositionLine, xValue, yValue);
            _telescopeVelocityArrow.Location.X = xValue;
            _telescopeVelocityArrow.Location.Y = yValue;
            // The arrow's end is Location plus Width and Height, so it points toward (x - 5, y +
            // 5). For example, at (180, 45) it ends at (175, 50).
            _telescopeVelocityArrow.Location.Width = -5;
            _telescopeVelocityArrow.Location.Height = 5;            
        }

        public void SetTargetPosition(double xValue, double yValue)
        {
            SetPosition(_telescopeTargetLine, xValue, yValue);
        }
        
        public void SetTelescopeLimits(double xMin, double xMax, double yMin, double yMax)
        {
            SetLimitLine(_hardStopLimitLine, xMin, xMax, yMin, yMax);

            // Pads each axis 10 degrees beyond the limits so the box edges stay off the pane
            // border. For example, X limits of -150 to 540 give a scale of -160 to 550.
            graphPositions.GraphPane.XAxis.Scale.Min = xMin - 10;
            graphPositions.GraphPane.XAxis.Scale.Max = xMax + 10;
            graphPositions.GraphPane.YAxis.Scale.Min = yMin - 10;
            graphPositions.GraphPane.YAxis.Scale.Max = yMax + 10;
        }

        /// <summary>
        /// Uses new to hide Control.Refresh, so it runs only when called through an
        /// AxisPositionForm reference. AxisChange recalculates the scales from the new points and
        /// Invalidate queues a repaint. Both are skipped while the graph is hidden.
        /// </summary>
        public new void Refresh()
        {
            if (graphPositions.Visible)
            {
                graphPositions.AxisChange();
                graphPositions.Invalidate();
            }
        }

        private void SetPosition(LineItem lineItem, double xValue, double yValue)
        {
            // Clearing first leaves exactly one point, so the marker moves instead of leaving a
            // trail.
            lineItem.Clear();
            lineItem.AddPoint(xValue, yValue);
        }

        private void SetLimitLine(LineItem lineItem, double xMin, double xMax, double yMin, double yMax)
        {
            lineItem.Clear();
            // Add the four corners and back to the start
            lineItem.AddPoint(xMin, yMin);
            lineItem.AddPoint(xMax, yMin);
            lineItem.AddPoint(xMax, yMax);
            lineItem.AddPoint(xMin, yMax);
            // The fifth point repeats the first so the line closes the rectangle.
            lineItem.AddPoint(xMin, yMin);
        }
    }
}
