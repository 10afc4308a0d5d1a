/*
 * Tests for the WMS scan-table control class, run against a real database file rather than mocks.
 * Each test calls TestDb.Fresh, which deletes the database file and resets the shared ClsPub user
 * fields. It then seeds rows with raw SQL through BarCode, K3Line, DueLine or TestDb.Exec, builds
 * a control with Scan or new, and calls one of its insert, check or delete methods. Results are
 * read back from the scan table through Cols, All or Count. The tests depend on that shared file
 * and those static fields, so they rely on the assembly-wide switch in TestDb.cs that disables
 * parallel test runs.
 */
using System;
using System.Data;
using DAL;
using Xunit;

namespace Tests
{
    // WMS scan table upkeep (ClsKF_PonderationBillMain_Temp_Ctl) and the procedures of 05_WMS_Ctl.sql.
    public class WmsCtlTests
    {
        /// <summary>
        /// Every helper query and most direct inserts use this name, so the tests read back exactly
        /// the table the control writes to.
        /// </summary>
        const string Temp = "KF_PonderationBillMain_Temp";

        /// <summary>
        /// Seeds one barcode archive row. sType defaults to empty, and lSrcInter to 0 for a barcode
        /// with no source bill. sCode is pasted into the SQL literal as given, so a quote must be
        /// doubled by the caller: BarCode("Q''1", ...) stores Q'1.
        /// </summary>
        static void BarCode(string sCode, long lMater, string sBatch, double dQty, string sType = "", long lSrcInter = 0)
        {
            TestDb.Exec("insert into Gy_BarCodeBill (HBarCode, HMaterID, HBatchNo, HQty, HBarCodeType, HSourceInterID) values ('"
                + sCode + "'," + lMater + ",'" + sBatch + "'," + dQty + ",'" + sType + "'," + lSrcInter + ")");
        }

        /// <summary>
        /// Seeds the K3 source table that AddNew_Source and its variants import from. lWh is the
        /// warehouse; dUnitQty and lPlanMode matter only to the production-BOM import, where PP001
        /// uses unit usage 2 and plan mode 1.
        /// </summary>
        static void K3Line(string sBillNo, string sType, long lInter, long lEntry, long lMater, double dQty, long lWh = 0, double dUnitQty = 0, long lPlanMode = 0)
        {
            TestDb.Exec("insert into K3_WMS_SourceBillEntry (HBillNo, HBillType, HInterID, HEntryID, HMaterID, HQty, HWHID, HUnitQty, HPlanMode) values ('"
                + sBillNo + "','" + sType + "'," + lInter + "," + lEntry + "," + lMater + "," + dQty + "," + lWh + "," + dUnitQty + "," + lPlanMode + ")");
        }

        // A source bill's due line in the scan table, as an import leaves it (HQty 0, HQtyMust due).
        static void DueLine(long lInter, string sBillType, long lMater, double dQtyMust, long lSrcInter, long lSrcEntry, long lWh = 0, long lSP = 0)
        {
            // The bill number is always "W" plus the inter ID, the source type is fixed at 71, and
            // the source number is "SRC" plus the source inter ID. For example, DueLine(100, ...,
            // 900, 1) gives W100 and SRC900, which is what assertions such as "3 900 SRC900"
            // check.
            TestDb.Exec("insert into " + Temp + " (HInterID, HBillNo, HBillType, HMaterID, HQty, HQtyMust, HWhID, HStockPlaceID, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo) values ("
                + lInter + ",'W" + lInter + "','" + sBillType + "'," + lMater + ",0," + dQtyMust + "," + lWh + "," + lSP + "," + lSrcInter + "," + lSrcEntry + ",'71','SRC" + lSrcInter + "')");
        }

        // The named columns of the one scan line matching sWhere, joined by spaces.
        static string Cols(string sWhere, string sCols)
        {
            // sWhere and sCols are pasted into the SQL unchanged, so callers pass ready-made
            // column lists and conditions.
            DataTable dt = TestDb.Query("select " + sCols + " from " + Temp + " where " + sWhere);
            // Zero or several matches fail the test here, so every Cols call also proves the scan
            // line is unique.
            Assert.Equal(1, dt.Rows.Count);
            // A null or empty column shows as nothing between two spaces, as in " 1 2 3 4 6 900 1"
            // for a missing HMTONo. A whole double prints without decimals, so 10 shows as "10".
            return string.Join(" ", dt.Rows[0].ItemArray);
        }

        // The named columns of the scan lines matching sWhere, in insert order: columns joined by spaces, lines by commas.
        static string All(string sWhere, string sCols)
        {
            // Ordering by HItemID is what makes expected strings such as "X2,X1" follow the order
            // the rows went in.
            DataTable dt = TestDb.Query("select " + sCols + " from " + Temp + " where " + sWhere + " order by HItemID");
            string[] a = new string[dt.Rows.Count];
            for (int i = 0; i < a.Length; i++) a[i] = string.Join(" ", dt.Rows[i].ItemArray);
            return string.Join(",", a);
        }

        static long Count(string sTable, string sWhere)
        {
            // Convert accepts whichever integer type the provider returns for count(*).
            return Convert.ToInt64(TestDb.Scalar("select count(*) from " + sTable + " where " + sWhere));
        }

        /// <summary>
        /// Builds a control with its model filled the way a scan would fill it. HBillNo follows the
        /// same "W" plus inter ID rule as DueLine, and HMaker matches the user name that Fresh
        /// sets. Fields not set here keep their defaults until a test sets them before the call.
        /// </summary>
        static ClsKF_PonderationBillMain_Temp_Ctl Scan(long lInter, string sBillType, long lMater, string sBarCode, double dQty, long lSrcInter = 0, long lSrcEntry = 0)
        {
            ClsKF_PonderationBillMain_Temp_Ctl oCtl = new ClsKF_PonderationBillMain_Temp_Ctl();
            oCtl.oModel.HInterID = lInter;
            oCtl.oModel.HBillNo = "W" + lInter;
            oCtl.oModel.HBillType = sBillType;
            oCtl.oModel.HMaterID = lMater;
            oCtl.oModel.HBarCode = sBarCode;
            oCtl.oModel.HQty = dQty;
            oCtl.oModel.HSourceInterID = lSrcInter;
            oCtl.oModel.HSourceEntryID = lSrcEntry;
            oCtl.oModel.HMaker = "tester";
            return oCtl;
        }

        [Fact]
        public void ImportedSourceBillThenScannedBarcodeGivesLineFromBarcodeArchive()
        {
            TestDb.Fresh();
            // PO001 has a single line: inter 900, entry 1, material 11, quantity 10, warehouse 3.
            K3Line("PO001", "71", 900, 1, 11, 10, 3);
            BarCode("B001", 11, "LOT1", 4);
            ClsKF_PonderationBillMain_Temp_Ctl oCtl = new ClsKF_PonderationBillMain_Temp_Ctl();
            string sReturn = "";

            // The import writes the due line into scan bill 100 (WIN001) with HQty 0 and HQtyMust
            // 10.
            Assert.True(oCtl.AddNew_Source(100, "WIN001", "1201", "PO001", "71", "0", ref sReturn), sReturn);
            Assert.Equal("10 PO001", Cols("HInterID=100 and HQty=0", "HQtyMust, HSourceBillNo"));

            // A true result means B001 has not yet been scanned for this bill and type.
            Assert.True(oCtl.IsBarCode("B001", 100, 0, "1201"));
            oCtl = Scan(100, "1201", 0, "B001", 0, 900, 1);
            oCtl.oModel.HWhID = 3;
            oCtl.oModel.HSourceBillType = "71";
            Assert.True(oCtl.AddNew_More());

            Assert.Equal("11 LOT1 4 3 PO001 WIN001", Cols("HInterID=100 and HBarCode='B001'", "HMaterID, HBatchNo, HQty, HWhID, HSourceBillNo, HBillNo"));

            // a barcode already scanned is refused, in this bill and in another bill of the same type
            Assert.False(oCtl.IsBarCode("B001", 100, 0, "1201"));
            // These are the overloads with another inter ID and with no material argument; all of
            // them refuse B001 now.
            Assert.False(oCtl.IsBarCode("B001", 101, 0, "1201"));
            Assert.False(oCtl.IsBarCode("B001", 100, "1201"));
            // A repeated AddNew_More still returns true, but the count below shows that it adds no
            // second line.
            Assert.True(oCtl.AddNew_More());
            Assert.Equal(1, Count(Temp, "HBarCode='B001'"));
        }

        [Fact]
        public void BatchBarcodeTakesDueQuantityUniqueBarcodeKeepsItsOwn()
        {
            TestDb.Fresh();
            // The bill has a due line of 10 for material 11. Neither scan below selects a source.
            DueLine(100, "24", 11, 10, 900, 1);
            BarCode("BATCH1", 11, "L1", 3);
            BarCode("U1", 11, "L2", 3, "唯一条码");
            string sReturn = "";

            Assert.True(Scan(100, "24", 11, "BATCH1", 3).AddNew(ref sReturn), sReturn);
            // U1 carries the barcode type the test name calls unique. It keeps its own 3 and still
            // gets source 900 and SRC900 from the due line.
            Assert.True(Scan(100, "24", 11, "U1", 3).AddNew(ref sReturn), sReturn);

            Assert.Equal("10", Cols("HBarCode='BATCH1'", "HQty"));
            Assert.Equal("3 900 SRC900", Cols("HBarCode='U1'", "HQty, HSourceInterID, HSourceBillNo"));

            // a weighed material's due quantity is not rounded
            DueLine(101, "24", 12, 2.5, 900, 2);
            BarCode("BATCH2", 12, "L3", 3);
            // The same rule on a due quantity of 2.5 must give exactly 2.5.
            Assert.True(Scan(101, "24", 12, "BATCH2", 3).AddNew(ref sReturn), sReturn);
            Assert.Equal("2.5", Cols("HBarCode='BATCH2'", "HQty"));
        }

        [Fact]
        public void BlueBillWithSourceRefusesBarcodesOfNoOrAnotherSourceRedBillDoesNot()
        {
            TestDb.Fresh();
            // The bill's due line points at source 900. U1 leaves the archive source at 0, U2 sets
            // 0 explicitly, and U3 sets 901.
            DueLine(100, "1201", 11, 10, 900, 1);
            BarCode("U1", 11, "L1", 2, "唯一条码");
            BarCode("U2", 11, "L2", 2, "唯一条码", 0);
            BarCode("U3", 11, "L3", 2, "唯一条码", 901);
            string sReturn = "";

            // The scan selects no source, so AddNew refuses and sets the expected message.
            Assert.False(Scan(100, "1201", 11, "U1", 2).AddNew(ref sReturn));
            Assert.Equal("有源单单据，不允许扫描无源单条码！", sReturn);
            // The scan selects 901, which is not the bill's source, so AddNew refuses. Selecting
            // 900 on the next line succeeds even though U1's archive source is 0, which shows that
            // AddNew checks the scan's selection.
            Assert.False(Scan(100, "1201", 11, "U1", 2, 901, 1).AddNew(ref sReturn));
            Assert.Equal("扫描条码源单，与所选源单不匹配！", sReturn);
            Assert.True(Scan(100, "1201", 11, "U1", 2, 900, 1).AddNew(ref sReturn), sReturn);

            // A red-flag scan of the same barcode with no source selected is accepted.
            ClsKF_PonderationBillMain_Temp_Ctl oRed = Scan(100, "1201", 11, "U1", 2);
            oRed.oModel.HRedBlueFlag = true;
            Assert.True(oRed.AddNew(ref sReturn), sReturn);
            Assert.Equal("1", Cols("HQty<>0 and HRedBlueFlag=1", "HRedBlueFlag"));

            // AddNew_Source(sQty) checks the source written in the barcode archive
            Assert.False(Scan(100, "1201", 11, "U2", 2, 900, 1).AddNew_Source(0, ref sReturn));
            Assert.Equal("有源单单据，不允许扫描无源单条码！", sReturn);
            Assert.False(Scan(100, "1201", 11, "U3", 2, 900, 1).AddNew_Source(0, ref sReturn));
            Assert.Equal("扫描条码源单，与所选源单不匹配！", sReturn);

            // Only the blue scan with source 900 and the red scan wrote lines.
            Assert.Equal(2, Count(Temp, "HQty<>0"));
        }

        [Fact]
        public void ScannedQuantityCannotPassDueQuantityNorBeNegative()
        {
            TestDb.Fresh();
            BarCode("BATCH1", 11, "L1", 20);
            TestDb.Exec("insert into " + Temp + " (HInterID, HBillType, HMaterID, HQty, HSourceInterID, HSourceEntryID, HBarCode) values (100,'24',11,4,900,1,'OLD')");
            string sReturn = "";
            double dQty;

            ClsKF_PonderationBillMain_Temp_Ctl oCtl = Scan(100, "24", 11, "BATCH1", 0, 900, 1);
            oCtl.oModel.HQtyMust = 10;
            // With a quantity of 0 and HQtyMust 10, the line gets what is left: 10 - 4 = 6.
            Assert.True(oCtl.AddNew_Source(0, ref sReturn), sReturn);
            Assert.Equal("6", Cols("HBarCode='BATCH1'", "HQty"));

            oCtl = Scan(100, "24", 11, "BATCH1", 0, 900, 1);
            oCtl.oModel.HQtyMust = 10;
            // Another 2 would bring the total to 4 + 6 + 2 = 12, which is over 10, so the scan is
            // refused.
            Assert.False(oCtl.AddNew_Source(2, ref sReturn));
            Assert.Equal("扫描数量总和不能大于实际数量！", sReturn);

            oCtl = Scan(100, "24", 11, "BATCH1", 0, 900, 1);
            oCtl.oModel.HQtyMust = 10;
            Assert.False(oCtl.AddNew_Source(-1, ref sReturn));
            Assert.Equal("输入的数量不能小于0！", sReturn);

            // Only OLD and the first BATCH1 line exist; the refused scans wrote nothing.
            Assert.Equal(2, Count(Temp, "HInterID=100"));

            // AddNew_sQty: due and source from the bill's due line (source check for unique barcodes only); none left refuses; no due line, no source
            DueLine(110, "1201", 11, 10, 900, 1);
            BarCode("U1", 11, "L2", 2, "唯一条码");
            BarCode("M12", 12, "L3", 5);
            // Bill 110 is due 10. Asking for 4 records 4, then asking for 0 records the remaining
            // 6. A third scan finds nothing left and is refused.
            Assert.True(Scan(110, "1201", 11, "BATCH1", 0).AddNew_sQty(4, ref sReturn), sReturn);
            Assert.True(Scan(110, "1201", 11, "BATCH1", 0).AddNew_sQty(0, ref sReturn), sReturn);
            Assert.False(Scan(110, "1201", 11, "BATCH1", 0).AddNew_sQty(0, ref sReturn));
            Assert.Equal("检查数量是否小于等于应收数量！", sReturn);
            // U1 is refused because the due line has a source and U1 has none in the archive.
            Assert.False(Scan(110, "1201", 11, "U1", 2).AddNew_sQty(0, ref sReturn));
            Assert.Equal("有源单单据，不允许扫描无源单条码！", sReturn);
            Assert.True(Scan(110, "1201", 12, "M12", 0, 900, 1).AddNew_sQty(3, ref sReturn), sReturn);
            Assert.Equal("11 4 900 SRC900,11 6 900 SRC900,12 3 0 ", All("HInterID=110 and HQty<>0", "HMaterID, HQty, HSourceInterID, HSourceBillNo"));

            // AddNew_CheckAdd(sQty): the same caps against the due line of the bill's material
            DueLine(120, "24", 11, 10, 950, 1);
            // This is the same rule on bill 120 (due 10, source 950): 3, then 0 takes the
            // remaining 7, then 2 more is over 10 and refused.
            Assert.True(Scan(120, "24", 11, "BATCH1", 0).AddNew_CheckAdd(3, ref sReturn), sReturn);
            Assert.True(Scan(120, "24", 11, "BATCH1", 0).AddNew_CheckAdd(0, ref sReturn), sReturn);
            Assert.False(Scan(120, "24", 11, "BATCH1", 0).AddNew_CheckAdd(2, ref sReturn));
            Assert.Equal("扫描数量总和不能大于实际数量！", sReturn);
            Assert.Equal("3 950 SRC950,7 950 SRC950", All("HInterID=120 and HQty<>0", "HQty, HSourceInterID, HSourceBillNo"));

            // a barcode with a quote in it is checked, scanned and deleted like any other
            BarCode("Q''1", 11, "L9", 2);
            dQty = 0;
            // The methods are given the raw Q'1 and must find the row stored from the doubled
            // literal.
            Assert.True(new ClsKF_PonderationBillMain_Temp_Ctl().IsBarCode("Q'1", "24", false, ref dQty, ref sReturn), sReturn);
            Assert.True(Scan(130, "24", 11, "Q'1", 2).AddNew_Source(0, ref sReturn), sReturn);
            // The instance left over from the FIFO section is reused; the barcode, bill and type
            // come in as arguments.
            Assert.False(oCtl.IsBarCode("Q'1", 130, "24"));
            Assert.True(oCtl.DeleteBill(130, "W130", "24", "Q'1"));
            Assert.Equal(0, Count(Temp, "HInterID=130"));
        }

        [Fact]
        public void AddProceduresFillLinesFromBarcodeAndSourceLineInBothCallShapes()
        {
            TestDb.Fresh();
            DueLine(100, "21", 11, 50, 900, 1, 5, 6);
            BarCode("S1", 11, "LOT1", 2);
            BarCode("S2", 11, "LOT2", 3);
            BarCode("S3", 11, "LOT3", 4);
            BarCode("C1", 11, "LOTC", 1);
            string sReturn = "";

            // h_p_KF_PonderationBillMain_Temp_Add_Sell, 10 arguments
            ClsKF_PonderationBillMain_Temp_Ctl oCtl = Scan(100, "21", 0, "S1", 0);
            oCtl.oModel.HWhID = 1; oCtl.oModel.HStockPlaceID = 2; oCtl.oModel.HSCWHID = 3; oCtl.oModel.HOutStockPlaceID = 4; oCtl.oModel.HRedBlueFlag = true;
            Assert.True(oCtl.AddNew_More(ref sReturn), sReturn);
            Assert.Equal("1 2 3 4 tester 1 2 900 SRC900", Cols("HBarCode='S1'", "HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID, HMaker, HRedBlueFlag, HQty, HSourceInterID, HSourceBillNo"));

            // the same procedure, 7 arguments (warehouse, out-warehouse, maker)
            oCtl = Scan(100, "21", 0, "S2", 0);
            oCtl.oModel.HWhID = 1; oCtl.oModel.HSCWHID = 3;
            Assert.True(oCtl.AddNew_More_Sell());
            Assert.Equal("1 0 3 tester 3 LOT2", Cols("HBarCode='S2'", "HWhID, HStockPlaceID, HSCWHID, HMaker, HQty, HBatchNo"));

            // _Add_Select: warehouse and place from the chosen source line
            Assert.True(Scan(100, "21", 0, "S3", 0, 900, 1).AddNew_More_Select(ref sReturn), sReturn);
            Assert.Equal("5 6 4 SRC900", Cols("HBarCode='S3'", "HWhID, HStockPlaceID, HQty, HSourceBillNo"));

            // _Add_Check: the given material and quantity, the barcode's batch
            Assert.True(Scan(100, "21", 11, "C1", 7).AddNew_Check(ref sReturn), sReturn);
            Assert.Equal("7 LOTC 900", Cols("HBarCode='C1'", "HQty, HBatchNo, HSourceInterID"));

            // _Add_ChangGui: a quantity of a material without barcode
            Assert.True(oCtl.AddNew_More_ChangGui(100, 11, "21", 2.5, ref sReturn), sReturn);
            Assert.Equal("2.5 5 900 W100", Cols("HBarCode='' and HBatchNo='' and HQty<>0", "HQty, HWhID, HSourceInterID, HBillNo"));

            // _Add_BatchNo / _Clear_BatchNo with 14 arguments (with HMTONo) and 13 (without)
            Assert.True(oCtl.AddNew_More_ChangGui(100, 11, 0, "MTO1", 1, 2, 3, 4, "LOTB", 900, 1, "", "21", 5, ref sReturn), sReturn);
            Assert.True(oCtl.AddNew_More_ChangGui(100, 11, 0, 1, 2, 3, 4, "LOTD", 900, 1, "", "21", 6));
            Assert.Equal("MTO1 1 2 3 4 5 900 1 SRC900", Cols("HBatchNo='LOTB'", "HMTONo, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID, HQty, HSourceInterID, HSourceEntryID, HSourceBillNo"));
            Assert.Equal(" 1 2 3 4 6 900 1", Cols("HBatchNo='LOTD'", "HMTONo, HWhID, HStockPlaceID, HSCWHID, HOutStockPlaceID, HQty, HSourceInterID, HSourceEntryID"));

            // a clear takes the quantity off the matching lines from the newest back (5 then 1, less 4: 2 left)
            Assert.True(oCtl.AddNew_More_ChangGui(100, 11, 0, "MTO1", 1, 2, 3, 4, "LOTB", 900, 1, "", "21", 1, ref sReturn), sReturn);
            Assert.True(oCtl.AddNew_Clear_ChangGui(100, 11, 0, "MTO1", 1, 2, 3, 4, "LOTB", 900, 1, "", "21", 4, ref sReturn));
            Assert.Equal("减少成功！", sReturn);
            // A single row remains, so the newest line, emptied by the clear, is deleted rather
            // than kept at 0.
            Assert.Equal("2", All("HBatchNo='LOTB'", "HQty"));
            // Clearing all 6 of LOTD removes its only line.
            Assert.True(oCtl.AddNew_Clear_ChangGui(100, 11, 0, 1, 2, 3, 4, "LOTD", 900, 1, "", "21", 6));
            Assert.Equal(0, Count(Temp, "HBatchNo='LOTD'"));
            // The clears leave the bill's due line of 50 untouched.
            Assert.Equal(1, Count(Temp, "HQty=0 and HQtyMust=50"));

            // the class's own inserts: as given (AddNew), or with due / source / warehouse and place from the bill's line of that material
            oCtl = Scan(100, "21", 11, "P1", 1);
            oCtl.oModel.HWhID = 9;
            Assert.True(oCtl.AddNew());
            Assert.True(Scan(100, "21", 11, "P2", 2).AddNew_Sell());
            Assert.True(Scan(100, "21", 11, "P3", 3, 900, 1).AddNew_Select());
            oCtl = Scan(100, "21", 11, "P4", 4, 900, 1);
            oCtl.oModel.HBatchNo = "LP4";
            Assert.True(oCtl.AddNew_Select(ref sReturn), sReturn);
            Assert.True(Scan(100, "21", 11, "P5", 5, 900, 1).AddNew_Select_Check(ref sReturn), sReturn);
            oCtl = Scan(100, "21", 11, "P6", 6);
            oCtl.oModel.HBatchNo = "LP6";
            Assert.True(oCtl.AddNew_CheckAdd(ref sReturn), sReturn);
            // The expected fields per line: P1 AddNew keeps the model (warehouse 9, no due, no
            // source). P2 AddNew_Sell and P3 AddNew_Select take due 50 and source 900/SRC900. P4,
            // the ref overload, keeps its batch but leaves the source number empty. P5
            // AddNew_Select_Check takes warehouse 5 and place 6 but no due. P6 AddNew_CheckAdd
            // takes the source and its number but no due.
            Assert.Equal("P1 1 0 9 0 0  ,P2 2 50 0 0 900 SRC900 ,P3 3 50 0 0 900 SRC900 ,P4 4 50 0 0 900  LP4,P5 5 0 5 6 900  ,P6 6 0 0 0 900 SRC900 LP6",
                All("HBarCode like 'P%'", "HBarCode, HQty, HQtyMust, HWhID, HStockPlaceID, HSourceInterID, HSourceBillNo, HBatchNo"));
            // Bill 100 has no line for material 12, and source 901 matches no line, so both calls
            // return false and nothing is written for P7.
            Assert.False(Scan(100, "21", 12, "P7", 1).AddNew_Sell());
            Assert.False(Scan(100, "21", 11, "P7", 1, 901, 1).AddNew_Select());
            Assert.Equal(0, Count(Temp, "HBarCode='P7'"));
        }

        [Fact]
        public void CheckProceduresGiveUnscannedQuantityPlacesAndStockCount()
        {
            TestDb.Fresh();
            BarCode("B1", 11, "L1", 10);
            ClsKF_PonderationBillMain_Temp_Ctl oCtl = new ClsKF_PonderationBillMain_Temp_Ctl();
            string sReturn = "";
            double dQty = 4;

            // h_p_IF_IsBarCode: the barcode's unscanned quantity
            Assert.True(oCtl.IsBarCode("B1", "1201", false, ref dQty, ref sReturn));
            Assert.Equal(4.0, dQty);
            dQty = 15;
            Assert.True(oCtl.IsBarCode("B1", "1201", false, ref dQty, ref sReturn));
            Assert.Equal("已获取未扫描数量！", sReturn);
            Assert.Equal(10.0, dQty);
            // Bill 100 now has B1 scanned in full at warehouse 1, place 2.
            TestDb.Exec("insert into " + Temp + " (HInterID, HBillType, HMaterID, HQty, HBarCode, HWhID, HStockPlaceID) values (100,'1201',11,10,'B1',1,2)");
            dQty = 1;
            // Another bill scanning B1 is refused, and dQty is set to 0.
            Assert.False(oCtl.IsBarCode("B1", "1201", false, ref dQty, ref sReturn));
            Assert.Equal("此条码已被其他单据扫描！", sReturn);
            Assert.Equal(0.0, dQty);

            // h_p_WMS_CheckBarCodeInTemp2: same place and same red/blue flag only
            Assert.False(oCtl.IsBarCode("B1", 100, 0, "1201", 1, 2, 0, 0, false));
            Assert.True(oCtl.IsBarCode("B1", 100, 0, "1201", 1, 3, 0, 0, false));
            Assert.True(oCtl.IsBarCode("B1", 100, 0, "1201", 1, 2, 0, 0, true));

            // a pack barcode is refused once scanned into the same bill; HavParentCode has no rule (always true)
            TestDb.Exec("update " + Temp + " set HBarCode_Pack='PK1'");
            Assert.False(oCtl.IsBarCode_Pack("PK1", 100, "1201"));
            Assert.True(oCtl.IsBarCode_Pack("PK1", 101, "1201"));
            Assert.True(oCtl.IsBarCode_Pack("PK2", 100, "1201"));
            Assert.True(oCtl.HavParentCode("B1", 1));

            // stock count: book lines from the inventory, then the check against the inventory
            TestDb.Exec("insert into Kf_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HBarCode, HQty) values (11,7,0,'L1','X1',3)");
            TestDb.Exec("insert into Kf_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HBarCode, HQty) values (11,7,0,'L1','X2',2)");
            TestDb.Exec("insert into Kf_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HBarCode, HQty) values (12,8,0,'L1','X3',9)");
            // The count for warehouse 7 books one line for material 11 with due 5, the sum of X1
            // and X2, and HQty 0. Warehouse 8's stock is left out.
            Assert.True(oCtl.AddNew_CheckStock(200, "PD001", "CS", 7, 0, ref sReturn), sReturn);
            Assert.Equal("11 5 0 L1 PD001", Cols("HInterID=200", "HMaterID, HQtyMust, HQty, HBatchNo, HBillNo"));
            Assert.True(oCtl.IsCheckStock_ICInventory(200));
            // X2 drops to 1, so the inventory totals 4 against the booked 5 and the check fails.
            TestDb.Exec("update Kf_ICInventory set HQty=1 where HBarCode='X2'");
            Assert.False(oCtl.IsCheckStock_ICInventory(200));
        }

        [Fact]
        public void DeletesRemoveWhatTheyNameAndCheckedBillIsNotUndone()
        {
            TestDb.Fresh();
            // Bill 300 has no checker and bill 301 has one; the test expects that field to decide
            // whether an undo is allowed.
            foreach (string s in new[] { "300,'WIN300','1201',null", "301,'WIN301','1201','boss'" })
            {
                TestDb.Exec("insert into Kf_ICStockBillMain (HInterID, HBillNo, HBillType, HChecker) values (" + s + ")");
            }
            // Each bill gets one row in each of four tables, which gives the counts of 0 and 4
            // asserted below.
            foreach (long l in new long[] { 300, 301 })
            {
                TestDb.Exec("insert into Kf_ICStockBillSub (HInterID, HEntryID, HMaterID, HQty) values (" + l + ",1,11,5)");
                TestDb.Exec("insert into Kf_ICStockBillSub_WMS (HInterID, HEntryID, HBillType) values (" + l + ",1,'1201')");
                TestDb.Exec("insert into " + Temp + " (HInterID, HBillType, HMaterID, HQty, HBarCode) values (" + l + ",'1201',11,5,'B" + l + "')");
            }
            ClsKF_PonderationBillMain_Temp_Ctl oCtl = new ClsKF_PonderationBillMain_Temp_Ctl();
            string sMsg = "";

            // The undo of 300 removes its rows from all four tables.
            Assert.True(oCtl.DeleteICStockBillAndWMS(300, "WIN300", "1201", ref sMsg), sMsg);
            Assert.Equal("撤销成功！", sMsg);
            Assert.Equal(0, Count("Kf_ICStockBillMain", "HInterID=300") + Count("Kf_ICStockBillSub", "HInterID=300") + Count("Kf_ICStockBillSub_WMS", "HInterID=300") + Count(Temp, "HInterID=300"));
            // Bill 301 is refused with the expected message, and all four of its rows stay.
            Assert.False(oCtl.DeleteICStockBillAndWMS(301, "WIN301", "1201", ref sMsg));
            Assert.Equal("单据已审核，不能撤销！", sMsg);
            Assert.Equal(4, Count("Kf_ICStockBillMain", "HInterID=301") + Count("Kf_ICStockBillSub", "HInterID=301") + Count("Kf_ICStockBillSub_WMS", "HInterID=301") + Count(Temp, "HInterID=301"));
            Assert.False(oCtl.DeleteICStockBillAndWMS(302, "WIN302", "1201", ref sMsg));
            Assert.Equal("单据不存在！", sMsg);

            // the class's own statements on the WMS table and the FIFO list
            Assert.True(oCtl.ModifyByID(1));
            // The test expects false while 301 still has its WMS sub row, and true once
            // DeleteByICStockBill has removed it.
            Assert.False(oCtl.IsSourceBill(301, "1201"));
            Assert.True(oCtl.DeleteByICStockBill(301, "1201"));
            Assert.True(oCtl.IsSourceBill(301, "1201"));
            TestDb.Exec("insert into Kf_ICInventory_FIFO_Tmp (HInterID, HBillType, HMaterID) values (301,'24',11)");
            Assert.True(oCtl.DeleteFIFOByInterID(301, "24"));
            Assert.Equal(1L, Convert.ToInt64(TestDb.Scalar("select HlineStatus from Kf_ICInventory_FIFO_Tmp")));
            DueLine(301, "1201", 11, 5, 900, 1);
            TestDb.Exec("insert into " + Temp + " (HInterID, HBillType, HMaterID, HQty, HSourceInterID, HSourceEntryID) values (301,'1201',11,5,900,1)");
            Assert.True(oCtl.DeleteByInterIDAndSource(301, 11, 0, "", 900, 1, "1201"));
            Assert.Equal(2, Count(Temp, "HInterID=301"));

            // scan-line deletes: a barcode of a bill and type; a bill's type; a source line's lines of a type; one bill line; a whole bill
            foreach (string s in new[] { "302,'1201','X1',0", "302,'1201','X2',0", "302,'24','X1',0", "303,'1201','X1',910", "303,'24','X3',910", "303,'1201','X4',0" })
            {
                // Every row gets quantity 1, source entry 1 and bill number W303. Only the inter
                // ID, type, barcode and source inter ID differ.
                TestDb.Exec("insert into " + Temp + " (HInterID, HBillType, HBarCode, HSourceInterID, HSourceEntryID, HQty, HBillNo) values (" + s + ",1,1,'W303')");
            }
            // Only X1 of type 1201 in bill 302 is removed. X2 and the type-24 X1 remain, in insert
            // order.
            Assert.True(oCtl.DeleteByBarCode(302, "X1", "1201"));
            Assert.Equal("X2,X1", All("HInterID=302", "HBarCode"));
            Assert.True(oCtl.UpDateByRelationInterID(302, "1201"));
            Assert.Equal("X2", All("HRelationInterID=1", "HBarCode"));
            // This removes bill 302's type-24 line, leaving X2.
            Assert.True(oCtl.DeleteByInterID(302, "24"));
            Assert.Equal("X2", All("HInterID=302", "HBarCode"));
            // These arguments are source 910, entry 1, type 1201. Only 303's X1 matches them; X3
            // is type 24 and X4 has source 0.
            Assert.True(oCtl.DeleteByInterID(910, 1, "1201"));
            Assert.Equal("X3,X4", All("HInterID=303", "HBarCode"));
            // DeleteBill removes X3, then DeleteBillList(302) removes X2, so only X4 is left
            // across both bills.
            Assert.True(oCtl.DeleteBill(303, "W303", "24", "X3"));
            Assert.True(oCtl.DeleteBillList(302));
            Assert.Equal("X4", All("HInterID>=302", "HBarCode"));
        }

        [Fact]
        public void SourceBillImportsCopyLinesOnceAndBuildFifoList()
        {
            TestDb.Fresh();
            K3Line("PO001", "71", 900, 1, 11, 10, 3);
            K3Line("PO001", "71", 900, 2, 12, 5, 3);
            // PP001 is due 20, with unit usage 2 and plan mode 1. CLD01 is the bill's own source
            // line: 8 due, 3 already related.
            K3Line("PP001", "88", 950, 1, 13, 20, 3, 2, 1);
            TestDb.Exec("insert into WMS_SourceBillEntry (HBillNo, HBillType, HInterID, HEntryID, HMaterID, HQty, HRelationQty) values ('CLD01','1101',960,1,11,8,3)");
            ClsKF_PonderationBillMain_Temp_Ctl oCtl = new ClsKF_PonderationBillMain_Temp_Ctl();
            string sReturn = "";

            // from K3 (copied to the local source table first)
            Assert.True(oCtl.AddNew_Source(100, "WIN100", "1201", "PO001", "71", "1", ref sReturn), sReturn);
            Assert.Equal(2, Count(Temp, "HInterID=100 and HQty=0 and HRedBlueFlag=1 and HSourceInterID=900"));
            Assert.Equal(2, Count("WMS_SourceBillEntry", "HBillNo='PO001'"));
            // Importing PO001 a second time, into another bill, is refused.
            Assert.False(oCtl.AddNew_Source(101, "WIN101", "1201", "PO001", "71", "0", ref sReturn));
            Assert.Equal("您扫描的源单已经被关联！不能再次操作！", sReturn);
            Assert.False(oCtl.AddNew_Source(101, "WIN101", "1201", "PO999", "71", "0", ref sReturn));
            Assert.Equal("输入源单信息不准确，请输入较完整的单据号！", sReturn);
            K3Line("PO''02", "71", 901, 1, 11, 7, 3);
            // K3Line stored PO'02 from a doubled quote; the import is given the raw number and
            // must still find it.
            Assert.True(oCtl.AddNew_Source(101, "WIN101", "1201", "PO'02", "71", "0", ref sReturn), sReturn);
            Assert.Equal("7 PO'02", Cols("HInterID=101", "HQtyMust, HSourceBillNo"));

            // production BOM complement: plan mode must match; due = unit usage x sets
            Assert.False(oCtl.AddNew_Source_MateOut(102, "MO102", "1204", "PP001", "88", "0", "tester", 3, 2, ref sReturn));
            Assert.Equal("您所选计划模式不对，或扫描的源单已经被关联！不能再次操作！", sReturn);
            Assert.True(oCtl.AddNew_Source_MateOut(102, "MO102", "1204", "PP001", "88", "0", "tester", 3, 1, ref sReturn), sReturn);
            Assert.Equal("6", Cols("HInterID=102", "HQtyMust"));

            // own source bills: all of it, or (purchase) what is not yet related
            Assert.True(oCtl.AddNew_Source_CLD(110, "B110", "1101", "CLD01", "1101", "0", ref sReturn), sReturn);
            Assert.Equal("8", Cols("HInterID=110", "HQtyMust"));
            Assert.True(oCtl.AddNew_Source_CLD_CG(111, "B111", "1101", "CLD01", "1101", "0", ref sReturn), sReturn);
            Assert.Equal("5", Cols("HInterID=111", "HQtyMust"));
            Assert.False(oCtl.AddNew_Source_CLD(112, "B112", "1101", "CLD99", "1101", "0", ref sReturn));
            Assert.Equal("输入源单信息不准确，请输入较完整的单据号！", sReturn);

            // change box: K3 lines, related to the old bill
            Assert.True(oCtl.AddNew_Source_ChangeBox(120, "CB120", "CB", "PO001", "71", "0", 100, "WIN100", "tester", ref sReturn), sReturn);
            Assert.Equal(2, Count(Temp, "HInterID=120 and HRelationInterID=100 and HRelationBillNo='WIN100'"));

            // FIFO lists: the source materials' stock barcodes in the warehouse, and a no-stock row (HQty 0) per source line
            TestDb.Exec("insert into Kf_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HBarCode, HQty) values (11,3,1,'LOT1','F1',4)");
            TestDb.Exec("insert into Kf_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HBarCode, HQty) values (11,3,1,'LOT2','F2',6)");
            TestDb.Exec("insert into Kf_ICInventory (HMaterID, HWHID, HSPID, HBatchNo, HBarCode, HQty) values (11,4,1,'LOT3','F3',6)");
            Assert.True(oCtl.AddNew_Source_FIFO(130, "FO130", "24", "PO001", "71", 3, "0", ref sReturn), sReturn);
            // The list has two barcode rows for source entry 1 (F1 and F2), each carrying that
            // line's due of 10. It also has one no-stock row for each of PO001's two lines.
            Assert.Equal(2, Count("Kf_ICInventory_FIFO_Tmp", "HInterID=130 and HSumQtyMust=10 and HSourceEntryID=1 and HQty>0"));
            Assert.Equal(2, Count("Kf_ICInventory_FIFO_Tmp", "HInterID=130 and HQty=0 and HBarCode='' and HWHID=3"));
            Assert.False(oCtl.AddNew_Source_FIFO(131, "FO131", "24", "PO999", "71", 3, "0", ref sReturn));

            // a barcode scan takes the list's barcode row, capped at its stock; a quantity scan the source line's row (due and source)
            ClsKF_PonderationBillMain_Temp_Ctl oFifo = Scan(130, "24", 11, "F1", 9);
            oFifo.oModel.HBatchNo = "LOT1";
            Assert.True(oFifo.AddNew_FIFO(ref sReturn), sReturn);
            Assert.Equal("4 3 1 10 900", Cols("HInterID=130 and HBarCode='F1'", "HQty, HWhID, HStockPlaceID, HQtyMust, HSourceInterID"));
            oFifo = Scan(130, "24", 11, "", 0);
            oFifo.oModel.HBillNo = "FO130"; oFifo.oModel.HWhID = 3; oFifo.oModel.HBatchNo = "LOT1";
            Assert.True(oFifo.AddNew_sQty_FIFO("", ref sReturn), sReturn);
            Assert.Equal("10 900 1 71 PO001", Cols("HInterID=130 and HBarCode=''", "HQty, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo"));

            // the list and its check answer for the barcode rows only: a batch not on the list is still refused
            ClsKF_PonderationBillMain_Temp_View oView = new ClsKF_PonderationBillMain_Temp_View();
            // The list returns two rows, and the check passes while the scans match it. A line for
            // X9 with no batch then makes the check fail with the expected message.
            Assert.Equal(2, oView.GetInfoByID_View_Sub_FIFO(130, "24", "").Tables[0].Rows.Count);
            Assert.True(oView.CheckICInventory_FIFO_Tmp(130, "24", ref sReturn), sReturn);
            Assert.True(Scan(130, "24", 11, "X9", 1).AddNew());
            Assert.False(oView.CheckICInventory_FIFO_Tmp(130, "24", ref sReturn));
            Assert.Equal("扫描的批次不在先进先出清单中，请先出早批次！", sReturn);

            // own source bill: the list goes under the scan bill of that number and type
            Assert.True(oCtl.AddNew_Source_CLD(140, "FO140", "24", "CLD01", "1101", "0", ref sReturn), sReturn);
            // CLD01 has one line for material 11, so the list has three rows: F1, F2 and one
            // no-stock row, each with due 8.
            Assert.True(oCtl.AddNew_Source_FIFO_CLD(140, "FO140", "24", "CLD01", "1101", 3, "0", ref sReturn), sReturn);
            Assert.Equal(3, Count("Kf_ICInventory_FIFO_Tmp", "HInterID=140 and HBillNo='FO140' and HSumQtyMust=8"));
            oFifo = Scan(140, "24", 11, "F2", 6);
            oFifo.oModel.HBatchNo = "LOT2";
            Assert.True(oFifo.AddNew_FIFO(ref sReturn), sReturn);
            oFifo = Scan(140, "24", 11, "", 0);
            oFifo.oModel.HBillNo = "FO140"; oFifo.oModel.HWhID = 3;
            // An empty quantity string records the source line's due of 8, and "2.5" records 2.5.
            Assert.True(oFifo.AddNew_sQty_FIFO("", ref sReturn), sReturn);
            Assert.True(oFifo.AddNew_sQty_FIFO("2.5", ref sReturn), sReturn);
            // No list row matches material 11 and batch at place 2, so the scan is refused with
            // the expected message.
            oFifo.oModel.HStockPlaceID = 2;
            Assert.False(oFifo.AddNew_sQty_FIFO("", ref sReturn));
            Assert.Equal("物料、批次、仓位没有对应上，重新扫描！", sReturn);
            // F2 keeps place 1 from its list row, while the two quantity scans have place 0. All
            // three lines carry source 960.
            Assert.Equal("6 1 960 F2,8 0 960 ,2.5 0 960 ", All("HInterID=140 and HQty<>0", "HQty, HStockPlaceID, HSourceInterID, HBarCode"));
        }
    }
}
