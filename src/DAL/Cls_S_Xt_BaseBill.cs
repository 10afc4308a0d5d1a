/*
 * Provides the shared logic for picking source bills. Subclasses fill a view name, an extra
 * condition, an order clause, a key column, a title and an item key. Refresh, Refresh2, Refresh3
 * and Refresh_A3 open a modal frmHlpBillList with the joined SQL and turn the chosen grid rows
 * into selection records. DisSourceBillList and DisSourceBillList2 return the rows as a DataSet
 * without a dialog, and RefreshBySourceBillNo fills the selections straight from a query. The "2"
 * fields describe a second view, used only by the methods whose names end in 2 or _A3.
 */
using System;
using System.Data;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// 表单选择处理
    /// </summary>
    public class Cls_S_Xt_BaseBill
    {
        /// <summary>
        /// Used as the dialog caption and copied into BillTitle on every selection built from the
        /// first field set.
        /// </summary>
        public string mvarReportTitle;

        /// <summary>
        /// Copied into BillType on every selection built from the first field set, so consumers can
        /// tell which bill kind was picked.
        /// </summary>
        public string mvarItemKey;

        public string mvarReportTitle2;

        public string mvarItemKey2;

        /// <summary>
        /// Kept between calls; each dialog-based refresh disposes the previous form and creates a
        /// new one.
        /// </summary>
        public frmHlpBillList oFrm;

        public string ViewName="";

        /// <summary>
        /// Appended directly after the caller's sWhere, so sWhere must already open a where clause.
        /// For example " where 1=1" + " and isnull(审核人,'')&lt;&gt;''" + " order by 单据号
        /// desc,hsubid".
        /// </summary>
        public string sCondtion = "";

        public string sOrderSql = "";

        /// <summary>
        /// Passed to the dialog as sPrimaryCol.
        /// </summary>
        public string sKeyCol = "";

        /// <summary>
        /// Column list placed after "select" in DisSourceBillList; no other method uses it.
        /// </summary>
        public string sShowItemSql = "";

        public string ViewName2 = "";

        public string sCondtion2 = "";

        public string sOrderSql2 = "";

        public string sKeyCol2 = "";

        public string sShowItemSql2 = "";

        /// <summary>
        /// Filled by Refresh, Refresh2, Refresh3 and RefreshBySourceBillNo with numeric main and
        /// sub IDs.
        /// </summary>
        public System.Collections.Generic.List<DBUtility.BillSelect> oBillSelectColl = new System.Collections.Generic.List<DBUtility.BillSelect>();

        /// <summary>
        /// Filled only by Refresh_A3, whose selections carry the IDs as strings.
        /// </summary>
        public System.Collections.Generic.List<DBUtility.BillSelect_A3> oBillSelectColl2 = new System.Collections.Generic.List<DBUtility.BillSelect_A3>();

        public Cls_S_Xt_BaseBill()
        {

        }

        /// <summary>
        /// Shows the dialog for the first field set and returns true only when the user confirms
        /// with at least one row selected. The chosen rows are then in oBillSelectColl.
        /// </summary>
        public virtual bool Refresh(string sWhere)
        {
            int mhmainidCol;
            int mhsubidCol;
            int mbillnoCol;
            // The dialog receives where, condition and order as one string. The view name is
            // handed to it separately.
            string sw = sWhere + sCondtion + sOrderSql;
            try
            {
                if (oFrm != null) oFrm.Dispose(); //上次的帮助窗口
                oFrm = new frmHlpBillList();
                oFrm.sPrimaryCol = sKeyCol;
                oFrm.Text = this.mvarReportTitle;
                oFrm.lblCaption.Text = this.mvarReportTitle;
                oFrm.tSQL = sw;
                oFrm.ViewName = ViewName;
                // ShowDialog blocks until the user closes the dialog, so the collection is rebuilt
                // only after the choice is final.
                oFrm.ShowDialog();
                // Cleared after the dialog closes, so a cancelled dialog leaves the collection
                // empty and the method returns false.
                oBillSelectColl.Clear();
                if (oFrm.OKTag == Pub_Class.ClsPub.Enum_OKTag.OK)
                {
                    // Column positions are looked up by name, so the view must expose hmainid,
                    // hsubid and 单据号.
                    mhmainidCol = oFrm.Fun_GetCol("hmainid");
                    mhsubidCol = oFrm.Fun_GetCol("hsubid");
                    mbillnoCol = oFrm.Fun_GetCol("单据号");
                    for (int i = 0; i < oFrm.grdMain.SelectedRows.Count; i++)
                    {
                        DBUtility.BillSelect oSelect = new BillSelect();
                        // SelectedRows[i].Index maps each selected row back to its position in
                        // Rows so the cells can be read. isLong turns the ID cells into numbers.
                        oSelect.BillNo = Pub_Class.ClsPub.isStrNull(oFrm.grdMain.Rows[oFrm.grdMain.SelectedRows[i].Index].Cells[mbillnoCol].Value);
                        oSelect.BillMainID = Pub_Class.ClsPub.isLong(oFrm.grdMain.Rows[oFrm.grdMain.SelectedRows[i].Index].Cells[mhmainidCol].Value);
                        oSelect.BillSubID = Pub_Class.ClsPub.isLong(oFrm.grdMain.Rows[oFrm.grdMain.SelectedRows[i].Index].Cells[mhsubidCol].Value);
                        oSelect.BillTitle = mvarReportTitle;
                        oSelect.BillType = mvarItemKey;
                        oBillSelectColl.Add(oSelect);
                    }
                }
                if (oBillSelectColl.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                // Exceptions are only printed to the debug output, and the method falls through to
                // return false.
                System.Diagnostics.Debug.Print(err.Message);
            }

            return false;
        }


        /// <summary>
        /// Same flow as Refresh but driven by the second field set. The results still go into
        /// oBillSelectColl as BillSelect records stamped with mvarReportTitle2 and mvarItemKey2.
        /// </summary>
        public virtual bool Refresh2(string sWhere)
        {
            int mhmainidCol;
            int mhsubidCol;
            int mbillnoCol;
            string sw = sWhere + sCondtion2 + sOrderSql2;
            try
            {
                if (oFrm != null) oFrm.Dispose(); //上次的帮助窗口
                oFrm = new frmHlpBillList();
                oFrm.sPrimaryCol = sKeyCol2;
                oFrm.Text = this.mvarReportTitle2;
                oFrm.lblCaption.Text = this.mvarReportTitle2;
                oFrm.tSQL = sw;
                oFrm.ViewName = ViewName2;
                oFrm.ShowDialog();
                oBillSelectColl.Clear();
                if (oFrm.OKTag == Pub_Class.ClsPub.Enum_OKTag.OK)
                {
                    mhmainidCol = oFrm.Fun_GetCol("hmainid");
                    mhsubidCol = oFrm.Fun_GetCol("hsubid");
                    mbillnoCol = oFrm.Fun_GetCol("单据号");
                    for (int i = 0; i < oFrm.grdMain.SelectedRows.Count; i++)
                    {
                        DBUtility.BillSelect oSelect = new BillSelect();
                        oSelect.BillNo = Pub_Class.ClsPub.isStrNull(oFrm.grdMain.Rows[oFrm.grdMain.SelectedRows[i].Index].Cells[mbillnoCol].Value);
                        oSelect.BillMainID = Pub_Class.ClsPub.isLong(oFrm.grdMain.Rows[oFrm.grdMain.SelectedRows[i].Index].Cells[mhmainidCol].Value);
                        oSelect.BillSubID = Pub_Class.ClsPub.isLong(oFrm.grdMain.Rows[oFrm.grdMain.SelectedRows[i].Index].Cells[mhsubidCol].Value);
                        oSelect.BillTitle = mvarReportTitle2;
                        oSelect.BillType = mvarItemKey2;
                        oBillSelectColl.Add(oSelect);
                    }
                }
                if (oBillSelectColl.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                System.Diagnostics.Debug.Print(err.Message);
            }

            return false;
        }

        /// <summary>
        /// Uses the second field set but builds BillSelect_A3 records. The IDs are read with
        /// isStrNull instead of isLong, and the results go into oBillSelectColl2 while
        /// oBillSelectColl is left alone.
        /// </summary>
        public virtual bool Refresh_A3(string sWhere)
        {
            int mhmainidCol;
            int mhsubidCol;
            int mbillnoCol;
            string sw = sWhere + sCondtion2 + sOrderSql2;
            try
            {
                if (oFrm != null) oFrm.Dispose(); //上次的帮助窗口
                oFrm = new frmHlpBillList();
                oFrm.sPrimaryCol = sKeyCol2;
                oFrm.Text = this.mvarReportTitle2;
                oFrm.lblCaption.Text = this.mvarReportTitle2;
                oFrm.tSQL = sw;
                oFrm.ViewName = ViewName2;
                oFrm.ShowDialog();
                oBillSelectColl2.Clear();
                if (oFrm.OKTag == Pub_Class.ClsPub.Enum_OKTag.OK)
                {
                    mhmainidCol = oFrm.Fun_GetCol("hmainid");
                    mhsubidCol = oFrm.Fun_GetCol("hsubid");
                    mbillnoCol = oFrm.Fun_GetCol("单据号");
                    for (int i = 0; i < oFrm.grdMain.SelectedRows.Count; i++)
                    {
                        DBUtility.BillSelect_A3 oSelect = new BillSelect_A3();
                        oSelect.BillNo = Pub_Class.ClsPub.isStrNull(oFrm.grdMain.Rows[oFrm.grdMain.SelectedRows[i].Index].Cells[mbillnoCol].Value);
                        oSelect.BillMainID = Pub_Class.ClsPub.isStrNull(oFrm.grdMain.Rows[oFrm.grdMain.SelectedRows[i].Index].Cells[mhmainidCol].Value);
                        oSelect.BillSubID = Pub_Class.ClsPub.isStrNull(oFrm.grdMain.Rows[oFrm.grdMain.SelectedRows[i].Index].Cells[mhsubidCol].Value);
                        oSelect.BillTitle = mvarReportTitle2;
                        oSelect.BillType = mvarItemKey2;
                        oBillSelectColl2.Add(oSelect);
                    }
                }
                if (oBillSelectColl2.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                System.Diagnostics.Debug.Print(err.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns the source rows without a dialog. The SQL is "select " + sShowItemSql + " from "
        /// + ViewName + the caller's where + condition + order.
        /// </summary>
        public DataSet DisSourceBillList(string sWhere)
        {
            try
            {
                Pub_Class.ClsSqlHelper SqlHlp = new SQLHelper.ClsCN();
                string strFullSQL;
                strFullSQL = "select " + sShowItemSql + " from " + ViewName + "  " + sWhere + sCondtion + sOrderSql;
                return SqlHlp.RunProcReturn(strFullSQL, this.ViewName, ref Pub_Class.ClsPub.sExeReturnInfo);
            }
            catch (Exception err)
            {
                // On failure the message is appended to the shared sExeReturnInfo and null is
                // returned, so callers must check for null.
                Pub_Class.ClsPub.sExeReturnInfo = Pub_Class.ClsPub.sExeReturnInfo + "返回单据列表失败！" + err.Message;
                return null;
            }
        }

        /// <summary>
        /// Mirrors DisSourceBillList using sShowItemSql2, ViewName2, sCondtion2 and sOrderSql2.
        /// </summary>
        public DataSet DisSourceBillList2(string sWhere)
        {
            try
            {
                Pub_Class.ClsSqlHelper SqlHlp = new SQLHelper.ClsCN();
                string strFullSQL;
                strFullSQL = "select " + sShowItemSql2 + " from " + ViewName2 + "  " + sWhere + sCondtion2 + sOrderSql2;
                return SqlHlp.RunProcReturn(strFullSQL, this.ViewName2, ref Pub_Class.ClsPub.sExeReturnInfo);
            }
            catch (Exception err)
            {
                Pub_Class.ClsPub.sExeReturnInfo = Pub_Class.ClsPub.sExeReturnInfo + "返回单据列表失败！" + err.Message;
                return null;
            }
        }

        /// <summary>
        /// Same dialog flow as Refresh, but each selection carries only the row's HMaterID in
        /// BillMainID. BillNo and BillSubID are not set.
        /// </summary>
        public virtual bool Refresh3(string sWhere)
        {
            int mMaterIDCol;
            string sw = sWhere + sCondtion + sOrderSql;
            try
            {
                if (oFrm != null) oFrm.Dispose(); //上次的帮助窗口
                oFrm = new frmHlpBillList();
                oFrm.sPrimaryCol = sKeyCol;
                oFrm.Text = this.mvarReportTitle;
                oFrm.lblCaption.Text = this.mvarReportTitle;
                oFrm.tSQL = sw;
                oFrm.ViewName = ViewName;
                oFrm.ShowDialog();
                oBillSelectColl.Clear();
                if (oFrm.OKTag == Pub_Class.ClsPub.Enum_OKTag.OK)
                {
                    // The view must have an HMaterID column for this lookup.
                    mMaterIDCol = oFrm.Fun_GetCol("HMaterID");
                    for (int i = 0; i < oFrm.grdMain.SelectedRows.Count; i++)
                    {
                        DBUtility.BillSelect oSelect = new BillSelect();
                        oSelect.BillMainID = Pub_Class.ClsPub.isLong(oFrm.grdMain.Rows[oFrm.grdMain.SelectedRows[i].Index].Cells[mMaterIDCol].Value);
                        oSelect.BillTitle = mvarReportTitle;
                        oSelect.BillType = mvarItemKey;
                        oBillSelectColl.Add(oSelect);
                    }
                }
                if (oBillSelectColl.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                System.Diagnostics.Debug.Print(err.Message);
            }

            return false;
        }

        /// <summary>
        /// Fills oBillSelectColl directly from a query without showing a dialog. sCondtion is not
        /// applied; only the caller's sWhere and the order clause are.
        /// </summary>
        public virtual bool RefreshBySourceBillNo(string sWhere)
        {
            string sql;
            SQLHelper.ClsCN MyCn = new SQLHelper.ClsCN();
            // ViewName and sWhere are joined with no space, so sWhere must start with a space, for
            // example " where 单据号='X'".
            sql = " select hmainid,hsubid,单据号 from " + ViewName + sWhere + sOrderSql;
            try
            {
                DataSet oDs = MyCn.RunProcReturn(sql, this.ViewName, ref Pub_Class.ClsPub.sExeReturnInfo);

                // Returns false before clearing, so when nothing matches, any earlier selections
                // stay in oBillSelectColl.
                if (oDs == null || oDs.Tables[0].Rows.Count == 0)
                    return false;
                oBillSelectColl.Clear();
                // Each returned row becomes one selection with its bill number, main ID and sub
                // ID, stamped with the first title and item key.
                for (int i = 0; i < oDs.Tables[0].Rows.Count; i++)
                {
                    DBUtility.BillSelect oSelect = new BillSelect();
                    oSelect.BillNo = Pub_Class.ClsPub.isStrNull(oDs.Tables[0].Rows[i]["单据号"]);
                    oSelect.BillMainID = Pub_Class.ClsPub.isLong(oDs.Tables[0].Rows[i]["hmainid"]);
                    oSelect.BillSubID = Pub_Class.ClsPub.isLong(oDs.Tables[0].Rows[i]["hsubid"]);
                    oSelect.BillTitle = mvarReportTitle;
                    oSelect.BillType = mvarItemKey;
                    oBillSelectColl.Add(oSelect);
                }
                if (oBillSelectColl.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                System.Diagnostics.Debug.Print(err.Message);
            }

            return false;
        }
    }
}
