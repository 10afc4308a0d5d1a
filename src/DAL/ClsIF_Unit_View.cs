/*
 * Binds the code-and-name lookup to view h_v_IF_Unit, titled 计量单位.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 计量单位
    /// </summary>
    public class ClsIF_Unit_View : ClsGy_BaseData_View
    {
        public ClsIF_Unit_View()
            : base("h_v_IF_Unit", "计量单位")
        {
        }
    }
}
