/*
 * Polls temperature sensors and an optional ASCOM weather driver every 2 seconds, plots the
 * readings on a ZedGraph chart, optionally switches two mirror heaters and the fans on thresholds,
 * and appends one CSV row per tick. The constructor loads settings and prepares the graph, combo
 * box and log, and the Load event applies the auto-connect settings. After that, timerRefresh_Tick
 * drives everything: it reads weather and then sensors, plots them, regulates, writes the status
 * box and logs. The _heater1On, _heater2On and _fansOn flags are shared by plotting, hysteresis,
 * button colours, manual buttons and the CSV. Any reading at or below -100 is a sentinel for
 * "missing".
 */
using FENREFEN.Services.FanService;
using FENREFEN.Services.HeaterService;
using FENREFEN.Services.TemperatureService;
using TalviRen;
using TalviRen.Astro;
using TalviRen.ComWrappers.ASCOM;
using TalviRen.ComboBoxItems;
using AltaNix;
using AltaNix;
using AltaNix.Forms;
using TalviRenZed;
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ZedGraph;

namespace FENREFEN.GUI.TempManager;

public class DewHeaterManagerMainForm : Form
{
	/// <summary>
	/// Commanded state of the M1 heater, not a confirmed one; it widens the heater threshold by the
	/// hysteresis, picks the overlay curve and fills the Heater1 CSV column.
	/// </summary>
	private bool _heater1On = false;

	private bool _heater2On = false;

	private bool _fansOn = false;

	/// <summary>
	/// Null whenever no weather driver is connected; the checkbox handler sets it, and a read error
	/// in the tick clears it.
	/// </summary>
	private IAscomObservingConditions _obsConditions;

	/// <summary>
	/// Used by the tick to turn humidity and temperature into a dew point.
	/// </summary>
	private IAscomUtilities_Util _ascomUtil;

	/// <summary>
	/// Stays null if the log could not be created, and the tick then skips logging.
	/// </summary>
	private CsvWriter _csvWriter;

	private AltaNix.NotificationForm _notificationForm;

	/// <summary>
	/// Folder holding the per-run CSV logs; the link label opens it.
	/// </summary>
	private string DataFolder = Path.Combine(TalviRen.Paths.ZenbeTroHomeDir, "DewHeaterManager");

	private LineItem _ambientLine;

	private LineItem _m1Line;

	private LineItem _m2Line;

	private LineItem _backplateLine;

	private LineItem _dewPointLine;

	private LineItem _m1HeaterLine;

	private LineItem _m2HeaterLine;

	private LineItem _m1FansLine;

	/// <summary>
	/// Holds all eight curves so Clear graph can empty them in one loop.
	/// </summary>
	private LineItem[] _allLines;

	/// <summary>
	/// Each item's value is a range in hours, where 0 means autoscale over all data.
	/// </summary>
	private readonly ComboBoxItem<double> _cbiTimeRangeFull = new ComboBoxItem<double>("Full range", 0.0);

	/// <summary>
	/// 5 minutes expressed in hours, 5 / 60 = 0.0833.
	/// </summary>
	private readonly ComboBoxItem<double> _cbiTimeRange5Minutes = new ComboBoxItem<double>("5 minutes", 0.08333333333333333);

	private readonly ComboBoxItem<double> _cbiTimeRange1Hours = new ComboBoxItem<double>("1 hour", 1.0);

	private readonly ComboBoxItem<double> _cbiTimeRange6Hours = new ComboBoxItem<double>("6 hour", 6.0);

	private readonly ComboBoxItem<double> _cbiTimeRange24Hours = new ComboBoxItem<double>("24 hour", 24.0);

	private readonly ComboBoxItem<double> _cbiTimeRange48Hours = new ComboBoxItem<double>("48 hour", 48.0);

	/// <summary>
	/// Its 0.0 value is never used as a range, because selecting it prompts for a number of hours
	/// instead.
	/// </summary>
	private readonly ComboBoxItem<double> _cbiTimeRangeCustom = new ComboBoxItem<double>("Custom...", 0.0);
	/// <summary>
	/// Hours shown ending at now. Construction replaces this 1.0 right away, because
	/// SetupComboBoxes selects the 5-minute item, which raises SelectedIndexChanged.
	/// </summary>
	private double _graphTimeRangeHours = 1.0;

	private TextBox textBoxStatus;

	private CheckBox checkBoxConnectFenrefen;

	private System.Windows.Forms.Timer timerRefresh;

	private Button buttonFansOn;

	private Button buttonFansOff;

	private Button buttonHeater1On;

	private Button buttonHeater1Off;

	private ZedGraphControl graph;

	private CheckBox checkBoxRegulate;

	private System.Windows.Forms.Label label2;

	private System.Windows.Forms.Label label3;

	private Button buttonHeater2On;

	private Button buttonHeater2Off;

	private System.Windows.Forms.Label label4;

	private CheckBox checkBoxConnectWeatherDriver;

	private Button buttonUnzoom;

	private System.Windows.Forms.Label label5;

	private ComboBox comboBoxTimeRange;

	private Button buttonClearGraph;

	private LinkLabel linkLabelDataLog;

	private TalviRen.UserControls.ucGroupPanel groupPanelManualControls;

	private Button buttonSettings;

	private System.ComponentModel.IContainer components = null;

	/// <summary>
	/// The order matters: InitializeComponent creates the controls and wires the handlers before
	/// SetupGraph builds the curves. SetupComboBoxes must come after SetupGraph, because its
	/// selection fires a handler that unzooms and rescales the graph.
	/// </summary>
	public DewHeaterManagerMainForm()
	{
		InitializeComponent();
		_notificationForm = new AltaNix.NotificationForm();
		WinFormsThemer.ApplyTheme(_notificationForm);
		// Loaded before anything else reads TempMgr.Settings, including the Load event and every
		// tick.
		TempMgr.Settings.Load();
		try
		{
			// A COM class (Windows only); off Windows no weather driver connects, so nothing needs it.
			if (Platform.IsWindows)
				_ascomUtil = AscomUtilities_Util.Create("ASCOM.Utilities.Util");
		}
		catch (Exception ex)
		{
			ThemedMessageBox.ShowError("Error initializing ASCOM.Utilities.Util:" + Environment.NewLine + ex);
		}
		SetupGraph();
		SetupComboBoxes();
		// Themed after all controls exist, so every control receives the theme.
		WinFormsThemer.ApplyTheme(this);
		GraphTheme.ApplyDarkMode(graph);
		// The timestamped file name gives each run its own log, since the file is opened with
		// append off.
		string logFileName = "TempLog_" + Timestamp.Now.YearToSecond_FilenameSafe() + ".csv";
		string logFilePath = PathUtil.CombinePaths(DataFolder, logFileName);
		// Clears the designer's placeholder text, so the label stays empty when the log cannot be
		// created.
		linkLabelDataLog.Text = "";
		try
		{
			PathUtil.EnsureDirectoryExistsForFile(logFilePath);
			// If this throws, _csvWriter stays null and the run continues without logging.
			_csvWriter = new CsvWriter(logFilePath, append: false);
			linkLabelDataLog.Text = "Data logged to " + logFileName;
		}
		catch (Exception ex2)
		{
			ThemedMessageBox.ShowError("Error creating CSV log: " + ex2.Message);
		}
	}

	private void SetupGraph()
	{
		// Keeps the Unzoom button enabled only while the pane is zoomed, both after mouse zooms
		// and at start-up.
		graph.ZoomEvent += delegate
		{
			EnableDisableZoomButton();
		};
		EnableDisableZoomButton();
		GraphPane graphPane = graph.GraphPane;
		// Keeps font sizes fixed when the control is resized.
		graphPane.IsFontsScaled = false;
		ContextMenuAdditions.AddToGraph(graph);
		CurveSelector.EnableCurveSelection(graph);
		graphPane.XAxis.MajorGrid.IsVisible = true;
		graphPane.YAxis.MajorGrid.IsVisible = true;
		graphPane.Title.IsVisible = false;
		graphPane.XAxis.Title.Text = "Time";
		// X values are OLE automation dates, matching the XDate points from the tick and the
		// ToOADate limits in UpdateXAxisRange.
		graphPane.XAxis.Type = AxisType.Date;
		graphPane.XAxis.Scale.MajorUnit = DateUnit.Hour;
		DateLabels.SetDateLabelFormats();
		graphPane.YAxis.Title.Text = "Temperature (C)";
		// Curves start empty (null point list) and grow by one point per tick.
		_ambientLine = graphPane.AddCurve("Ambient", null, Color.FromArgb(220, 136, 245));
		_ambientLine.Symbol.IsVisible = false;
		_m1Line = graphPane.AddCurve("Primary", null, Color.FromArgb(254, 234, 96));
		_m1Line.Symbol.IsVisible = false;
		_m2Line = graphPane.AddCurve("Secondary", null, Color.FromArgb(152, 192, 92));
		_m2Line.Symbol.IsVisible = false;
		_backplateLine = graphPane.AddCurve("Backplate", null, Color.FromArgb(242, 161, 134));
		_backplateLine.Symbol.IsVisible = false;
		_dewPointLine = graphPane.AddCurve("Dew point", null, Color.Cyan);
		_dewPointLine.Symbol.IsVisible = false;
		_m1HeaterLine = graphPane.AddCurve("Heater", null, Color.Red);
		_m1HeaterLine.Symbol.IsVisible = false;
		// The thick heater and fan curves are drawn over the mirror temperature when active,
		// marking on-periods along that curve.
		_m1HeaterLine.Line.Width = 7f;
		// The M2 heater curve has no legend label, so both heater curves share the single "Heater"
		// legend entry.
		_m2HeaterLine = graphPane.AddCurve(null, null, Color.Red);
		_m2HeaterLine.Symbol.IsVisible = false;
		_m2HeaterLine.Line.Width = 7f;
		_m1FansLine = graphPane.AddCurve("Fans", null, Color.FromArgb(65, 150, 236));
		_m1FansLine.Symbol.IsVisible = false;
		_m1FansLine.Line.Width = 7f;
		_allLines = new LineItem[8] { _ambientLine, _m1Line, _m2Line, _backplateLine, _dewPointLine, _m1HeaterLine, _m2HeaterLine, _m1FansLine };
	}

	/// <summary>
	/// While the user is zoomed in the axis is left alone, so the periodic refresh doesn't undo the
	/// zoom. A range of 0 hours means "Full range" and autoscales; otherwise the window ends at
	/// now, e.g. 0.0833 h shows the last 5 minutes.
	/// </summary>
	private void UpdateXAxisRange()
	{
		GraphPane graphPane = graph.GraphPane;
		Scale scale = graphPane.XAxis.Scale;
		if (!graphPane.IsZoomed)
		{
			if (_graphTimeRangeHours == 0.0)
			{
				scale.MinAuto = true;
				scale.MaxAuto = true;
			}
			else
			{
				// Local time, the same clock the tick uses to stamp its points, so the window
				// lines up with the newest data.
				DateTime endTime = DateTime.Now;
				DateTime startTime = endTime - TimeSpan.FromHours(_graphTimeRangeHours);
				scale.Max = endTime.ToOADate();
				scale.Min = startTime.ToOADate();
			}
		}
	}

	private void SetupComboBoxes()
	{
		// Seven entries, in the order the drop-down shows them.
		comboBoxTimeRange.Items.AddRange(new object[7] { _cbiTimeRangeFull, _cbiTimeRange5Minutes, _cbiTimeRange1Hours, _cbiTimeRange6Hours, _cbiTimeRange24Hours, _cbiTimeRange48Hours, _cbiTimeRangeCustom });
		comboBoxTimeRange.SelectedItem = _cbiTimeRange5Minutes;
	}

	private double GetTemperature(TempSensorRole role)
	{
		// The first connected interface with a valid reading for the role wins; later interfaces
		// reporting the same role are ignored.
		foreach (TemperatureInterface temperatureInterface in App.TemperatureInterfaces.GetAll())
		{
			// Called once per role lookup, so a tick queries each connected interface up to five
			// times.
			TempControllerStatus status = temperatureInterface.GetStatus();
			if (!status.IsConnected)
			{
				continue;
			}
			foreach (TempSensorStatus temp in status.Temps)
			{
				if (temp.Role == role && temp.HasValidTemprature)
				{
					Temperature temperature = temp.Temperature;
					return temperature.Celsius;
				}
			}
		}
		// Sentinel for "no connected interface has a valid reading for this role"; callers treat
		// anything at or below -100 as missing, so it must stay below that limit.
		return -199.0;
	}

	/// <summary>
	/// Index 0 is the primary (M1) and any other index is the secondary (M2). The local flag is set
	/// even when no heater controller exists, so the display and CSV show the commanded state, not
	/// a confirmed one.
	/// </summary>
	private void HeaterOn(int heaterIndex, int powerPercent)
	{
		// Callers pass 0 for M1 and 1 for M2.
		HeaterRole role = HeaterRole.M1Heater;
		if (heaterIndex == 1)
		{
			role = HeaterRole.M2Heater;
		}
		// The power command is sent only when a heater controller exists; otherwise just the flag
		// changes.
		if (App.HeaterController.Exists(out var intf))
		{
			// powerPercent is the configured duty cycle under regulation and 100 from the manual
			// buttons.
			intf.SetPower(role, powerPercent);
		}
		if (heaterIndex == 0)
		{
			_heater1On = true;
		}
		else
		{
			_heater2On = true;
		}
	}

	private void HeaterOff(int heaterIndex)
	{
		HeaterRole role = HeaterRole.M1Heater;
		if (heaterIndex == 1)
		{
			role = HeaterRole.M2Heater;
		}
		if (App.HeaterController.Exists(out var intf))
		{
			// Zero power is how a heater is switched off.
			intf.SetPower(role, 0);
		}
		if (heaterIndex == 0)
		{
			_heater1On = false;
		}
		else
		{
			_heater2On = false;
		}
	}

	/// <summary>
	/// As with the heaters, _fansOn records the command whether or not a fan controller is present.
	/// </summary>
	private void FansOn()
	{
		// Every fan is switched together; there is no per-fan control.
		if (App.FanController.Exists(out var intf))
		{
			intf.SetAllFans(isOn: true);
		}
		_fansOn = true;
	}

	private void FansOff()
	{
		if (App.FanController.Exists(out var intf))
		{
			intf.SetAllFans(isOn: false);
		}
		_fansOn = false;
	}

	/// <summary>
	/// Returns -999 when the node is missing and -998 when its text won't parse; both fall below
	/// the -100 "valid" limit used elsewhere. Commas become dots so decimal-comma locales parse
	/// too.
	/// </summary>
	private static double GetValue(string xml, string path)
	{
		XmlDocument xmlDocument = new XmlDocument();
		// LoadXml sits outside the try, so malformed XML throws to the caller rather than
		// returning a sentinel.
		xmlDocument.LoadXml(xml);
		XmlNode xmlNode = xmlDocument.SelectSingleNode(path);
		if (xmlNode == null)
		{
			return -999.0;
		}
		try
		{
			string value = xmlNode.InnerText.Replace(',', '.');
			// Any parse failure falls to the catch and returns -998.
			return StringUtil.ParseDoubleStrict(value);
		}
		catch
		{
			return -998.0;
		}
	}

	private string MakeUrl(string path)
	{
		return $"http://127.0.0.1:55555/{path}";
	}

	/// <summary>
	/// Breaks a curve by appending one (MaxValue, MaxValue) point, which ZedGraph treats as
	/// missing, so the line stops at the last good reading instead of joining across the gap. Only
	/// one marker is added per gap: an empty curve or one already ending in the marker is left
	/// alone, so repeated failed ticks don't pile up points.
	/// </summary>
	private void AddOneMissingPoint(LineItem line)
	{
		// Example: points (t1,5.0),(t2,5.1) get (Max,Max) appended; on the next failed tick the
		// last X is already Max, so nothing is added.
		if (line.Points.Count != 0 && line.Points[line.Points.Count - 1].X != double.MaxValue)
		{
			line.AddPoint(double.MaxValue, double.MaxValue);
		}
	}

	private void EnableDisableZoomButton()
	{
		buttonUnzoom.Enabled = graph.GraphPane.IsZoomed;
	}

	private void timerRefresh_Tick(object sender, EventArgs e)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// One timestamp shared by every curve this tick, so points from different sensors line up.
		XDate now = new XDate(DateTime.Now);
		// Every value starts at -999, and values not read this tick keep it, so they land in the
		// CSV and fail every > -100 check.
		double m1Temp = -999.0;
		double ambientTemp = -999.0;
		double m2Temp = -999.0;
		double backplateTemp = -999.0;
		double ambientDtTemp = -999.0;
		double weatherTemp = -999.0;
		double humidity = -999.0;
		double dewPoint = -999.0;
		bool hasWeather = false;
		try
		{
			// A null driver or a disconnected one both skip the weather block without error.
			if (_obsConditions?.Connected ?? false)
			{
				weatherTemp = _obsConditions.Temperature;
				humidity = _obsConditions.Humidity;
				// The dew point needs both readings, so it is only known when a driver is
				// connected.
				dewPoint = _ascomUtil.Humidity2DewPoint(humidity, weatherTemp);
				hasWeather = true;
				stringBuilder.AppendLine($"WxTemperature: {weatherTemp:0.00} C");
				stringBuilder.AppendLine($"Humidity:      {humidity:0.0}%");
				stringBuilder.AppendLine($"Dew point:     {dewPoint:0.00} C");
				_dewPointLine.AddPoint(now, dewPoint);
			}
		}
		catch (Exception ex)
		{
			// Clearing the field first means the unchecked branch of the checkbox handler finds
			// nothing to disconnect. The return skips plotting, regulation and the CSV row for
			// this tick.
			_obsConditions = null;
			Notification.Error("Error updating weather station status", ex.Message);
			checkBoxConnectWeatherDriver.Checked = false;
			return;
		}
		// Humidity below zero or a temperature below -100 means the weather block never filled
		// these values this tick, so the dew point curve gets a gap.
		if (weatherTemp < -100.0 || humidity < 0.0)
		{
			AddOneMissingPoint(_dewPointLine);
		}
		// With sensors unchecked, the temperature curves get neither points nor gap markers, and
		// the buttons are not repainted.
		if (checkBoxConnectFenrefen.Checked)
		{
			try
			{
				m1Temp = GetTemperature(TempSensorRole.M1Mirror);
				ambientTemp = GetTemperature(TempSensorRole.Ambient);
				m2Temp = GetTemperature(TempSensorRole.M2Mirror);
				backplateTemp = GetTemperature(TempSensorRole.Backplate);
				// Reads the same Ambient role as the line above, so with the first-match rule in
				// GetTemperature it gets the same value.
				ambientDtTemp = GetTemperature(TempSensorRole.Ambient);
				AddPointOrMissing(_ambientLine, ambientTemp, now);
				AddPointOrMissing(_m1Line, m1Temp, now);
				AddPointOrMissing(_m2Line, m2Temp, now);
				AddPointOrMissing(_backplateLine, backplateTemp, now);
				// The overlay point uses the mirror temperature, so it lies over the M1 curve
				// while the heater is commanded on.
				if (m1Temp > -100.0 && _heater1On)
				{
					_m1HeaterLine.AddPoint(now, m1Temp);
				}
				else
				{
					AddOneMissingPoint(_m1HeaterLine);
				}
				if (m2Temp > -100.0 && _heater2On)
				{
					_m2HeaterLine.AddPoint(now, m2Temp);
				}
				else
				{
					AddOneMissingPoint(_m2HeaterLine);
				}
				if (m1Temp > -100.0 && _fansOn)
				{
					_m1FansLine.AddPoint(now, m1Temp);
				}
				else
				{
					AddOneMissingPoint(_m1FansLine);
				}
				string heater1Text = (_heater1On ? "On" : "Off");
				string heater2Text = (_heater2On ? "On" : "Off");
				string fansText = (_fansOn ? "On" : "Off");
				string primaryDeltas = "";
				string secondaryDeltas = "";
				if (hasWeather)
				{
					// The format forces a sign. Example: primary 5.2 C, dew point 2.0 C, ambient
					// 6.0 C gives "(DP+3.2 A-0.8)".
					primaryDeltas = $"(DP{m1Temp - dewPoint:+0.0;-0.0} A{m1Temp - ambientTemp:+0.0;-0.0})";
					secondaryDeltas = $"(DP{m2Temp - dewPoint:+0.0;-0.0} A{m2Temp - ambientTemp:+0.0;-0.0})";
				}
				// The deltas are shown only when weather data exists; otherwise the dew point
				// would still be its -999 sentinel.
				stringBuilder.AppendLine($"Ambient (SOLVAVO): {ambientTemp:0.00} C");
				stringBuilder.AppendLine($"Ambient (DT):  {ambientDtTemp:0.00} C");
				stringBuilder.AppendLine($"Primary:       {m1Temp:0.00} C {primaryDeltas}");
				stringBuilder.AppendLine($"Secondary:     {m2Temp:0.00} C {secondaryDeltas}");
				stringBuilder.AppendLine($"Backplate:     {backplateTemp:0.00} C");
				stringBuilder.AppendLine("Heater1:       " + heater1Text);
				stringBuilder.AppendLine("Heater2:       " + heater2Text);
				stringBuilder.AppendLine("Fans:          " + fansText);
			}
			catch (Exception ex2)
			{
				// Unchecking re-enters the sensor checkbox handler, which does nothing when
				// unchecked. The return skips the rest of the tick.
				Notification.Error("Error updating RALRIVIK3 status", ex2.Message);
				checkBoxConnectFenrefen.Checked = false;
				return;
			}
			PaintHeaterButtonStyle(_heater1On, buttonHeater1On, buttonHeater1Off);
			PaintHeaterButtonStyle(_heater2On, buttonHeater2On, buttonHeater2Off);
			PaintHeaterButtonStyle(_fansOn, buttonFansOn, buttonFansOff);
		}
		// Runs every tick, even with nothing connected, so a fixed time window keeps sliding with
		// the clock.
		UpdateXAxisRange();
		graph.AxisChange();
		graph.Invalidate();
		// Uses this tick's readings. With sensors unchecked, every temperature is -999, every
		// rule's guard fails, and each tick switches both heaters and the fans off.
		if (checkBoxRegulate.Checked)
		{
			try
			{
				// Manual buttons are disabled while regulating because the next tick would
				// overwrite any manual state anyway.
				groupPanelManualControls.Enabled = false;
				// Both mirrors share the same dew point and ambient delta settings; only their
				// hysteresis differs, by each heater's own state.
				double primaryDewPointDelta = (double)TempMgr.Settings.HeaterDewPointDeltaC;
				double primaryAmbientDelta = (double)TempMgr.Settings.HeaterAmbientDeltaC;
				double secondaryDewPointDelta = (double)TempMgr.Settings.HeaterDewPointDeltaC;
				double secondaryAmbientDelta = (double)TempMgr.Settings.HeaterAmbientDeltaC;
				double fansAmbientDelta = (double)TempMgr.Settings.FansAmbientDeltaC;
				// Hysteresis of 1 C widens the threshold of whatever is already running, so a
				// reading sitting on a threshold does not toggle a heater or the fans every 2 s
				// tick. Example: with a dew point delta of 3 C, a heater that is off turns on
				// below 3.0 C above dew point, and once on stays on until the mirror is 4.0 C
				// above it.
				double hysteresis = 1.0;
				if (_heater1On)
				{
					primaryDewPointDelta += hysteresis;
					primaryAmbientDelta += hysteresis;
				}
				if (_heater2On)
				{
					secondaryDewPointDelta += hysteresis;
					secondaryAmbientDelta += hysteresis;
				}
				// Fans take the extra degree while off, the reverse of the heaters: cooling starts
				// only once the primary exceeds ambient by delta + 1, and then runs down to delta.
				if (!_fansOn)
				{
					fansAmbientDelta += hysteresis;
				}
				// The two heating rules are ORed: either enabled rule that trips turns a heater
				// on.
				bool heatPrimary = false;
				bool heatSecondary = false;
				bool coolPrimary = false;
				// Every reading is checked against -100 because -199 (no sensor) and -999 (not
				// read) are sentinels; a heating decision made on a sentinel would compare against
				// a fake temperature.
				if (TempMgr.Settings.HeatRelativeToDewPoint && dewPoint > -100.0 && m1Temp > -100.0 && m1Temp - dewPoint < primaryDewPointDelta)
				{
					heatPrimary = true;
				}
				// Example: ambient delta 2 C, ambient 10.0 C, primary 11.5 C gives 1.5 < 2, so the
				// primary heats.
				if (TempMgr.Settings.HeatRelativeToAmbient && ambientTemp > -100.0 && m1Temp > -100.0 && m1Temp - ambientTemp < primaryAmbientDelta)
				{
					heatPrimary = true;
				}
				if (TempMgr.Settings.HeatRelativeToDewPoint && dewPoint > -100.0 && m2Temp > -100.0 && m2Temp - dewPoint < secondaryDewPointDelta)
				{
					heatSecondary = true;
				}
				if (TempMgr.Settings.HeatRelativeToAmbient && ambientTemp > -100.0 && m2Temp > -100.0 && m2Temp - ambientTemp < secondaryAmbientDelta)
				{
					heatSecondary = true;
				}
				// Cooling runs only when no heating is wanted, and the primary must clear each
				// enabled heat threshold by a further hysteresis degree, leaving a band where
				// neither heaters nor fans run so the two never fight. Example: with an ambient
				// heat delta of 2, fans delta of 1 and heater off, the fans need the mirror over 3
				// C above ambient.
				if (!heatPrimary && TempMgr.Settings.CoolRelativeToAmbient && ambientTemp > -100.0 && m1Temp > -100.0 && (!TempMgr.Settings.HeatRelativeToAmbient || m1Temp - ambientTemp > primaryAmbientDelta + hysteresis) && (!TempMgr.Settings.HeatRelativeToDewPoint || m1Temp - dewPoint > primaryDewPointDelta + hysteresis) && m1Temp - ambientTemp > fansAmbientDelta)
				{
					coolPrimary = true;
				}
				if (heatPrimary)
				{
					// The duty cycle is cast to int, which truncates, e.g. 37.9 becomes 37.
					HeaterOn(0, (int)TempMgr.Settings.PrimaryDutyCyclePercent);
				}
				else
				{
					HeaterOff(0);
				}
				if (heatSecondary)
				{
					HeaterOn(1, (int)TempMgr.Settings.SecondaryDutyCyclePercent);
				}
				else
				{
					HeaterOff(1);
				}
				if (coolPrimary)
				{
					FansOn();
				}
				else
				{
					FansOff();
				}
			}
			catch (Exception ex3)
			{
				// Turning regulation off re-enables the manual panel on the next tick through the
				// else branch.
				checkBoxRegulate.Checked = false;
				Notification.Error("Error performing temperature regulation", ex3.Message, ex3);
			}
		}
		else
		{
			groupPanelManualControls.Enabled = true;
		}
		// If nothing is connected, the builder is empty and the status box is cleared.
		textBoxStatus.Text = stringBuilder.ToString();
		// The header is written only on the first row. Values that were never read go to the file
		// as their sentinels (-999, -199) rather than blanks, so the columns stay numeric.
		if (_csvWriter != null)
		{
			// The header goes out only before the first row written by this writer.
			_csvWriter.WriteHeaderOnce("Local time", "Ambient_SOLVAVO", "Ambient_DT", "Primary", "Secondary", "Backplate", "Humidity", "Weather station temperature", "Dew point", "Heater1", "Heater2", "Fans",
				"IsRegulating");
			// Flags are written as 1/0 and the timestamp is local time to the millisecond.
			_csvWriter.WriteLine(Timestamp.Now.YearToMillisecond_FilenameSafe(), StringUtil.FormatDoubleStrict(ambientTemp, "0.000"), StringUtil.FormatDoubleStrict(ambientDtTemp, "0.000"), StringUtil.FormatDoubleStrict(m1Temp, "0.000"), StringUtil.FormatDoubleStrict(m2Temp, "0.000"), StringUtil.FormatDoubleStrict(backplateTemp, "0.000"), StringUtil.FormatDoubleStrict(humidity, "0.0"), StringUtil.FormatDoubleStrict(weatherTemp, "0.000"), StringUtil.FormatDoubleStrict(dewPoint, "0.000"), _heater1On ? 1 : 0, _heater2On ? 1 : 0, _fansOn ? 1 : 0,
				checkBoxRegulate.Checked ? 1 : 0);
		}
	}

	private void AddPointOrMissing(LineItem line, double value, XDate now)
	{
		// Uses the same -100 limit as the sentinels, so -199 and -999 become gaps rather than
		// points.
		if (value > -100.0)
		{
			line.AddPoint(now, value);
		}
		else
		{
			AddOneMissingPoint(line);
		}
	}

	/// <summary>
	/// These flags are set even with no controller present. While regulating, the panel holding
	/// these buttons is disabled.
	/// </summary>
	private void buttonFansOn_Click(object sender, EventArgs e)
	{
		try
		{
			FansOn();
		}
		catch (Exception ex)
		{
			Notification.Warning("Error turning on fans", ex.Message);
		}
	}

	private void buttonFansOff_Click(object sender, EventArgs e)
	{
		try
		{
			FansOff();
		}
		catch (Exception ex)
		{
			Notification.Warning("Error turning off fans", ex.Message);
		}
	}

	private void buttonHeater1On_Click(object sender, EventArgs e)
	{
		try
		{
			// A manual on uses full power rather than the configured duty cycle.
			HeaterOn(0, 100);
		}
		catch (Exception ex)
		{
			Notification.Warning("Error turning on heater", ex.Message);
		}
	}

	private void buttonHeater1Off_Click(object sender, EventArgs e)
	{
		try
		{
			HeaterOff(0);
		}
		catch (Exception ex)
		{
			Notification.Warning("Error turning off heater", ex.Message);
		}
	}

	private void buttonHeater2On_Click(object sender, EventArgs e)
	{
		try
		{
			HeaterOn(1, 100);
		}
		catch (Exception ex)
		{
			Notification.Warning("Error turning on heater", ex.Message);
		}
	}

	private void buttonHeater2Off_Click(object sender, EventArgs e)
	{
		try
		{
			HeaterOff(1);
		}
		catch (Exception ex)
		{
			textBoxStatus.Text = "Error turning off heater: " + ex;
		}
	}

	private void checkBoxConnectWeatherDriver_CheckedChanged(object sender, EventArgs e)
	{
		// The driver ID comes from the settings form.
		if (checkBoxConnectWeatherDriver.Checked)
		{
			string ascomWeatherDriver = TempMgr.Settings.AscomWeatherDriver;
			try
			{
				_obsConditions = AscomObservingConditions.Create(ascomWeatherDriver);
				// A failure here is caught below; unchecking then re-enters this handler, which
				// finds _obsConditions already null and does nothing.
				_obsConditions.Connected = true;
			}
			catch (Exception ex)
			{
				_obsConditions = null;
				checkBoxConnectWeatherDriver.Checked = false;
				ThemedMessageBox.ShowError("Error connecting to ASCOM driver " + ascomWeatherDriver + ": " + ex.Message);
			}
		}
		else if (_obsConditions != null)
		{
			// Disconnects before dropping the reference, so the driver is told the session ended.
			_obsConditions.Connected = false;
			_obsConditions = null;
		}
	}

	private void buttonClearGraph_Click(object sender, EventArgs e)
	{
		LineItem[] allLines = _allLines;
		foreach (LineItem line in allLines)
		{
			line.Clear();
		}
		// Unzooming also re-applies the chosen time range to the now-empty axis.
		UnzoomGraph();
		graph.AxisChange();
		graph.Invalidate();
	}

	private void buttonUnzoom_Click(object sender, EventArgs e)
	{
		UnzoomGraph();
		graph.AxisChange();
		graph.Invalidate();
	}

	private void comboBoxTimeRange_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Unzooms first so that UpdateXAxisRange, which does nothing while zoomed, applies the new
		// range.
		UnzoomGraph();
		// A reference comparison against the stored item instance.
		if (comboBoxTimeRange.SelectedItem == _cbiTimeRangeCustom)
		{
			// A cancelled or non-positive entry keeps the previous range.
			double singleInput = InputPromptDialog.GetSingleInput("Number of hours to display:", _graphTimeRangeHours);
			if (singleInput > 0.0)
			{
				_graphTimeRangeHours = singleInput;
			}
		}
		else
		{
			// Every item except Custom is a ComboBoxItem<double>, so this cast holds.
			_graphTimeRangeHours = ((ComboBoxItem<double>)comboBoxTimeRange.SelectedItem).Value;
		}
		UpdateXAxisRange();
		graph.AxisChange();
		graph.Invalidate();
	}

	private void UnzoomGraph()
	{
		// ZoomOutAll empties the zoom stack, so IsZoomed is false and UpdateXAxisRange applies the
		// range.
		graph.ZoomOutAll(graph.GraphPane);
		UpdateXAxisRange();
	}

	private void linkLabelDataLog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			ProcessUtils.NavigateTo(DataFolder);
		}
		catch (Exception ex)
		{
			ThemedMessageBox.ShowError(ex.Message);
		}
	}

	private void buttonSettings_Click(object sender, EventArgs e)
	{
		using DewHeaterSettingsForm dewHeaterSettingsForm = new DewHeaterSettingsForm();
		dewHeaterSettingsForm.StartPosition = FormStartPosition.CenterParent;
		// Modal; changed settings take effect because each tick reads TempMgr.Settings directly.
		dewHeaterSettingsForm.ShowDialog();
	}

	private void DewHeaterManagerMainForm_Load(object sender, EventArgs e)
	{
		// Setting Checked raises each checkbox's CheckedChanged, so sensors connect before the
		// weather driver. The regulate checkbox has no handler and is only read on the next tick.
		if (TempMgr.Settings.AutoConnectFenrefen)
		{
			checkBoxConnectFenrefen.Checked = true;
		}
		if (TempMgr.Settings.AutoConnectWeatherStation)
		{
			checkBoxConnectWeatherDriver.Checked = true;
		}
		if (TempMgr.Settings.AutoEnableTemperatureRegulation)
		{
			checkBoxRegulate.Checked = true;
		}
	}

	/// <summary>
	/// Connecting turns everything off first, giving a known starting state; a failure here is
	/// treated as the sensors being unreachable.
	/// </summary>
	private void checkBoxConnectRalrivik3_CheckedChanged(object sender, EventArgs e)
	{
		// Unchecking does nothing here, so heaters and fans keep their last commanded state.
		if (checkBoxConnectFenrefen.Checked)
		{
			try
			{
				HeaterOff(0);
				HeaterOff(1);
				FansOff();
			}
			catch (Exception ex)
			{
				// Re-enters this handler with Checked false, which is a no-op.
				checkBoxConnectFenrefen.Checked = false;
				Notification.Error("Error connecting to RALRIVIK3. Is it running?", ex.Message);
			}
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Wires every event handler and enables the 2000 ms refresh timer, so ticks begin once the
	/// message loop runs.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.textBoxStatus = new System.Windows.Forms.TextBox();
		this.checkBoxConnectFenrefen = new System.Windows.Forms.CheckBox();
		this.timerRefresh = new System.Windows.Forms.Timer(this.components);
		this.graph = new ZedGraph.ZedGraphControl();
		this.checkBoxRegulate = new System.Windows.Forms.CheckBox();
		this.checkBoxConnectWeatherDriver = new System.Windows.Forms.CheckBox();
		this.buttonUnzoom = new System.Windows.Forms.Button();
		this.label5 = new System.Windows.Forms.Label();
		this.comboBoxTimeRange = new System.Windows.Forms.ComboBox();
		this.buttonClearGraph = new System.Windows.Forms.Button();
		this.linkLabelDataLog = new System.Windows.Forms.LinkLabel();
		this.buttonSettings = new System.Windows.Forms.Button();
		this.groupPanelManualControls = new TalviRen.UserControls.ucGroupPanel();
		this.buttonFansOn = new System.Windows.Forms.Button();
		this.buttonHeater1On = new System.Windows.Forms.Button();
		this.buttonHeater2On = new System.Windows.Forms.Button();
		this.buttonHeater1Off = new System.Windows.Forms.Button();
		this.buttonHeater2Off = new System.Windows.Forms.Button();
		this.buttonFansOff = new System.Windows.Forms.Button();
		this.label2 = new System.Windows.Forms.Label();
		this.label3 = new System.Windows.Forms.Label();
		this.label4 = new System.Windows.Forms.Label();
		this.groupPanelManualControls.SuspendLayout();
		base.SuspendLayout();
		this.textBoxStatus.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
		this.textBoxStatus.Font = new System.Drawing.Font("Consolas", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		this.textBoxStatus.Location = new System.Drawing.Point(12, 237);
		this.textBoxStatus.Multiline = true;
		this.textBoxStatus.Name = "textBoxStatus";
		this.textBoxStatus.ScrollBars = System.Windows.Forms.ScrollBars.Both;
		this.textBoxStatus.Size = new System.Drawing.Size(242, 198);
		this.textBoxStatus.TabIndex = 3;
		this.textBoxStatus.WordWrap = false;
		this.checkBoxConnectFenrefen.AutoSize = true;
		this.checkBoxConnectFenrefen.Location = new System.Drawing.Point(15, 69);
		this.checkBoxConnectFenrefen.Name = "checkBoxConnectFenrefen";
		this.checkBoxConnectFenrefen.Size = new System.Drawing.Size(117, 17);
		this.checkBoxConnectFenrefen.TabIndex = 4;
		this.checkBoxConnectFenrefen.Text = "Connect to sensors";
		this.checkBoxConnectFenrefen.UseVisualStyleBackColor = true;
		this.checkBoxConnectFenrefen.CheckedChanged += new System.EventHandler(checkBoxConnectRalrivik3_CheckedChanged);
		this.timerRefresh.Enabled = true;
		this.timerRefresh.Interval = 2000;
		this.timerRefresh.Tick += new System.EventHandler(timerRefresh_Tick);
		this.graph.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
		this.graph.Location = new System.Drawing.Point(260, 36);
		this.graph.Name = "graph";
		this.graph.ScrollGrace = 0.0;
		this.graph.ScrollMaxX = 0.0;
		this.graph.ScrollMaxY = 0.0;
		this.graph.ScrollMaxY2 = 0.0;
		this.graph.ScrollMinX = 0.0;
		this.graph.ScrollMinY = 0.0;
		this.graph.ScrollMinY2 = 0.0;
		this.graph.Size = new System.Drawing.Size(664, 399);
		this.graph.TabIndex = 6;
		this.graph.UseExtendedPrintDialog = true;
		this.checkBoxRegulate.AutoSize = true;
		this.checkBoxRegulate.Location = new System.Drawing.Point(15, 92);
		this.checkBoxRegulate.Name = "checkBoxRegulate";
		this.checkBoxRegulate.Size = new System.Drawing.Size(133, 17);
		this.checkBoxRegulate.TabIndex = 4;
		this.checkBoxRegulate.Text = "Regulate temperatures";
		this.checkBoxRegulate.UseVisualStyleBackColor = true;
		this.checkBoxConnectWeatherDriver.AutoSize = true;
		this.checkBoxConnectWeatherDriver.Location = new System.Drawing.Point(15, 44);
		this.checkBoxConnectWeatherDriver.Name = "checkBoxConnectWeatherDriver";
		this.checkBoxConnectWeatherDriver.Size = new System.Drawing.Size(148, 17);
		this.checkBoxConnectWeatherDriver.TabIndex = 4;
		this.checkBoxConnectWeatherDriver.Text = "Connect to weather driver";
		this.checkBoxConnectWeatherDriver.UseVisualStyleBackColor = true;
		this.checkBoxConnectWeatherDriver.CheckedChanged += new System.EventHandler(checkBoxConnectWeatherDriver_CheckedChanged);
		this.buttonUnzoom.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		this.buttonUnzoom.Location = new System.Drawing.Point(768, 7);
		this.buttonUnzoom.Name = "buttonUnzoom";
		this.buttonUnzoom.Size = new System.Drawing.Size(75, 23);
		this.buttonUnzoom.TabIndex = 27;
		this.buttonUnzoom.Text = "Unzoom";
		this.buttonUnzoom.UseVisualStyleBackColor = true;
		this.buttonUnzoom.Click += new System.EventHandler(buttonUnzoom_Click);
		this.label5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		this.label5.AutoSize = true;
		this.label5.Location = new System.Drawing.Point(572, 12);
		this.label5.Name = "label5";
		this.label5.Size = new System.Drawing.Size(63, 13);
		this.label5.TabIndex = 26;
		this.label5.Text = "Time range:";
		this.comboBoxTimeRange.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		this.comboBoxTimeRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxTimeRange.FormattingEnabled = true;
		this.comboBoxTimeRange.Location = new System.Drawing.Point(641, 9);
		this.comboBoxTimeRange.Name = "comboBoxTimeRange";
		this.comboBoxTimeRange.Size = new System.Drawing.Size(121, 21);
		this.comboBoxTimeRange.TabIndex = 25;
		this.comboBoxTimeRange.SelectedIndexChanged += new System.EventHandler(comboBoxTimeRange_SelectedIndexChanged);
		this.buttonClearGraph.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		this.buttonClearGraph.Location = new System.Drawing.Point(849, 7);
		this.buttonClearGraph.Name = "buttonClearGraph";
		this.buttonClearGraph.Size = new System.Drawing.Size(75, 23);
		this.buttonClearGraph.TabIndex = 24;
		this.buttonClearGraph.Text = "Clear graph";
		this.buttonClearGraph.UseVisualStyleBackColor = true;
		this.buttonClearGraph.Click += new System.EventHandler(buttonClearGraph_Click);
		this.linkLabelDataLog.AutoSize = true;
		this.linkLabelDataLog.Location = new System.Drawing.Point(257, 12);
		this.linkLabelDataLog.Name = "linkLabelDataLog";
		this.linkLabelDataLog.Size = new System.Drawing.Size(154, 13);
		this.linkLabelDataLog.TabIndex = 28;
		this.linkLabelDataLog.TabStop = true;
		this.linkLabelDataLog.Text = "Data logged to 2021-10-19.csv";
		this.linkLabelDataLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(linkLabelDataLog_LinkClicked);
		this.buttonSettings.Location = new System.Drawing.Point(12, 12);
		this.buttonSettings.Name = "buttonSettings";
		this.buttonSettings.Size = new System.Drawing.Size(91, 23);
		this.buttonSettings.TabIndex = 24;
		this.buttonSettings.Text = "Settings...";
		this.buttonSettings.UseVisualStyleBackColor = true;
		this.buttonSettings.Click += new System.EventHandler(buttonSettings_Click);
		this.groupPanelManualControls.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
		this.groupPanelManualControls.CaptionText = "Manual control";
		this.groupPanelManualControls.Controls.Add(this.buttonFansOn);
		this.groupPanelManualControls.Controls.Add(this.buttonHeater1On);
		this.groupPanelManualControls.Controls.Add(this.buttonHeater2On);
		this.groupPanelManualControls.Controls.Add(this.buttonHeater1Off);
		this.groupPanelManualControls.Controls.Add(this.buttonHeater2Off);
		this.groupPanelManualControls.Controls.Add(this.buttonFansOff);
		this.groupPanelManualControls.Controls.Add(this.label2);
		this.groupPanelManualControls.Controls.Add(this.label3);
		this.groupPanelManualControls.Controls.Add(this.label4);
		this.groupPanelManualControls.Location = new System.Drawing.Point(12, 115);
		this.groupPanelManualControls.Name = "groupPanelManualControls";
		this.groupPanelManualControls.Padding = new System.Windows.Forms.Padding(3);
		this.groupPanelManualControls.Size = new System.Drawing.Size(242, 116);
		this.groupPanelManualControls.TabIndex = 29;
		this.buttonFansOn.Location = new System.Drawing.Point(73, 23);
		this.buttonFansOn.Name = "buttonFansOn";
		this.buttonFansOn.Size = new System.Drawing.Size(75, 23);
		this.buttonFansOn.TabIndex = 0;
		this.buttonFansOn.Text = "On";
		this.buttonFansOn.UseVisualStyleBackColor = true;
		this.buttonFansOn.Click += new System.EventHandler(buttonFansOn_Click);
		this.buttonHeater1On.Location = new System.Drawing.Point(73, 52);
		this.buttonHeater1On.Name = "buttonHeater1On";
		this.buttonHeater1On.Size = new System.Drawing.Size(75, 23);
		this.buttonHeater1On.TabIndex = 0;
		this.buttonHeater1On.Text = "On";
		this.buttonHeater1On.UseVisualStyleBackColor = true;
		this.buttonHeater1On.Click += new System.EventHandler(buttonHeater1On_Click);
		this.buttonHeater2On.Location = new System.Drawing.Point(73, 81);
		this.buttonHeater2On.Name = "buttonHeater2On";
		this.buttonHeater2On.Size = new System.Drawing.Size(75, 23);
		this.buttonHeater2On.TabIndex = 0;
		this.buttonHeater2On.Text = "On";
		this.buttonHeater2On.UseVisualStyleBackColor = true;
		this.buttonHeater2On.Click += new System.EventHandler(buttonHeater2On_Click);
		this.buttonHeater1Off.Location = new System.Drawing.Point(154, 52);
		this.buttonHeater1Off.Name = "buttonHeater1Off";
		this.buttonHeater1Off.Size = new System.Drawing.Size(75, 23);
		this.buttonHeater1Off.TabIndex = 0;
		this.buttonHeater1Off.Text = "Off";
		this.buttonHeater1Off.UseVisualStyleBackColor = true;
		this.buttonHeater1Off.Click += new System.EventHandler(buttonHeater1Off_Click);
		this.buttonHeater2Off.Location = new System.Drawing.Point(154, 81);
		this.buttonHeater2Off.Name = "buttonHeater2Off";
		this.buttonHeater2Off.Size = new System.Drawing.Size(75, 23);
		this.buttonHeater2Off.TabIndex = 0;
		this.buttonHeater2Off.Text = "Off";
		this.buttonHeater2Off.UseVisualStyleBackColor = true;
		this.buttonHeater2Off.Click += new System.EventHandler(buttonHeater2Off_Click);
		this.buttonFansOff.Location = new System.Drawing.Point(154, 23);
		this.buttonFansOff.Name = "buttonFansOff";
		this.buttonFansOff.Size = new System.Drawing.Size(75, 23);
		this.buttonFansOff.TabIndex = 0;
		this.buttonFansOff.Text = "Off";
		this.buttonFansOff.UseVisualStyleBackColor = true;
		this.buttonFansOff.Click += new System.EventHandler(buttonFansOff_Click);
		this.label2.AutoSize = true;
		this.label2.Location = new System.Drawing.Point(6, 28);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(33, 13);
		this.label2.TabIndex = 1;
		this.label2.Text = "Fans:";
		this.label3.AutoSize = true;
		this.label3.Location = new System.Drawing.Point(6, 57);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(60, 13);
		this.label3.TabIndex = 1;
		this.label3.Text = "M1 Heater:";
		this.label4.AutoSize = true;
		this.label4.Location = new System.Drawing.Point(6, 86);
		this.label4.Name = "label4";
		this.label4.Size = new System.Drawing.Size(60, 13);
		this.label4.TabIndex = 1;
		this.label4.Text = "M2 Heater:";
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(936, 447);
		base.Controls.Add(this.groupPanelManualControls);
		base.Controls.Add(this.linkLabelDataLog);
		base.Controls.Add(this.buttonUnzoom);
		base.Controls.Add(this.label5);
		base.Controls.Add(this.comboBoxTimeRange);
		base.Controls.Add(this.buttonSettings);
		base.Controls.Add(this.buttonClearGraph);
		base.Controls.Add(this.graph);
		base.Controls.Add(this.checkBoxRegulate);
		base.Controls.Add(this.checkBoxConnectWeatherDriver);
		base.Controls.Add(this.checkBoxConnectFenrefen);
		base.Controls.Add(this.textBoxStatus);
		base.Name = "DewHeaterManagerMainForm";
		this.Text = "Temperature regulation";
		base.Load += new System.EventHandler(DewHeaterManagerMainForm_Load);
		this.groupPanelManualControls.ResumeLayout(false);
		this.groupPanelManualControls.PerformLayout();
		base.ResumeLayout(false);
		base.PerformLayout();
	}

	/// <summary>
	/// The active button of a pair is highlighted, goldenrod for on and red for off, and the other
	/// goes back to the theme default.
	/// </summary>
	internal static void PaintHeaterButtonStyle(bool isOn, Button onButton, Button offButton)
	{
		if (isOn)
		{
			onButton.BackColor = Color.Goldenrod;
			// ApplyTheme returns the button to the theme's default colours.
			WinFormsThemer.ApplyTheme(offButton);
		}
		else
		{
			WinFormsThemer.ApplyTheme(onButton);
			offButton.BackColor = Color.Red;
		}
	}
}
