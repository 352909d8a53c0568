/*
 * Searches several catalogues for names containing the typed text and fills a list, so results
 * appear in the order planets, NGC/Messier objects, named stars, bright stars. Each row's Tag
 * holds its J2000 RaDec. Selecting a row raises RaDec2000Selected, and the Goto button or a
 * double-click raises GotoRaDec. The NGC file and bright-star list are loaded on the first search
 * and kept for later ones. Planet positions are recomputed on every search for the current time
 * and site.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AltaNix;
using FENREFEN.Mount;
using TalviRen;
using TalviRen.Astro;
using TalviRen.Catalogs;
using Angle = TalviRen.Maths.Angle;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// Finds targets by name in the catalogues the program ships: the planets, Sun and Moon, the
    /// Messier/NGC file (number or common name), the named stars and the bright-star catalogue
    /// ("HR n"). Selecting a result raises RaDec2000Selected;
    /// Goto raises GotoRaDec. Both pass J2000 RA/Dec in radians.
    /// </summary>
    public class FindTargetForm : SingleInstanceForm
    {
        private TextBox textBoxSearch;
        private Button buttonSearch, buttonGoto;
        private ListView listViewResults;
        /// <summary>
        /// Filled on the first search that reaches the bright-star step.
        /// </summary>
        private List<Star> _brightStars;
        private DorrovanCsv _ngc;

        public FindTargetForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        public event Action<double, double> RaDec2000Selected;
        public event Action<double, double> GotoRaDec;

        /// <summary>
        /// Lists every object whose name contains the text (case ignored), planets first.
        /// </summary>
        public void Search(string text)
        {
            // Blank or whitespace-only input just clears the list.
            text = text.Trim();
            listViewResults.Items.Clear();
            if (text.Length == 0)
            {
                return;
            }
            // Captures the trimmed text, so every catalogue is matched against the same string.
            bool Matches(string name) => name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;

            double jd = AstroTime.JulianDay();
            var site = App.Settings.Site;
            // Built anew on each search from the site latitude, longitude and height, so planet
            // positions follow the current settings.
            var planets = new Planets(site.Latitude.Rads, site.Longitude.Rads, App.Settings.HeightMeters, Planets.EmbeddedResource);
            foreach (PlanetNames body in Enum.GetValues(typeof(PlanetNames)))
            {
                if (Matches(body.ToString()))
                {
                    planets.CalculatePlanetPosition((int)body, jd);
                    Planetoid p = planets.All.Plan[(int)body];
                    AddResult(body.ToString(), "Solar system", RaDec.FromRads(p.RA, p.Dec));
                }
            }

            // Loaded only once per form instance; later searches reuse the parsed objects.
            if (_ngc == null)
            {
                _ngc = new DorrovanCsv();
                _ngc.Load(Paths.Fenrefen.NgcCatalog);
            }
            foreach (var entry in _ngc.Objects)
            {
                string messier = entry.MessierNumber > 0 ? "M" + entry.MessierNumber : "";
                string ngc = entry.NgcNumber > 0 ? "NGC " + entry.NgcNumber : "";
                // Empty parts are skipped, so an object with Messier 31, NGC 224 and a common name
                // shows as "M31 NGC 224" followed by that name.
                string name = string.Join(" ", new[] { messier, ngc, entry.CommonName }.Where(n => !string.IsNullOrEmpty(n)));
                // Also accepts spaced and unspaced variants: "M31" becomes "M 31", so typing "M
                // 31" matches, and "NGC 224" becomes "NGC224", so "NGC224" matches.
                if (Matches(name) || Matches(messier.Replace("M", "M "))|| Matches(ngc.Replace(" ", "")))
                {
                    AddResult(name, entry.ObjectType, RaDec.FromHoursDegs(entry.RaHours, entry.DecDegs));
                }
            }

            // Called on every search.
            StarNames.Load();
            foreach (NamedStar star in StarNames.Stars)
            {
                if (Matches(star.Name))
                {
                    AddResult(star.Name, "Star", RaDec.FromRads(Angle.FromDegs(star.RaDegs).Rads, Angle.FromDegs(star.DecDegs).Rads));
                }
            }

            if (_brightStars == null)
            {
                // Prefers the catalogue's own default path and falls back to the program's path
                // only when that is null.
                _brightStars = BrightStarCatalog.Load(BrightStarCatalog.DefaultFilePath ?? Paths.Fenrefen.BrightStarCatalog);
            }
            foreach (Star star in _brightStars)
            {
                // The second test lets "HR1234" match a name stored as "HR 1234".
                if (Matches(star.Name) || Matches(star.Name.Replace(" ", "")))
                {
                    AddResult(star.Name, $"Star, mag {star.Magnitude:0.00}", star.Position);
                }
            }

            if (listViewResults.Items.Count > 0)
            {
                // Selecting the first row also fires SelectedIndexChanged, so a search that finds
                // anything raises RaDec2000Selected at once.
                listViewResults.Items[0].Selected = true;
            }
        }

        private void AddResult(string name, string type, RaDec raDec2000)
        {
            var item = new ListViewItem(new[] { name, type, raDec2000.Ra.ToHms(), raDec2000.Dec.ToDms() }) { Tag = raDec2000 };
            listViewResults.Items.Add(item);
        }

        /// <summary>
        /// Null when no row is selected; both event handlers check for that before raising
        /// anything.
        /// </summary>
        private RaDec SelectedRaDec => listViewResults.SelectedItems.Count > 0 ? (RaDec)listViewResults.SelectedItems[0].Tag : null;

        private void listViewResults_SelectedIndexChanged(object sender, EventArgs e)
        {
            RaDec raDec = SelectedRaDec;
            if (raDec != null)
            {
                RaDec2000Selected?.Invoke(raDec.Ra.Rads, raDec.Dec.Rads);
            }
        }

        private void buttonGoto_Click(object sender, EventArgs e)
        {
            RaDec raDec = SelectedRaDec;
            if (raDec != null)
            {
                GotoRaDec?.Invoke(raDec.Ra.Rads, raDec.Dec.Rads);
            }
        }

        private void InitializeComponent()
        {
            textBoxSearch = new TextBox { Width = 200 };
            buttonSearch = new Button { Text = "Search", AutoSize = true };
            buttonSearch.Click += (s, e) => Search(textBoxSearch.Text);
            buttonGoto = new Button { Text = "Goto", AutoSize = true };
            buttonGoto.Click += buttonGoto_Click;
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] { textBoxSearch, buttonSearch, buttonGoto });

            listViewResults = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
            listViewResults.Columns.Add("Name", 200);
            listViewResults.Columns.Add("Type", 130);
            listViewResults.Columns.Add("RA (J2000)", 100);
            listViewResults.Columns.Add("Dec (J2000)", 100);
            listViewResults.SelectedIndexChanged += listViewResults_SelectedIndexChanged;
            listViewResults.DoubleClick += buttonGoto_Click;

            Controls.Add(listViewResults);
            Controls.Add(top);
            AcceptButton = buttonSearch;
            ClientSize = new Size(560, 320);
            Text = "Find targets";
        }
    }
}
