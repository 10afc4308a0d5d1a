/*
 * Parameter values are all kept as text and default to empty strings until
 * ClsXt_SystemParameter.ShowBill fills them.
 */
using System;

namespace Pub_Class
{
    /// <summary>
    /// 系统参数
    /// </summary>
    public class ClsXt_SystemParameterMain
    {
        public string WMS_CampanyName = "";
        public string Kf_ProductInBill_AutoCheck = "";
        public string WMS_MouldManagerCtl = "";
        public string Kf_MateOutBill_FIFOCtl = "";
        public string Kf_MateOutBill_SimpleMode = "";
        public string Kf_SellOutBill_FIFOCtl = "";
        public string Kf_EntrustOutBill_FIFOCtl = "";
    }
}
