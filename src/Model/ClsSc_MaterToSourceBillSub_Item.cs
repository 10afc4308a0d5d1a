using System;

namespace Model
{
    /// <summary>
    /// 上料防错单表体明细
    /// </summary>
    public class ClsSc_MaterToSourceBillSub_Item
    {
    }
}
