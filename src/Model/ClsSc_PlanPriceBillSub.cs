using System;

namespace Model
{
    /// <summary>
    /// 计划单价单表体
    /// </summary>
    public class ClsSc_PlanPriceBillSub
    {
    }
}
