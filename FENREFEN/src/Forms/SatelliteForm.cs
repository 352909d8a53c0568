/*
 * Lets the user enter or paste satellite TLE text and act on it in one of two ways: hand the
 * parsed satellite to the mount manager to follow, or compute its apparent position for the
 * configured observer now and place the sky chart cursor there. Neither action keeps a parsed
 * satellite; each click reparses the text box, so edits take effect at once. Two link labels open
 * external web pages.
 */
using TalviRen.Astro;
using AltaNix;
using System;
using System.Windows.Forms;



namespace FENREFEN.Forms {

    public class SatelliteForm : SingleInstanceForm
    {

        public SatelliteForm( )
        {
            InitializeComponent( );
            AltaNix.WinFormsThemer.ApplyTheme( this );
        }

        private void buttonPaste_Click( object sender, EventArgs e )
        {
            // Replaces the whole text box contents; when the clipboard holds no text, GetText
            // returns an empty string and the box is cleared.
            textBoxTle.Text = Clipboard.GetText( );
        }

        private void buttonFollowTle_Click( object sender, EventArgs e )
        {
            Satellite sat;
            // A parse failure shows the exception message and returns, so the mount manager never
            // receives a satellite from bad text.
            try
            {
                sat = new Satellite( textBoxTle.Text, true );
            }
            catch ( Exception ex )
            {
                AltaNix.Forms.ThemedMessageBox.Show( "Error parsing TLE: " + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.None, null );
                return;
            }
            App.MountManager.FollowSatellite( sat );
        }

        private void buttonHighlightPosition_Click( object sender, EventArgs e )
        {
            Satellite sat;
            try
            {
                sat = new Satellite( textBoxTle.Text, true );
            }
            catch ( Exception ex )
            {
                AltaNix.Forms.ThemedMessageBox.Show( "Error parsing TLE: " + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.None, null );
                return;
            }

            // Observer location and height come from App.Settings, and the time is the current
            // Julian day, so the position is a single snapshot taken at the click.
            var loc = new LatLon( App.Settings.Latitude, App.Settings.Longitude );
            sat.RefreshPosition( loc, App.Settings.HeightMeters, AstroTime.JulianDay( ) );
            // Read only after RefreshPosition has run for this observer and time.
            Gui.SkyViewer.CursorPosition = sat.RaDecApparent;
        }

        private void linkLabelCelestrak_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            TalviRen.ProcessUtils.NavigateTo( "http://celestrak.com/" );
        }

        private void linkLabelSpaceTrack_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            TalviRen.ProcessUtils.NavigateTo( "https://www.space-track.org/" );
        }




        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes designer components only on an explicit dispose, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ( disposing && (components != null) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }


        #region Windows Form Designer generated code

        private void InitializeComponent( )
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SatelliteForm ) );
            this.buttonPaste = new System.Windows.Forms.Button( );
            this.textBoxTle = new System.Windows.Forms.TextBox( );
            this.buttonFollowTle = new System.Windows.Forms.Button( );
            this.label10 = new System.Windows.Forms.Label( );
            this.linkLabelCelestrak = new System.Windows.Forms.LinkLabel( );
            this.linkLabelSpaceTrack = new System.Windows.Forms.LinkLabel( );
            this.label1 = new System.Windows.Forms.Label( );
            this.buttonHighlightPosition = new System.Windows.Forms.Button( );
            this.SuspendLayout( );
            // 
            // buttonPaste
            // 
            this.buttonPaste.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonPaste.Location = new System.Drawing.Point( 15, 267 );
            this.buttonPaste.Name = "buttonPaste";
            this.buttonPaste.Size = new System.Drawing.Size( 130, 23 );
            this.buttonPaste.TabIndex = 17;
            this.buttonPaste.Text = "Paste from clipboard";
            this.buttonPaste.UseVisualStyleBackColor = true;
            this.buttonPaste.Click += new System.EventHandler( this.buttonPaste_Click );
            // 
            // textBoxTle
            // 
            this.textBoxTle.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxTle.Font = new System.Drawing.Font( "Consolas", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)) );
            this.textBoxTle.Location = new System.Drawing.Point( 12, 144 );
            this.textBoxTle.Multiline = true;
            this.textBoxTle.Name = "textBoxTle";
            this.textBoxTle.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxTle.Size = new System.Drawing.Size( 640, 117 );
            this.textBoxTle.TabIndex = 16;
            this.textBoxTle.WordWrap = false;
            // 
            // buttonFollowTle
            // 
            this.buttonFollowTle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonFollowTle.Location = new System.Drawing.Point( 577, 267 );
            this.buttonFollowTle.Name = "buttonFollowTle";
            this.buttonFollowTle.Size = new System.Drawing.Size( 75, 23 );
            this.buttonFollowTle.TabIndex = 18;
            this.buttonFollowTle.Text = "Follow TLE";
            this.buttonFollowTle.UseVisualStyleBackColor = true;
            this.buttonFollowTle.Click += new System.EventHandler( this.buttonFollowTle_Click );
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point( 12, 14 );
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size( 506, 65 );
            this.label10.TabIndex = 19;
            this.label10.Text = resources.GetString( "label10.Text" );
            // 
            // linkLabelCelestrak
            // 
            this.linkLabelCelestrak.AutoSize = true;
            this.linkLabelCelestrak.Location = new System.Drawing.Point( 12, 90 );
            this.linkLabelCelestrak.Name = "linkLabelCelestrak";
            this.linkLabelCelestrak.Size = new System.Drawing.Size( 114, 13 );
            this.linkLabelCelestrak.TabIndex = 20;
            this.linkLabelCelestrak.TabStop = true;
            this.linkLabelCelestrak.Text = "https://celestrak.com/";
            this.linkLabelCelestrak.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.linkLabelCelestrak_LinkClicked );
            // 
            // linkLabelSpaceTrack
            // 
            this.linkLabelSpaceTrack.AutoSize = true;
            this.linkLabelSpaceTrack.Location = new System.Drawing.Point( 167, 90 );
            this.linkLabelSpaceTrack.Name = "linkLabelSpaceTrack";
            this.linkLabelSpaceTrack.Size = new System.Drawing.Size( 149, 13 );
            this.linkLabelSpaceTrack.TabIndex = 20;
            this.linkLabelSpaceTrack.TabStop = true;
            this.linkLabelSpaceTrack.Text = "https://www.space-track.org/";
            this.linkLabelSpaceTrack.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.linkLabelSpaceTrack_LinkClicked );
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point( 12, 128 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 109, 13 );
            this.label1.TabIndex = 21;
            this.label1.Text = "Enter TLE text below:";
            // 
            // buttonHighlightPosition
            // 
            this.buttonHighlightPosition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonHighlightPosition.Location = new System.Drawing.Point( 344, 267 );
            this.buttonHighlightPosition.Name = "buttonHighlightPosition";
            this.buttonHighlightPosition.Size = new System.Drawing.Size( 216, 23 );
            this.buttonHighlightPosition.TabIndex = 18;
            this.buttonHighlightPosition.Text = "Highlight current position on sky chart";
            this.buttonHighlightPosition.UseVisualStyleBackColor = true;
            this.buttonHighlightPosition.Click += new System.EventHandler( this.buttonHighlightPosition_Click );
            // 
            // SatelliteForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 664, 302 );
            this.Controls.Add( this.label1 );
            this.Controls.Add( this.linkLabelSpaceTrack );
            this.Controls.Add( this.linkLabelCelestrak );
            this.Controls.Add( this.buttonPaste );
            this.Controls.Add( this.textBoxTle );
            this.Controls.Add( this.buttonHighlightPosition );
            this.Controls.Add( this.buttonFollowTle );
            this.Controls.Add( this.label10 );
            this.Name = "SatelliteForm";
            this.Text = "Satellite";
            this.ResumeLayout( false );
            this.PerformLayout( );

        }
        #endregion

        private System.Windows.Forms.Button buttonPaste;
        private System.Windows.Forms.TextBox textBoxTle;
        private System.Windows.Forms.Button buttonFollowTle;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.LinkLabel linkLabelCelestrak;
        private System.Windows.Forms.LinkLabel linkLabelSpaceTrack;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonHighlightPosition;
    }
}
