/*
 * Draws a ring split into four quarter segments, one per shutter, each filled with a colour
 * gradient and labelled with the shutter's name and a status word. Setting any ShutterNState
 * stores the value and invalidates the control, and resizing also invalidates, so the Paint
 * handler redraws everything. Paint works out a centre and two radii from the control's size and
 * fills a black inner disc. It then maps each shutter's state to colours and text through
 * GetShutterAttributes and passes them to DrawShutter, with each start angle 90 degrees further
 * round than the last.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TalviRen.Maths;

namespace VelriNor
  {
  public partial class ucScopeShutterStatus : UserControl
    {
    private Brush _backgroundBrush;
    private Pen _outlinePen;

    /// <summary>
    /// Each pair holds the gradient's top colour and then its bottom colour, which DrawShutter
    /// reads as index 0 and 1.
    /// </summary>
    private Color[] _closedColors = new Color[] { Color.LightBlue, Color.CornflowerBlue };
    private Color[] _movingColors = new Color[] { Color.LightYellow, Color.Goldenrod };
    private Color[] _openColors = new Color[] { Color.LightGreen, Color.DarkGreen };
    private Color[] _disconnectedColors = new Color[] { Color.LightGray, Color.DarkGray };
    private Color[] _errorColors = new Color[] { Color.Red, Color.Red };

    private ShutterState _shutter1State = ShutterState.Unknown;
    private ShutterState _shutter2State = ShutterState.Unknown;
    private ShutterState _shutter3State = ShutterState.Unknown;
    private ShutterState _shutter4State = ShutterState.Unknown;

    public ucScopeShutterStatus()
      {
      InitializeComponent();

      // The label setters do not invalidate, so a label changed later only appears on the next
      // repaint.
      Shutter1Label = "1";
      Shutter2Label = "2";
      Shutter3Label = "3";
      Shutter4Label = "4";

      // Double buffering matters here because every Paint redraws all four segments from scratch.
      DoubleBuffered = true;
      _backgroundBrush = new SolidBrush(Color.FromArgb(64, 64, 64));
      _outlinePen = new Pen(Color.White, 2);
      }

    public String Shutter1Label { get; set; }
    public String Shutter2Label { get; set; }
    public String Shutter3Label { get; set; }
    public String Shutter4Label { get; set; }

    public ShutterState Shutter1State { get { return _shutter1State; } set { _shutter1State = value; Invalidate(); } }
    public ShutterState Shutter2State { get { return _shutter2State; } set { _shutter2State = value; Invalidate(); } }
    public ShutterState Shutter3State { get { return _shutter3State; } set { _shutter3State = value; Invalidate(); } }
    public ShutterState Shutter4State { get { return _shutter4State; } set { _shutter4State = value; Invalidate(); } }

    /// <summary>
    /// Opening and Closing share the moving colours, and InBetween and Unknown share grey. All
    /// three error states map to red. Any other value throws, which aborts the paint.
    /// </summary>
    private void GetShutterAttributes(ShutterState state, out Color[] gradientColors, out String text)
      {
      if (state == ShutterState.Closed)
        {
        gradientColors = _closedColors;
        text = "Closed";
        }
      else if (state == ShutterState.Closing)
        {
        gradientColors = _movingColors;
        text = "Closing";
        }
      else if (state == ShutterState.Opening)
        {
        gradientColors = _movingColors;
        text = "Opening";
        }
      else if (state == ShutterState.Open)
        {
        gradientColors = _openColors;
        text = "Open";
        }
      else if (state == ShutterState.InBetween)
        {
        gradientColors = _disconnectedColors;
        text = "Stopped";
        }
      else if (state == ShutterState.ErrorComm || state == ShutterState.ErrorInvalidSwitchState || state == ShutterState.ErrorMotorOrTimeout)
        {
        gradientColors = _errorColors;
        text = "ERROR";
        }
      else if (state == ShutterState.Unknown)
        {
        gradientColors = _disconnectedColors;
        text = "Unknown";
        }
      else
        throw new Exception("Unknown shutter state: " + state);
      }

    private void ucScopeShutterStatus_Paint(object sender, PaintEventArgs e)
      {
      Graphics g = e.Graphics;
      g.SmoothingMode = SmoothingMode.AntiAlias;

      int margin = 10;
      // With a margin of 10, a control narrower or shorter than 30 pixels draws nothing at all.
      if (Width < 3 * margin || Height < 3 * margin)
        return;

      int centerX = Width / 2;
      int centerY = Height / 2;
      // For example, a 200x150 control gives outerRadius 150/2-10 = 65, and innerRadius 65*40/100
      // = 26 using integer division.
      int outerRadius = Math.Min(Width, Height) / 2 - margin;

      int innerRadius = outerRadius * 40 / 100;
      g.FillEllipse(Brushes.Black, centerX - innerRadius, centerY - innerRadius, 2 * innerRadius, 2 * innerRadius);

      // Draw the shutters.
      Color[] gradientColors;
      String text;

      // GDI+ angles grow clockwise from the positive x axis. Starting at -180 (the left point)
      // puts shutter 1 in the upper-left quarter, shutter 2 upper-right, shutter 3 lower-right and
      // shutter 4 lower-left.
      int angleBase = -180;

      GetShutterAttributes(Shutter1State, out gradientColors, out text);
      text = Shutter1Label + Environment.NewLine + text;
      DrawShutter(g, centerX, centerY, outerRadius, innerRadius, angleBase, gradientColors, text);

      GetShutterAttributes(Shutter2State, out gradientColors, out text);
      text = Shutter2Label + Environment.NewLine + text;
      DrawShutter(g, centerX, centerY, outerRadius, innerRadius, angleBase + 90, gradientColors, text);

      GetShutterAttributes(Shutter3State, out gradientColors, out text);
      text = Shutter3Label + Environment.NewLine + text;
      DrawShutter(g, centerX, centerY, outerRadius, innerRadius, angleBase + 180, gradientColors, text);

      GetShutterAttributes(Shutter4State, out gradientColors, out text);
      text = Shutter4Label + Environment.NewLine + text;
      DrawShutter(g, centerX, centerY, outerRadius, innerRadius, angleBase + 270, gradientColors, text);
      }

    private void DrawShutter(Graphics g, int centerX, int centerY, int outerRadius, int innerRadius, int startAngle, Color[] gradientColors, String text)
      {
      using (GraphicsPath path = new GraphicsPath())
        {
        // The inner arc is added backwards from startAngle+90 with a sweep of -90, so the path
        // runs continuously around the outline. CloseFigure then joins the inner arc's end back to
        // the outer arc's start, closing the wedge.
        path.AddArc(centerX - outerRadius, centerY - outerRadius, 2 * outerRadius, 2 * outerRadius, startAngle, 90);
        path.AddArc(centerX - innerRadius, centerY - innerRadius, 2 * innerRadius, 2 * innerRadius, startAngle + 90, -90);
        path.CloseFigure();
        // The gradient spans the whole control height rather than the segment, so upper segments
        // show mostly the top colour and lower ones mostly the bottom colour.
        using (LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 0), new Point(0, Height), gradientColors[0], gradientColors[1]))
          g.FillPath(brush, path);
        g.DrawPath(_outlinePen, path);

        // Text is drawn only when the band is wider than 40 pixels. With radii 65 and 26 the width
        // is 39, so no text appears.
        if (outerRadius - innerRadius > 40)
          {
          // The text sits at mid-radius on the segment's bisecting angle, startAngle+45. The
          // average radius uses integer division, so radii 90 and 35 give 62.
          int textCenterX = centerX + MathUtil.RoundInt((outerRadius + innerRadius) / 2 * Math.Cos(MathUtil.DegsToRads(startAngle + 45)));
          int textCenterY = centerY + MathUtil.RoundInt((outerRadius + innerRadius) / 2 * Math.Sin(MathUtil.DegsToRads(startAngle + 45)));
          using (StringFormat stringFormat = new StringFormat())
            {
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            g.DrawString(text, Font, Brushes.Black, textCenterX, textCenterY, stringFormat);
            }
          }
        }
      }

    private void ucScopeShutterStatus_SizeChanged(object sender, EventArgs e)
      {
      Invalidate();
      }
    }
  }
