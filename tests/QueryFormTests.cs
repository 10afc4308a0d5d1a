/*
 * Drives the two query-condition forms on screen. A row per field is added to grdCondition, and a
 * real function key is sent through the X server to the grid's editing control. The lookup or
 * calendar dialog that opens is answered by a handler registered beforehand with TestDb.OnDialog,
 * and the value written to column 4 of the row is read back. Press also collects any other dialog
 * left open, so a test can assert that none came up or that exactly one message did. The helpers
 * need an X display and a grid whose editing control is a text box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DAL;
using DBUtility;
using Pub_Control;
using Xunit;

namespace Tests
{
    // The query-condition forms. F7 in a value cell opens the lookup of the row's field; F6 is not open yet.
    // Keys are typed as X key events into the grid's editing control: Mono's SendKeys turns {F7} into V and needs an active window.
    public class QueryFormTests
    {
        [Fact]
        public void FirstFormF7OnWarehouseCodePutsTheChosenWarehouseNumber()
        {
            TestDb.Fresh();
            AddWarehouses();
            // The warehouse row's lookup lists the warehouses; picking WH08 in its code column
            // puts the number, not the name, into the value cell.
            frmBillQueryCondition_New oFrm = Open(new frmBillQueryCondition_New(), "仓库代码");
            try
            {
                // The handler is registered before the key is sent, because the lookup opens while
                // Press is still waiting for the key to arrive.
                PickInLookup("仓库代码", "WH08");
                Assert.Empty(Press(oFrm, 0, 4, Keys.F7));
                Assert.Equal("WH08", Cell(oFrm, 0));
            }
            finally { oFrm.Dispose(); }
        }

        [Fact]
        public void SecondFormF7OnWarehouseCodePutsTheChosenWarehouseNumber()
        {
            TestDb.Fresh();
            AddWarehouses();
            // The second form handles the same warehouse row in the same way.
            frm_S_BillQueryCondition_New oFrm = Open(new frm_S_BillQueryCondition_New(), "仓库代码");
            try
            {
                PickInLookup("仓库代码", "WH08");
                Assert.Empty(Press(oFrm, 0, 4, Keys.F7));
                Assert.Equal("WH08", Cell(oFrm, 0));
            }
            finally { oFrm.Dispose(); }
        }

        [Fact]
        public void F7OpensTheLookupOfTheRowsFieldAndTakesItsNameOrNumber()
        {
            TestDb.Fresh();
            TestDb.Exec("insert into K3_Customer (HItemID, HNumber, HName) values (1, 'C01', '华东客户'), (2, 'C02', '华南客户')");
            TestDb.Exec("insert into K3_Material (HItemID, HNumber, HName, HModel) values (11, 'M.001', '螺栓', 'M8'), (12, 'M.002', '螺母', 'M8')");
            TestDb.Exec("insert into K3_Group (HItemID, HNumber, HName) values (1, 'K3G', 'K3班组')");
            TestDb.Exec("insert into Gy_Group (HNumber, HName) values ('G01', '白班'), ('G02', '夜班')");

            frmBillQueryCondition_New oFrm = Open(new frmBillQueryCondition_New(), "客户", "物料代码");
            try
            {
                // A customer row gets the chosen name written back, while a material row gets the
                // material number even though the row is picked by name.
                PickInLookup("客户", "华南客户");
                Assert.Empty(Press(oFrm, 0, 4, Keys.F7));
                Assert.Equal("华南客户", Cell(oFrm, 0));
                PickInLookup("物料", "螺母");
                Assert.Empty(Press(oFrm, 1, 4, Keys.F7));
                Assert.Equal("M.002", Cell(oFrm, 1));
            }
            finally { oFrm.Dispose(); }

            // the second form's 班组 lists this system's Gy_Group, not K3's groups
            frm_S_BillQueryCondition_New oFrmS = Open(new frm_S_BillQueryCondition_New(), "班组");
            try
            {
                PickInLookup("班组", "夜班");
                Assert.Empty(Press(oFrmS, 0, 4, Keys.F7));
                Assert.Equal("夜班", Cell(oFrmS, 0));
            }
            finally { oFrmS.Dispose(); }
        }

        [Fact]
        public void F7OnADateRowTakesTheDatePickedInTheCalendar()
        {
            TestDb.Fresh();
            frmBillQueryCondition_New oFrm = Open(new frmBillQueryCondition_New(), "单据日期");
            try
            {
                DateTime dDate = new DateTime(2024, 3, 15);
                // The calendar dialog is answered by setting its month calendar and pressing its
                // accept button; the cell then holds the date in the current culture's short
                // format.
                TestDb.OnDialog<FrmSelectDate>(oDlg =>
                {
                    oDlg.MC1.SetDate(dDate);
                    oDlg.AcceptButton.PerformClick();
                });
                Assert.Empty(Press(oFrm, 0, 4, Keys.F7));
                Assert.Equal(dDate.ToShortDateString(), Cell(oFrm, 0));
            }
            finally { oFrm.Dispose(); }
        }

        [Fact]
        public void F6OtherKeysAndCancelLeaveTheCellAlone()
        {
            TestDb.Fresh();
            AddWarehouses();
            frmBillQueryCondition_New oFrm = Open(new frmBillQueryCondition_New(), "仓库代码");
            try
            {
                oFrm.grdCondition.Rows[0].Cells[4].Value = "OLD";

                // F6: a message that the function isn't open, nothing else
                Assert.Equal(new[] { "提示: 此功能尚未开放！" }, Press(oFrm, 0, 4, Keys.F6));
                Assert.Equal("OLD", Cell(oFrm, 0));

                // another key, and F7 outside the value column: no dialog, no change
                Assert.Empty(Press(oFrm, 0, 4, Keys.F8));
                Assert.Equal("OLD", Cell(oFrm, 0));
                Assert.Empty(Press(oFrm, 0, 3, Keys.F7));
                Assert.Equal("OLD", Cell(oFrm, 0));

                // Cancel in the lookup
                bool bShown = false;
                // Cancel is pressed after checking that the lookup listed both warehouses, and the
                // cell keeps its old value.
                TestDb.OnDialog<frmHlpBillList>(oHlp => { bShown = oHlp.grdMain.Rows.Count == 2; oHlp.CancelButton.PerformClick(); });
                Assert.Empty(Press(oFrm, 0, 4, Keys.F7));
                Assert.True(bShown);
                Assert.Equal("OLD", Cell(oFrm, 0));
            }
            finally { oFrm.Dispose(); }
        }

        private static void AddWarehouses()
        {
            TestDb.Exec("insert into K3_Warehouse (HItemID, HNumber, HName) values (7, 'WH07', '成品仓'), (8, 'WH08', '原料仓')");
        }

        private static string Cell(frmBillQueryCondition_Base oFrm, int iRow)
        {
            // Column 4 holds the condition value; Convert.ToString gives "" for null.
            return Convert.ToString(oFrm.grdCondition.Rows[iRow].Cells[4].Value);
        }

        // The form on screen with one condition row per field name (column 2).
        private static T Open<T>(T oFrm, params string[] sFields) where T : frmBillQueryCondition_Base
        {
            foreach (string sField in sFields)
            {
                // The columns are blank, "F", the field name, the operator "=", an empty value and
                // "and"; Cell and Press use index 4 for the value.
                oFrm.grdCondition.Rows.Add("", "F", sField, "=", "", "and");
            }
            // The form is shown and events are pumped so the grid has window handles before a key
            // is sent to it.
            oFrm.Show();
            Application.DoEvents();
            return oFrm;
        }

        // In the lookup, select the row whose column sCol holds sValue and click OK (Cancel when there is none).
        private static void PickInLookup(string sCol, string sValue)
        {
            TestDb.OnDialog<frmHlpBillList>(oHlp =>
            {
                // The iCol >= 0 check below guards the cell reads against a column caption the
                // lookup doesn't have.
                int iCol = oHlp.Fun_GetCol(sCol);
                foreach (DataGridViewRow oRow in oHlp.grdMain.Rows)
                {
                    if (iCol >= 0 && Convert.ToString(oRow.Cells[iCol].Value) == sValue)
                    {
                        oHlp.grdMain.ClearSelection();
                        // Both the current cell and the row selection are set, so the dialog sees
                        // the pick whichever of the two it reads.
                        oHlp.grdMain.CurrentCell = oRow.Cells[iCol];
                        oRow.Selected = true;
                        oHlp.AcceptButton.PerformClick();
                        return;
                    }
                }
                // Cancelling when nothing matches closes the dialog at once, so a pick that can't
                // be found shows up as an unchanged cell.
                oHlp.CancelButton.PerformClick();
            });
        }

        // Makes the cell current (as a click does: the grid starts editing it), types the key into the editing control and ends the edit.
        // Returns the other dialogs that came up unanswered ("caption: message"); they are closed after a second.
        private static List<string> Press(frmBillQueryCondition_Base oFrm, int iRow, int iCol, Keys eKey)
        {
            DataGridView oGrid = oFrm.grdCondition;
            // Clearing the current cell first makes the next assignment a real change even when
            // this cell was already current, so editing starts afresh.
            oGrid.CurrentCell = null;
            oGrid.CurrentCell = oGrid.Rows[iRow].Cells[iCol];
            Application.DoEvents();
            Control oEdit = oGrid.EditingControl;
            // The key must reach a text-box editing control; any other type means that editing did
            // not start.
            Assert.IsType<DataGridViewTextBoxEditingControl>(oEdit);

            List<string> oStray = new List<string>();
            // The timer ticks on the UI thread inside the DoEvents loop below. Every second it
            // closes each visible form other than the condition form and records its caption,
            // together with its non-public msgbox_text field when its type has one.
            Timer oGuard = new Timer();
            oGuard.Interval = 1000;
            oGuard.Tick += delegate
            {
                foreach (Form oOther in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (oOther != oFrm && oOther.Visible)
                    {
                        FieldInfo oText = oOther.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        oStray.Add(oOther.Text + ": " + (oText == null ? "" : oText.GetValue(oOther)));
                        oOther.Close();
                    }
                }
            };
            bool bDone = false;
            KeyEventHandler oAfter = (s, e) => bDone = true;
            // KeyDown on the editing control marks the key as arrived; the handler is removed in
            // finally so later Press calls don't share it.
            oEdit.KeyDown += oAfter;
            oGuard.Start();
            try
            {
                // Pumping messages lets the X event be read and dispatched; the wait ends when the
                // key arrives or after ten seconds.
                SendXKey(oEdit.Handle, eKey);
                Stopwatch oWatch = Stopwatch.StartNew();
                while (!bDone && oWatch.ElapsedMilliseconds < 10000)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
            }
            finally
            {
                oGuard.Stop();
                oGuard.Dispose();
                oEdit.KeyDown -= oAfter;
            }
            Assert.True(bDone, "the key did not reach the editing control");
            // EndEdit commits the edited cell so that Cell reads the stored value.
            Assert.True(oGrid.EndEdit());
            return oStray;
        }

        #region X11 key event
        /// <summary>
        /// 192 bytes is the size of Xlib's XEvent union on a 64-bit system (24 longs), which
        /// XSendEvent reads in full; the fields follow XKeyEvent's layout, with IntPtr for each C
        /// long or XID.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 192)]
        private struct XKeyEvent
        {
            public int type;
            public IntPtr serial;
            public int send_event;
            public IntPtr display, window, root, subwindow, time;
            public int x, y, x_root, y_root;
            public uint state, keycode;
            public int same_screen;
        }

        [DllImport("libX11")] private static extern IntPtr XOpenDisplay(IntPtr sName);
        [DllImport("libX11")] private static extern int XCloseDisplay(IntPtr pDisplay);
        [DllImport("libX11")] private static extern IntPtr XDefaultRootWindow(IntPtr pDisplay);
        [DllImport("libX11")] private static extern int XKeysymToKeycode(IntPtr pDisplay, IntPtr lKeysym);
        [DllImport("libX11")] private static extern int XSendEvent(IntPtr pDisplay, IntPtr lWindow, bool bPropagate, IntPtr lMask, ref XKeyEvent oEvent);
        [DllImport("libX11")] private static extern int XSync(IntPtr pDisplay, bool bDiscard);

        // A KeyPress of the key's X keysym (F1..F12 are 0xFFBE..0xFFC9) sent by the X server to the window.
        private static void SendXKey(IntPtr lWindow, Keys eKey)
        {
            // Only F1 to F12 are mapped, since their keysyms are contiguous.
            Assert.InRange(eKey, Keys.F1, Keys.F12);
            IntPtr pDisplay = XOpenDisplay(IntPtr.Zero);
            Assert.NotEqual(IntPtr.Zero, pDisplay);
            XKeyEvent oEvent = new XKeyEvent();
            // Type 2 is KeyPress in X11.
            oEvent.type = 2;
            oEvent.display = pDisplay;
            oEvent.window = lWindow;
            oEvent.root = XDefaultRootWindow(pDisplay);
            oEvent.same_screen = 1;
            // F7, for example, is 0xFFBE + 6 = 0xFFC4; the keysym is then turned into the
            // display's keycode.
            oEvent.keycode = (uint)XKeysymToKeycode(pDisplay, (IntPtr)(0xFFBE + (eKey - Keys.F1)));
            // With propagate false and an empty event mask, X delivers the event to the client
            // that created the window, here this process.
            Assert.NotEqual(0, XSendEvent(pDisplay, lWindow, false, IntPtr.Zero, ref oEvent));
            // XSync flushes the request before the display connection is closed.
            XSync(pDisplay, false);
            XCloseDisplay(pDisplay);
        }
        #endregion
    }
}
