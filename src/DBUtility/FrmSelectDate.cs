/*
 * Provides a small date picker. The caller shows the form, then reads isSelected and MC1's
 * selection; OK sets the flag to true and Cancel sets it to false, and Enter and Escape map to
 * them through AcceptButton and CancelButton.
 */
using System;
using System.Windows.Forms;

namespace DBUtility
{
    /// <summary>
    /// 选择日期
    /// </summary>
    public class FrmSelectDate : Form
    {
        public MonthCalendar MC1;
        /// <summary>
        /// Closing the window by any means other than the two buttons leaves this unchanged, so
        /// check it before using MC1.
        /// </summary>
        public bool isSelected = false;
        private Button cmdOK;
        private Button cmdCancel;

        public FrmSelectDate()
        {
            InitializeComponent();
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            isSelected = true;
            this.Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            isSelected = false;
            this.Close();
        }

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.MC1 = new System.Windows.Forms.MonthCalendar();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // MC1
            // 
            this.MC1.Location = new System.Drawing.Point(10, 10);
            this.MC1.Name = "MC1";
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(30, 190);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Text = "确定";
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(120, 190);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Text = "取消";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // FrmSelectDate
            // 
            this.AcceptButton = this.cmdOK;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(240, 225);
            this.Controls.Add(this.MC1);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancel);
            this.Name = "FrmSelectDate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择日期";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
