/*
 * Checks the source-bill classes that list a bill kind's view in frmHlpBillList and turn the rows
 * the user picks into BillSelect entries. TestDb.OnDialog registers what the test does in the
 * dialog before a Refresh call opens it; Refresh then returns whether anything was chosen and
 * fills oBillSelectColl, or oBillSelectColl2 for the A3 view. DisSourceBillList returns the list
 * as a DataSet without a dialog, and RefreshBySourceBillNo fills the collection straight from a
 * bill number. The last test walks every kind, putting one bill into each kind's tables and
 * checking its view, keys and BillType.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DAL;
using DBUtility;
using Xunit;

namespace Tests
{
    // The source-bill picker (Cls_S_* over frmHlpBillList), its list as data, and lines by bill number.
    public class SourceBillTests
    {
        // In the open help list: select the given grid rows and press OK.
        static void Pick(frmHlpBillList f, params int[] aRows)
        {
            // The selection is cleared first so that only the given rows are picked, whatever the
            // dialog selected when it opened.
            f.grdMain.ClearSelection();
            foreach (int i in aRows)
            {
                f.grdMain.Rows[i].Selected = true;
            }
            f.AcceptButton.PerformClick();
        }

        static List<string> Column(frmHlpBillList f, string sCol)
        {
            // Each cell goes through isStrNull, so DBNull cells read as "".
            int iCol = f.Fun_GetCol(sCol);
            return f.grdMain.Rows.Cast<DataGridViewRow>().Select(r => Pub_Class.ClsPub.isStrNull(r.Cells[iCol].Value)).ToList();
        }

        [Fact]
        public void RefreshListsCheckedOpenLinesAndReturnsThePickedOnes()
        {
            TestDb.Fresh();
            TestDb.Exec("insert into K3_Supplier (HItemID, HNumber, HName) values (5, 'S05', '供应商甲')");
            TestDb.Exec("insert into K3_Supplier (HItemID, HNumber, HName) values (6, 'S06', '供应商乙')");
            TestDb.Exec("insert into K3_Material (HItemID, HNumber, HName) values (11, 'M011', '螺栓')");
            TestDb.Exec("insert into K3_Material (HItemID, HNumber, HName) values (12, 'M012', '螺母')");
            TestDb.Exec("insert into Cg_POOrderBillMain (HInterID, HBillNo, HDate, HSupID, HChecker, HCloseMan) values " +
                "(1, 'POORD001', '2024-01-05', 5, '张三', null), (2, 'POORD002', '2024-01-06', 5, null, null), " +
                "(3, 'POORD003', '2024-01-07', 5, '张三', '李四'), (4, 'POORD004', '2024-01-08', 6, '张三', null)");
            TestDb.Exec("insert into Cg_POOrderBillSub (HInterID, HEntryID, HMaterID, HQty, HCloseMan) values " +
                "(1, 1, 11, 10, null), (1, 2, 12, 20, null), (1, 3, 11, 5, '王五'), (2, 1, 11, 1, null), (3, 1, 11, 1, null), (4, 1, 11, 1, null)");

            // The list shows only checked, open lines of the caller's supplier; the user picks both.
            Cls_S_Cg_POOrderBill oBill = new Cls_S_Cg_POOrderBill();
            List<string> lBillNos = null, lSubIDs = null, lMaterials = null;
            string sCaption = null;
            // The handler reads the caption and three columns before picking rows 0 and 1, so the
            // asserts see the list exactly as it was shown.
            TestDb.OnDialog<frmHlpBillList>(f =>
            {
                sCaption = f.lblCaption.Text;
                lBillNos = Column(f, "单据号");
                lSubIDs = Column(f, "hsubid");
                lMaterials = Column(f, "物料名称");
                Pick(f, 0, 1);
            });
            // The where clause uses the view's caption-named columns, so it filters by supplier
            // name.
            Assert.True(oBill.Refresh(" where 供应商='供应商甲' "));
            Assert.Equal("采购订单", sCaption);
            Assert.Equal(new[] { "POORD001", "POORD001" }, lBillNos);
            // hsubid is the line's HEntryID; both picked lines become entries that share the
            // header's HInterID, bill number, title and type 1102.
            Assert.Equal(new[] { "1", "2" }, lSubIDs);
            Assert.Equal(new[] { "螺栓", "螺母" }, lMaterials);
            Assert.Equal(2, oBill.oBillSelectColl.Count);
            Assert.All(oBill.oBillSelectColl, o =>
            {
                Assert.Equal("POORD001", o.BillNo);
                Assert.Equal(1L, o.BillMainID);
                Assert.Equal("采购订单", o.BillTitle);
                Assert.Equal("1102", o.BillType);
            });
            Assert.Equal(new[] { 1L, 2L }, oBill.oBillSelectColl.Select(o => o.BillSubID).OrderBy(x => x));

            // Without a where clause the closed and unchecked bills still stay out; the list runs by bill number desc.
            List<string> lAll = null;
            TestDb.OnDialog<frmHlpBillList>(f => { lAll = Column(f, "单据号"); Pick(f, 0); });
            // With 1=1, POORD004 sorts before POORD001, which gives three rows, and picking row 0
            // returns order 4.
            Assert.True(oBill.Refresh(" where 1=1 "));
            Assert.Equal(new[] { "POORD004", "POORD001", "POORD001" }, lAll);
            Assert.Equal("POORD004", oBill.oBillSelectColl.Single().BillNo);
            Assert.Equal(4L, oBill.oBillSelectColl.Single().BillMainID);

            // Cancel after a choice: the earlier choice is not given again.
            TestDb.OnDialog<frmHlpBillList>(f => f.CancelButton.PerformClick());
            Assert.False(oBill.Refresh(" where 1=1 "));
            Assert.Empty(oBill.oBillSelectColl);

            // A view without the line columns: the picked row can't be read, so nothing is chosen.
            Cls_S_Xt_BaseBill oNoLines = new Cls_S_Xt_BaseBill();
            oNoLines.ViewName = "h_v_IF_Supplier";
            TestDb.OnDialog<frmHlpBillList>(f => Pick(f, 0));
            Assert.False(oNoLines.Refresh(" where 1=1 "));

            // Cancel: nothing chosen.
            Cls_S_Cg_POOrderBill oCancelled = new Cls_S_Cg_POOrderBill();
            TestDb.OnDialog<frmHlpBillList>(f => { f.grdMain.Rows[0].Selected = true; f.CancelButton.PerformClick(); });
            Assert.False(oCancelled.Refresh(" where 1=1 "));
            Assert.Empty(oCancelled.oBillSelectColl);

            // A where clause the view can't run: the dialog still opens, empty, and says why; nothing is chosen.
            int iRows = -1;
            TestDb.OnDialog<frmHlpBillList>(f => { iRows = f.grdMain.Rows.Count; sCaption = f.lblCaption.Text; f.CancelButton.PerformClick(); });
            // The unknown column makes the view query fail; the error text goes into the caption
            // label and the grid opens with no rows.
            Assert.False(oCancelled.Refresh(" where 无此列=1 "));
            Assert.Equal(0, iRows);
            Assert.Contains("返回单据列表失败", sCaption);
            Assert.Empty(oCancelled.oBillSelectColl);
        }

        [Fact]
        public void SecondViewGivesStringIDsForA3AndMaterialsForRefresh3()
        {
            TestDb.Fresh();
            TestDb.Exec("insert into K3_Customer (HItemID, HNumber, HName) values (8, 'C08', '客户甲')");
            TestDb.Exec("insert into Xs_SeOrderBillMain (HInterID, HBillNo, HDate, HCusID, HChecker) values (1001, 'SEORD001', '2024-02-01', 8, '张三'), (1002, 'SEORD002', '2024-02-02', 8, null)");
            TestDb.Exec("insert into Xs_SeOrderBillSub (HInterID, HEntryID, HMaterID, HQty, HCloseMan) values (1001, 1, 11, 3, null), (1001, 2, 12, 4, '王五'), (1002, 1, 11, 1, null)");

            // A3 order (second view): the line-closed line is listed too; IDs come back as text.
            Cls_S_Xs_SeOrderBill oBill = new Cls_S_Xs_SeOrderBill();
            int iRows = -1;
            TestDb.OnDialog<frmHlpBillList>(f => { iRows = f.grdMain.Rows.Count; Pick(f, 0, 1); });
            Assert.True(oBill.Refresh_A3(" where 客户='客户甲' "));
            Assert.Equal(2, iRows);
            // Main and line IDs are joined as text here, e.g. "1001|2"; the numeric collection
            // stays empty.
            Assert.Equal(new[] { "1001|1", "1001|2" }, oBill.oBillSelectColl2.Select(o => o.BillMainID + "|" + o.BillSubID).OrderBy(s => s));
            Assert.All(oBill.oBillSelectColl2, o => { Assert.Equal("SEORD001", o.BillNo); Assert.Equal("A3_Order", o.BillType); Assert.Equal("销售订单", o.BillTitle); });
            Assert.Empty(oBill.oBillSelectColl);

            // Refresh2: the same view, IDs as numbers, into oBillSelectColl.
            TestDb.OnDialog<frmHlpBillList>(f => Pick(f, 1));
            Assert.True(oBill.Refresh2(" where 1=1 "));
            Assert.Equal(1001L, oBill.oBillSelectColl.Single().BillMainID);
            Assert.Equal(2L, oBill.oBillSelectColl.Single().BillSubID);
            Assert.Equal("A3_Order", oBill.oBillSelectColl.Single().BillType);

            // Refresh on the first view leaves the line-closed line out.
            TestDb.OnDialog<frmHlpBillList>(f => { iRows = f.grdMain.Rows.Count; Pick(f, 0); });
            Assert.True(oBill.Refresh(" where 1=1 "));
            Assert.Equal(1, iRows);
            Assert.Equal("1401", oBill.oBillSelectColl.Single().BillType);

            // Refresh3: K3 feeding lines that are released and not yet applied for give their materials.
            TestDb.Exec("insert into K3_PPBomMain (HInterID, HBillNo, HDate, HStatus) values (7, 'PPBOM007', '2024-02-03', '下达'), (8, 'PPBOM008', '2024-02-03', '计划')");
            TestDb.Exec("insert into K3_PPBomSub (HInterID, HEntryID, HMaterID, HQtyMust, HApplyQty, HOutQty) values (7, 1, 21, 10, 0, 2), (7, 2, 22, 5, 5, 0), (7, 3, 23, 5, 0, 5), (8, 1, 24, 10, 0, 0)");
            Cls_S_K3_PPBomList oBom = new Cls_S_K3_PPBomList();
            TestDb.OnDialog<frmHlpBillList>(f => { iRows = f.grdMain.Rows.Count; Pick(f, 0); });
            Assert.True(oBom.Refresh3(" where 1=1 "));
            Assert.Equal(1, iRows);
            // Refresh3 puts the material ID, 21, into BillMainID, along with type 88 and its
            // title.
            Assert.Equal(21L, oBom.oBillSelectColl.Single().BillMainID);
            Assert.Equal("88", oBom.oBillSelectColl.Single().BillType);
            Assert.Equal("KD生产投料单", oBom.oBillSelectColl.Single().BillTitle);
        }

        [Fact]
        public void ListAsDataAndLinesByBillNumber()
        {
            TestDb.Fresh();
            TestDb.Exec("insert into K3_Material (HItemID, HNumber, HName) values (11, 'M011', '螺栓'), (12, 'M012', '螺母')");
            for (int i = 1; i <= 6; i++)
            {
                TestDb.Exec("insert into K3_MoveStockStepOutBillMain (HInterID, HBillNo) values (" + i + ", 'MSO00" + i + "')");
                TestDb.Exec("insert into K3_MoveStockStepOutBillSub (HInterID, HEntryID, HMaterID, HQty) values (" + i + ", 1, 12, 1), (" + i + ", 2, 11, 1)");
            }

            // *_Lite kind: its own column list (" top 10 * ") and order (bill number desc, material number).
            DataSet ds = new Cls_S_IF_MoveStockStepOutBill_Lite().DisSourceBillList(" where 1=1 ");
            Assert.NotNull(ds);
            DataTable dt = ds.Tables[0];
            // " top 10 * " caps the 12 lines at 10; MSO006's M011 comes first because bills sort
            // by number, descending, and then by material number.
            Assert.Equal(10, dt.Rows.Count);
            Assert.Equal(new[] { "MSO006|M011", "MSO006|M012", "MSO005|M011" },
                dt.Rows.Cast<DataRow>().Take(3).Select(r => r["单据号"] + "|" + r["hmaternumber"]));

            // A kind with sCondtion: the caller names the columns; the where clause and sCondtion both apply.
            TestDb.Exec("insert into Xs_SeOutStockBillMain (HInterID, HBillNo, HDate, HChecker, HCloseMan) values (31, 'SEOUT031', '2024-03-01', '张三', null), (32, 'SEOUT032', '2024-03-01', null, null), (33, 'SEOUT033', '2024-03-01', '张三', '李四')");
            TestDb.Exec("insert into Xs_SeOutStockBillSub (HInterID, HEntryID, HMaterID, HQty, HCloseMan) values (31, 1, 11, 5, null), (31, 2, 12, 5, '王五'), (32, 1, 11, 1, null), (33, 1, 11, 1, null)");
            Cls_S_Xs_SeOutStockBill oOut = new Cls_S_Xs_SeOutStockBill();
            // sShowItemSql is the caller's column list, and the three columns are then read by
            // position.
            oOut.sShowItemSql = " 单据号, hsubid, 物料代码 ";
            dt = oOut.DisSourceBillList(" where 日期>='2024-01-01' ").Tables[0];
            Assert.Equal("SEOUT031|1|M011", string.Join(";", dt.Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2])));

            // By bill number, no dialog: all lines of that bill (sCondtion is not applied here).
            Assert.True(oOut.RefreshBySourceBillNo(" where 单据号='SEOUT031' "));
            Assert.Equal(new[] { "SEOUT031|31|1", "SEOUT031|31|2" }, oOut.oBillSelectColl.Select(o => o.BillNo + "|" + o.BillMainID + "|" + o.BillSubID));
            Assert.All(oOut.oBillSelectColl, o => { Assert.Equal("发货通知单", o.BillTitle); Assert.Equal("1402", o.BillType); });
            Cls_S_Xs_SeOutStockBill oNone = new Cls_S_Xs_SeOutStockBill();
            // An unknown bill number gives false and an empty collection.
            Assert.False(oNone.RefreshBySourceBillNo(" where 单据号='SEOUT999' "));
            Assert.Empty(oNone.oBillSelectColl);
        }

        // Every kind's view exists, carries the columns its class filters, orders and keys on, and lists a bill put
        // into its own tables: one header and one line (checked and open where its sCondtion asks for it).
        [Fact]
        public void EveryKindListsItsOwnBill()
        {
            TestDb.Fresh();
            TestDb.Exec("insert into K3_Material (HItemID, HNumber, HName) values (11, 'M011', '螺栓')");
            // sChk and sChkV add a checker, so that kinds whose view wants checked bills list
            // them.
            const string sChk = ", HChecker", sChkV = ", '张三'";
            var aKinds = new List<Tuple<Cls_S_Xt_BaseBill, string, string, string, string>>
            {
                // kind, header table, line table, extra header columns / values, extra line columns / values ("" = shares the tables above)
                K(new Cls_S_Cg_PORequestBill(), "Cg_PORequestBill", sChk, sChkV, ", HQty", ", 10"),
                K(new Cls_S_Crm_CampaignBill(), "Crm_CampaignBill", sChk, sChkV),
                K(new Cls_S_IF_ICMOBillList(), "K3_ICMOBill", sChk, sChkV),
                K(new Cls_S_K3_ICMOForProdInList(), ""),
                K(new Cls_S_IF_ICMOReportBillList(), "K3_ICMOReportBill"),
                K(new Cls_S_IF_ICMOReportBill_Lite(), ""),
                K(new Cls_S_IF_MateOutBackBillList(), "K3_MateOutBackBill"),
                K(new Cls_S_IF_MoveStockBillList(), "K3_MoveStockBill"),
                K(new Cls_S_K3_MoveStockBill(), ""),
                K(new Cls_S_IF_MoveStockStepOutBill_Lite(), "K3_MoveStockStepOutBill"),
                K(new Cls_S_IF_OtherInBillList(), "K3_OtherInBill"),
                K(new Cls_S_IF_POStockInBackBillList(), "K3_POStockInBackBill"),
                K(new Cls_S_IF_PackageDismantleBillList(), "K3_PackageDismantleBill"),
                K(new Cls_S_IF_SeOutStockBackBillList(), "K3_SeOutStockBackBill"),
                K(new Cls_S_K3_PPBomList(), "K3_PPBom", ", HStatus", ", '下达'", ", HQtyMust", ", 10"),
                K(new Cls_S_Kf_POStockInBill(), "Kf_ICStockBill", ", HBillType" + sChk, ", '1201'" + sChkV),
                K(new Cls_S_Kf_SellOutBill(), "Kf_ICStockBill", ", HBillType" + sChk, ", '1205'" + sChkV),
                K(new Cls_S_Sc_ICMOSortHisBill(), "Sc_ICMOSortBill", "", "", ", HPlanQty", ", 10"),
                K(new Cls_S_Sc_ProcessPlan(), "Sc_ProcessPlan", sChk, sChkV, ", HPlanQty", ", 10"),
                K(new Cls_S_Sc_ProcessSendWork(), "Sc_ProcessSendWork"),
                K(new Cls_S_Sc_StationOutBill(), "Sc_StationOutBill"),
                K(new Cls_S_Xs_SeOrderBill(), "Xs_SeOrderBill", sChk, sChkV),
                K(new Cls_S_Xs_SeOutStockBill(), "Xs_SeOutStockBill", sChk, sChkV),
                K(new Cls_S_Cg_POInStockBill(), "Cg_POInStockBill", sChk, sChkV),
                K(new Cls_S_Cg_POOrderBill(), "Cg_POOrderBill", sChk, sChkV),
                K(new Cls_S_K3_PoinCheckStockList(), "K3_POInStockBill"),
            };
            // The 26 kinds are distinct classes, so no kind is tested twice.
            Assert.Equal(26, aKinds.Select(k => k.Item1.GetType()).Distinct().Count());

            // IDs start above 100 and rise once per kind that has its own tables. A kind marked ""
            // reuses the bill just inserted, so it has to follow the kind whose tables it shares.
            long lID = 100;
            string sOrderNo = "";
            foreach (var k in aKinds)
            {
                Cls_S_Xt_BaseBill oKind = k.Item1;
                if (k.Item2 != "")
                {
                    lID++;
                    // The table names are the prefix plus Main and Sub; the header gets HInterID =
                    // lID and bill number B + lID, e.g. B101 for the first kind.
                    TestDb.Exec("insert into " + k.Item2 + "Main (HInterID, HBillNo" + k.Item3 + ") values (" + lID + ", 'B" + lID + "'" + k.Item4 + ")");
                    TestDb.Exec("insert into " + k.Item2 + "Sub (HInterID, HEntryID, HMaterID" + k.Item5.Split('|')[0] + ") values (" + lID + ", 1, 11" + k.Item5.Split('|')[1] + ")");
                }
                string sKind = oKind.GetType().Name + " on " + oKind.ViewName;
                // The sales order's number is kept for the A3 view check after the loop.
                if (oKind is Cls_S_Xs_SeOrderBill)
                {
                    sOrderNo = "B" + lID;
                }

                // Kinds that leave sShowItemSql empty get " * " so the list carries every column
                // checked below.
                if (oKind.sShowItemSql == "")
                {
                    oKind.sShowItemSql = " * ";
                }
                DataSet ds = oKind.DisSourceBillList(" where 1=1 ");
                // A null DataSet means the list query failed; ClsPub.sExeReturnInfo supplies the
                // message shown in the failure.
                Assert.True(ds != null, sKind + ": " + Pub_Class.ClsPub.sExeReturnInfo);
                DataTable dt = ds.Tables[0];
                // Exactly one row each: the second kind on Kf_ICStockBill has to leave out the
                // first kind's bill through HBillType.
                Assert.True(dt.Rows.Count == 1, sKind + ": " + dt.Rows.Count + " rows");
                Assert.Equal("B" + lID, Pub_Class.ClsPub.isStrNull(dt.Rows[0]["单据号"]));
                Assert.Equal(lID, Pub_Class.ClsPub.isLong(dt.Rows[0]["hmainid"]));
                Assert.Equal(1L, Pub_Class.ClsPub.isLong(dt.Rows[0]["hsubid"]));
                Assert.Equal(11L, Pub_Class.ClsPub.isLong(dt.Rows[0]["HMaterID"]));
                // sKeyCol, when it is set, must be a column of the list.
                Assert.True(oKind.sKeyCol == "" || dt.Columns.Contains(oKind.sKeyCol), sKind + " lacks " + oKind.sKeyCol);

                Assert.True(oKind.RefreshBySourceBillNo(" where 单据号='B" + lID + "' "), sKind);
                BillSelect oLine = oKind.oBillSelectColl.Single();
                Assert.Equal(lID, oLine.BillMainID);
                Assert.Equal(1L, oLine.BillSubID);
                // A line picked by number carries the kind's mvarItemKey as its BillType.
                Assert.Equal(oKind.mvarItemKey, oLine.BillType);
            }

            // The sales order's second view (A3) lists the same order.
            Cls_S_Xs_SeOrderBill oOrder = new Cls_S_Xs_SeOrderBill();
            oOrder.sShowItemSql2 = " * ";
            // DisSourceBillList2 lists the second view with sShowItemSql2, and sKeyCol2 has to be
            // one of its columns.
            DataTable dt2 = oOrder.DisSourceBillList2(" where 1=1 ").Tables[0];
            Assert.Equal(sOrderNo, Pub_Class.ClsPub.isStrNull(dt2.Rows.Cast<DataRow>().Single()["单据号"]));
            Assert.True(dt2.Columns.Contains(oOrder.sKeyCol2));
        }

        static Tuple<Cls_S_Xt_BaseBill, string, string, string, string> K(Cls_S_Xt_BaseBill oKind, string sTable,
            string sMainCols = "", string sMainVals = "", string sSubCols = "", string sSubVals = "")
        {
            // K joins the line columns and the line values with "|" so the tuple keeps five items;
            // the loop splits them back apart with Split('|')[0] and [1].
            return Tuple.Create(oKind, sTable, sMainCols, sMainVals, sSubCols + "|" + sSubVals);
        }
    }
}
