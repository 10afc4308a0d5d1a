/*
 * Binds the code-and-name lookup to view h_v_IF_Process, titled 工序.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 工序
    /// </summary>
    public class ClsIF_Process_View : ClsGy_BaseData_View
    {
        public ClsIF_Process_View()
            : base("h_v_IF_Process", "工序")
        {
        }
    }
}
