/*
 * Binds the code-and-name lookup to view h_v_IF_Group, titled 班组.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 班组
    /// </summary>
    public class ClsIF_Group_View : ClsGy_BaseData_View
    {
        public ClsIF_Group_View()
            : base("h_v_IF_Group", "班组")
        {
        }
    }
}
