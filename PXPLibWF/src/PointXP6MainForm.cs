/*
 * The form keeps no copy of the model: RefreshModel rebuilds the point list, the term switches and
 * the fit summary from PointXPCore each time, and user edits go straight back into it. Ticking a
 * point calls UseCalPoint, ticking a switch sets Enable, Remove deletes points and Fit
 * recalibrates. Point and switch numbers start at 1 while list rows start at 0, so every handler
 * adds 1 to the row index. The _refreshing flag stops the check events that a refill raises from
 * being written back into the model.
 */
using System;
using System.Windows.Forms;
using TalviRen.Maths;
using TalviRen.PointXP;
using MountType = TalviRen.Astro.MountType;

namespace PXPLibWF
{
	/// <summary>
	/// The pointing model window: the model's calibration points (a tick includes a point in the
	/// fit), the term switches with their fitted values, and the fit's errors, offsets and tilts.
	/// Fit runs the model's Calibrate and CalPointErrors. The mount viewer it owns shows the mount
	/// at the selected point's axis positions.
	/// </summary>
	public class PointXP6MainForm : Form
	{
		/// <summary>
		/// Radians to arcseconds (180·3600/π); for example, 1e-5 rad shows as 2.1".
		/// </summary>
		private const double ArcsecPerRad = 206264.806;
		private readonly PointXPCore _pxp;
		private readonly MountViewerForm _mountViewerForm = new MountViewerForm();
		/// <summary>
		/// True only while RefreshModel refills the lists, because setting item.Checked and adding
		/// checked items raise the same events as a user click.
		/// </summary>
		private bool _refreshing;

		public PointXP6MainForm(PointXPCore pxp)
		{
			_pxp = pxp;
			InitializeComponent();
			// An owned form is hidden when this form is minimized and closed when this form
			// closes.
			AddOwnedForm(_mountViewerForm);
			// Points removed, ticked or cleared elsewhere (the HTTP API, on the mount thread) show here.
			_pxp.ModelChanged += (s, e) => { if (IsHandleCreated) BeginInvoke((Action)RefreshModel); };
			RefreshModel();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Points added while the window was hidden raise no ModelChanged.
			if (Visible)
				RefreshModel();
		}

		/// <summary>Fills the point list, the terms and the fit summary from the model.</summary>
		public void RefreshModel()
		{
			// Set before any list is touched, so the events raised by Clear and Add are ignored.
			_refreshing = true;
			listViewPoints.BeginUpdate();
			listViewPoints.Items.Clear();
			// Calibration points are numbered 1 to NumCalPoints, so list row r holds point r+1.
			for (int i = 1; i <= _pxp.NumCalPoints; i++)
			{
				var cp = _pxp.CalPoints[i];
				// Encoder counts become degrees as counts·360/countsPerRev; for example, 1,000,000
				// of 4,000,000 counts per rev shows as 90.0000.
				var item = new ListViewItem(new[] {
					i.ToString(), cp.Name ?? "", cp.DateStr + " " + cp.TimeStr,
					Angle.FromRads(cp.RA).ToHms(), Angle.FromRads(cp.Dec).ToDms(),
					(cp.PhiEnc * 360.0 / _pxp.PhiCountsPerRev).ToString("0.0000"),
					(cp.ThetaEnc * 360.0 / _pxp.ThetaCountsPerRev).ToString("0.0000"),
					(cp.DistErrRad * ArcsecPerRad).ToString("0.0"),
					(cp.RAErrRad * ArcsecPerRad).ToString("0.0"),
					(cp.DecErrRad * ArcsecPerRad).ToString("0.0") });
				// This raises ItemChecked, which _refreshing keeps away from UseCalPoint.
				item.Checked = cp.Used;
				listViewPoints.Items.Add(item);
			}
			listViewPoints.EndUpdate();

			checkedListBoxTerms.Items.Clear();
			// Switch i sits at list row i-1; for example, switch 3 gives first 7, last 8 ("Terms
			// 7, 8") and switch 1 gives "Term 5".
			for (int i = 1; i <= _pxp.MaxEnables; i++)
			{
				// SetUsed: switch 1 gates term 5, switch 2 term 6, switch i >= 3 terms 2i+1 and 2i+2.
				int first = i <= 2 ? i + 4 : 2 * i + 1, last = i <= 2 ? first : first + 1;
				string text = "Term" + (first == last ? " " + first : "s " + first + ", " + last);
				for (int t = first; t <= last; t++)
				{
					// Only the terms in use show their fitted value, in arcseconds.
					if (_pxp.UseError[t])
						text += $"  [{t}] {_pxp.MountErrors[t] * ArcsecPerRad:0.0}\"";
				}
				// Any ItemCheck raised here is ignored because _refreshing is still true.
				checkedListBoxTerms.Items.Add(text, _pxp.IsParamEnabled(i));
			}

			// RMS and max are shown first over the used points and then over all points; offsets
			// are in degrees and tilts in arcseconds.
			labelFit.Text = $"Points used {_pxp.NumPointsUsed} of {_pxp.NumCalPoints}" +
				$"   RMS {_pxp.RMSErrorRad * ArcsecPerRad:0.0}\"  max {_pxp.MaxErrorRad * ArcsecPerRad:0.0}\"" +
				$"   (all: RMS {_pxp.RMSErrorAllRad * ArcsecPerRad:0.0}\"  max {_pxp.MaxErrorAllRad * ArcsecPerRad:0.0}\")" +
				$"\r\nPhi offset {_pxp.PhiEncOffset * 360.0 / _pxp.PhiCountsPerRev:0.0000}°" +
				$"   Theta offset {_pxp.ThetaEncOffset * 360.0 / _pxp.ThetaCountsPerRev:0.0000}°" +
				$"   Tilt north {_pxp.ErrorNorth * ArcsecPerRad:0.0}\"  west {_pxp.ErrorWest * ArcsecPerRad:0.0}\"";
			_refreshing = false;
		}

		private void buttonFit_Click(object sender, EventArgs e)
		{
			// With no points the fit is skipped, but the view is still redrawn.
			if (_pxp.NumCalPoints > 0)
			{
				// Calibrate runs before CalPointErrors, so the per-point errors in the list come
				// from the new fit.
				_pxp.Calibrate();
				_pxp.CalPointErrors();
			}
			RefreshModel();
		}

		private void buttonRemove_Click(object sender, EventArgs e)
		{
			// From the highest index down, so the lower indexes still name the same points.
			_pxp.SuspendModelChanged();
			// Adding 1 turns a list row into the model's point number.
			for (int n = listViewPoints.SelectedIndices.Count - 1; n >= 0; n--)
				_pxp.RemoveCalPoint(listViewPoints.SelectedIndices[n] + 1);
			_pxp.ResumeModelChanged(false);
		}

		private void listViewPoints_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// Manual ticks only; a refill also raises this event.
			if (!_refreshing)
				_pxp.UseCalPoint(e.Item.Index + 1, e.Item.Checked);
		}

		private void checkedListBoxTerms_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// NewValue is used because ItemCheck fires before the box's check state changes.
			if (!_refreshing)
				_pxp.Enable[e.Index + 1] = e.NewValue == CheckState.Checked;
		}

		private void buttonMountView_Click(object sender, EventArgs e)
		{
			// AltAz is tested before GEM; a mount that is neither is shown as equatorial.
			_mountViewerForm.MountType = _pxp.IsAltAz ? MountType.AltAz : _pxp.IsGEM ? MountType.GEM : MountType.Equatorial;
			_mountViewerForm.IsSouthernHemisphere = _pxp.Latitude < 0;
			// With no point selected, the viewer keeps the positions it last had.
			if (listViewPoints.SelectedIndices.Count > 0)
			{
				// Theta is measured from the zenith (or pole), phi is the azimuth (or hour) axis.
				var cp = _pxp.CalPoints[listViewPoints.SelectedIndices[0] + 1];
				// For example, theta 0.5236 rad (30°) gives 60°.
				_mountViewerForm.AltDecPositionDegs = 90.0 - cp.Theta * 180.0 / Math.PI;
				_mountViewerForm.AzRaPositionDegs = cp.Phi * 180.0 / Math.PI;
			}
			_mountViewerForm.Show();
		}

		private System.Windows.Forms.ListView listViewPoints;
		private System.Windows.Forms.CheckedListBox checkedListBoxTerms;
		private System.Windows.Forms.Label labelFit;
		private System.Windows.Forms.Button buttonFit;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.Button buttonMountView;

		/// <summary>
		/// The column names and widths are paired by index, so the two arrays must stay the same
		/// length.
		/// </summary>
		private void InitializeComponent()
		{
			this.listViewPoints = new System.Windows.Forms.ListView();
			this.checkedListBoxTerms = new System.Windows.Forms.CheckedListBox();
			this.labelFit = new System.Windows.Forms.Label();
			this.buttonFit = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.buttonMountView = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listViewPoints
			// 
			this.listViewPoints.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
				| System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.listViewPoints.CheckBoxes = true;
			this.listViewPoints.FullRowSelect = true;
			this.listViewPoints.HideSelection = false;
			this.listViewPoints.Location = new System.Drawing.Point(12, 12);
			this.listViewPoints.Name = "listViewPoints";
			this.listViewPoints.Size = new System.Drawing.Size(660, 380);
			this.listViewPoints.TabIndex = 0;
			this.listViewPoints.View = System.Windows.Forms.View.Details;
			string[] columns = { "#", "Name", "Date/Time", "RA", "Dec", "Phi enc°", "Theta enc°", "Error\"", "RA err\"", "Dec err\"" };
			int[] widths = { 40, 62, 124, 78, 74, 62, 62, 50, 50, 50 };
			for (int i = 0; i < columns.Length; i++)
				this.listViewPoints.Columns.Add(columns[i], widths[i]);
			this.listViewPoints.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewPoints_ItemChecked);
			// 
			// checkedListBoxTerms
			// 
			this.checkedListBoxTerms.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.checkedListBoxTerms.CheckOnClick = true;
			this.checkedListBoxTerms.Location = new System.Drawing.Point(684, 12);
			this.checkedListBoxTerms.Name = "checkedListBoxTerms";
			this.checkedListBoxTerms.Size = new System.Drawing.Size(300, 380);
			this.checkedListBoxTerms.TabIndex = 1;
			this.checkedListBoxTerms.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxTerms_ItemCheck);
			// 
			// labelFit
			// 
			this.labelFit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.labelFit.Location = new System.Drawing.Point(12, 400);
			this.labelFit.Name = "labelFit";
			this.labelFit.Size = new System.Drawing.Size(680, 36);
			this.labelFit.TabIndex = 2;
			// 
			// buttonFit, buttonRemove, buttonMountView
			// 
			this.buttonFit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.buttonFit.Location = new System.Drawing.Point(704, 404);
			this.buttonFit.Name = "buttonFit";
			this.buttonFit.Size = new System.Drawing.Size(80, 28);
			this.buttonFit.TabIndex = 3;
			this.buttonFit.Text = "Fit";
			this.buttonFit.Click += new System.EventHandler(this.buttonFit_Click);
			this.buttonRemove.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.buttonRemove.Location = new System.Drawing.Point(792, 404);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(80, 28);
			this.buttonRemove.TabIndex = 4;
			this.buttonRemove.Text = "Remove";
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			this.buttonMountView.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.buttonMountView.Location = new System.Drawing.Point(880, 404);
			this.buttonMountView.Name = "buttonMountView";
			this.buttonMountView.Size = new System.Drawing.Size(104, 28);
			this.buttonMountView.TabIndex = 5;
			this.buttonMountView.Text = "Mount view...";
			this.buttonMountView.Click += new System.EventHandler(this.buttonMountView_Click);
			// 
			// PointXP6MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(996, 444);
			this.Controls.Add(this.listViewPoints);
			this.Controls.Add(this.checkedListBoxTerms);
			this.Controls.Add(this.labelFit);
			this.Controls.Add(this.buttonFit);
			this.Controls.Add(this.buttonRemove);
			this.Controls.Add(this.buttonMountView);
			this.Name = "PointXP6MainForm";
			this.Text = "PointXP pointing model";
			this.ResumeLayout(false);
		}
	}
}
