/*
 * Builds a two-column grid of labels and editor controls for members of a target object, inside a
 * scrolling panel. Each row is backed by a ValueGridItem that supplies the editor control and
 * later updates it. Refresh pushes current values into every row's control, and RemoveAll disposes
 * all rows so the grid can be rebuilt.
 */
using PWWinFormsLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace TalviRen.UserControls
{
    public class ucValueGrid : UserControl
    {
        private Panel panelScroll;
        private TableLayoutPanel controlGrid;
        private List<ValueGridItem> _gridItems = new List<ValueGridItem>();
        private System.ComponentModel.IContainer components = null;

        public ucValueGrid()
        {
            InitializeComponent();

            controlGrid.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            // Replaces the designer's fixed column widths: labels size to their widest entry, and
            // editors take the remaining width.
            controlGrid.ColumnStyles[0].SizeType = SizeType.AutoSize;
            controlGrid.ColumnStyles[1].SizeType = SizeType.Percent;
            controlGrid.ColumnStyles[1].Width = 100;
            // The designer's eleven placeholder rows are dropped so that the first Add lands in
            // row 0.
            controlGrid.RowCount = 0;
            controlGrid.RowStyles.Clear();
        }

        public void Add(object targetObject, string propertyName, string labelText)
        {
            var gridItem = new ValueGridItem(targetObject, propertyName);
            var control = gridItem.GetControl();
            // Members for which the item yields no control are skipped without a row.
            if (control == null)
                return;

            controlGrid.RowCount++;
            controlGrid.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            // RowCount was just incremented, so this is the new last row. Example: the first Add
            // raises RowCount from 0 to 1, giving index 0.
            var index = controlGrid.RowCount - 1;

            var label = new Label();
            label.AutoSize = true;
            label.Text = labelText;
            label.Anchor = AnchorStyles.Left;

            controlGrid.Controls.Add(label, 0, index);
            controlGrid.Controls.Add(control, 1, index);

            _gridItems.Add(gridItem);
        }

        public void Add(object targetObject)
        {
            var fields = targetObject.GetType().GetFields().ToList();
            var properties = targetObject.GetType().GetProperties().ToList();
            var all = new List<MemberInfo>();
            all.AddRange(fields);
            all.AddRange(properties);
            // The list is sorted by name with String.CompareTo, so fields and properties are
            // interleaved alphabetically.
            all.Sort((x, y) => x.Name.CompareTo(y.Name)); // Sort alphabetically

            // Layout is suspended so that many rows are added without a relayout after each one.
            controlGrid.SuspendLayout();
            foreach (var item in all)
            {
                Add(targetObject, item.Name, item.Name);
            }
            controlGrid.ResumeLayout();
        }

        public void RemoveAll()
        {
            controlGrid.SuspendLayout();
            // The controls are copied to a list before Clear, so disposal walks a stable list
            // rather than the live collection.
            var oldControls = controlGrid.Controls.Cast<Control>().ToList();
            controlGrid.Controls.Clear();
            foreach (var oldControl in oldControls)
                oldControl.Dispose();
            controlGrid.RowCount = 0;
            controlGrid.RowStyles.Clear();
            _gridItems.Clear();
            controlGrid.ResumeLayout();
        }

        public override void Refresh()
        {
            // Updates each row in the order it was added.
            foreach (var item in _gridItems)
                item.UpdateControl();
        }


        #region Windows Forms Designer Compatibility

        private void UcValueGrid_Load(object sender, EventArgs e)
        {
            // At design time no rows exist, so a placeholder label marks the control on the design
            // surface.
            if (DesignMode)
            {
                var label = new Label();
                label.Text = "ValueGrid";
                label.Location = new Point(10, 10);
                panelScroll.Controls.Add(label);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Forms Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.controlGrid = new System.Windows.Forms.TableLayoutPanel();
            this.panelScroll = new System.Windows.Forms.Panel();
            this.panelScroll.SuspendLayout();
            this.SuspendLayout();
            // 
            // controlGrid
            // 
            this.controlGrid.AutoSize = true;
            this.controlGrid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.controlGrid.ColumnCount = 2;
            this.controlGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.controlGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.controlGrid.Location = new System.Drawing.Point(3, 3);
            this.controlGrid.Name = "controlGrid";
            this.controlGrid.RowCount = 11;
            this.controlGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlGrid.Size = new System.Drawing.Size(200, 220);
            this.controlGrid.TabIndex = 0;
            // 
            // panelScroll
            // 
            this.panelScroll.AutoScroll = true;
            this.panelScroll.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelScroll.Controls.Add(this.controlGrid);
            this.panelScroll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelScroll.Location = new System.Drawing.Point(0, 0);
            this.panelScroll.Name = "panelScroll";
            this.panelScroll.Size = new System.Drawing.Size(313, 350);
            this.panelScroll.TabIndex = 1;
            // 
            // ucValueGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelScroll);
            this.Name = "ucValueGrid";
            this.Size = new System.Drawing.Size(313, 350);
            this.Load += new System.EventHandler(this.UcValueGrid_Load);
            this.panelScroll.ResumeLayout(false);
            this.panelScroll.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
