/*
 * Tests for the scan-table and audit-table view classes, run against a test database through
 * TestDb. Every fact starts in Seed, directly or through ImportAndScan, whose first step is
 * TestDb.Fresh, and then inserts its own rows. Stock adds WMS stock rows, and Scan adds scan or
 * audit lines. ImportAndScan instead builds bills through ClsKF_PonderationBillMain_Temp_Ctl. The
 * assertions then compare row counts, summed quantities, joined names and the quantities that the
 * check methods hand back through ref arguments.
 */
using System;
using System.Data;
using DAL;
using Xunit;

namespace Tests
{
    // The WMS scan-table and audit-table queries (ClsKF_PonderationBillMain_Temp_View,
    // ClsKF_PonderationBillMain_Audit_Temp_View) over the scan rows, the WMS stock and K3's stock.
    public class WmsViewTests
    {
        // Material 1 (M01 螺栓) and 2, warehouse 1 and 2, places 11 (SP01) and 12; barcodes B1, B2 (material 1, batch L1).
        static void Seed()
        {
            TestDb.Fresh();
            TestDb.Exec("insert into K3_Material (HItemID, HNumber, HName) values (1, 'M01', '螺栓')");
            TestDb.Exec("insert into K3_Material (HItemID, HNumber, HName) values (2, 'M02', '螺母')");
            TestDb.Exec("insert into K3_Warehouse (HItemID, HNumber, HName) values (1, 'WH01', '成品仓')");
            TestDb.Exec("insert into K3_Warehouse (HItemID, HNumber, HName) values (2, 'WH02', '原料仓')");
            TestDb.Exec("insert into K3_StockPlace (HItemID, HNumber, HName) values (11, 'SP01', '一号位')");
            TestDb.Exec("insert into K3_StockPlace (HItemID, HNumber, HName) values (12, 'SP02', '二号位')");
            // B1 and B2 both carry material 1, batch L1 and quantity 10. Later facts rely on that
            // material and batch when a check looks a barcode up.
            TestDb.Exec("insert into Gy_BarCodeBill (HBarCode, HMaterID, HBatchNo, HQty) values ('B1', 1, 'L1', 10)");
            TestDb.Exec("insert into Gy_BarCodeBill (HBarCode, HMaterID, HBatchNo, HQty) values ('B2', 1, 'L1', 10)");
        }

        /// <summary>
        /// Adds one Kf_ICInventory row. The batch and barcode go straight into the SQL between
        /// quotes, so a caller passes a barcode that is already escaped, as 'B''7' at the quote
        /// test, which is stored as B'7.
        /// </summary>
        static void Stock(long lMater, long lWh, long lSP, string sBatch, string sBarCode, double dQty)
        {
            TestDb.Exec("insert into Kf_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HBarCode, HQty) values ("
                + lMater + "," + lWh + "," + lSP + ",'" + sBatch + "','" + sBarCode + "'," + dQty + ")");
        }

        // One scanned line on the scan table (or the audit table).
        static void Scan(string sTable, long lInterID, string sBillNo, string sBarCode, long lMater, string sBatch, long lWh, long lSP, double dQty, string sMore = "", string sMoreValues = "")
        {
            // sMore and sMoreValues each begin with a comma, so they extend the fixed column and
            // value lists. For example, ",HQtyMust" with ",20" sets a due quantity of 20.
            // HBillType is always '1204', and HMakeDate comes from getdate().
            TestDb.Exec("insert into " + sTable + " (HInterID, HBillNo, HBillType, HBarCode, HMaterID, HBatchNo, HWhID, HStockPlaceID, HQty, HMaker, HMakeDate" + sMore
                + ") values (" + lInterID + ",'" + sBillNo + "','1204','" + sBarCode + "'," + lMater + ",'" + sBatch + "'," + lWh + "," + lSP + "," + dQty + ",'tester',getdate()" + sMoreValues + ")");
        }

        /// <summary>
        /// Reads row iRow of the first table and converts it to double, so integer and decimal
        /// columns compare against the same numeric literal.
        /// </summary>
        static double Num(DataSet ds, string sCol, int iRow = 0)
        {
            return Convert.ToDouble(ds.Tables[0].Rows[iRow][sCol]);
        }

        // Bills made as the system makes them: source lines imported by AddNew_Source (due rows), barcodes scanned by AddNew.
        // Bill 700: material 1 due 12, scanned B1 5 + B2 4 (L1); material 2 due 30, scanned BC-B1 7 (L5).
        // Bill 703: material 1 due 20 and 30, scanned B3 25. BC-B2 (material 2, L6) is not scanned.
        static void ImportAndScan()
        {
            Seed();
            // Marks the two seeded barcodes with the same barcode type that the three barcodes
            // inserted next are given.
            TestDb.Exec("update Gy_BarCodeBill set HBarCodeType='唯一条码'");
            TestDb.Exec("insert into Gy_BarCodeBill (HBarCode, HMaterID, HBatchNo, HQty, HBarCodeType) values ('B3', 1, 'L1', 25, '唯一条码')");
            TestDb.Exec("insert into Gy_BarCodeBill (HBarCode, HMaterID, HBatchNo, HQty, HBarCodeType) values ('BC-B1', 2, 'L5', 7, '唯一条码')");
            TestDb.Exec("insert into Gy_BarCodeBill (HBarCode, HMaterID, HBatchNo, HQty, HBarCodeType) values ('BC-B2', 2, 'L6', 12, '唯一条码')");
            // Source lines: SO700 has material 1 due 12 and material 2 due 30. SO703 has two lines
            // of material 1, due 20 and 30, which gives 50 in total for that material.
            TestDb.Exec("insert into K3_WMS_SourceBillEntry (HBillNo, HBillType, HInterID, HEntryID, HMaterID, HQty) values"
                + " ('SO700', '81', 70, 1, 1, 12), ('SO700', '81', 70, 2, 2, 30), ('SO703', '81', 73, 1, 1, 20), ('SO703', '81', 73, 2, 1, 30)");
            TestDb.Exec("insert into K3_CusMaterial (HCusID, HMaterID, HCusMaterNumber) values (9, 1, 'C-001'), (9, 2, 'C-002')");
            ClsKF_PonderationBillMain_Temp_Ctl oCtl = new ClsKF_PonderationBillMain_Temp_Ctl();
            string sReturn = "";
            // Imports the source lines of SO700 as the due rows of bill 700 / OUT700. The returned
            // text becomes the assertion message.
            Assert.True(oCtl.AddNew_Source(700, "OUT700", "1204", "SO700", "81", "0", ref sReturn), sReturn);
            Assert.True(oCtl.AddNew_Source(703, "OUT703", "1204", "SO703", "81", "0", ref sReturn), sReturn);
            // Each entry is "interID barcode material batch qty", split on spaces. Every scan goes
            // to warehouse 1, place 11.
            foreach (string sScan in new[] { "700 B1 1 L1 5", "700 B2 1 L1 4", "700 BC-B1 2 L5 7", "703 B3 1 L1 25" })
            {
                string[] a = sScan.Split(' ');
                // A new controller per scan, so the model starts empty each time and no field from
                // the previous scan carries over.
                oCtl = new ClsKF_PonderationBillMain_Temp_Ctl();
                oCtl.oModel.HInterID = long.Parse(a[0]);
                oCtl.oModel.HBillNo = "OUT" + a[0];
                oCtl.oModel.HBillType = "1204";
                oCtl.oModel.HBarCode = a[1];
                oCtl.oModel.HMaterID = long.Parse(a[2]);
                oCtl.oModel.HBatchNo = a[3];
                oCtl.oModel.HQty = double.Parse(a[4]);
                oCtl.oModel.HWhID = 1;
                oCtl.oModel.HStockPlaceID = 11;
                oCtl.oModel.HMaker = "tester";
                Assert.True(oCtl.AddNew(ref sReturn), sReturn);
            }
        }

        [Fact]
        public void ImportedBillsSumDueFromDueRowsAndScannedFromScannedRows()
        {
            ImportAndScan();
            ClsKF_PonderationBillMain_Temp_View oView = new ClsKF_PonderationBillMain_Temp_View();
            string sMould = "N", sFIFO = "N", sErr = "";

            // per material and source line: due 12 / 30, scanned 9 / 7; bill 703's second line, not scanned yet, is listed
            DataSet ds = oView.GetBillEntry_TmpList(700, "OUT700", "1204", ref sMould, ref sFIFO, ref sErr);
            // One row per source line of bill 700.
            Assert.Equal(2, ds.Tables[0].Rows.Count);
            // Material 1 line: due 12, scanned 5 + 4 = 9, from two barcodes.
            Assert.Equal("12 9 2", Num(ds, "HQtyMust") + " " + Num(ds, "HQty") + " " + Num(ds, "HBarCodeCount"));
            Assert.Equal("30 7 1", Num(ds, "HQtyMust", 1) + " " + Num(ds, "HQty", 1) + " " + Num(ds, "HBarCodeCount", 1));
            ds = oView.GetBillEntry_TmpList(703, "OUT703", "1204", ref sMould, ref sFIFO, ref sErr);
            Assert.Equal(2, ds.Tables[0].Rows.Count);
            // Row 0 of bill 703 is the line due 30 with nothing scanned against it, even though 25
            // of material 1 has been scanned on the bill.
            Assert.Equal("30 0", Num(ds, "HQtyMust") + " " + Num(ds, "HQty"));

            // The last argument is appended to the query as a condition, so it starts with " and".
            ds = oView.GetInfoByID_View_Sum(700, "1204", " and HMaterID=1");
            Assert.Equal("12 9 2", Num(ds, "HQtyMust") + " " + Num(ds, "HQty") + " " + Num(ds, "HBarCodeCount"));
            // With no condition, the two due rows of bill 703 sum to 20 + 30 = 50.
            Assert.Equal(50, Num(oView.GetInfoByID_View_Sum(703, "1204", ""), "HQtyMust"));

            // one row per bill, counting the scanned barcodes
            ds = oView.GetInfoByID_View("1204", " order by HInterID");
            Assert.Equal(2, ds.Tables[0].Rows.Count);
            // Bill 700 has 3 barcodes and 5 + 4 + 7 = 16 scanned, with maker tester.
            Assert.Equal("3 16 tester", Num(ds, "HBarCodeCount") + " " + Num(ds, "HQty") + " " + ds.Tables[0].Rows[0]["HMaker"]);
            ds = oView.GetKf_PonderationBillMain_TempList("1204", "OUT700");
            Assert.Equal(1, ds.Tables[0].Rows.Count);
            Assert.Equal(3, Num(ds, "HBarCodeCount"));

            // Customer 9 maps both materials, so each of the three scanned barcodes of bill 700
            // yields a row.
            Assert.Equal(3, oView.GetCusAndBarCodeByID_View(700, " and HCusID=9").Tables[0].Rows.Count);
        }

        [Fact]
        public void ImportedBillsQuantityChecksUseTheDueRowsAndTheBarcodesBatch()
        {
            ImportAndScan();
            // WMS holds 12 of batch L6 under BC-B2 at warehouse 1, place 11.
            Stock(2, 1, 11, "L6", "BC-B2", 12);
            // The K3 stock table holds 12 of L6 and 7 of L5 for material 2 at the same place.
            TestDb.Exec("insert into K3_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HQty) values (2, 1, 11, 'L6', 12), (2, 1, 11, 'L5', 7)");
            // The audit bill 900 has 20 of L5 scanned, which is more than the 7 of L5 in K3. The
            // L6 checks below are not affected by it.
            Scan("KF_PonderationBillMain_Audit_Temp", 900, "AUD900", "BC-B1", 2, "L5", 1, 11, 20);
            ClsKF_PonderationBillMain_Temp_View oView = new ClsKF_PonderationBillMain_Temp_View();
            ClsKF_PonderationBillMain_Audit_Temp_View oAudit = new ClsKF_PonderationBillMain_Audit_Temp_View();
            long lWh = 0, lSP = 0;

            // due 12 with 9 scanned: 3 remain; bill 703: due 20 + 30 with 25 scanned: 25 remain
            double dRel = 5;
            // Asks for 5 where only 12 - 9 = 3 remain, so the call refuses and writes 3 back.
            Assert.False(oView.CheckQtyByBarCodeBill(700, "1204", "L1", "B1", ref dRel));
            Assert.Equal(3, dRel);
            dRel = 10;
            // Bill 703 with an empty batch: 50 due less 25 scanned leaves 25, so 10 fits and dRel
            // stays 10.
            Assert.True(oView.CheckQtyByBarCodeBill(703, "1204", "", "B3", ref dRel));
            Assert.Equal(10, dRel);

            // K3 holds 12 of L6; the 7 (20 on the audit bill) of L5 scanned are another batch
            Assert.True(oView.CheckQtyByBarCode(700, "1204", "BC-B2", ref lWh, ref lSP, 10, ref dRel));
            Assert.Equal(10, dRel);
            // The previous call filled lWh and lSP. Zeroing them lets the next call look the
            // location up again.
            lWh = 0; lSP = 0;
            Assert.True(oAudit.CheckQtyByBarCode(900, "1204", "BC-B2", ref lWh, ref lSP, 1, ref dRel));
            Assert.Equal(1, dRel);
        }

        [Fact]
        public void ScanTableQueriesListDetailAndSumTheScannedLines()
        {
            Seed();
            const string T = "KF_PonderationBillMain_Temp";
            // Bill 100 has two lines of material 1, batch L1, each with due 20 and the same source
            // ids and owner 1.
            Scan(T, 100, "OUT001", "B1", 1, "L1", 1, 11, 5, ",HQtyMust,HSourceInterID,HSourceEntryID,HOWNERID", ",20,7,1,1");
            Scan(T, 100, "OUT001", "B2", 1, "L1", 1, 11, 3, ",HQtyMust,HSourceInterID,HSourceEntryID,HOWNERID", ",20,7,1,1");
            // Bill 101 has one line with quantity 0, an empty batch, warehouse 2, place 12 and
            // owner 2.
            Scan(T, 101, "OUT002", "B3", 2, "", 2, 12, 0, ",HOWNERID", ",2");
            Stock(1, 1, 11, "L1", "B1", 10);
            TestDb.Exec("insert into K3_CusMaterial (HCusID, HMaterID, HCusMaterNumber) values (9, 1, 'C-001')");
            // Stock bills 500 and 501 differ only in owner, 1 and 2, which the owner-filtered list
            // at GetKf_ICStockBillList tells apart.
            TestDb.Exec("insert into Kf_ICStockBillMain (HInterID, HBillNo, HBillType, HMaker, HOWNERID) values (500, 'IN500', '1204', 'tester', 1)");
            TestDb.Exec("insert into Kf_ICStockBillMain (HInterID, HBillNo, HBillType, HMaker, HOWNERID) values (501, 'IN501', '1204', 'tester', 2)");
            ClsKF_PonderationBillMain_Temp_View oView = new ClsKF_PonderationBillMain_Temp_View();

            DataSet ds = oView.GetInfoByID_View(100, "1204", "");
            Assert.Equal(2, ds.Tables[0].Rows.Count);
            // The material name comes from the join to K3_Material.
            Assert.Equal("螺栓", ds.Tables[0].Rows[0]["HMaterName"]);
            Assert.Equal("B2", oView.GetInfoByIDDetails_View(100, "1204", " and HBarCode='B2'").Tables[0].Rows[0]["HBarCode"]);
            // Bill 101 has only a zero-quantity line, and the detail query answers with null
            // rather than with an empty table.
            Assert.Null(oView.GetInfoByIDDetails_View(101, "1204", ""));   // HQty 0 lines are left out

            // The two lines of material 1 collapse to one row holding 5 + 3 = 8.
            ds = oView.GetInfoByID_View_Sum(100, "1204", "");
            Assert.Equal(1, ds.Tables[0].Rows.Count);
            Assert.Equal(8, Num(ds, "HQty"));
            ds = oView.GetInfoByID_View_Check(100, "1204", "");
            Assert.Equal("成品仓", ds.Tables[0].Rows[0]["HWHName"]);
            Assert.Equal("一号位", ds.Tables[0].Rows[0]["HSPName"]);
            // The due quantity is 20 and is not doubled across the two lines that carry it. The
            // scanned quantity is 8.
            ds = oView.GetInfoByID_View_Sub(100, "1204", "");
            Assert.Equal(20, Num(ds, "HQtyMust"));
            Assert.Equal(8, Num(ds, "HQty"));
            // HKFQty is the 10 from the single B1 stock row, next to the 8 scanned.
            ds = oView.GetInfoByID_View_CheckStcok(100, "1204", "");
            Assert.Equal(8, Num(ds, "HQty"));
            Assert.Equal(10, Num(ds, "HKFQty"));

            Assert.Equal(2, oView.GetInfoByID_View("1204", "").Tables[0].Rows.Count);
            Assert.Equal(100L, oView.GetKf_PonderationBillMain_TempList("1204", "OUT001").Tables[0].Rows[0]["HInterID"]);
            // The second argument also matches a barcode: B3 finds bill 101.
            Assert.Equal(101L, oView.GetKf_PonderationBillMain_TempList("1204", "B3").Tables[0].Rows[0]["HInterID"]);
            // Given a condition, ChangeBox returns every scan line (3). Given a bill number, it
            // returns that bill's 2 lines.
            Assert.Equal(3, oView.GetKf_PonderationBillMain_TempList_ChangeBox("1204", " and 1=1").Tables[0].Rows.Count);
            Assert.Equal(2, oView.GetKf_PonderationBillMain_TempList_ChangeBox("1204", "OUT001").Tables[0].Rows.Count);

            // With maker tester and owner 1, only bill 100 is listed, summed to 8. Bill 101
            // belongs to owner 2.
            ds = oView.GetKf_PonderationBillMain_TempList_New("1204", "tester", 1);
            Assert.Equal(1, ds.Tables[0].Rows.Count);
            Assert.Equal(8, Num(ds, "HQty"));
            // Only IN500 has owner 1.
            ds = oView.GetKf_ICStockBillList("1204", "tester", 1);
            Assert.Equal(1, ds.Tables[0].Rows.Count);
            Assert.Equal("IN500", ds.Tables[0].Rows[0]["HBillNo"]);

            ds = oView.GetCusAndBarCodeByID_View(100, " and HCusID=9");
            Assert.Equal(2, ds.Tables[0].Rows.Count);
            Assert.Equal("C-001", ds.Tables[0].Rows[0]["HCusMaterNumber"]);
            // Both scan lines of bill 100 are returned with 1 as the third argument.
            Assert.Equal(2, oView.GetBarCodeByID_View(100, "1204", 1, "").Tables[0].Rows.Count);

            // The barcode lookup loads the B2 line into omodel: quantity 3 on bill 100.
            Assert.True(oView.GetInfoByNumber("B2"));
            Assert.Equal(3, oView.omodel.HQty);
            Assert.Equal(100, oView.omodel.HInterID);
            // HItemID is the row id assigned by the database. Reading it back by id must give the
            // same line, place 11 included.
            long lItemID = oView.omodel.HItemID;
            Assert.True(oView.GetInfoByID(lItemID));
            Assert.Equal("B2", oView.omodel.HBarCode);
            Assert.Equal(11, oView.omodel.HStockPlaceID);
        }

        [Fact]
        public void InventoryQueriesFindStockByBarCodePlaceAndMaterial()
        {
            Seed();
            // Stock: B1 has 10 at warehouse 1, place 11. B2 has 4 at warehouse 2, place 12. B9 is
            // material 2 with no batch, at warehouse 1, place 11.
            Stock(1, 1, 11, "L1", "B1", 10);
            Stock(1, 2, 12, "L1", "B2", 4);
            Stock(2, 1, 11, "", "B9", 6);
            ClsKF_PonderationBillMain_Temp_View oView = new ClsKF_PonderationBillMain_Temp_View();

            DataSet ds = oView.GetMaterByBarCode_View("B1");
            Assert.Equal(1, ds.Tables[0].Rows.Count);
            Assert.Equal("M01", ds.Tables[0].Rows[0]["HMaterNumber"]);
            Assert.Equal(10, Num(ds, "HKFQty"));
            // Material 1 has stock under B1 and B2, so both rows come back.
            Assert.Equal(2, oView.GetICInventoryByBarCode_View("B1").Tables[0].Rows.Count);   // all stock of the barcode's material
            Assert.Equal(2, oView.GetMaterByBarCodeSP_View("SP01").Tables[0].Rows.Count);      // B1 and B9 lie in place SP01
            ds = oView.GetICInventoryByBarCodeSP_View("SP02");
            Assert.Equal(1, ds.Tables[0].Rows.Count);
            Assert.Equal(4, Num(ds, "HQty"));

            // B2 lies only in warehouse 2, place 12. With 0, 0 its row is found, and with 1 as the
            // second argument the result is null.
            Assert.Equal(1, oView.Get_ICInventoryByBarCodeList("B2", 0, 0, "").Tables[0].Rows.Count);
            Assert.Null(oView.Get_ICInventoryByBarCodeList("B2", 1, 0, ""));
            // Material 1 lies in two warehouses. With 0, both rows are returned, and with 2, the
            // row of warehouse 2.
            Assert.Equal(2, oView.Get_ICInventoryByMaterID(1, 0, "").Tables[0].Rows.Count);
            Assert.Equal("原料仓", oView.Get_ICInventoryByMaterID(1, 2, "").Tables[0].Rows[0]["HWHName"]);

            // a barcode or a place code with a quote in it
            TestDb.Exec("insert into K3_StockPlace (HItemID, HNumber, HName) values (13, 'SP''03', '三号位')");
            TestDb.Exec("insert into Gy_BarCodeBill (HBarCode, HMaterID, HBatchNo, HQty) values ('B''7', 1, 'L1', 3)");
            // Stock inserts its barcode argument verbatim into the SQL, so B''7 is stored as B'7.
            Stock(1, 1, 13, "L1", "B''7", 3);
            Assert.Equal(3, Num(oView.GetMaterByBarCode_View("B'7"), "HKFQty"));
            // Material 1 now has stock under B1, B2 and B'7: three rows.
            Assert.Equal(3, oView.GetICInventoryByBarCode_View("B'7").Tables[0].Rows.Count);
            Assert.Equal("B'7", oView.GetMaterByBarCodeSP_View("SP'03").Tables[0].Rows[0]["HBarCode"]);
            Assert.Equal(3, Num(oView.GetICInventoryByBarCodeSP_View("SP'03"), "HQty"));
        }

        [Fact]
        public void AuditTableQueriesListSumAndFindTheAuditedLines()
        {
            Seed();
            const string A = "KF_PonderationBillMain_Audit_Temp";
            // Only the B1 line gets HAuditFlag 1. The B2 line keeps the column's default.
            Scan(A, 300, "AUD001", "B1", 1, "L1", 1, 11, 6, ",HAuditFlag", ",1");
            Scan(A, 300, "AUD001", "B2", 1, "L1", 1, 11, 4);
            Stock(1, 1, 11, "L1", "B1", 10);
            ClsKF_PonderationBillMain_Audit_Temp_View oView = new ClsKF_PonderationBillMain_Audit_Temp_View();

            Assert.Equal(2, oView.GetInfoByID_View(300, "1204", "").Tables[0].Rows.Count);
            // 6 + 4 = 10 across the two audit lines.
            Assert.Equal(10, Num(oView.GetInfoByID_View_Sum(300, "1204", ""), "HQty"));
            Assert.Equal("成品仓", oView.GetInfoByID_View_Check(300, "1204", "").Tables[0].Rows[0]["HWHName"]);
            Assert.Equal(1, oView.GetInfoByID_View("1204", "").Tables[0].Rows.Count);
            Assert.Equal(10, Num(oView.GetKF_PonderationBillMain_Audit_TempList("1204", "AUD001"), "HQty"));
            Assert.Equal(1, oView.GetKF_PonderationBillMain_Audit_TempList_ChangeBox("1204", "B2").Tables[0].Rows.Count);
            DataSet ds = oView.GetInfoByID_View_CheckStcok(300, "1204", "");
            Assert.Equal(10, Num(ds, "HQty"));
            // HKFQty equals the only stock row, B1's 10.
            Assert.Equal(10, Num(ds, "HKFQty"));
            Assert.Equal(2, oView.GetBarCodeByID_View(300, "1204", 1, 0, 0, 0, 0, "L1", 0, 0, "").Tables[0].Rows.Count);

            // B1 is on audit bill 300. B9 is not.
            Assert.True(oView.CheckInfoByBarCode_Audit(300, "B1"));
            Assert.False(oView.CheckInfoByBarCode_Audit(300, "B9"));
            Assert.Equal(1, oView.Get_ICInventoryByMaterID(1, "").Tables[0].Rows.Count);
            Assert.Equal(1, oView.Get_ICInventoryByBarCodeList("B1", 1, 11, "").Tables[0].Rows.Count);
            Assert.Equal("B1", oView.GetMaterByBarCode_View("B1").Tables[0].Rows[0]["HBarCode"]);

            Assert.True(oView.GetInfoByNumber("B1"));
            // The flag set on B1's line comes back as true in the model.
            Assert.True(oView.omodel.HAuditFlag);
            Assert.Equal(6, oView.omodel.HQty);
            Assert.True(oView.GetInfoByID(oView.omodel.HItemID));
            Assert.Equal(300, oView.omodel.HInterID);
        }

        [Fact]
        public void BillEntryListFollowsTheSystemParameters()
        {
            Seed();
            Scan("KF_PonderationBillMain_Temp", 100, "OUT001", "B1", 1, "L1", 1, 11, 5, ",HQtyMust", ",20");
            Scan("KF_PonderationBillMain_Temp", 100, "OUT001", "B2", 1, "L1", 1, 11, 3, ",HQtyMust", ",20");
            // Turns on the material-out FIFO and simple-mode parameters. This update assumes the
            // Xt_SystemParameter row already exists after Seed.
            TestDb.Exec("update Xt_SystemParameter set Kf_MateOutBill_FIFOCtl='Y', Kf_MateOutBill_SimpleMode='Y'");
            ClsKF_PonderationBillMain_Temp_View oView = new ClsKF_PonderationBillMain_Temp_View();

            string sMould = "N", sFIFO = "N", sErr = "";
            DataSet ds = oView.GetBillEntry_TmpList(100, "OUT001", "1204", ref sMould, ref sFIFO, ref sErr);
            // The FIFO flag is written back as Y, but sMould stays N even though simple mode is Y.
            Assert.Equal("Y", sFIFO);
            Assert.Equal("N", sMould);
            Assert.Equal(1, ds.Tables[0].Rows.Count);
            // Both lines of material 1 merge into one row: 5 + 3 = 8 from 2 barcodes.
            Assert.Equal(8, Num(ds, "HQty"));
            Assert.Equal(2, Num(ds, "HBarCodeCount"));
            Assert.Equal("Y", ds.Tables[0].Rows[0]["HFIFOCtl"]);
            Assert.Equal("Y", ds.Tables[0].Rows[0]["HSimpleMode"]);

            // the material-out flags do not apply to a sales-out bill (1205)
            sFIFO = "N";
            // Asking for type 1205 returns no rows, because the lines are 1204, and sFIFO keeps
            // its N.
            ds = oView.GetBillEntry_TmpList(100, "OUT001", "1205", ref sMould, ref sFIFO, ref sErr);
            Assert.Equal("N", sFIFO);
            Assert.Equal(0, ds.Tables[0].Rows.Count);
        }

        [Fact]
        public void QuantityChecksByBarCodeCompareWmsAndK3StockAndTheBill()
        {
            Seed();
            Stock(1, 1, 11, "L1", "B1", 10);
            // K3 holds 8 where WMS holds 10. The smaller figure decides each check below.
            TestDb.Exec("insert into K3_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HQty) values (1, 1, 11, 'L1', 8)");
            ClsKF_PonderationBillMain_Temp_View oView = new ClsKF_PonderationBillMain_Temp_View();
            ClsKF_PonderationBillMain_Audit_Temp_View oAudit = new ClsKF_PonderationBillMain_Audit_Temp_View();
            long lWh = 0, lSP = 0;
            double dRel = 0;

            // warehouse and place found from the WMS stock; enough in both
            Assert.True(oView.CheckQtyByBarCode(100, "1204", "B1", ref lWh, ref lSP, 5, ref dRel));
            Assert.Equal(5, dRel);
            Assert.Equal(1, lWh);
            Assert.Equal(11, lSP);
            // as much as WMS holds (10) is still more than K3 holds (8): K3's quantity
            Assert.False(oView.CheckQtyByBarCode(100, "1204", "B1", ref lWh, ref lSP, 10, ref dRel));
            Assert.Equal(8, dRel);
            // The scan-side overload takes warehouse, place and batch explicitly and gives the
            // same 8.
            Assert.False(oView.CheckQtyByBarCode("B1", 1, 11, 0, "L1", "", 10, ref dRel));
            Assert.Equal(8, dRel);
            Assert.False(oAudit.CheckQtyByBarCode("B1", 1, 11, "L1", 10, ref dRel));
            Assert.Equal(8, dRel);
            // more than K3 holds (8) but less than WMS (10): K3's quantity; more than both: K3's quantity
            Assert.False(oView.CheckQtyByBarCode(100, "1204", "B1", ref lWh, ref lSP, 9, ref dRel));
            Assert.Equal(8, dRel);
            Assert.False(oAudit.CheckQtyByBarCode(100, "1204", "B1", ref lWh, ref lSP, 12, ref dRel));
            Assert.Equal(8, dRel);
            // wrong warehouse
            lWh = 2; lSP = 0;
            Assert.False(oView.CheckQtyByBarCode(100, "1204", "B1", ref lWh, ref lSP, 1, ref dRel));
            Assert.Equal(0, dRel);
            // what this bill has scanned already is taken off: 10 - 6 in WMS, 8 - 6 in K3
            Scan("KF_PonderationBillMain_Temp", 100, "OUT001", "B1", 1, "L1", 1, 11, 6);
            // A due row with an empty barcode, quantity 0 and due 10, as the source import
            // creates.
            Scan("KF_PonderationBillMain_Temp", 100, "OUT001", "", 1, "", 0, 0, 0, ",HQtyMust", ",10");   // the source line's due row
            // Only lWh is cleared, so lSP keeps place 11 from the earlier calls.
            lWh = 0;
            Assert.False(oView.CheckQtyByBarCode(100, "1204", "B1", ref lWh, ref lSP, 3, ref dRel));
            // WMS 10 - 6 = 4 and K3 8 - 6 = 2, so the smaller 2 is written back and 3 fails.
            Assert.Equal(2, dRel);

            // by warehouse, place, batch (6 args on the scan side, 4 with the batch on the audit side)
            Assert.True(oView.CheckQtyByBarCode("B1", 1, 11, 0, "L1", "", 5, ref dRel));
            Assert.False(oView.CheckQtyByBarCode("B1", 1, 11, 0, "L2", "", 5, ref dRel));
            Assert.False(oView.CheckQtyByBarCode("B1", 1, 12, 0, "L1", "", 5, ref dRel));
            Assert.True(oAudit.CheckQtyByBarCode("B1", 1, 11, "L1", 5, ref dRel));
            Assert.Equal(5, dRel);
            Assert.False(oAudit.CheckQtyByBarCode("B1", 1, 11, "L2", 5, ref dRel));
            // Batch L2 has no stock, so dRel is set to 0.
            Assert.Equal(0, dRel);
            Assert.False(oAudit.CheckQtyByBarCode("B1", 1, 11, "L1", 12, ref dRel));
            // 12 exceeds K3's 8, which is written back.
            Assert.Equal(8, dRel);

            // the bill's must quantity (10) with 6 scanned: at most 4 more
            dRel = 5;
            // Due 10 less 6 scanned leaves 4 of material 1. The request of 5 for B2, also material
            // 1, is cut to 4.
            Assert.False(oView.CheckQtyByBarCodeBill(100, "1204", "L1", "B2", ref dRel));
            Assert.Equal(4, dRel);
            dRel = 4;
            // A request equal to the remainder passes and leaves dRel unchanged.
            Assert.True(oAudit.CheckQtyByBarCodeBill(100, "1204", "", "B2", ref dRel));
            Assert.Equal(4, dRel);

            // the scanned barcode lies in stock at the warehouse and place of its scan line, or not
            Assert.True(oView.CheckQtyByBarCode_WHAndSP(100, "B1"));
            // Bill 102 puts B1 at warehouse 2, place 12, where no stock of B1 lies, so the
            // location check fails.
            Scan("KF_PonderationBillMain_Temp", 102, "OUT003", "B1", 1, "L1", 2, 12, 1);
            Assert.False(oView.CheckQtyByBarCode_WHAndSP(102, "B1"));
        }

        [Fact]
        public void FifoCheckRefusesALaterBatchThanTheFifoList()
        {
            Seed();
            // The FIFO list for bill 200 names B1, batch L1, 10 due at warehouse 1, place 11.
            TestDb.Exec("insert into Kf_ICInventory_FIFO_Tmp (HInterID, HBillNo, HBillType, HMaterID, HWHID, HSPID, HBatchNo, HBarCode, HQty, HSumQtyMust)"
                + " values (200, 'OUT200', '1204', 1, 1, 11, 'L1', 'B1', 10, 10)");
            Scan("KF_PonderationBillMain_Temp", 200, "OUT200", "B1", 1, "L1", 1, 11, 4);
            ClsKF_PonderationBillMain_Temp_View oView = new ClsKF_PonderationBillMain_Temp_View();
            ClsKF_PonderationBillMain_Audit_Temp_View oAudit = new ClsKF_PonderationBillMain_Audit_Temp_View();
            string sReturn = "";

            // The 4 scanned of B1/L1 matches the list, so the check passes with the message
            // asserted.
            Assert.True(oView.CheckICInventory_FIFO_Tmp(200, "1204", ref sReturn));
            Assert.Equal("正常！", sReturn);
            DataSet ds = oView.GetInfoByID_View_Sub_FIFO(200, "1204", "");
            Assert.Equal(4, Num(ds, "HScanQty"));
            Assert.Equal(1, oView.GetInfoByID_View_Sub_FIFO_Bill("OUT200", "1204", "").Tables[0].Rows.Count);
            Assert.Equal("一号位", oView.GetInfoByID_View_FIFO(200, "1204", "").Tables[0].Rows[0]["HSPName"]);
            // The audit version returns null with 2 as the third argument, and the list row with
            // 1.
            Assert.Null(oAudit.GetInfoByID_View_FIFO(200, "1204", 2, ""));
            Assert.Equal(10, Num(oAudit.GetInfoByID_View_FIFO(200, "1204", 1, ""), "HSumQtyMust"));

            // B7 is batch L2, which is not on the FIFO list, so both checks fail with a message
            // containing the asserted text.
            Scan("KF_PonderationBillMain_Temp", 200, "OUT200", "B7", 1, "L2", 1, 11, 2);
            Assert.False(oView.CheckICInventory_FIFO_Tmp(200, "1204", ref sReturn));
            Assert.Contains("先进先出", sReturn);
            Assert.False(oAudit.CheckICInventory_FIFO_Tmp(200, "1204", ref sReturn));
            Assert.Contains("先进先出", sReturn);

            // a closed list (HlineStatus 1) no longer lists anything
            TestDb.Exec("update Kf_ICInventory_FIFO_Tmp set HlineStatus = 1");
            Assert.Null(oView.GetInfoByID_View_FIFO(200, "1204", ""));
        }

        [Fact]
        public void VdaPackAndCustomerPartChecks()
        {
            Seed();
            // Pack P1 holds 4 + 6 = 10, which matches its HVDAQty of 10. Pack P2 holds 5 against
            // 10.
            Scan("KF_PonderationBillMain_Temp", 100, "OUT001", "B1", 1, "L1", 1, 11, 4, ",HVDAPack,HVDAQty", ",'P1',10");
            Scan("KF_PonderationBillMain_Temp", 100, "OUT001", "B2", 1, "L1", 1, 11, 6, ",HVDAPack,HVDAQty", ",'P1',10");
            Scan("KF_PonderationBillMain_Temp", 100, "OUT001", "B3", 1, "L1", 1, 11, 5, ",HVDAPack,HVDAQty", ",'P2',10");
            Scan("KF_PonderationBillMain_Audit_Temp", 300, "AUD001", "B3", 1, "L1", 1, 11, 5, ",HVDAPack,HVDAQty", ",'P2',10");
            TestDb.Exec("insert into K3_CusMaterial (HCusID, HMaterID, HCusMaterNumber) values (9, 1, 'C-001')");
            ClsKF_PonderationBillMain_Temp_View oView = new ClsKF_PonderationBillMain_Temp_View();
            ClsKF_PonderationBillMain_Audit_Temp_View oAudit = new ClsKF_PonderationBillMain_Audit_Temp_View();
            string sReturn = "";

            Assert.True(oView.CheckQtyByVDAPack(100, "1204", "P1", ref sReturn));
            Assert.Equal("正常", sReturn);
            // 5 against 10 fails with the mismatch message.
            Assert.False(oView.CheckQtyByVDAPack(100, "1204", "P2", ref sReturn));
            Assert.Equal("本托数量与 VDA数量不一致！", sReturn);
            // A pack with no lines also fails.
            Assert.False(oView.CheckQtyByVDAPack(100, "1204", "P9", ref sReturn));
            // Cleared so the audit assertion proves that the audit call wrote the message itself.
            sReturn = "";
            Assert.False(oAudit.CheckQtyByVDAPack(300, "1204", "P2", ref sReturn));
            Assert.Equal("本托数量与 VDA数量不一致！", sReturn);

            // Customer 9 maps C-001 to material 1, and B1 is material 1, so the check passes.
            Assert.True(oView.CheakBarCodeAndCP(9, "C-001", "B1", ref sReturn));
            Assert.Equal("验证通过！", sReturn);
            Assert.False(oView.CheakBarCodeAndCP(9, "C-002", "B1", ref sReturn));
            Assert.Equal("条码物料与客户料号不符！", sReturn);
            // Customer 8 has no mapping, so the same part and barcode fail.
            Assert.False(oView.CheakBarCodeAndCP(8, "C-001", "B1", ref sReturn));
            // An unknown barcode is reported as such before any part comparison.
            Assert.False(oView.CheakBarCodeAndCP(9, "C-001", "NOPE", ref sReturn));
            Assert.Equal("条码不存在！", sReturn);
        }

        [Fact]
        public void LookupsOfUnknownRowsFindNothing()
        {
            Seed();
            ClsKF_PonderationBillMain_Temp_View oView = new ClsKF_PonderationBillMain_Temp_View();
            ClsKF_PonderationBillMain_Audit_Temp_View oAudit = new ClsKF_PonderationBillMain_Audit_Temp_View();
            long lWh = 0, lSP = 0;
            double dRel = 5;

            // After only Seed there are no scan or audit lines, so every id and barcode lookup
            // below finds nothing. The boolean methods return false and the DataSet methods return
            // null.
            Assert.False(oView.GetInfoByID(999));
            Assert.False(oView.GetInfoByNumber("NOPE"));
            Assert.False(oAudit.GetInfoByID(999));
            Assert.False(oAudit.GetInfoByNumber("NOPE"));
            Assert.Null(oView.GetInfoByID_View(999, "1204", ""));
            Assert.Null(oAudit.GetInfoByID_View_Sum(999, "1204", ""));
            Assert.Null(oView.GetKf_PonderationBillMain_TempList("1204", "NOPE"));
            Assert.Null(oView.GetKf_PonderationBillMain_TempList_New("1204", "tester", 1));
            Assert.Null(oView.GetMaterByBarCode_View("NOPE"));
            Assert.Null(oAudit.Get_ICInventoryByBarCodeList("NOPE", 0, 0, ""));
            Assert.False(oView.CheckQtyByBarCode(1, "1204", "NOPE", ref lWh, ref lSP, 1, ref dRel));
            // An unknown barcode sets dRel from 5 to 0.
            Assert.Equal(0, dRel);
            Assert.False(oView.CheckQtyByBarCode_WHAndSP(1, "NOPE"));
        }
    }
}
