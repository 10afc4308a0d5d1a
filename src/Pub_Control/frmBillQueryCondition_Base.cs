/*
 * Base condition form with a six-column grid (field code hidden, display name, comparer, value).
 * Each key pressed while a text cell is being edited goes to the overridable Sub_GridKeyView,
 * together with the cell's row and column, the grid and the editor.
 */
using System;
using System.Windows.Forms;

namespace Pub_Control
{
    /// <summary>
    /// 单据查询条件窗口基类：第2列字段名称，第4列条件值
    /// </summary>
    public class frmBillQueryCondition_Base : Form
    {
        public DataGridView grdCondition;

        public frmBillQueryCondition_Base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 在网格上按下按钮的动作，由子类重写
        /// </summary>
        public virtual void Sub_GridKeyView(int sKeyCode, int sRow, int sCol, DataGridView grdCondition, DataGridViewTextBoxEditingControl oEdit)
        {
        }

        private void grdCondition_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid reuses its editing control from cell to cell, so removing the handler
            // before adding it keeps exactly one subscription.
            e.Control.KeyDown -= new KeyEventHandler(EditingControl_KeyDown);
            e.Control.KeyDown += new KeyEventHandler(EditingControl_KeyDown);
        }

        private void EditingControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Editors that are not text boxes fail this cast and their keys are ignored.
            DataGridViewTextBoxEditingControl oEdit = sender as DataGridViewTextBoxEditingControl;
            if (oEdit == null || grdCondition.CurrentCell == null)
            {
                return;
            }
            Sub_GridKeyView((int)e.KeyCode, grdCondition.CurrentCell.RowIndex, grdCondition.CurrentCell.ColumnIndex, grdCondition, oEdit);
        }

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.grdCondition = new System.Windows.Forms.DataGridView();
            this.SuspendLayout();
            // 
            // grdCondition
            // 
            this.grdCondition.AllowUserToAddRows = false;
            this.grdCondition.ColumnCount = 6;
            this.grdCondition.Columns[0].HeaderText = "括号";
            this.grdCondition.Columns[1].HeaderText = "字段";
            this.grdCondition.Columns[1].Visible = false;
            this.grdCondition.Columns[2].HeaderText = "字段名称";
            this.grdCondition.Columns[3].HeaderText = "比较符";
            this.grdCondition.Columns[4].HeaderText = "值";
            this.grdCondition.Columns[5].HeaderText = "逻辑";
            this.grdCondition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdCondition.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdCondition.Name = "grdCondition";
            this.grdCondition.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.grdCondition_EditingControlShowing);
            // 
            // frmBillQueryCondition_Base
            // 
            this.Controls.Add(this.grdCondition);
            this.Name = "frmBillQueryCondition_Base";
            this.Text = "条件";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
