/*
 * Lets the user pick Alt/Az or HA/Dec and enter two values, then raises AddPointClicked so a
 * subscriber can read CoordinateType, Coord0 and Coord1. Changing the selection relabels both
 * value rows through the label templates.
 */
using System;
using System.Windows.Forms;
using TalviRen.ComboBoxItems;
using AltaNix;
using AltaNix;

namespace FENREFEN.GUI.Forms {

	public partial class AddCustomPointForm : SingleInstanceForm {

		private readonly ComboBoxItem<AddPointsAxis> cbiAltAz = new ComboBoxItem<AddPointsAxis>("Alt/Az", AddPointsAxis.Azimuth);
		private readonly ComboBoxItem<AddPointsAxis> cbiHaDec = new ComboBoxItem<AddPointsAxis>("HA/Dec", AddPointsAxis.HourAngle);

		public AddCustomPointForm() {
			InitializeComponent();
			// Templates must exist before PopulateComboBox, because setting SelectedItem there
			// raises SelectedIndexChanged, which calls UpdateTemplates.
			SetupLabelTemplates();
			PopulateComboBox();
			UpdateTemplates();
			WinFormsThemer.ApplyTheme(this);
		}

		/// <summary>
		/// Carries no data; handlers read the public properties, and the form stays open.
		/// </summary>
		public event Action AddPointClicked;

		public AddPointsAxis CoordinateType {
			get {
				return ((ComboBoxItem<AddPointsAxis>)comboBoxCoords.SelectedItem).Value;
			}
		}

		public double Coord0 {
			get { return numericCoord0.DoubleValue; }
		}

		public double Coord1 {
			get { return numericCoord1.DoubleValue; }
		}

		private void SetupLabelTemplates() {
			_coord0NameTemplate = new LabelTemplate(labelCoord0Name);
			_coord1NameTemplate = new LabelTemplate(labelCoord1Name);
			_coord0UnitsTemplate = new LabelTemplate(labelCoord0Units);
			_coord1UnitsTemplate = new LabelTemplate(labelCoord1Units);
		}

		private void PopulateComboBox() {
			comboBoxCoords.Items.Add(cbiAltAz);
			comboBoxCoords.Items.Add(cbiHaDec);
			comboBoxCoords.SelectedItem = cbiAltAz;
		}

		private void UpdateTemplates() {
			string axis0, axis1, units0, units1;
			// Both rows default to degrees; only hour angle switches the first row to hours, so
			// declination keeps degrees.
			units0 = units1 = "degrees";
			switch (CoordinateType) {
				case AddPointsAxis.Azimuth:
					axis0 = "Azimuth";
					axis1 = "Altitude";
					break;
				case AddPointsAxis.HourAngle:
					axis0 = "Hour angle";
					axis1 = "Declination";
					units0 = "hours";
					break;
				default:
					axis0 = axis1 = "unknown";
					break;
			}
			_coord0NameTemplate.Set(axis0);
			_coord1NameTemplate.Set(axis1);
			_coord0UnitsTemplate.Set(units0);
			_coord1UnitsTemplate.Set(units1);
		}

		private void ButtonAdd_Click(object sender, EventArgs e) {
			AddPointClicked?.Invoke();
		}

		private void ButtonClose_Click(object sender, EventArgs e) {
			// Close only hides nothing extra here; values are read through AddPointClicked before
			// this.
			Close();
		}

		private void ComboBoxAxis_SelectedIndexChanged(object sender, EventArgs e) {
			UpdateTemplates();
		}
	}

}
