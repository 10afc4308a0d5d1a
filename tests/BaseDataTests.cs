/*
 * Exercises the base-data classes against a test database that each test rebuilds with
 * TestDb.Fresh() and then fills with the rows it reads. The lookup classes are checked for filling
 * their omodel or omodel_View, and for returning false when no row matches. The barcode controller
 * is checked for stopping and restarting, for deleting under the delete right and the usage
 * checks, for print counting and for duplicate numbers. ClsGy_DataInTmp_DuSubsidyItem is checked
 * both as the import column-to-field mapping and over the Xt_Xtgnb table. Several controller
 * methods report success with false and a refusal with true, and put the reason in the ref string.
 */
using System;
using BaseSet;
using DAL;
using Xunit;

namespace Tests
{
    // Base-data lookups, barcode archive lookup and upkeep, import field mapping and function table.
    public class BaseDataTests
    {
        /// <summary>
        /// Inserts a bare archive row with a fixed HItemID, so the other columns keep their table
        /// defaults: a stop flag of 0 and print counters that add up to a number.
        /// </summary>
        static void AddBarCode(long lID, string sBarCode, string sNumber)
        {
            TestDb.Exec("insert into Gy_BarCodeBill (HItemID, HBarCode, HNumber) values (" + lID + ", '" + sBarCode + "', '" + sNumber + "')");
        }

        /// <summary>
        /// Convert.ToInt32 throws on DBNull, so a null scalar makes the calling assertion fail
        /// instead of reading as 0.
        /// </summary>
        static int Int(string sSQL)
        {
            return Convert.ToInt32(TestDb.Scalar(sSQL));
        }

        /// <summary>
        /// The delete right is an Xt_UserRight row keyed by user name and right name; the deletes
        /// below pass "tester" as the user.
        /// </summary>
        static void GrantDeleteRight()
        {
            TestDb.Exec("insert into Xt_UserRight (HUserName, HRightName) values ('tester', 'Gy_BarCodeBillList_Delete')");
        }

        [Fact]
        public void BaseLookupsFillTheirModels()
        {
            TestDb.Fresh();
            TestDb.Exec("insert into Gy_QCCheckProjectMain (HInterID, HBillNo, HName) values (7, 'QC001', '来料检验方案')");
            TestDb.Exec("insert into Xt_ORGANIZATIONS (HNumber, HName, HStopflag) values ('100', '总公司', 0)");
            TestDb.Exec("insert into Xt_ORGANIZATIONS (HNumber, HName, HStopflag) values ('200', '分公司', 1)");
            TestDb.Exec("insert into K3_WorkType (HItemID, HNumber, HName, HShortNumber, HParentID, HLevel, HEndFlag, HRemark, HStopflag) values (3, '01.02', '返工', '02', 1, 2, 1, '返工生产', 0)");

            // GetInfoByNumber matches HBillNo and GetInfoByID matches HInterID; both fill omodel
            // from the same row.
            ClsGy_QCCheckProject_View oQC = new ClsGy_QCCheckProject_View();
            Assert.True(oQC.GetInfoByNumber("QC001"));
            Assert.Equal(7, oQC.omodel.HInterID);
            Assert.Equal("来料检验方案", oQC.omodel.HName);
            Assert.True(oQC.GetInfoByID(7));
            Assert.Equal("QC001", oQC.omodel.HBillNo);
            // The three SQL parts concatenate into the drop-down query, and joining the first
            // row's items with spaces shows it yields HInterID, HBillNo and HName in that order.
            System.Data.DataTable oDown = TestDb.Query(oQC.SQLNameForDown + oQC.SQLWhereForDown + oQC.SQLOrderForDown);
            Assert.Equal("7 QC001 来料检验方案", string.Join(" ", oDown.Rows[0].ItemArray));

            ClsIF_ORGANIZATIONS_View oOrg = new ClsIF_ORGANIZATIONS_View();
            // The organizations are inserted without an ID and read back as 1 for '100'; an
            // HStopflag stored as 1 reads as true and one stored as 0 reads as false.
            Assert.True(oOrg.GetInfoByNumber("200"));
            Assert.Equal("分公司", oOrg.omodel.HName);
            Assert.True(oOrg.omodel.HStopflag);
            Assert.True(oOrg.GetInfoByID(1));
            Assert.Equal("100", oOrg.omodel.HNumber);
            Assert.False(oOrg.omodel.HStopflag);

            // Every column of the work-type row is read back, including HEndFlag, which is stored
            // as 1 and read as a bool.
            ClsIF_WorkType_View oWT = new ClsIF_WorkType_View();
            Assert.True(oWT.GetInfoByID(3));
            Assert.Equal("01.02", oWT.omodel.HNumber);
            Assert.Equal("返工", oWT.omodel.HName);
            Assert.Equal("02", oWT.omodel.HShortNumber);
            Assert.Equal(1, oWT.omodel.HParentID);
            Assert.Equal(2, oWT.omodel.HLevel);
            Assert.True(oWT.omodel.HEndFlag);
            Assert.Equal("返工生产", oWT.omodel.HRemark);
            Assert.True(oWT.GetInfoByNumber("01.02"));
            Assert.Equal(3, oWT.omodel.HItemID);
        }

        [Fact]
        public void BarCodeLookupsReadTheArchiveAndItsViews()
        {
            TestDb.Fresh();
            TestDb.Exec("insert into K3_Material (HItemID, HNumber, HName, HModel, HUnitID) values (5, 'M01', '螺栓', 'M8*20', 2)");
            TestDb.Exec("insert into K3_Unit (HItemID, HNumber, HName) values (2, 'PCS', '个')");
            TestDb.Exec("insert into K3_Supplier (HItemID, HNumber, HName) values (4, 'S01', '甲供应商')");
            TestDb.Exec("insert into K3_Group (HItemID, HNumber, HName) values (6, 'G01', '一班')");
            TestDb.Exec("insert into K3_Department (HItemID, HNumber, HName) values (8, 'D01', '装配部')");
            TestDb.Exec("insert into K3_Warehouse (HItemID, HNumber, HName) values (9, 'W01', '原料仓')");
            TestDb.Exec("insert into K3_AuxProp (HItemID, HNumber, HName) values (11, 'A01', '红色')");
            // One barcode has every column set, so each value can be traced into the model and the
            // view; BC0001 also gets a stock row in Kf_ICInventory.
            TestDb.Exec("insert into Gy_BarCodeBill (HBarCode, HBarCodeType, HBatchNo, HMaterID, HUnitID, HQty, HInitQty, HSupID, HGroupID, HDeptID, HWHID, HAuxPropID, HRemark, HSourceBillNo, HSourceBillType, HSourceInterID, HSourceEntryID, HMTONo, HInstructID, HInstructNo, HSeOrderBillID, HSeOrderBillNo, HSTOCKORGID, HOWNERID, HDate) " +
                "values ('BC0001', '唯一条码', 'B01', 5, 2, 8, 10, 4, 6, 8, 9, 11, '备注', 'PO001', '1102', 31, 32, 'MTO1', 41, 'ZL001', 51, 'SO001', 61, 62, '2024-03-05')");
            TestDb.Exec("insert into Gy_BarCodeBill (HBarCode, HMaterID) values ('BC0002', 99)");
            TestDb.Exec("insert into Kf_ICInventory (HMaterID, HWHID, HBarCode, HQty) values (5, 9, 'BC0001', 8)");

            ClsGy_BarCodeBill_View oView = new ClsGy_BarCodeBill_View();
            Assert.True(oView.GetInfoByNumber("BC0001"));
            // The archive assigns HItemID itself; it is kept to check that the ID lookup and the
            // view land on the same row.
            long lID = oView.omodel.HItemID;
            Assert.Equal(5, oView.omodel.HMaterID);
            Assert.Equal(8, oView.omodel.HQty);
            Assert.Equal("MTO1", oView.omodel.HMTONo);
            Assert.True(oView.GetInfoByID(lID));
            Assert.Equal("BC0001", oView.omodel.HBarCode);
            Assert.Equal("PO001", oView.omodel.HSourceBillNo);

            // The _View lookup fills omodel_View from a view that joins the material, unit,
            // supplier, group, department, warehouse and aux-property names onto the barcode.
            Assert.True(oView.GetInfoByNumber_View("BC0001"));
            Model.ClsGy_BarCodeBill_WMS_Model_View v = oView.omodel_View;
            Assert.Equal(lID, v.HItemID);
            Assert.Equal("M01|螺栓|M8*20|个|甲供应商|一班|装配部|原料仓|红色", string.Join("|", v.HMaterNumber, v.HMaterName, v.HMaterModel, v.HUnitName, v.HSupName, v.HGroupName, v.HDeptName, v.HWHName, v.HAuxPropName));
            // HInitQty (10) and HQty (8) differ, so this shows that the view's HinitQty carries
            // the initial quantity, not the current one.
            Assert.Equal(10, v.HinitQty);
            Assert.Equal(9, v.HWHID);
            // The status reads as in stock because BC0001 has an inventory row; BC0002 below has
            // none and reads as normal.
            Assert.Equal("ZL001|SO001|在库", string.Join("|", v.HInstructNo, v.HSeOrderBillNo, v.HBarCodeStatus));
            Assert.Equal(new DateTime(2024, 3, 5), v.HDate);
            Assert.Equal(62, v.HOWNERID);

            // a barcode whose material has no name in K3 still shows, with empty names
            Assert.True(oView.GetInfoForReportByNumber_View("BC0002"));
            // The report lookup still returns the row when material 99 has no material row, and
            // the joined names come through as empty strings.
            Assert.Equal(99, oView.omodel_View.HMaterID);
            Assert.Equal("", oView.omodel_View.HMaterName);
            Assert.Equal("正常", oView.omodel_View.HBarCodeStatus);
        }

        [Fact]
        public void BarCodeUpkeepStopsRestartsAndDeletes()
        {
            TestDb.Fresh();
            GrantDeleteRight();
            AddBarCode(1, "BC1", "N1");
            AddBarCode(2, "BC2", "N2");
            AddBarCode(3, "BC3", "N3");
            AddBarCode(4, "BC4", "N4");
            ClsGy_BarCodeBill_Ctl oCtl = new ClsGy_BarCodeBill_Ctl();
            string sReturn = "";

            // Cancelltion sets HStopflag to 1 and UnCancelltion sets it back to 0; both find the
            // row by barcode and return true.
            Assert.True(oCtl.Cancelltion("BC1"));
            Assert.Equal(1, Int("select HStopflag from Gy_BarCodeBill where HBarCode='BC1'"));
            Assert.True(oCtl.UnCancelltion("BC1"));
            Assert.Equal(0, Int("select HStopflag from Gy_BarCodeBill where HBarCode='BC1'"));

            // DeleteBill returns false when it deletes and puts the success message in sReturn;
            // the refusals in later tests return true.
            Assert.False(oCtl.DeleteBill(1, "BC1", "tester", ref sReturn));
            Assert.Equal("删除成功！", sReturn);
            // MulDeleteBill takes a comma-separated HItemID list; with an empty barcode argument
            // it still deletes rows 2 and 3, which leaves only BC4.
            Assert.False(oCtl.MulDeleteBill("2,3", "", "tester", ref sReturn));
            Assert.Equal("删除成功！", sReturn);
            Assert.Equal("BC4", TestDb.Scalar("select HBarCode from Gy_BarCodeBill"));

            // DeleteByMul runs each statement in the array; both updates land on row 4, so exactly
            // one row carries both changes.
            Assert.True(oCtl.DeleteByMul(new[] { "update Gy_BarCodeBill set HRemark='已盘' where HItemID=4", "update Gy_BarCodeBill set HQty=5 where HItemID=4" }, ref sReturn));
            Assert.Equal(1, Int("select count(*) from Gy_BarCodeBill where HRemark='已盘' and HQty=5"));
        }

        [Fact]
        public void FieldMappingAndFunctionTable()
        {
            TestDb.Fresh();
            // In each mapping row, HName picks the import kind, HColName the column position and
            // HFieldName the target field.
            TestDb.Exec("insert into Gy_DataInTmp_DuSubsidyItem (HName, HColName, HFieldName) values ('物料', 1, 'HNumber')");
            TestDb.Exec("insert into Gy_DataInTmp_DuSubsidyItem (HName, HColName, HFieldName) values ('物料', 2, 'HName')");
            TestDb.Exec("insert into Gy_DataInTmp_DuSubsidyItem (HName, HColName, HFieldName) values ('客户', 1, 'HCusNumber')");
            // Row 2's sjgnbm holds '1', the id of row 1, so row 1 has a child and row 2 has none.
            TestDb.Exec("insert into Xt_Xtgnb (id, gnbm, sjgnbm) values (1, '01', '')");
            TestDb.Exec("insert into Xt_Xtgnb (id, gnbm, sjgnbm) values (2, '0101', '1')");
            ClsGy_DataInTmp_DuSubsidyItem oFun = new ClsGy_DataInTmp_DuSubsidyItem();

            // GetInfoByName needs both the kind and the column to match: '客户' only has column 1,
            // so asking for its column 2 gives an empty string.
            Assert.Equal("HName", oFun.GetInfoByName("物料", 2));
            Assert.Equal("HCusNumber", oFun.GetInfoByName("客户", 1));
            Assert.Equal("", oFun.GetInfoByName("客户", 2));

            Assert.True(oFun.HavChildCodes(1));
            Assert.False(oFun.HavChildCodes(2));

            string s = "";
            // Once row 2 is deleted by id, only '01' is left, and row 1 no longer has a child.
            Assert.True(oFun.DeleteByID(2, ref s));
            Assert.Equal("01", TestDb.Scalar("select gnbm from Xt_Xtgnb"));
            Assert.False(oFun.HavChildCodes(1));
        }

        [Fact]
        public void LookupsReturnFalseWhenNotFound()
        {
            TestDb.Fresh();
            AddBarCode(1, "BC1", "N1");
            // Only a barcode row exists, so each of these lookups finds nothing and returns false
            // rather than throwing.
            Assert.False(new ClsGy_QCCheckProject_View().GetInfoByID(1));
            Assert.False(new ClsGy_QCCheckProject_View().GetInfoByNumber("QC001"));
            Assert.False(new ClsIF_ORGANIZATIONS_View().GetInfoByID(1));
            Assert.False(new ClsIF_ORGANIZATIONS_View().GetInfoByNumber("100"));
            Assert.False(new ClsIF_WorkType_View().GetInfoByID(1));
            Assert.False(new ClsIF_WorkType_View().GetInfoByNumber("01"));
            ClsGy_BarCodeBill_View oView = new ClsGy_BarCodeBill_View();
            Assert.False(oView.GetInfoByID(2));
            // A number that holds a quote also just yields false.
            Assert.False(oView.GetInfoByNumber("BC'1"));
            Assert.False(oView.GetInfoByNumber_View("BC2"));
            Assert.False(oView.GetInfoForReportByNumber_View("BC2"));
            // With no mapping rows at all, GetInfoByName gives an empty string.
            Assert.Equal("", new ClsGy_DataInTmp_DuSubsidyItem().GetInfoByName("物料", 1));
        }

        [Fact]
        public void DeleteIsRefusedWithoutTheDeleteRight()
        {
            TestDb.Fresh();
            AddBarCode(1, "BC1", "N1");
            // the code checks Gy_BarCodeBillList_Delete for the user it is given: the edit right or another user's delete right don't count
            TestDb.Exec("insert into Xt_UserRight (HUserName, HRightName) values ('tester', 'Gy_BarCodeBillList_Edit')");
            TestDb.Exec("insert into Xt_UserRight (HUserName, HRightName) values ('other', 'Gy_BarCodeBillList_Delete')");
            ClsGy_BarCodeBill_Ctl oCtl = new ClsGy_BarCodeBill_Ctl();
            string sReturn = "";

            // A refusal returns true with the no-right message, for the single delete and the list
            // delete alike, and the row stays.
            Assert.True(oCtl.DeleteBill(1, "BC1", "tester", ref sReturn));
            Assert.Equal("您没有删除权限！", sReturn);
            sReturn = "";
            Assert.True(oCtl.MulDeleteBill("1", "BC1", "tester", ref sReturn));
            Assert.Equal("您没有删除权限！", sReturn);
            Assert.Equal(1, Int("select count(*) from Gy_BarCodeBill"));
        }

        [Fact]
        public void DeleteIsRefusedForABarcodeABillUsedOrMissing()
        {
            TestDb.Fresh();
            GrantDeleteRight();
            AddBarCode(1, "BC1", "N1");
            AddBarCode(2, "BC2", "N2");
            AddBarCode(12, "BC12", "N12");
            AddBarCode(21, "BC21", "N21");
            // BC1 is on a stock bill line and BC2 is in the scan temp table; each kind of use has
            // its own message, and the unknown 5 / BC5 gets the not-found message.
            TestDb.Exec("insert into Kf_ICStockBillSub (HInterID, HEntryID, HBarCode) values (100, 1, 'BC1')");
            TestDb.Exec("insert into KF_PonderationBillMain_Temp (HInterID, HBarCode) values (200, 'BC2')");
            ClsGy_BarCodeBill_Ctl oCtl = new ClsGy_BarCodeBill_Ctl();
            string sReturn = "";

            Assert.True(oCtl.DeleteBill(1, "BC1", "tester", ref sReturn));
            Assert.Equal("条码已被出入库单使用，不能删除！", sReturn);
            Assert.True(oCtl.DeleteBill(2, "BC2", "tester", ref sReturn));
            Assert.Equal("条码已被扫描使用，不能删除！", sReturn);
            Assert.True(oCtl.DeleteBill(5, "BC5", "tester", ref sReturn));
            Assert.Equal("条码不存在！", sReturn);

            // one used barcode in the list refuses the whole list
            Assert.True(oCtl.MulDeleteBill("12,1", "", "tester", ref sReturn));
            Assert.Equal("所选条码中有已被单据使用的条码，不能删除！", sReturn);
            // All four rows remain after the refused list, so 12 was not deleted before 1 was
            // checked.
            Assert.Equal(4, Int("select count(*) from Gy_BarCodeBill"));
            // ID 3 was never added, so the list matches nothing and gets the list's not-found
            // message.
            Assert.True(oCtl.MulDeleteBill("3", "", "tester", ref sReturn));
            Assert.Equal("所选条码不存在！", sReturn);

            // whole IDs only: "12, 21" names neither 1 nor 2
            Assert.False(oCtl.MulDeleteBill("12, 21", "", "tester", ref sReturn));
            // The space after the comma is accepted: 12 and 21 are both deleted, and group_concat
            // over the ordered IDs shows that 1 and 2 remain.
            Assert.Equal("1,2", Convert.ToString(TestDb.Scalar("select group_concat(HItemID) from (select HItemID from Gy_BarCodeBill order by HItemID) t")));
        }

        [Fact]
        public void PrintCountsCountPerBarcode()
        {
            TestDb.Fresh();
            AddBarCode(1, "BC1", "N1");
            AddBarCode(2, "BC2", "N2");
            // Row 1's counters start as null, so counting has to start from null: two Set_PrintQty
            // calls give 2.
            TestDb.Exec("update Gy_BarCodeBill set HPrintQty=null, HEPrintQty=null where HItemID=1");
            ClsGy_BarCodeBill_Ctl oCtl = new ClsGy_BarCodeBill_Ctl();
            string sReturn = "";

            Assert.True(oCtl.Set_PrintQty("BC1"));
            Assert.True(oCtl.Set_PrintQty("BC1"));
            Assert.True(oCtl.Set_EPrintQty("BC1"));
            // Set_BPrintQty reports through sReturn and returns false on success, like the
            // deletes; each setter raises only its own counter, by 1.
            Assert.False(oCtl.Set_BPrintQty("BC1", ref sReturn));
            Assert.Equal("正常！", sReturn);
            Assert.Equal(2, Int("select HPrintQty from Gy_BarCodeBill where HItemID=1"));
            Assert.Equal(1, Int("select HEPrintQty from Gy_BarCodeBill where HItemID=1"));
            Assert.Equal(1, Int("select HBPrintQty from Gy_BarCodeBill where HItemID=1"));

            // B printing refuses a stopped or unknown barcode and counts nothing
            oCtl.Cancelltion("BC2");
            Assert.True(oCtl.Set_BPrintQty("BC2", ref sReturn));
            Assert.Equal("条码已作废，不能打印！", sReturn);
            Assert.True(oCtl.Set_BPrintQty("BC9", ref sReturn));
            Assert.Equal("条码不存在！", sReturn);
            // The sum of BC2's three counters is 0, so none was raised; Int would fail if any of
            // them were null.
            Assert.Equal(0, Int("select HPrintQty + HEPrintQty + HBPrintQty from Gy_BarCodeBill where HItemID=2"));
        }

        [Fact]
        public void DuplicateNumbersAreFound()
        {
            TestDb.Fresh();
            AddBarCode(1, "BC1", "N1");
            AddBarCode(2, "BC2", "N1");
            AddBarCode(3, "BC3", "N3");
            TestDb.Exec("update Gy_BarCodeBill set HStopflag=1 where HItemID=3");
            ClsGy_BarCodeBill_Ctl oCtl = new ClsGy_BarCodeBill_Ctl();
            // HavParentCode looks for another active barcode with the same HNumber while leaving
            // out the given HItemID: for N1 without row 1 it finds row 2 and loads it into oModel.
            Assert.True(oCtl.HavParentCode("N1", 1));
            Assert.Equal(2, oCtl.oModel.HItemID);
            Assert.False(oCtl.HavParentCode("N3", 0)); // a stopped barcode doesn't count
            // No barcode has N2, so the result is false.
            Assert.False(oCtl.HavParentCode("N2", 0));

            TestDb.Exec("insert into Xt_Xtgnb (id, gnbm) values (1, '01')");
            TestDb.Exec("insert into Xt_Xtgnb (id, gnbm) values (2, '02')");
            ClsGy_DataInTmp_DuSubsidyItem oFun = new ClsGy_DataInTmp_DuSubsidyItem();
            // HavSameNumber(id, code) is true when a row other than id has that gnbm: '01' belongs
            // to row 1, so it counts against id 2 but not against row 1 itself.
            Assert.True(oFun.HavSameNumber(2, "01"));
            Assert.False(oFun.HavSameNumber(1, "01"));
            Assert.False(oFun.HavSameNumber(0, "03"));
        }
    }
}
