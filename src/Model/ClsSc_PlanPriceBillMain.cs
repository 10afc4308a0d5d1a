/*
 * Adds plan-price header fields to the shared bill header: HPicNo strings, process and user text,
 * product and material IDs with _PO variants, quantities, prices, and per-item cost figures from
 * HLvyz through HQit, all doubles.
 */
using System;

namespace Model
{
    /// <summary>
    /// 计划单价单表头
    /// </summary>
    public class ClsSc_PlanPriceBillMain : ClsXt_BaseBillMain
    {
        public string HPicNo = "";
        public string HPicNo_PO = "";
        public string HGongyi = "";
        public string HUser = "";
        public long HProductID;
        public long HMaterID;
        public long HMaterID_PO;
        public double HQty_M;
        public double HQty_J;
        public double HPrice_PO;
        public double HPrice;
        public double HLvyz;
        public double HXinyz;
        public double HZhus;
        public double HChongc;
        public double HJijg;
        public double HLag;
        public double HYangh;
        public double HPenq;
        public double HPens;
        public double HQit;
    }
}
