using System;
using System.Data;
using System.Linq;
using DAL;
using Pub_Class;
using Xunit;

namespace Tests
{
    // Feeding error-proofing bill, plan price bill, quality status temp, product-in bill, process exchange card.
    public class BillTests
    {
        #region 上料防错单

        // Card 100 has process lines 1 and 2; feeding bill iID is on card line iCardEntry, with two fed lines (3 + 4.5).
        private static void AddFeedingBill(long iID, long iCardEntry)
        {
            // Status 1 is unchecked; checking sets 2. The card is always 100 and the material
            // always 11.
            TestDb.Exec("insert into Sc_MaterToSourceBillMain (HInterID,HBillNo,HDate,HBillStatus,HProcExchInterID,HProcExchEntryID,HProcExchBillNo,HMaterID) values ("
                + iID + ",'SL" + iID + "','2026-03-01',1,100," + iCardEntry + ",'PC001',11)");
            TestDb.Exec("insert into Sc_MaterToSourceBillSub (HInterID,HEntryID,HMaterID,HQty,HBarCode) values (" + iID + ",1,11,3,'M1')");
            TestDb.Exec("insert into Sc_MaterToSourceBillSub (HInterID,HEntryID,HMaterID,HQty,HBarCode) values (" + iID + ",2,12,4.5,'M2')");
        }

        /// <summary>
        /// Entry 1 has process number 20 and entry 2 has 10, so displays that sort by process
        /// number reverse the entry order. Every line also gets its own distinct dates, so a date
        /// copied from the wrong line is caught.
        /// </summary>
        private static void AddCard(long iID, string sBillNo, long iOrg)
        {
            TestDb.Exec("insert into Sc_ProcessExchangeBillMain (HInterID,HBillNo,HPRDORGID,HMaterID,HPlanQty) values (" + iID + ",'" + sBillNo + "'," + iOrg + ",11,100)");
            TestDb.Exec("insert into Sc_ProcessExchangeBillSub (HInterID,HEntryID,HProcNo,HProcID,HQty,HPlanBeginDate,HPlanEndDate,HRelBeginDate,HRelEndDate) values ("
                + iID + ",1,20,2,100,'2026-03-03','2026-03-04','2026-03-05','2026-03-06')");
            TestDb.Exec("insert into Sc_ProcessExchangeBillSub (HInterID,HEntryID,HProcNo,HProcID,HQty,HPlanBeginDate,HPlanEndDate,HRelBeginDate,HRelEndDate) values ("
                + iID + ",2,10,1,100,'2026-03-01','2026-03-02','2026-03-07','2026-03-08')");
        }

        private static double CardRelationQty(long iEntry)
        {
            // This reads card 100 only.
            return ClsPub.isDoule(TestDb.Scalar("select HRelationQty from Sc_ProcessExchangeBillSub where HInterID=100 and HEntryID=" + iEntry));
        }

        [Fact]
        public void FeedingBillShowCheckAbandonCheckAndDelete()
        {
            TestDb.Fresh();
            AddCard(100, "PC001", 1);
            AddFeedingBill(1, 2);
            ClsSc_MESMaterToSourceBill oBill = new ClsSc_MESMaterToSourceBill();
            string sReturn = "";

            Assert.True(oBill.ShowBill(1, ref sReturn));
            Assert.Equal("SL1", oBill.omodel.HBillNo);
            Assert.Equal(2, oBill.omodel.HProcExchEntryID);
            Assert.Equal(new[] { "M1", "M2" }, oBill.DetailColl.ConvertAll(o => o.HBarCode).ToArray());
            Assert.Equal(4.5, oBill.DetailColl[1].HQty);

            Assert.True(oBill.CheckBill(1, ref sReturn), sReturn);
            DataTable oMain = TestDb.Query("select HBillStatus,HChecker,HCheckDate from Sc_MaterToSourceBillMain where HInterID=1");
            Assert.Equal(2L, ClsPub.isLong(oMain.Rows[0]["HBillStatus"]));
            Assert.Equal("tester", oMain.Rows[0]["HChecker"]);
            Assert.NotEqual(DateTime.MinValue, ClsPub.isDate(oMain.Rows[0]["HCheckDate"]));
            // Checking adds the fed quantities, 3 + 4.5 = 7.5, to the card line the bill points
            // at. The other line stays at 0.
            Assert.Equal(7.5, CardRelationQty(2));
            Assert.Equal(0, CardRelationQty(1));

            Assert.True(oBill.AbandonCheck(1, ref sReturn), sReturn);
            oMain = TestDb.Query("select HBillStatus,HChecker,HCheckDate from Sc_MaterToSourceBillMain where HInterID=1");
            Assert.Equal(1L, ClsPub.isLong(oMain.Rows[0]["HBillStatus"]));
            // Abandoning the check clears the checker to an empty string and the check date to
            // null, and takes the 7.5 back off the card line.
            Assert.Equal("", oMain.Rows[0]["HChecker"]);
            Assert.Equal(DBNull.Value, oMain.Rows[0]["HCheckDate"]);
            Assert.Equal(0, CardRelationQty(2));

            Assert.True(oBill.DeleteBill(1, ref sReturn), sReturn);
            Assert.Equal(0L, TestDb.Scalar("select count(*) from Sc_MaterToSourceBillMain where HInterID=1"));
            Assert.Equal(0L, TestDb.Scalar("select count(*) from Sc_MaterToSourceBillSub where HInterID=1"));
        }

        [Fact]
        public void FeedingBillControlsRefuseAndLeaveTheBillAsItWas()
        {
            TestDb.Fresh();
            AddCard(100, "PC001", 1);
            AddFeedingBill(1, 2);
            AddFeedingBill(2, 9);
            string sReturn = "";

            // 审核：两张单审核后流转卡行的关联数量相加；第二张单的流转卡行不存在，审核被拒并回滚
            ClsSc_MESMaterToSourceBill oBill1 = new ClsSc_MESMaterToSourceBill();
            Assert.True(oBill1.ShowBill(1, ref sReturn));
            Assert.True(oBill1.CheckBill(1, ref sReturn), sReturn);
            ClsSc_MESMaterToSourceBill oBill2 = new ClsSc_MESMaterToSourceBill();
            Assert.True(oBill2.ShowBill(2, ref sReturn));
            Assert.False(oBill2.CheckBill(2, ref sReturn));
            Assert.Equal("对应的流转卡工序不存在！", sReturn);
            Assert.Equal(1L, TestDb.Scalar("select HBillStatus from Sc_MaterToSourceBillMain where HInterID=2"));

            // 审核、反审核的是所给的单据，不是此对象显示过的单据
            AddFeedingBill(3, 1);
            Assert.True(oBill2.CheckBill(3, ref sReturn), sReturn);
            Assert.Equal(7.5, CardRelationQty(1));
            Assert.True(oBill2.AbandonCheck(3, ref sReturn), sReturn);
            Assert.Equal(0, CardRelationQty(1));

            // 删除：已审核的单据被删除控制拒绝，数据仍在
            Assert.False(new ClsSc_MESMaterToSourceBill().DeleteBill(1, ref sReturn));
            Assert.Equal("单据已审核，不能删除！", sReturn);
            Assert.Equal(2L, TestDb.Scalar("select count(*) from Sc_MaterToSourceBillSub where HInterID=1"));

            // 反审核：分录已被引用时拒绝并回滚，单据仍是已审核，流转卡行的关联数量不变
            TestDb.Exec("update Sc_MaterToSourceBillSub set HRelationQty=1 where HInterID=1 and HEntryID=2");
            Assert.False(oBill1.AbandonCheck(1, ref sReturn));
            Assert.Equal("单据已被引用，不能反审核！", sReturn);
            Assert.Equal(2L, TestDb.Scalar("select HBillStatus from Sc_MaterToSourceBillMain where HInterID=1"));
            // The refused abandon is rolled back, so the card line keeps the 7.5 added when bill 1
            // was checked.
            Assert.Equal(7.5, CardRelationQty(2));
        }

        #endregion

        #region 计划单价单、生产质量状态临时表

        [Fact]
        public void PlanPriceBillAddShowModify()
        {
            TestDb.Fresh();
            string sReturn = "";
            ClsSc_PlanPriceBill oFirst = new ClsSc_PlanPriceBill();
            oFirst.omodel.HBillNo = "JH001";
            oFirst.omodel.HDate = new DateTime(2026, 3, 5);
            Assert.True(oFirst.AddBill(ref sReturn), sReturn);

            ClsSc_PlanPriceBill oBill = new ClsSc_PlanPriceBill();
            oBill.omodel.HBillNo = "JH002";
            oBill.omodel.HDate = new DateTime(2026, 3, 6);
            oBill.omodel.HPicNo = "P-1";
            oBill.omodel.HMaterID = 11;
            oBill.omodel.HPrice = 12.5;
            oBill.omodel.HLag = 0.25;
            oBill.omodel.HPrice_PO = 3;
            oBill.omodel.HUser = "张三";
            Assert.True(oBill.AddBill(ref sReturn), sReturn);
            // AddBill gives each new bill the next interior ID.
            Assert.Equal(oFirst.omodel.HInterID + 1, oBill.omodel.HInterID);

            ClsSc_PlanPriceBill oShow = new ClsSc_PlanPriceBill();
            Assert.True(oShow.ShowBill(oBill.omodel.HInterID, ref sReturn));
            Assert.Equal("JH002", oShow.omodel.HBillNo);
            Assert.Equal(new DateTime(2026, 3, 6), oShow.omodel.HDate);
            Assert.Equal(12.5, oShow.omodel.HPrice);
            Assert.Equal(0.25, oShow.omodel.HLag);
            Assert.Equal("张三", oShow.omodel.HUser);
            // HMaker is never set on the model; AddBill fills it with the current user, which the
            // tests see as tester.
            Assert.Equal("tester", oShow.omodel.HMaker);

            oShow.omodel.HPrice = 13;
            oShow.omodel.HPrice_PO = 4.5;
            oShow.omodel.HUser = "李四";
            oShow.omodel.HUpDater = "tester";
            oShow.omodel.HUpDateDate = "2026-03-07";
            Assert.True(oShow.ModifyBill(oShow.omodel.HInterID, ref sReturn), sReturn);
            ClsSc_PlanPriceBill oAgain = new ClsSc_PlanPriceBill();
            Assert.True(oAgain.ShowBill(oBill.omodel.HInterID, ref sReturn));
            Assert.Equal(13, oAgain.omodel.HPrice);
            Assert.Equal(4.5, oAgain.omodel.HPrice_PO);
            Assert.Equal("李四", oAgain.omodel.HUser);
            // HDate was not changed before ModifyBill, so it must come back unchanged.
            Assert.Equal(new DateTime(2026, 3, 6), oAgain.omodel.HDate);
        }

        // The bill date is written in the user's culture (2026/3/5 in zh-CN); a where clause on it, ISO or as the
        // query form's date picker writes it, finds it as a date, and the bills sort by date.
        [Fact]
        public void PlanPriceBillIsFoundByItsDateInIsoOrTheDatePickersText()
        {
            TestDb.Fresh();
            // CurrentCulture belongs to the thread, and the test runner reuses threads, so the old
            // culture is put back in the finally block even when an assert fails.
            System.Globalization.CultureInfo oCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("zh-CN");
            try
            {
                string sReturn = "";
                // December is added before March on purpose. Insertion order would put JH12 first,
                // and so would text order ("2026/12/1" sorts before "2026/3/5"), so "JH3,JH12"
                // passes only if HDate sorts as a date.
                foreach (DateTime dDate in new[] { new DateTime(2026, 12, 1), new DateTime(2026, 3, 5) })
                {
                    ClsSc_PlanPriceBill oBill = new ClsSc_PlanPriceBill();
                    oBill.omodel.HBillNo = "JH" + dDate.Month;
                    oBill.omodel.HDate = dDate;
                    Assert.True(oBill.AddBill(ref sReturn), sReturn);
                }
                Func<string, string> BillNos = sWhere => string.Join(",", TestDb.Query("select HBillNo from Sc_PlanPriceBillMain " + sWhere).Rows.Cast<DataRow>().Select(r => r[0]));
                Assert.Equal("JH12", BillNos("where HDate >= '2026-06-01'"));
                // In zh-CN, ToShortDateString gives "2026/6/1", the text the query form's date
                // picker writes into the where clause.
                Assert.Equal("JH12", BillNos("where HDate >= '" + new DateTime(2026, 6, 1).ToShortDateString() + "'"));
                Assert.Equal("JH3", BillNos("where HDate = '" + new DateTime(2026, 3, 5).ToShortDateString() + "'"));
                Assert.Equal("JH3,JH12", BillNos("order by HDate"));
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = oCulture; }
        }

        [Fact]
        public void QualityStatusTmpAddShowModify()
        {
            TestDb.Fresh();
            string sReturn = "";
            DAL.ClsSc_ICMOBillQualityStatus_Tmp oBill = new DAL.ClsSc_ICMOBillQualityStatus_Tmp();
            oBill.omodel.HReportEntryID = 2;
            oBill.omodel.HReportType = 1;
            oBill.omodel.HBadReasonID = 5;
            // The apostrophe checks that the barcode is quoted correctly on the way in and comes
            // back intact.
            oBill.omodel.HBarCode = "BC'1";
            oBill.omodel.HSourceBillNo = "MO001";
            oBill.omodel.HSourceBillType = "85";
            oBill.omodel.HSourceInterID = 500;
            oBill.omodel.HSplitNO = "S1";
            Assert.True(oBill.AddBill(ref sReturn), sReturn);
            // On a fresh database the first interior ID is 1.
            Assert.Equal(1, oBill.omodel.HInterID);

            DAL.ClsSc_ICMOBillQualityStatus_Tmp oShow = new DAL.ClsSc_ICMOBillQualityStatus_Tmp();
            Assert.True(oShow.ShowBill(1, ref sReturn));
            // AddBill fills the bill type; it is never set on the model.
            Assert.Equal("3723", oShow.omodel.HBillType);
            Assert.Equal("BC'1", oShow.omodel.HBarCode);
            Assert.Equal(5, oShow.omodel.HBadReasonID);
            Assert.Equal("tester", oShow.omodel.HMaker);
            Assert.Equal(DateTime.Today, oShow.omodel.HMakeDate.Date);

            oShow.omodel.HBadReasonID = 0;
            oShow.omodel.HWasterReasonID = 7;
            oShow.omodel.HRelationBillNo = "RK001";
            Assert.True(oShow.ModifyBill(1, ref sReturn), sReturn);
            DAL.ClsSc_ICMOBillQualityStatus_Tmp oAgain = new DAL.ClsSc_ICMOBillQualityStatus_Tmp();
            Assert.True(oAgain.ShowBill(1, ref sReturn));
            // A reason set back to 0 is stored as 0. HSplitNO, left alone, keeps its value from
            // AddBill.
            Assert.Equal(0, oAgain.omodel.HBadReasonID);
            Assert.Equal(7, oAgain.omodel.HWasterReasonID);
            Assert.Equal("RK001", oAgain.omodel.HRelationBillNo);
            Assert.Equal("S1", oAgain.omodel.HSplitNO);
        }

        #endregion

        #region 产品入库单

        // Production order 500 line 1 (material 11, K3 workshop 7) in K3 and in this system.
        private static void AddProductionOrder()
        {
            // The material's unit 3 becomes the entry's HUnitID, and the order's department 7 is
            // the K3 workshop.
            TestDb.Exec("insert into K3_Material (HItemID,HNumber,HName,HUnitID) values (11,'01.001','成品',3)");
            TestDb.Exec("insert into K3_ICMOBillMain (HInterID,HBillNo,HDeptID) values (500,'MO001',7)");
            TestDb.Exec("insert into K3_ICMOBillSub (HInterID,HEntryID,HMaterID,HQty) values (500,1,11,100)");
            TestDb.Exec("insert into Sc_ICMOBillSub (HInterID,HEntryID,HMaterID,HQty) values (500,1,11,100)");
        }

        private static void Scan(long iInterID, string sBarCode, double dQty)
        {
            TestDb.Exec("insert into KF_PonderationBillMain_Temp (HInterID,HBillType,HMaterID,HWhID,HBatchNo,HBarCode,HQty,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo) values ("
                + iInterID + ",'1202',11,2,'B1','" + sBarCode + "'," + dQty + ",500,1,'85','MO001')");
        }

        private static ClsKf_ProductInBill NewProductIn(long iInterID)
        {
            ClsKf_ProductInBill oBill = new ClsKf_ProductInBill();
            oBill.omodel.HInterID = iInterID;
            oBill.omodel.HBillNo = "PI" + iInterID;
            oBill.omodel.HDate = new DateTime(2026, 3, 5);
            oBill.omodel.HMaker = "tester";
            oBill.omodel.HDeptID = 5;
            oBill.omodel.HWHID = 2;
            oBill.omodel.HBillerID = 16;
            return oBill;
        }

        private static object MesOrderQty() { return Value("select HStockInQty from Sc_ICMOBillSub where HInterID=500"); }

        private static object K3OrderQty() { return Value("select HStockInQty from K3_ICMOBillSub where HInterID=500"); }

        private static object Value(string sSQL)
        {
            DataTable oTable = TestDb.Query(sSQL);
            return oTable.Rows.Count == 0 ? null : oTable.Rows[0][0];
        }

        [Fact]
        public void ProductInBillFromScannedLinesIsSavedCheckedAndHandedToK3()
        {
            TestDb.Fresh();
            AddProductionOrder();
            // 导入生产任务单的两行应扫行（HQty 0），只有扫描行成为分录
            TestDb.Exec("insert into K3_WMS_SourceBillEntry (HBillNo,HBillType,HInterID,HEntryID,HMaterID,HWHID,HBatchNo,HQty) values ('MO001','85',500,1,11,2,'B1',50),('MO001','85',500,2,11,2,'B1',20)");
            string sImport = "";
            Assert.True(new ClsKF_PonderationBillMain_Temp_Ctl().AddNew_Source(900, "PI900", "1202", "MO001", "85", "0", ref sImport), sImport);
            // The K3 current year and period are copied onto the saved bill as HYear and HPeriod.
            TestDb.Exec("insert into K3_SystemProfile (HCategory,HKey,HValue) values ('IC','CurrentYear','2026'),('IC','CurrentPeriod','3')");
            Scan(900, "BC1", 30);
            Scan(900, "BC2", 20);
            Scan(901, "BC3", 5);
            string sReturn = "";

            Assert.True(NewProductIn(900).AddBill_PDA(ref sReturn), sReturn);

            ClsKf_ProductInBill oShow = new ClsKf_ProductInBill();
            Assert.True(oShow.ShowBill(900, ref sReturn));
            Assert.Equal(2, oShow.omodel.HBillStatus);
            Assert.Equal("tester", oShow.omodel.HChecker);
            Assert.Equal(2026, oShow.omodel.HYear);
            Assert.Equal(3, oShow.omodel.HPeriod);
            Assert.Equal(2, oShow.DetailColl.Count);
            Assert.Equal(new double[] { 30, 20 }, oShow.DetailColl.ConvertAll(o => o.HQty).ToArray());
            Assert.Equal(new long[] { 1, 2 }, oShow.DetailColl.ConvertAll(o => o.HEntryID).ToArray());
            Assert.Equal(3, oShow.DetailColl[0].HUnitID);
            // The MES order line's stocked-in quantity is the sum of the scanned lines, 30 + 20 =
            // 50.
            Assert.Equal(50.0, MesOrderQty());

            DataTable oK3 = TestDb.Query("select HBillNo,HStatus,HCheckerID,HStockFlag,HDeptID from K3_ProductInBillMain where HInterID=900");
            Assert.Equal("PI900", oK3.Rows[0]["HBillNo"]);
            Assert.Equal(1L, oK3.Rows[0]["HStatus"]);
            // The K3 checker is the bill's HBillerID, 16.
            Assert.Equal(16L, oK3.Rows[0]["HCheckerID"]);
            Assert.Equal(1L, oK3.Rows[0]["HStockFlag"]);
            // The K3 department is the production order's workshop 7, not the bill's HDeptID 5.
            Assert.Equal(7L, oK3.Rows[0]["HDeptID"]);
            Assert.Equal(2L, Value("select count(*) from K3_ProductInBillSub where HInterID=900"));
            Assert.Equal(50.0, Value("select sum(HQty) from K3_ProductInBillSub where HInterID=900"));
            Assert.Equal(50.0, Value("select HQty from K3_ICInventory where HMaterID=11 and HWHID=2 and HBatchNo='B1'"));
            Assert.Equal(50.0, K3OrderQty());

            // 扫描条码记入WMS即时库存；即时库存按物料、仓库、批次汇总
            Assert.Equal(30.0, Value("select HQty from Kf_ICInventory where HBarCode='BC1' and HMaterID=11 and HWHID=2 and HBatchNo='B1'"));
            // This is a stock row with zero quantity. CheckStockQty counts it as no stock, and
            // stock kept in another warehouse does not count either.
            TestDb.Exec("insert into Kf_ICInventory (HMaterID,HWHID,HBatchNo,HBarCode,HQty) values (11,2,'B0','BC9',0)");
            Assert.True(oShow.CheckStockQty(11, 2, "B1"));
            Assert.False(oShow.CheckStockQty(11, 2, "B0"));
            Assert.False(oShow.CheckStockQty(11, 3, "B1"));

            // 早于K3当前库存期间（2026年3期）的单据日期不允许保存
            ClsKf_ProductInBill oEarly = NewProductIn(901);
            oEarly.omodel.HDate = new DateTime(2026, 2, 28);
            // 2026-02-28 falls in period 2026/2, which is earlier than K3's current period 2026/3,
            // so saving is refused and nothing is written.
            Assert.False(oEarly.AddBill_PDA(ref sReturn));
            Assert.Equal("单据日期所在期间（2026年2期）早于K3当前期间（2026年3期），不允许保存！", sReturn);
            Assert.Equal(0L, Value("select count(*) from Kf_ICStockBillMain where HInterID=901"));
        }

        [Fact]
        public void ReceivedBarcodesCanBeRedReversedUpToTheirStock()
        {
            TestDb.Fresh();
            AddProductionOrder();
            Scan(800, "BC1", 30);
            Scan(800, "BC2", 5);
            Scan(910, "BC1", 10);
            Scan(911, "BC1", 4);
            Scan(911, "BC2", 8);
            string sReturn = "";
            Assert.True(NewProductIn(800).AddBill_PDA(ref sReturn), sReturn);

            ClsKf_ProductInBill oRed = NewProductIn(910);
            oRed.omodel.HRedBlueFlag = true;
            Assert.True(oRed.AddBill_PDA_Red(ref sReturn), sReturn);
            DataTable oMain = TestDb.Query("select HBillStatus,HRedBlueFlag from Kf_ICStockBillMain where HInterID=910");
            Assert.Equal(2L, oMain.Rows[0]["HBillStatus"]);
            Assert.True(ClsPub.isBool(oMain.Rows[0]["HRedBlueFlag"]));
            // A red line is stored with a negative quantity.
            Assert.Equal(-10.0, Value("select HQty from Kf_ICStockBillSub where HInterID=910"));
            // The order quantity is 30 + 5 received, minus 10 reversed, which gives 25.
            Assert.Equal(25.0, MesOrderQty());

            ClsKf_ProductInBill oTooMuch = NewProductIn(911);
            oTooMuch.omodel.HRedBlueFlag = true;
            // BC2 was received with 5 and 8 is asked for, so the whole bill is refused. BC1's 4 is
            // within stock, but nothing of bill 911 is written and the order quantity stays 25.
            Assert.False(oTooMuch.AddBill_PDA_Red(ref sReturn));
            Assert.Equal("条码红冲数量大于条码库存数量！", sReturn);
            Assert.Equal(0L, Value("select count(*) from Kf_ICStockBillMain where HInterID=911"));
            Assert.Equal(0L, Value("select count(*) from Kf_ICStockBillSub where HInterID=911"));
            Assert.Equal(25.0, MesOrderQty());
        }

        /// <summary>
        /// "1" updates K3 stock on save, "0" on check. The parameters are read back through
        /// ShowBill, so the bill sees the new values.
        /// </summary>
        private static ClsXt_SystemParameterMain Settings(string sUpdateStockWhenSave, string sAutoCheck)
        {
            TestDb.Exec("update K3_SystemProfile set HValue='" + sUpdateStockWhenSave + "' where HCategory='IC' and HKey='UpdateStockWhenSave'");
            TestDb.Exec("update Xt_SystemParameter set Kf_ProductInBill_AutoCheck='" + sAutoCheck + "'");
            ClsXt_SystemParameter oParameter = new ClsXt_SystemParameter();
            string sMsg = "";
            Assert.True(oParameter.ShowBill(ref sMsg), sMsg);
            return oParameter.omodel;
        }

        [Fact]
        public void StationOutBadFollowsK3StockOptionAndAutoCheck()
        {
            TestDb.Fresh();
            AddProductionOrder();
            string sMsg = "";
            const string sStock = "select HQty from K3_ICInventory where HMaterID=11 and HWHID=2 and HBatchNo='B1'";

            // 保存时更新库存、不自动审核：K3库存与生产任务单已入库数量更新，单据未审核
            Scan(920, "BC1", 12);
            // The first argument decides whether the production order quantities move, not the
            // scanned rows' source type (always '85'). With "3791" further down they stay at 12
            // and 17.
            Assert.True(NewProductIn(920).AddBill_StationOut_Bad("3710", Settings("1", "N"), ref sMsg), sMsg);
            Assert.Equal(12.0, Value(sStock));
            Assert.Equal(12.0, Value("select HQty from Kf_ICInventory where HBarCode='BC1'"));
            Assert.Equal(0L, Value("select HStatus from K3_ProductInBillMain where HInterID=920"));
            Assert.Equal("", ClsPub.isStrNull(Value("select HChecker from Kf_ICStockBillMain where HInterID=920")));
            Assert.Equal(12.0, MesOrderQty());
            Assert.Equal(12.0, K3OrderQty());
            Assert.Equal(7L, Value("select HDeptID from K3_ProductInBillMain where HInterID=920"));

            // 审核时更新库存、不自动审核：单据传到K3，库存不动
            Scan(921, "BC2", 5);
            // With "0" (update on check) and no auto check, the bill reaches K3 with HStockFlag 0.
            // K3 stock and the K3 order quantity stay at 12, while the MES order quantity still
            // rises to 12 + 5 = 17.
            Assert.True(NewProductIn(921).AddBill_StationOut_Bad("3710", Settings("0", "N"), ref sMsg), sMsg);
            Assert.Equal(1L, Value("select count(*) from K3_ProductInBillSub where HInterID=921"));
            Assert.Equal(0L, Value("select HStockFlag from K3_ProductInBillMain where HInterID=921"));
            Assert.Equal(12.0, Value(sStock));
            Assert.Equal(12.0, K3OrderQty());
            Assert.Equal(17.0, MesOrderQty());

            // 审核时更新库存、自动审核：审核后更新库存；非生产任务单来源不动生产任务单，车间取本单部门
            Scan(922, "BC3", 8);
            // With auto check the bill is checked at once, so K3 stock moves after all: 12 + 8 =
            // 20. The K3 department here is the bill's own 5, not the order's workshop 7.
            Assert.True(NewProductIn(922).AddBill_StationOut_Bad("3791", Settings("0", "Y"), ref sMsg), sMsg);
            Assert.Equal(1L, Value("select HStatus from K3_ProductInBillMain where HInterID=922"));
            Assert.Equal("tester", Value("select HChecker from Kf_ICStockBillMain where HInterID=922"));
            Assert.Equal(20.0, Value(sStock));
            Assert.Equal(5L, Value("select HDeptID from K3_ProductInBillMain where HInterID=922"));
            Assert.Equal(12.0, K3OrderQty());
            Assert.Equal(17.0, MesOrderQty());

            // 没有扫描行：写入子表失败，不生成单据
            Assert.False(NewProductIn(923).AddBill_StationOut_Bad("3710", Settings("1", "N"), ref sMsg));
            Assert.Equal("单据号：PI923，写入子表失败！", sMsg);
            Assert.Equal(0L, Value("select count(*) from Kf_ICStockBillMain where HInterID=923"));
        }

        #endregion

        #region 工序流转卡

        [Fact]
        public void ProcessCardShowsEachLineWithItsOwnDates()
        {
            TestDb.Fresh();
            AddCard(100, "PC001", 1);
            TestDb.Exec("update Sc_ProcessExchangeBillSub set HReportQty=60, HRelationQty_Bad=5 where HInterID=100 and HEntryID=2");
            AddCard(101, "PC002", 1);
            // A card with a delete man set is invalid and cannot be found by its number.
            TestDb.Exec("update Sc_ProcessExchangeBillMain set HDeleteMan='admin' where HInterID=101");
            ClsSc_ProcessExchangeBill oBill = new ClsSc_ProcessExchangeBill();
            string sReturn = "";

            Assert.True(oBill.GetIDByNo("PC001", ref sReturn));
            Assert.Equal(100, oBill.omodel.HInterID);
            Assert.False(oBill.GetIDByNo("PC002", ref sReturn));
            Assert.Equal("流转卡无效！", sReturn);

            Assert.True(oBill.ShowBill(100, ref sReturn), sReturn);
            Assert.Equal("PC001", oBill.omodel.HBillNo);
            // Detail lines are ordered by HProcNo, not HEntryID, so DetailColl[0] is entry 2
            // (process 10).
            Assert.Equal(new long[] { 10, 20 }, oBill.DetailColl.ConvertAll(o => o.HProcNo).ToArray());
            Assert.Equal(new DateTime(2026, 3, 1), oBill.DetailColl[0].HPlanBeginDate);
            Assert.Equal(new DateTime(2026, 3, 2), oBill.DetailColl[0].HPlanEndDate);
            Assert.Equal(new DateTime(2026, 3, 3), oBill.DetailColl[1].HPlanBeginDate);
            Assert.Equal(new DateTime(2026, 3, 4), oBill.DetailColl[1].HPlanEndDate);
            Assert.Equal(new DateTime(2026, 3, 5), oBill.DetailColl[1].HRelBeginDate);
            Assert.Equal(new DateTime(2026, 3, 8), oBill.DetailColl[0].HRelEndDate);
            Assert.Equal(60, oBill.DetailColl[0].HReportQty);

            // 回退显示：已汇报数含不良，剩余数；拆分：可拆数量
            Assert.True(oBill.ShowBill(100, ref sReturn, true), sReturn);
            AssertReported(oBill, 2, 65, 35);
            AssertReported(oBill, 1, 0, 100);
            Assert.Equal(new DateTime(2026, 3, 7), oBill.DetailColl.Find(o => o.HEntryID == 2).HRelBeginDate);
            Assert.True(oBill.ShowBill_CF(100, ref sReturn), sReturn);
            Assert.Equal(35, oBill.DetailColl.Find(o => o.HEntryID == 2).HQty);
            Assert.Equal(100, oBill.DetailColl.Find(o => o.HEntryID == 1).HQty);
            Assert.Equal(new DateTime(2026, 3, 2), oBill.DetailColl.Find(o => o.HEntryID == 2).HPlanEndDate);

            // Each call adds one to the print count, so two calls give 2.
            Assert.True(oBill.Set_PrintQty(100));
            Assert.True(oBill.Set_PrintQty(100));
            Assert.Equal(2L, TestDb.Scalar("select HPrintQty from Sc_ProcessExchangeBillMain where HInterID=100"));
        }

        private static void AssertReported(ClsSc_ProcessExchangeBill oBill, long iEntry, double dReportQty, double dLeftQty)
        {
            Model.ClsSc_ProcessExchangeBillSub oSub = oBill.DetailColl.Find(o => o.HEntryID == iEntry);
            Assert.Equal(dReportQty, oSub.HReportQty);
            Assert.Equal(dLeftQty, oSub.HLeftQty);
        }

        [Fact]
        public void ProcessCardOfAnotherOrganisationAndDeleteControl()
        {
            TestDb.Fresh();
            AddCard(100, "PC001", 1);
            AddCard(102, "PC003", 2);
            AddCard(103, "PC004", 1);
            TestDb.Exec("update Sc_ProcessExchangeBillSub set HReportQty=1 where HInterID=103 and HEntryID=1");
            ClsSc_ProcessExchangeBill oBill = new ClsSc_ProcessExchangeBill();
            string sReturn = "";

            // Card 102 belongs to organisation 2, so it is not found until ClsPub.HOrgID is 2.
            // HOrgID is static and stays 2 after this test.
            Assert.False(oBill.ShowBill(102, ref sReturn));
            Assert.Equal("单据未找到！", sReturn);
            ClsPub.HOrgID = 2;
            Assert.True(oBill.ShowBill(102, ref sReturn), sReturn);
            Assert.Equal("PC003", oBill.omodel.HBillNo);

            // Deleting is allowed until a feeding bill refers to the card or a line has reported
            // quantity. An unknown card is refused as well.
            Assert.True(oBill.Fun_AllowDeleteBill(100, ref sReturn), sReturn);
            AddFeedingBill(1, 2);
            Assert.False(oBill.Fun_AllowDeleteBill(100, ref sReturn));
            Assert.Equal("流转卡已被上料防错单引用，不能删除！", sReturn);
            Assert.False(oBill.Fun_AllowDeleteBill(103, ref sReturn));
            Assert.Equal("流转卡已有汇报数量，不能删除！", sReturn);
            Assert.False(oBill.Fun_AllowDeleteBill(999, ref sReturn));
            Assert.Equal("流转卡不存在！", sReturn);
        }

        #endregion
    }
}
