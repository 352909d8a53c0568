/*
 * Hosts the settings pages, creating each on first selection and caching it by page id so edits
 * survive switching pages. On OK, each cached page and then each shared controller control writes
 * its values and adds the settings groups it touched. Each of those groups is saved once, and the
 * device choice is saved last. Any other close reloads all device profiles from their files. Each
 * new form replaces SharedUI, and page constructors read it, so it must exist before a page is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Config;
using AltaNix;

namespace FENREFEN.GUI.Settings
{
    /// <summary>
    /// The settings window: a list of pages on the left, the chosen page on the right. Pages are
    /// made when first shown. OK writes every page back, saves the settings files that changed,
    /// and stores the device choice in App.Settings, whose ConfigChanged sets the chosen devices
    /// up. Cancel leaves settings and files as they were.
    /// </summary>
    public class SettingsForm : Form
    {
        /// <summary>
        /// The order must match SettingsPageId, because a list index is cast straight to that enum;
        /// for example index 5 is "Rotator 1" and Rotator1.
        /// </summary>
        private static readonly string[] PageTitles =
        {
            "System overview", "Mount", "Telescope", "Focuser 1", "Focuser 2", "Rotator 1", "Rotator 2",
            "Camera", "OTA accessory", "Mirror cover", "Dome", "Temperature manager"
        };

        /// <summary>
        /// Only pages that have been shown are in here, so OK writes back only those.
        /// </summary>
        private readonly Dictionary<SettingsPageId, SettingsPageBase> _pages = new Dictionary<SettingsPageId, SettingsPageBase>();

        /// <summary>
        /// What the pages of the open window share; made anew for each window.
        /// </summary>
        public static SharedSettingsUI SharedUI { get; private set; }

        public static void ShowSettingsDialog(Form owner, SettingsPageId page)
        {
            // Disposing the form also disposes every cached page.
            using (var form = new SettingsForm(page))
            {
                form.ShowDialog(owner);
            }
        }

        public SettingsForm(SettingsPageId page)
        {
            // Must come before the selection below, since selecting a page creates it and page
            // constructors read SharedUI.
            SharedUI = new SharedSettingsUI();
            InitializeComponent();
            listBoxPages.Items.AddRange(PageTitles);
            WinFormsThemer.ApplyThemeIfOtherFormsThemed(this);
            // Raises SelectedIndexChanged, which creates and shows the requested page before the
            // window opens.
            listBoxPages.SelectedIndex = (int)page;
        }

        private void ShowPage(SettingsPageId id)
        {
            if (!_pages.TryGetValue(id, out SettingsPageBase page))
            {
                page = CreatePage(id);
                page.Dock = DockStyle.Fill;
                _pages[id] = page;
                // Theming is applied only at creation; cached pages keep it when shown again.
                if (WinFormsThemer.IsThemed(this))
                    WinFormsThemer.ApplyTheme(page);
            }
            // Clear only detaches the previous page; it stays cached with its edits in _pages.
            panelPage.Controls.Clear();
            panelPage.Controls.Add(page);
            // Runs on every show, not only the first, so a page can follow selection changes made
            // on other pages.
            page.OnPageShown();
        }

        private static SettingsPageBase CreatePage(SettingsPageId id)
        {
            switch (id)
            {
                case SettingsPageId.SystemOverview: return new SystemOverviewSettingsPage();
                case SettingsPageId.Mount: return new MountSettingsPage();
                case SettingsPageId.Telescope: return new TelescopeSettingsPage();
                case SettingsPageId.Focuser1:
                case SettingsPageId.Focuser2:
                    var focuserPage = new FocuserSettingsPage();
                    // Focuser1 maps to instance 1, Focuser2 to instance 2.
                    focuserPage.BindDeviceSelection(id == SettingsPageId.Focuser1 ? 1 : 2);
                    return focuserPage;
                case SettingsPageId.Rotator1:
                case SettingsPageId.Rotator2:
                    var rotatorPage = new RotatorSettingsPage();
                    rotatorPage.BindDeviceSelection(id == SettingsPageId.Rotator1 ? 1 : 2);
                    return rotatorPage;
                case SettingsPageId.Camera1: return new CameraSettingsPage();
                case SettingsPageId.OtaAccessory: return new OtaAccessorySettingsPage();
                case SettingsPageId.MirrorCover: return new MirrorCoverSettingsPage();
                case SettingsPageId.Dome: return new DomeSettingsPage();
                // TemperatureManager lands here, as would any id not listed above.
                default:
                    var tempManagerPage = new TempManagerSettingsPage();
                    // This page loads its values from the settings itself at creation, and is
                    // written back through its own GuiToSettings on OK.
                    tempManagerPage.SettingsToGui();
                    return tempManagerPage;
            }
        }

        private void listBoxPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is -1 while nothing is selected, which has no page.
            if (listBoxPages.SelectedIndex >= 0)
                ShowPage((SettingsPageId)listBoxPages.SelectedIndex);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            var modifiedSettings = new HashSet<SettingsGroup>();
            foreach (var page in _pages.Values)
            {
                if (page is ISettingsGui gui)
                {
                    gui.GuiToSettings(modifiedSettings);
                }
                else if (page is TempManagerSettingsPage tempManagerPage)
                {
                    tempManagerPage.GuiToSettings();
                    modifiedSettings.Add(App.TempManagerSettings);
                }
            }
            // Runs after the pages, so the controller controls' edits are written and their groups
            // added before anything is saved.
            SharedUI.GuiToSettings(modifiedSettings);
            // A group added by several pages is still saved once, because the set holds it once.
            foreach (var settings in modifiedSettings)
                settings.TrySave();

            // Saving raises ConfigChanged, on which Core sets up the devices now chosen.
            SharedUI.SelectedDevices.ToSettings();
            // The device choice is saved after every device settings file above.
            App.Settings.TrySave();

            // FormClosed reads this to tell OK from every other way of closing.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void SettingsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Cancel, the close box and Escape all leave DialogResult other than OK and fall
            // through to the reload.
            if (DialogResult == DialogResult.OK)
                return;
            // Some controls write into their setting as soon as they change; the files still hold
            // what was there before, so the settings are read back from them.
            foreach (var profile in App.DeviceProfiles.AllDeviceProfiles)
                profile.LoadAllSettings();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cached pages not currently in panelPage are not children of the form, so the
                // form's own disposal would not reach them.
                foreach (var page in _pages.Values)
                    page.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private ListBox listBoxPages;
        private Panel panelPage;
        private FlowLayoutPanel panelButtons;
        private Button buttonOK;
        private Button buttonCancel;

        private void InitializeComponent()
        {
            this.listBoxPages = new ListBox();
            this.panelPage = new Panel();
            this.panelButtons = new FlowLayoutPanel();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBoxPages
            // 
            this.listBoxPages.Dock = DockStyle.Left;
            this.listBoxPages.IntegralHeight = false;
            this.listBoxPages.Name = "listBoxPages";
            this.listBoxPages.Width = 150;
            this.listBoxPages.SelectedIndexChanged += new EventHandler(this.listBoxPages_SelectedIndexChanged);
            // 
            // panelPage
            // 
            this.panelPage.AutoScroll = true;
            this.panelPage.Dock = DockStyle.Fill;
            this.panelPage.Name = "panelPage";
            this.panelPage.Padding = new Padding(6, 0, 0, 0);
            // 
            // panelButtons
            // 
            this.panelButtons.AutoSize = true;
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.buttonOK);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.FlowDirection = FlowDirection.RightToLeft;
            this.panelButtons.Name = "panelButtons";
            // 
            // buttonOK
            // 
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "Cancel";
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(800, 600);
            this.Controls.Add(this.panelPage);
            this.Controls.Add(this.listBoxPages);
            this.Controls.Add(this.panelButtons);
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.FormClosed += new FormClosedEventHandler(this.SettingsForm_FormClosed);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
