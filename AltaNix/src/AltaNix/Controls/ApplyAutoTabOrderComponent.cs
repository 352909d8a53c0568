/*
 * Extends every control that has child controls with a design-time "_UpdateTabOrder" flag. Setting
 * the flag to true asks for confirmation, then passes the control and CloseEnoughYFactor to
 * AutoTabOrder.Apply. The getter always returns false, so the flag never stays set and can be used
 * again. Both accessors are hidden from designer serialization, so the flag is never written into
 * generated form code.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace AltaNix.Controls
{
    /// <summary>
    /// WinForms pairs this name with the Get_UpdateTabOrder and Set_UpdateTabOrder methods, so all
    /// three must be renamed together.
    /// </summary>
    [ProvideProperty("_UpdateTabOrder", typeof(Control))]
    public class ApplyAutoTabOrderComponent : Component, IExtenderProvider
    {        
	/// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Passed unchanged to AutoTabOrder.Apply. DefaultValue matches the initializer, so the
        /// designer treats 7 as unchanged.
        /// </summary>
        [DefaultValue(7)]
        public int CloseEnoughYFactor { get; set; } = 7;

        public ApplyAutoTabOrderComponent()
        {
            InitializeComponent();
        }

        public ApplyAutoTabOrderComponent(IContainer container)
        {
            // Adding itself to the container lets the container dispose this component with the
            // form.
            container.Add(this);
            InitializeComponent();
        }

        #region Interface IExtenderProvider
        /// <summary>
        /// Only controls with children get the flag; leaf controls and non-Control objects return
        /// false.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            var ctl = extendee as Control;
            if (ctl != null)
                return ctl.HasChildren;
            else
                return false;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Get_UpdateTabOrder(Control ctl)
        {
            // Always false, so the property grid shows the flag unset after each run.
            return false;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public void Set_UpdateTabOrder(Control ctl, bool value)
        {
            // Setting the flag to false does nothing.
            if (!value)
                return;
            // Choosing Cancel leaves every TabIndex untouched.
            var result = MessageBox.Show($"Update tab order on {ctl.Name}?", "Update TabIndex", MessageBoxButtons.OKCancel);
            if (result == DialogResult.OK)
                AutoTabOrder.Apply(ctl, CloseEnoughYFactor);
        }
        #endregion
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
   
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
