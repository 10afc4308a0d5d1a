/*
 * Holds the fields that both barcode temporary-table records share: IDs for the row, bill,
 * material, process, two warehouses, two stock places and group, along with quantity and piece
 * quantity, an address string and source-bill links. Subclasses add their own fields.
 */
using System;

namespace Model
{
    /// <summary>
    /// 出入库条码临时表公共字段（出入库条码临时表、出入库条码稽核临时表共用）
    /// </summary>
    public class ClsKF_PonderationBillMain_TempBase
    {
        public long HItemID;
        public long HInterID;
        public string HBarCode = "";
        public long HMaterID;
        public long HProcID;
        public long HWhID;
        public long HSCWHID;
        public long HStockPlaceID;
        public long HOutStockPlaceID;
        public long HGroupID;
        public double HQty;
        public double HPieceQty;
        public string HAddr = "";
        public string HSourceBillType = "";
        public long HSourceInterID;
        public long HSourceEntryID;
    }
}
