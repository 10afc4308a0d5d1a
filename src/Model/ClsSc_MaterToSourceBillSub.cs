/*
 * Holds one line of that bill: backup bill number, material, unit, piece quantity, scan date, and
 * item and pack barcodes.
 */
using System;

namespace Model
{
    /// <summary>
    /// 上料防错单表体
    /// </summary>
    public class ClsSc_MaterToSourceBillSub : ClsXt_BaseBillSub
    {
        public string HBillNo_bak = "";
        public long HMaterID;
        public long HUnitID;
        public float HPieceQty;
        public DateTime HScanDate;
        public string HBarCode = "";
        public string HBarCode_Pack = "";
    }
}
