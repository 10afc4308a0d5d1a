/*
 * Looks up field names and checks, edits and deletes rows by building SQL text and running it
 * through one shared ClsCN connection object. GetInfoByName reads the
 * h_v_Gy_DataInTmp_DuSubsidyItem view, and the child, duplicate-number and delete methods all work
 * on the Xt_Xtgnb table. The public fields hold one record's values, but none of the shown methods
 * reads them.
 */
using System;
using System.Data;
using Model;
using Pub_Class;
using SQLHelper;
using Pub_Control;

namespace BaseSet
{
public class ClsGy_DataInTmp_DuSubsidyItem
{
    SQLHelper.ClsCN oCN = new SQLHelper.ClsCN();

    private string _mvarItemKey;
    public string MvarItemKey
    {
        get
        {
            return _mvarItemKey;
        }
        set
        {
            _mvarItemKey = value;
        }
    }

    private string _mvarReportTitle;
    public string MvarReportTitle
    {
        get
        {
            return _mvarReportTitle;
        }
        set
        {
            _mvarReportTitle = value;
        }
    }

    public ClsGy_DataInTmp_DuSubsidyItem() : base()
    {
        // This key matches the table that HavChildCodes, HavSameNumber and DeleteByID query.
        MvarItemKey = "Xt_Xtgnb";
        MvarReportTitle = "系统功能表设置";
    }

    public long HItemID;
    public string HNumber;
    public string HHelpCode;
    public string HName;
    public string HShortNumber;
    public bool HEndFlag;
    public bool HStopflag;
    public string HRemark;
    public long HLevel;
    public long HParentID;
    public string HOldNumber;
    public bool AddNew()
    {
    return true;
    }

    public bool ModifyByID(long sItemID)
    {
    return true;
    }

    public string GetInfoByName(string sName, int sColName)
    {
        DataSet ds = new DataSet();
        string sFieldName = "";
        try
        {
            // Single quotes in the name are doubled before it goes into the SQL, so O'Neil becomes
            // O''Neil, and the column number is compared as text.
            ds = oCN.RunProcReturn("Select * from h_v_Gy_DataInTmp_DuSubsidyItem Where HName='" + sName.Replace("'", "''") + "' and HColName='" + sColName.ToString() + "'", "h_v_Gy_DataInTmp_DuSubsidyItem");
            if (ds.Tables[0].Rows.Count == 0)
            {
                 return sFieldName;
            }

            // Only the first matching row's HFieldName is returned.
            sFieldName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HFieldName"]);
            return sFieldName;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    public bool HavChildCodes(long sItemID)
    {
        try
        {
            // Any row whose sjgnbm equals this id counts as a child.
            string sFound = oCN.RunProcReturn("Select id from Xt_Xtgnb Where sjgnbm='" + sItemID + "'", "Xt_Xtgnb").Tables[0].Rows.Count == 0 ? "False" : "True";
            if (sFound == "False")
            {
                 return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    
    public bool HavParentCode(string sCode, long sItemID)
    {
    return true;
    }
    public bool HavSameNumber(long sItemID, string sNumber)
    {
        try
        {
            // Excluding the item's own id lets a record keep its number when it is edited, for
            // example item 5 saving number 01 again. A null number is matched as an empty string.
            string sFound = oCN.RunProcReturn("Select id from Xt_Xtgnb Where id<>'" + sItemID + "' and gnbm='" + (sNumber ?? "").Replace("'", "''") + "'", "Xt_Xtgnb").Tables[0].Rows.Count == 0 ? "False" : "True";
            if (sFound == "False")
            {
                 return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    public bool DeleteByID(long sItemID, ref string sReturn)
    {
        try
        {
            oCN.RunProc("Delete from Xt_Xtgnb where id='" + sItemID + "'");
            return true;
        }
        catch (Exception ex)
        {
            // Failures come back as false with the message in sReturn rather than as an exception,
            // while success returns true whether or not a row was deleted.
            sReturn = ex.Message;
            return false;
        }
    }
}
}
