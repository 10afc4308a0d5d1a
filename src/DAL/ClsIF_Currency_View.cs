/*
 * Binds the code-and-name lookup to view h_v_IF_Currency, titled 币别.
 */
using System;

namespace DAL
{
    /// <summary>
    /// 币别
    /// </summary>
    public class ClsIF_Currency_View : ClsGy_BaseData_View
    {
        public ClsIF_Currency_View()
            : base("h_v_IF_Currency", "币别")
        {
        }
    }
}
