/*
 * Binds the code-and-name lookup to view h_v_IF_Employee, titled 职员.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 职员
    /// </summary>
    public class ClsIF_Employee_View : ClsGy_BaseData_View
    {
        public ClsIF_Employee_View()
            : base("h_v_IF_Employee", "职员")
        {
        }
    }
}
