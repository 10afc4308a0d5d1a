using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh stand-in database for each test, and a way to answer the dialogs a job opens.
    /// </summary>
    public static class TestDb
    {
        // Deletes the SQLite file that App.config names; the next connection makes it anew from the scripts.
        public static void Fresh()
        {
            string sFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test.db");
            // The WAL and shared-memory files go too, so nothing of the last test's data sits
            // beside the new file. File.Delete does nothing for a missing file.
            foreach (string sPath in new[] { sFile, sFile + "-wal", sFile + "-shm" })
            {
                File.Delete(sPath);
            }
            // Static session values that the code under test reads; resetting them keeps tests
            // independent of their order.
            Pub_Class.ClsPub.CurUserName = "tester";
            Pub_Class.ClsPub.HOrgID = 1;
            Pub_Class.ClsPub.sExeReturnInfo = "";
        }

        public static void Exec(string sSQL)
        {
            SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
            oCn.RunProc(sSQL);
            oCn.CnDispose();
        }

        public static DataTable Query(string sSQL)
        {
            SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
            DataSet ds = oCn.RunProcReturn(sSQL, "t");
            oCn.CnDispose();
            return ds.Tables[0];
        }

        public static object Scalar(string sSQL)
        {
            return Query(sSQL).Rows[0][0];
        }

        // When the job shows a modal dialog of type T, act on it from the dialog's own message loop.
        public static void OnDialog<T>(Action<T> act) where T : Form
        {
            // A Windows Forms timer ticks on the UI thread, also inside the modal dialog's own
            // loop, which is what lets act run while ShowDialog blocks the job.
            Timer oTimer = new Timer();
            oTimer.Interval = 50;
            oTimer.Tick += delegate
            {
                foreach (Form oForm in Application.OpenForms)
                {
                    if (oForm is T && oForm.Visible)
                    {
                        // Stopped before act, so one call answers exactly one dialog, even if it
                        // stays open while act runs.
                        oTimer.Stop();
                        oTimer.Dispose();
                        act((T)oForm);
                        return;
                    }
                }
            };
            oTimer.Start();
        }
    }
}
