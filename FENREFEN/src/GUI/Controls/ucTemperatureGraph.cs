/*
 * Plots temperature sensor readings against local time in a ZedGraph pane, with thick heater and
 * fan overlays drawn on the mirror sensors' curves while those devices are on. A three-second
 * timer polls the temperature, heater and fan interfaces and calls AddPoint for each valid
 * reading. AddPoint creates a sensor's curve the first time it sees that role, then extends the
 * matching overlay or breaks it with a missing point. Every curve stores Celsius and passes
 * through TransformGraphPointTemperatureUnits at draw time, so the unit buttons and the
 * relative-to-ambient box only need a redraw. The time-range combo sets _graphTimeRangeHours,
 * which UpdateXAxisRange applies whenever the pane is not zoomed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;

using FanService = FENREFEN.Services.FanService;
using HeaterService = FENREFEN.Services.HeaterService;
using TemperatureService = FENREFEN.Services.TemperatureService;
using TalviRen.ComboBoxItems;
using TalviRen.Drawing;
using AltaNix;
using TalviRenZed;
using ZedGraph;

namespace FENREFEN.GUI.Controls
{
    public partial class ucTemperatureGraph : UserControl
    {
        /// <summary>
        /// Item values are hours: "5 minutes" holds 5/60 ≈ 0.0833. "Full range" holds 0.0, which
        /// UpdateXAxisRange treats as autoscale.
        /// </summary>
        private readonly ComboBoxItem _cbiTimeRangeFull = new ComboBoxItem("Full range", 0.0);
        private readonly ComboBoxItem _cbiTimeRange5Minutes = new ComboBoxItem("5 minutes", 5.0 / 60.0);
        private readonly ComboBoxItem _cbiTimeRange1Hours = new ComboBoxItem("1 hour", 1.0);
        private readonly ComboBoxItem _cbiTimeRange6Hours = new ComboBoxItem("6 hour", 6.0);
        private readonly ComboBoxItem _cbiTimeRange24Hours = new ComboBoxItem("24 hour", 24.0);
        private readonly ComboBoxItem _cbiTimeRange48Hours = new ComboBoxItem("48 hour", 48.0);
        /// <summary>
        /// Its 0.0 value is never read; the combo handler prompts for a number of hours instead.
        /// </summary>
        private readonly ComboBoxItem _cbiTimeRangeCustom = new ComboBoxItem("Custom...", 0.0);
        /// <summary>
        /// Width of the visible time window in hours, with 0.0 meaning autoscale. The initial 1.0
        /// matches the item SetupComboBoxes selects.
        /// </summary>
        private double _graphTimeRangeHours = 1.0;

        /// <summary>
        /// Filled lazily by AddPoint, one curve per sensor role. The timer also uses its keys to
        /// find sensors that were graphed before but gave no reading this tick.
        /// </summary>
        private readonly Dictionary<TemperatureService.TempSensorRole, LineItem> _tempLines = new();
        /// <summary>
        /// Built once in SetupGraph for the M1, M2 and M3 roles. A sensor that maps to
        /// FanRole.Unknown finds no entry here and gets no fan overlay.
        /// </summary>
        private readonly Dictionary<FanService.FanRole, LineItem> _fanLines = new();
        private readonly Dictionary<HeaterService.HeaterRole, LineItem> _heaterLines = new();
        /// <summary>
        /// Supplies colours for sensor roles that have no entry in _tempToColor.
        /// </summary>
        private readonly GraphColors _graphColors = new();

        /// <summary>
        /// Capacity of each rolling point list; once a list is full, the oldest points are dropped.
        /// At one point per three-second tick, 60000 points cover 60000 × 3 s = 50 hours, minus
        /// slots taken by missing points.
        /// </summary>
        private int MAX_POINT_LIST_SIZE = 60000;

        /// <summary>
        /// Fixed colours for these four roles; any other role, M3Mirror included, takes the next
        /// colour from _graphColors.
        /// </summary>
        private readonly Dictionary<TemperatureService.TempSensorRole, Color> _tempToColor = new()
        {
            { TemperatureService.TempSensorRole.Ambient, Color.FromArgb(220, 136, 245) },
            { TemperatureService.TempSensorRole.M1Mirror, Color.FromArgb(255, 255, 0) },
            { TemperatureService.TempSensorRole.M2Mirror, Color.FromArgb(0, 255, 180) },
            { TemperatureService.TempSensorRole.Backplate, Color.FromArgb(242, 0, 134) },
        };

        /// <summary>
        /// Maps an X value (an OLE date) to the ambient reading in Celsius at that X. The transform
        /// looks it up by exact X, which matches because the timer gives every sensor in one tick
        /// the same timestamp. It is emptied only by the clear button.
        /// </summary>
        private readonly Dictionary<double, double> _ambientByX = new();

        /// <summary>
        /// Copy of radioFahrenheit.Checked that the transform reads at draw time.
        /// </summary>
        private bool _isFahrenheit = false;

        public ucTemperatureGraph()
        {
            InitializeComponent();

            // SetupGraph must come before SetupComboBoxes. Selecting the default item fires
            // SelectedIndexChanged, which unzooms the pane and sets its axis range.
            SetupGraph();
            SetupComboBoxes();
            UpdateTemperatureUnits();
            GraphTheme.ApplyDarkMode(graph);

            // Calls NextColor once and discards the result, so the first sensor coloured from the
            // palette in AddPoint gets what NextColor returns on its second call.
            _graphColors.NextColor();
        }

        /// <summary>
        /// Only the mirror roles map to a heater. Ambient, Backplate and any other role map to
        /// Unknown, which has no entry in _heaterLines.
        /// </summary>
        private HeaterService.HeaterRole TempRoleToHeaterRole(TemperatureService.TempSensorRole tempRole)
        {
            if (tempRole == TemperatureService.TempSensorRole.M1Mirror)
            {
                return HeaterService.HeaterRole.M1Heater;
            }
            else if (tempRole == TemperatureService.TempSensorRole.M2Mirror)
            {
                return HeaterService.HeaterRole.M2Heater;
            }
            else if (tempRole == TemperatureService.TempSensorRole.M3Mirror)
            {
                return HeaterService.HeaterRole.M3Heater;
            }

            return HeaterService.HeaterRole.Unknown;
        }

        /// <summary>
        /// Same mapping as TempRoleToHeaterRole, but for fans: non-mirror roles become Unknown and
        /// get no fan overlay.
        /// </summary>
        private FanService.FanRole TempRoleToFanRole(TemperatureService.TempSensorRole tempRole)
        {
            if (tempRole == TemperatureService.TempSensorRole.M1Mirror)
            {
                return FanService.FanRole.M1Fans;
            }
            else if (tempRole == TemperatureService.TempSensorRole.M2Mirror)
            {
                return FanService.FanRole.M2Fans;
            }
            else if (tempRole == TemperatureService.TempSensorRole.M3Mirror)
            {
                return FanService.FanRole.M3Fans;
            }

            return FanService.FanRole.Unknown;
        }

        /// <summary>
        /// For the M1 target, a fan reported as M1Fans, M1SideFans or M1RearFans all count as a
        /// match. For every other target the roles must be equal.
        /// </summary>
        private bool IsEquivalentFanRole(FanService.FanRole roleToCheck, FanService.FanRole targetRole)
        {
            if (targetRole == FanService.FanRole.M1Fans)
            {
                return roleToCheck is FanService.FanRole.M1Fans or FanService.FanRole.M1SideFans or FanService.FanRole.M1RearFans;
            }
            else
            {
                return roleToCheck == targetRole;
            }
        }

        /**
         * Add a new point to the lines for a given TempSensorRole.
         * Creates the necessary lines if they don't exist yet.
         */
        public void AddPoint(DateTime timestampUtc, TemperatureService.TempSensorStatus tempSensorStatus, List<HeaterService.HeaterStatus> heaters, List<FanService.FanStatus> fans)
        {
            var temperatureRole = tempSensorStatus.Role;

            // Create line if not exists
            if (!_tempLines.TryGetValue(temperatureRole, out var tempLine))
            {
                // Stored Y values stay in Celsius; the wrapping list converts them each time the
                // curve is drawn.
                var points = new RollingPointPairList(MAX_POINT_LIST_SIZE);
                var transformable = new TransformablePointList(points);
                transformable.Transformation = TransformGraphPointTemperatureUnits;

                if (!_tempToColor.TryGetValue(temperatureRole, out var color))
                {
                    color = _graphColors.NextColor();
                }

                tempLine = graph.GraphPane.AddCurveOnTop(tempSensorStatus.Name, transformable, color, SymbolType.None);
                tempLine.Symbol.IsVisible = false;
                tempLine.Line.Width = 2f;

                _tempLines[temperatureRole] = tempLine;
            }

            // X is a local-time XDate, so the axis reads in local time. Its double value is the
            // key into _ambientByX.
            var x = new XDate(timestampUtc.ToLocalTime());

            var y = tempSensorStatus.Temperature.Celsius;
            tempLine.AddPoint(x, y);

            // Keep track of current ambient temperature by date
            if (temperatureRole == TemperatureService.TempSensorRole.Ambient)
            {
                // Stores the ambient reading under this tick's X so other sensors can be drawn
                // relative to it.
                _ambientByX[x] = y;
            }

            // Heater
            var heaterRole = TempRoleToHeaterRole(temperatureRole);
            // While the heater is on, its overlay takes the same X and Y as the mirror reading, so
            // it shows as a thick band along the mirror curve. When the heater is off or not
            // reported, one missing point ends the band.
            if (_heaterLines.TryGetValue(heaterRole, out var heaterLine))
            {
                var matchingHeater = heaters.FirstOrDefault(h => h.Role == heaterRole);
                if (matchingHeater == null || !matchingHeater.IsOn)
                {
                    AddOneMissingPoint(heaterLine);
                }
                else
                {
                    heaterLine.AddPoint(x, y);
                }
            }

            // Fan
            var fanRole = TempRoleToFanRole(temperatureRole);
            if (_fanLines.TryGetValue(fanRole, out var fanLine))
            {
                // The first fan whose role counts as equivalent decides the state, so for M1 a
                // side or rear fan that is on also draws the overlay.
                var matchingFan = fans.FirstOrDefault(f => IsEquivalentFanRole(f.Role, fanRole));
                if (matchingFan == null || !matchingFan.IsOn)
                {
                    AddOneMissingPoint(fanLine);
                }
                else
                {
                    fanLine.AddPoint(x, y);
                }
            }

            // Applies the time window before rescaling, so autoscale only sees the current range.
            UpdateXAxisRange();
            graph.AxisChange();
            graph.Invalidate();
        }

        /**
         * Add a missing point to the given temp sensor's line.
         * Only adds one missing point in a row - repeated calls won't continue to add more points.
         */
        public void AddOneMissingPoint(TemperatureService.TempSensorRole tempSensorRole)
        {
            // Roles that were never graphed are ignored. Only the sensor's own curve gets the gap;
            // its heater and fan overlays are left as they are.
            if (!_tempLines.TryGetValue(tempSensorRole, out var line))
            {
                return;
            }

            AddOneMissingPoint(line);
        }

        private void SetupGraph()
        {
            // Keeps the Unzoom button in step with the zoom state after every zoom or pan.
            graph.ZoomEvent += (sender, oldState, newState) => EnableDisableZoomButton();
            EnableDisableZoomButton();

            var pane = graph.GraphPane;
            pane.IsFontsScaled = false;

            graph.ContextMenuBuilder += Graph_ContextMenuBuilder;

            var curveSelector = CurveSelector.EnableCurveSelection(graph);

            pane.XAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.IsVisible = true;

            pane.Title.IsVisible = false;
            pane.XAxis.Title.Text = "Local Time";
            
            // X values are OLE automation dates, so a Date axis turns them into clock times.
            pane.XAxis.Type = AxisType.Date;
            pane.XAxis.Scale.MajorUnit = DateUnit.Hour;

            DateLabels.SetDateLabelFormats();

            // Makes the Y autoscale consider only points inside the current X range, so a 5-minute
            // window is not stretched by older data.
            pane.IsBoundedRanges = true;

            LineItem line;
            RollingPointPairList points;
            TransformablePointList transformable;
            // These widths are larger than the 2-pixel sensor lines, so the overlays show as wide
            // bands around the curves.
            var lineWidthHeater = 5f;
            var lineWidthFan = 7f;

            // Heater temp lines
            points = new RollingPointPairList(MAX_POINT_LIST_SIZE);
            transformable = new TransformablePointList(points);
            transformable.Transformation = TransformGraphPointTemperatureUnits;
            // Only the first heater and first fan curve get a label; the others pass null, so the
            // legend shows a single Heater entry and a single Fans entry.
            line = pane.AddCurve("Heater", transformable, Color.Red);
            line.Symbol.IsVisible = false;
            line.Line.Width = lineWidthHeater;

            _heaterLines[HeaterService.HeaterRole.M1Heater] = line;

            points = new RollingPointPairList(MAX_POINT_LIST_SIZE);
            transformable = new TransformablePointList(points);
            transformable.Transformation = TransformGraphPointTemperatureUnits;
            line = pane.AddCurve(null, transformable, Color.Red);
            line.Symbol.IsVisible = false;
            line.Line.Width = lineWidthHeater;
            
            _heaterLines[HeaterService.HeaterRole.M2Heater] = line;

            points = new RollingPointPairList(MAX_POINT_LIST_SIZE);
            transformable = new TransformablePointList(points);
            transformable.Transformation = TransformGraphPointTemperatureUnits;
            line = pane.AddCurve(null, transformable, Color.Red);
            line.Symbol.IsVisible = false;
            line.Line.Width = lineWidthHeater;
            
            _heaterLines[HeaterService.HeaterRole.M3Heater] = line;

            // Fan temp lines
            points = new RollingPointPairList(MAX_POINT_LIST_SIZE);
            transformable = new TransformablePointList(points);
            transformable.Transformation = TransformGraphPointTemperatureUnits;
            var blue = Color.FromArgb(65, 150, 236);
            line = pane.AddCurve("Fans", transformable, blue);
            line.Symbol.IsVisible = false;
            line.Line.Width = lineWidthFan;
            
            _fanLines[FanService.FanRole.M1Fans] = line;

            points = new RollingPointPairList(MAX_POINT_LIST_SIZE);
            transformable = new TransformablePointList(points);
            transformable.Transformation = TransformGraphPointTemperatureUnits;
            line = pane.AddCurve(null, transformable, blue);
            line.Symbol.IsVisible = false;
            line.Line.Width = lineWidthFan;
            
            _fanLines[FanService.FanRole.M2Fans] = line;

            points = new RollingPointPairList(MAX_POINT_LIST_SIZE);
            transformable = new TransformablePointList(points);
            transformable.Transformation = TransformGraphPointTemperatureUnits;
            line = pane.AddCurve(null, transformable, blue);
            line.Symbol.IsVisible = false;
            line.Line.Width = lineWidthFan;
            
            _fanLines[FanService.FanRole.M3Fans] = line;

            // Keeps the overlays out of curve selection, so only sensor curves can be selected.
            curveSelector.Exclude(_heaterLines.Values.ToArray());
            curveSelector.Exclude(_fanLines.Values.ToArray());
        }

        /// <summary>
        /// Converts a stored Celsius point for display. For example, 25 °C becomes 25 × 9/5 + 32 =
        /// 77 °F. In relative mode, if ambient is 20 °C at the same X, the result is 5 °C, or 77 −
        /// 68 = 9 °F. If no ambient reading exists at that X, the absolute value is returned.
        /// </summary>
        private PointPair TransformGraphPointTemperatureUnits(PointPair input)
        {
            var newY = _isFahrenheit ? input.Y * 9.0 / 5.0 + 32.0 : input.Y;

            if (checkRelative.Checked)
            {
                if (_ambientByX.TryGetValue(input.X, out var ambienttempC))
                {
                    var ambientTemp = _isFahrenheit ? ambienttempC * 9.0 / 5.0 + 32.0 : ambienttempC;

                    newY -= ambientTemp;
                }
            }

            return new PointPair(input.X, newY);
        }

        private void Graph_ContextMenuBuilder(ZedGraph.ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            // Removes the print and page setup entries and the single-step unzoom, then renames
            // the zoom-history entries to match the Unzoom button's wording.
            menuStrip.Items.RemoveByKey("print");
            menuStrip.Items.RemoveByKey("page_setup");
            menuStrip.Items.RemoveByKey("unzoom");
            menuStrip.Items["undo_all"].Text = "Unzoom";
            menuStrip.Items["set_default"].Text = "Show all data";
        }

        private void SetupComboBoxes()
        {
            comboBoxTimeRange.Items.AddRange(new object[] {
                _cbiTimeRangeFull, _cbiTimeRange5Minutes, _cbiTimeRange1Hours, _cbiTimeRange6Hours,
                _cbiTimeRange24Hours, _cbiTimeRange48Hours, _cbiTimeRangeCustom
            });
            // Setting SelectedItem fires SelectedIndexChanged, which applies the 1-hour window.
            comboBoxTimeRange.SelectedItem = _cbiTimeRange1Hours;
        }

        private void UpdateXAxisRange()
        {
            var pane = graph.GraphPane;
            var scale = pane.XAxis.Scale;

            // While zoomed in, we don't want to interrupt, but when zoomed all the way out, follow these time range settings
            if (!pane.IsZoomed)
            {
                if (_graphTimeRangeHours == 0.0)
                {
                    scale.MinAuto = true;
                    scale.MaxAuto = true;
                }
                else
                {
                    // The window ends at the current local time. For example, 6 hours at 14:00
                    // shows 08:00 to 14:00, as OLE dates in the same units as the XDate X values.
                    var now = DateTime.Now;
                    var nowMinusRange = now - TimeSpan.FromHours(_graphTimeRangeHours);

                    scale.Max = now.ToOADate();
                    scale.Min = nowMinusRange.ToOADate();
                }
            }
        }

        /**
         * Normally, if we are missing data for a temp sensor, we just skip adding a point rather than adding an exception.
         * The problem with that is if you are zoomed to a tiny time frame, with no new temperature values for a long time,
         * you just see a flat line for the old temperature, since nothing new is being added.  In the case of the heaters,
         * you might misleadingly see a heater stuck on if it's actually off because you are just displaying a flat line.
         * To get around this, we add special "missing" points, so that it continues to scroll correctly.  Only adding one such
         * point in a row is an optimization to save memory, since that on its own is adequate to create a gap in the graph.
         */
        private void AddOneMissingPoint(LineItem line)
        {
            // An empty line has nothing to break.
            if (line.Points.Count == 0)
            {
                return;
            }

            var last = line.Points[line.Points.Count - 1];
            // The last point is already a gap, so repeated calls add nothing more.
            if (last.X == double.MaxValue)
            {
                return;
            }

            // ZedGraph treats double.MaxValue as a missing value and breaks the line at that
            // point.
            line.AddPoint(double.MaxValue, double.MaxValue);
        }

        private void EnableDisableZoomButton()
        {
            buttonUnzoom.Enabled = graph.GraphPane.IsZoomed;
        }

        private void UnzoomGraph()
        {
            // Clears the zoom first, because UpdateXAxisRange does nothing while the pane is
            // zoomed.
            graph.ZoomOutAll(graph.GraphPane);
            UpdateXAxisRange();
        }


        private void comboBoxTimeRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unzooms first so the new range takes effect even if the user had zoomed in.
            UnzoomGraph();

            if (comboBoxTimeRange.SelectedItem == _cbiTimeRangeCustom)
            {
                // The prompt offers the current hours as its default. A result that is not
                // positive leaves the previous range in place, while the combo still shows Custom.
                var input = InputPromptDialog.GetSingleInput("Number of hours to display:", _graphTimeRangeHours, 0.0);
                if (input > 0.0)
                {
                    _graphTimeRangeHours = input;
                }
            }
            else
            {
                _graphTimeRangeHours = ((ComboBoxItem<double>)comboBoxTimeRange.SelectedItem).Value;
            }

            UpdateXAxisRange();
            graph.AxisChange();
            graph.Invalidate();
        }


        private void buttonUnzoom_Click(object sender, EventArgs e)
        {
            UnzoomGraph();
            graph.AxisChange();
            graph.Invalidate();
        }

        private void buttonClearGraph_Click(object sender, EventArgs e)
        {
            // Empties every curve and the ambient map together, so relative mode cannot match X
            // values from cleared data.
            foreach (var line in _tempLines.Values)
            {
                line.Clear();
            }

            foreach (var line in _fanLines.Values)
            {
                line.Clear();
            }

            foreach (var line in _heaterLines.Values)
            {
                line.Clear();
            }

            _ambientByX.Clear();

            UnzoomGraph();
            graph.AxisChange();
            graph.Invalidate();
        }


        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            // Gather our current status
            var temperatureInterfaces = App.TemperatureInterfaces.GetAll();
            // Readings from disconnected interfaces are skipped. If no heater or fan controller is
            // present or connected, its list stays empty, so every overlay gets a break point.
            var tempStatuses = new List<TemperatureService.TempSensorStatus>();
            
            foreach (var tempInterface in temperatureInterfaces)
            {
                var tempStatus = tempInterface.GetStatus();
                if (tempStatus.IsConnected)
                {
                    tempStatuses.AddRange(tempStatus.Temps);
                }
            }

            var heaters = new List<HeaterService.HeaterStatus>();
            if (App.HeaterController.Exists(out var heaterInterface))
            {
                var heaterStatus = heaterInterface.GetStatus();
                if (heaterStatus.IsConnected)
                {
                    heaters = heaterStatus.Heaters;
                }
            }

            var fans = new List<FanService.FanStatus>();
            FanService.FanInterface fanInterface;
            if (App.FanController.Exists(out fanInterface))
            {
                var fanStatus = fanInterface.GetStatus();
                if (fanStatus.IsConnected)
                {
                    fans = fanStatus.Fans;
                }
            }

            // Graph status
            var tempSensorRolesAlreadyGraphed = _tempLines.Keys.ToList();

            var didAnything = false;

            // One timestamp is shared by every sensor in this tick, so the ambient X matches
            // exactly in the transform.
            var timestamp = DateTime.UtcNow;
            foreach (var status in tempStatuses)
            {
                // An invalid reading is skipped and its role stays in the list, so its curve gets
                // a gap instead.
                if (!status.HasValidTemprature)
                {
                    continue;
                }

                AddPoint(timestamp, status, heaters, fans);

                didAnything = true;
                tempSensorRolesAlreadyGraphed.Remove(status.Role);
            }

            // Fill in the points for roles that just didn't give us a temp this round (e.g. disconnected)
            foreach (var tempSensorRole in tempSensorRolesAlreadyGraphed)
            {
                AddOneMissingPoint(tempSensorRole);
            }

            // The window is refreshed so it keeps moving with the current time, but only when at
            // least one point was added; a tick that adds only gaps does not redraw.
            if (didAnything)
            {
                UpdateXAxisRange();
                graph.AxisChange();
                graph.Invalidate();
            }
        }

        /// <summary>
        /// Only this radio button is wired. The two buttons share one container, so choosing
        /// Celsius also unchecks Fahrenheit and raises this event.
        /// </summary>
        private void radioFahrenheit_CheckedChanged(object sender, EventArgs e)
        {
            UpdateTemperatureUnits();
        }

        /// <summary>
        /// Only the flag and the axis title change; the redraw sends stored Celsius points through
        /// the transform again.
        /// </summary>
        private void UpdateTemperatureUnits()
        {
            _isFahrenheit = radioFahrenheit.Checked;
            
            if (_isFahrenheit)
            {
                graph.GraphPane.YAxis.Title.Text = "Temperature (°F)";
            }
            else
            {
                graph.GraphPane.YAxis.Title.Text = "Temperature (°C)";
            }
            
            graph.AxisChange();
            graph.Invalidate();
        }

        private void checkRelative_CheckedChanged(object sender, EventArgs e)
        {
            // The transform reads checkRelative directly, so a rescale and redraw is enough to
            // switch modes.
            graph.AxisChange();
            graph.Invalidate();
        }
    }
}
