/*
 * Shows the rows of a named view in a read-only, full-row grid for the user to pick from. Before
 * the form loads, the caller sets ViewName and optionally tSQL. After the form closes, the caller
 * reads OKTag and the grid's selected rows, using Fun_GetCol to find a column's index by name.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace DBUtility
{
    /// <summary>
    /// 帮助列表：列出视图的记录，选中后确定
    /// </summary>
    public class frmHlpBillList : Form
    {
        public Label lblCaption;
        public DataGridView grdMain;
        private Button cmdOK;
        private Button cmdCancel;

        public string sPrimaryCol = "";
        public string tSQL = "";
        public string ViewName = "";
        /// <summary>
        /// Starts as Cancel, so closing the window without pressing OK reads as a cancel.
        /// </summary>
        public Pub_Class.ClsPub.Enum_OKTag OKTag = Pub_Class.ClsPub.Enum_OKTag.Cancel;

        public frmHlpBillList()
        {
            InitializeComponent();
        }

        //按列名取列号，不分大小写
        public int Fun_GetCol(string sColName)
        {
            // Matches names ignoring case and returns -1 when no column matches, so check the
            // result before indexing cells.
            foreach (DataGridViewColumn oCol in grdMain.Columns)
            {
                if (string.Compare(oCol.Name, sColName, true) == 0)
                {
                    return oCol.Index;
                }
            }
            return -1;
        }

        private void frmHlpBillList_Load(object sender, EventArgs e)
        {
            // Without a view name, nothing is queried and the grid stays empty.
            if (ViewName == "")
            {
                return;
            }
            SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
            try
            {
                // tSQL is appended verbatim after a space, so it must be empty or a valid SQL
                // tail, such as a where or order by clause.
                DataSet ds = oCn.RunProcReturn("select * from " + ViewName + " " + tSQL, ViewName);
                grdMain.DataSource = ds.Tables[0];
            }
            catch (Exception e1)
            {
                //查询出错时（如条件写错）不抛出窗体，列表为空并显示原因，由用户取消
                Pub_Class.ClsPub.sExeReturnInfo = "返回单据列表失败！" + e1.Message;
                lblCaption.Text = Pub_Class.ClsPub.sExeReturnInfo;
            }
            finally
            {
                // Releases the connection whether the query succeeded or failed.
                oCn.CnDispose();
            }
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            OKTag = Pub_Class.ClsPub.Enum_OKTag.OK;
            this.Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            OKTag = Pub_Class.ClsPub.Enum_OKTag.Cancel;
            this.Close();
        }

        #region Windows 窗体设计器生成的代码
        private void InitializeComponent()
        {
            this.lblCaption = new System.Windows.Forms.Label();
            this.grdMain = new System.Windows.Forms.DataGridView();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCaption.Height = 30;
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // grdMain
            // 
            this.grdMain.AllowUserToAddRows = false;
            this.grdMain.AllowUserToDeleteRows = false;
            this.grdMain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grdMain.Location = new System.Drawing.Point(0, 32);
            this.grdMain.MultiSelect = true;
            this.grdMain.Name = "grdMain";
            this.grdMain.ReadOnly = true;
            this.grdMain.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdMain.Size = new System.Drawing.Size(700, 360);
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cmdOK.Location = new System.Drawing.Point(520, 400);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Text = "确定";
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cmdCancel.Location = new System.Drawing.Point(610, 400);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Text = "取消";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // frmHlpBillList
            // 
            this.AcceptButton = this.cmdOK;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(700, 432);
            this.Controls.Add(this.grdMain);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.lblCaption);
            this.Name = "frmHlpBillList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmHlpBillList_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
