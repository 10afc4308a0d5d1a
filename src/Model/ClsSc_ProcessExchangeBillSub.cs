/*
 * Holds one process step of a transfer card on top of ClsXt_BaseBillSub. It carries in, out,
 * outsourced and bad relation quantities, process number and ID with a back-process flag, and the
 * department, group and worker as both IDs and number strings. It also holds planned and actual
 * start and end dates, time and day figures, out price and money, HICMO and HWWOrder links, report
 * and left quantities, pass and over rates, and free-text process notes.
 */
using System;

namespace Model
{
    /// <summary>
    /// 工序流转卡表体
    /// </summary>
    public class ClsSc_ProcessExchangeBillSub : ClsXt_BaseBillSub
    {
        public string HBillNo_bak = "";
        public double HRelationQty_In;
        public double HRelationQty_Out;
        public double HRelationQty_WWOrder;
        public double HRelationQty_Bad;
        public long HProcNo;
        public long HProcID;
        public bool HBackProc;
        public string HProcNumber = "";
        public string HWorkRemark = "";
        public long HCenterID;
        public long HDeptID;
        public string HDeptNumber = "";
        public long HGroupID;
        public string HGroupNumber = "";
        public long HWorkerID;
        public string HWorkerNumber = "";
        public long HSourceID;
        public string HTimeUnit = "";
        /// <summary>
        /// Work times, day counts, prices and the pass rate are floats, while the quantities are
        /// doubles, so copying between them may lose precision.
        /// </summary>
        public float HPlanWorkTimes;
        public DateTime HPlanBeginDate;
        public DateTime HPlanEndDate;
        public DateTime HRelBeginDate;
        public DateTime HRelEndDate;
        public float HReadyTime;
        public float HQueueTime;
        public float HMoveTime;
        public float HBeginDayQty;
        public float HBeginFixQty;
        public float HFixWorkDays;
        public float HTrunWorkDays;
        public float HReadyTimes;
        public float HMyWorkDays;
        public float HOutPrice;
        public float HOutMoney;
        public string HLastProc = "";
        public string HFstProc = "";
        public string HKeyProc = "";
        public long HICMOInterID;
        public string HICMOBillNo = "";
        public long HWWOrderInterID;
        public long HWWOrderEntryID;
        public string HWWOrderBillNo = "";
        public double HReportQty;
        public double HLeftQty;
        public float HPassRate;
        /// <summary>
        /// This is an int, unlike the long HSupID in the bill headers.
        /// </summary>
        public int HSupID;
        public bool HSupFlag;
        public long HICMOEntryID;
        public double HOverRate;
        public double HMaxQty;
        public string HTechnologyParameter = "";
        public string HPicNum = "";
        public string HProcCheckNote = "";
        public string HMouldNo = "";
        public string HProcWorkNum = "";
    }
}
