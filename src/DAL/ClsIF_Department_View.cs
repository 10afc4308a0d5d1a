/*
 * Binds the code-and-name lookup to view h_v_IF_Department, titled 部门.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 部门
    /// </summary>
    public class ClsIF_Department_View : ClsGy_BaseData_View
    {
        public ClsIF_Department_View()
            : base("h_v_IF_Department", "部门")
        {
        }
    }
}
