/*
 * Clears old example database files, seeds a material, a unit and one barcode row through ClsCN,
 * then looks barcode BC0001 up twice through ClsGy_BarCodeBill_View: first into omodel, then into
 * omodel_View with material and unit text. If either lookup fails, it prints a message and returns
 * 1; if both succeed, it returns 0.
 */
using System;
using System.IO;
using DAL;
using SQLHelper;

namespace BarCodeLookup
{
    // Makes a new stand-in database, adds one barcode and looks it up through the DAL, as a calling program would.
    internal static class Program
    {
        private static int Main()
        {
            string sFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example.db");
            // Removes the file and its -wal and -shm companions so no rows survive from an earlier
            // run; File.Delete ignores files that are absent.
            foreach (string sPath in new[] { sFile, sFile + "-wal", sFile + "-shm" })
            {
                File.Delete(sPath);
            }

            ClsCN oCn = new ClsCN();
            oCn.RunProc("insert into K3_Material (HItemID, HNumber, HName, HModel, HUnitID) values (5, 'M01', '螺栓', 'M8*20', 2)");
            oCn.RunProc("insert into K3_Unit (HItemID, HNumber, HName) values (2, 'PCS', '个')");
            // HMaterID 5 and HUnitID 2 match the HItemID values inserted just above, and HQty 8
            // with HInitQty 10 is printed later as 8/10.
            oCn.RunProc("insert into Gy_BarCodeBill (HBarCode, HBatchNo, HMaterID, HUnitID, HQty, HInitQty) values ('BC0001', 'B01', 5, 2, 8, 10)");
            oCn.CnDispose();

            ClsGy_BarCodeBill_View oView = new ClsGy_BarCodeBill_View();
            if (!oView.GetInfoByNumber("BC0001"))
            {
                Console.WriteLine("条码 BC0001 未找到！");
                return 1;
            }
            Console.WriteLine("GetInfoByNumber:      HItemID={0} HBarCode={1} HBatchNo={2} HMaterID={3} HQty={4}",
                oView.omodel.HItemID, oView.omodel.HBarCode, oView.omodel.HBatchNo, oView.omodel.HMaterID, oView.omodel.HQty);

            if (!oView.GetInfoByNumber_View("BC0001"))
            {
                Console.WriteLine("视图中未找到条码 BC0001！");
                return 1;
            }
            Model.ClsGy_BarCodeBill_WMS_Model_View v = oView.omodel_View;
            Console.WriteLine("GetInfoByNumber_View: {0} {1} {2} {3} {4}/{5} {6}",
                v.HBarCode, v.HMaterNumber, v.HMaterName, v.HMaterModel, v.HQty, v.HinitQty, v.HUnitName);
            Console.WriteLine("状态: {0}", v.HBarCodeStatus);
            return 0;
        }
    }
}
