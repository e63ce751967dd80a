/*
 * Fetches, per supplier and position type, the number of distinct batches finished within a date
 * range, and shapes the rows for the report. BuildWBBST wraps GetRawData with status messages;
 * GetRawData builds one SQL query from the WBSRTDATE and WBENTDATE fields of the given row, runs
 * it through Connect2Proxy, renames the first result table to AB45ABPOS, stamps each row with a
 * year and month, and re-decodes factory names. Both methods log exceptions and return what they
 * collected instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Text;
using System.Diagnostics;

using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    public class AB45MSUMData : BaseFunction
    {
        public bool flagRegenerateLastMonthData;

        List<WGSummary> ListWGSummary;

        public int ThreadCount;

        #region New function
        ArrayList ListTris = new ArrayList();
        string TrisInclude = "";

        #endregion

        public AB45MSUMData()
        {
        }

        public AB45MSUMData(Dictionary<string, object> DicGlobalPara)
            : base(DicGlobalPara)
        {
        }
        public DataSet GetRawData(DataRow dwABPOS)
        {
            DataSet set = new DataSet();
            DataSet result = new DataSet();
            DataSet retwgassign = new DataSet();
            DataSet retwgmeter = new DataSet();
            DataTable table = null;

            OracleCommand orlCmd;
            string sSTARTDATE = dwABPOS["WBSRTDATE"].ToString().Trim();
            string sENDDATE = dwABPOS["WBENTDATE"].ToString().Trim();

            string sUENO, sUENAME,sTEMP;

            byte[] da;
            string sname;
            string colname, sSUPPLIER, sFACTORY,  sABPPOSTYP;

             try
            {
                orlCmd = OracleDB.CreateCommand();
                // Counts only orders of type 'VW' marked 'J' in ABPERLKZ whose ABPERLDAT lies
                // between the two date strings, compared as text; batches are distinct BMBEM
                // values. SUMYEAR and SUMMONTH are placeholders that are filled below, and single
                // quotes in the dates are doubled before they go into the literals.
                orlCmd.CommandText = "SELECT DISTINCT ' ' AS SUMYEAR,' ' AS SUMMONTH, LSLIEFNR,LSNAME1 AS FACTORY,ABPPOSTYP,COUNT(DISTINCT BMBEM) AS BATCHES "
               +" FROM ABPOS P LEFT JOIN ABFOLGE F ON ABFAUFKRS=ABPAUFKRS AND ABFAUFLFD=ABPAUFLFD AND ABFAUFPOS=ABPAUFPOS AND ABFKENNUNG='VW' "
                +"LEFT JOIN LIEFDAT L ON  F.ABFLIEFNR=L.LSLIEFNR  JOIN BABEW W ON BBAUFKRS=ABPAUFKRS AND BBAUFLFD=ABPAUFLFD AND BBAUFPOS=ABPAUFPOS "
                +"JOIN BABST B ON BMAUFKRS=BBAUFKRS AND BMAUFLFD=BBAUFLFD AND BMAUFPOS=BBAUFPOS WHERE ABPAUFART='VW' "
                +" AND ABPERLKZ='J'  AND ABPERLDAT>='"+sSTARTDATE.Replace("'", "''")+"'  AND ABPERLDAT<='"+sENDDATE.Replace("'", "''")+"' GROUP BY LSLIEFNR,LSNAME1,ABPPOSTYP ORDER BY 1,2,3,4";


             

                set = Connect2Proxy(orlCmd);

                // With no result table the method returns an empty DataSet.
                if (set.Tables.Count > 0)
                {
                      table = set.Tables[0];
                      table.TableName = "AB45ABPOS";

                      SetDefault(table);

                      sUENO = ""; sTEMP = "";
                      sUENAME = ""; sFACTORY = ""; sSUPPLIER = ""; sABPPOSTYP = "";
                    
                      List<DataRow> results = new List<DataRow>();
                       ListWGSummary = new List<WGSummary>();
                       string sMonth;
                    // Every row gets the year and month of the start string, even when the range
                    // reaches into later months: a start whose characters 4 to 5 are 03 gives
                    // month 03 for all rows.
                    string sYear=sSTARTDATE.Substring(0,4);
                   sMonth = sSTARTDATE.Substring(4, 2);
                        foreach (DataRow rw in table.Rows)
                        {

                                  rw["SUMYEAR"] = sYear;
                                   rw["SUMMONTH"] = sMonth;
                                    sname = "FACTORY";
                                    // The text from the provider is read as Latin-1, one byte per
                                    // character, and those bytes are decoded again as GB2312, so
                                    // byte pairs become Chinese characters.
                                    da = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(rw[sname].ToString().Trim());
                                    colname = System.Text.Encoding.GetEncoding("gb2312").GetString(da);
                                    rw[sname] = colname;
                                   
                            }

                        // Rows are accepted before the merge, so they reach the caller as
                        // unchanged rows.
                        set.AcceptChanges();
                        result.Merge(set);
                        
                        
                }

                
              
            }
            catch (Exception exp)
            {
                Tracer.Error(exp.StackTrace, exp);
            }
            

            return result;
        }


        public DataSet BuildWBBST(DataRow dwUI)
        {
             
            string retFlag = "查询完成";
            
            DataSet ReturnSet = new DataSet();
            DataSet TempSet = new DataSet();

            try
            {
                EventDispatcher.Instance.RaiseStatus("查询开始",StatusEventType.Reset);
          
                // GetRawData catches its own errors, so the completion status below is raised even
                // when the query failed.
                TempSet = GetRawData(dwUI);
                ReturnSet.Merge(TempSet);

                EventDispatcher.Instance.RaiseStatus("查询完成");

            }
            catch (Exception e)
            {
                Tracer.Error(ABPOS + e.StackTrace, e);
            }

            return ReturnSet;
        }
    }
}
