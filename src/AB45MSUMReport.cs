/*
 * Fills a sheet of a yearly Excel workbook with the batch counts from the AB45ABPOS table.
 * WriteExcelReport opens the template, has the Excel agent create the yearly file with a sheet
 * named for the current month, calls FillInExcelData and then the base WriteExcelReport. The
 * caller must set exAgent and dsSource before WriteExcelReport runs.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;


using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Helpers;

using ExcelX.ExcelLib;
using Excel = Microsoft.Office.Interop.Excel;

namespace WPFExcelReport
{
    public class AB45MSUMReport : BaseReport
    {
        private String strCompany = "ZENVAREL";
        private String strExcelFile = "";
        private String sheetName = "";
        private String Standard = "AB45MSUM";

        private String filePath = @"C:\intex.w\Report\ZENVAREL\ZENVARELProduction.xls";

        public AB45MSUMReport()
        {

        }

        public AB45MSUMReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {
            // Company and ExcelFile are read from the dictionary, so both keys must be present;
            // the file name is then replaced by a fixed template path.
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
            strExcelFile = "ZENVAREL\\ZENVARELProduction.xls";
            columns.Add("ARTICLE");

        }


        public void FillInExcelData(ArrayList columns, DataSet setSoruce, int xStart = 2, int yStart = 1)
        {
            try
            {
                int x = xStart;
                int y = yStart;

                DataTable dt;
               
                string btype, sSUMMONTH, suppliercode;
                int cnt=0;
                

                dt = setSoruce.Tables["AB45ABPOS"];

                // Columns 3 to 19 of row 2 hold supplier codes, each matched exactly and without
                // trimming against LSLIEFNR. Rows of type "B" go to row 4 and rows of every other
                // type to row 5 of that column. Example: a column whose code matches a "B" row
                // with 12 batches and one other row with 7 gets 12 in row 4 and 7 in row 5.
                for (int col = 3; col < 20; col++)
                {
                   
                        suppliercode = exAgent.GetCellValue(2, col).ToString();
                    
                      
                        var results = from myRow in dt.AsEnumerable()
                                      where myRow["LSLIEFNR"].ToString() == suppliercode
                                      select myRow;

                        
                        foreach (DataRow row in results)
                        {
                            
                            sSUMMONTH = row["SUMMONTH"].ToString();
                            // Cell (1,3) receives the month of each matched row; GetRawData gives
                            // all rows the same month.
                            exAgent.SetCellValue(1, 3, sSUMMONTH, false);

                            btype = row["ABPPOSTYP"].ToString().Trim();
                            // A count above 32767 or non-numeric text makes Convert.ToInt16 throw,
                            // which ends the fill through the catch below.
                            cnt = Convert.ToInt16(row["BATCHES"].ToString());
                            if (btype == "B")
                            {
                                exAgent.SetCellValue (4, col,cnt ,false);


                            }
                            else
                            {
                                 exAgent.SetCellValue(5, col,cnt , false);
                               
                            }
                    }
                               
                }
              
            }
            catch (Exception e)
            {
                Tracer.Error(e.StackTrace, e);
                // A part-filled sheet is not saved: Excel is closed and the report fails.
                exAgent.Quit();
                throw;
            }
        }
        public override void WriteExcelReport(String fileType)
        {
            //----Open template Excel---
            
            String shortFileName = "";
            string sMONTHNAME;
            string sMonth ;
            String Standard = "AB45MSUM";

            strExcelFile = "ZENVAREL\\ZENVARELProduction.xls";

            String filePath2 = @"C:\intex.w\Report\" + strExcelFile;

            exAgent.Open(filePath2);
            
            exAgent.Company = strCompany;
            exAgent.strExcelFile = strExcelFile;
            String year = System.DateTime.Now.Year.ToString();

           

            #region Excel File in File Server
            // File and sheet names come from today's date, not from the queried range: the yearly
            // file gets the current year appended, and the sheet is named by the padded month
            // followed by 月份.
            shortFileName = "Production\\浆纱\\浆纱月份统计"+year + ".xls";
            sMonth = System.DateTime.Now.Month.ToString();
            sMonth = Right("00" + sMonth, 2);
            sMONTHNAME = sMonth + "月份";
            
            exAgent.CreateNewSheet(shortFileName, Standard, sMONTHNAME);
            #endregion

            FillInExcelData(columns, dsSource, 5, 1);
     
           
            
            base.WriteExcelReport(fileType);
        }

    }
}
