/*
 * Drives a WPF window that counts finished batches per supplier and position type over a date
 * range and exports them to Excel. SetUp must run before Window_Loaded: SetUp takes the Oracle
 * connection and proxy from the parameter dictionary, builds tableUI and fills the date boxes, and
 * Window_Loaded creates the detached dwUI row from tableUI. A query writes the two dates into
 * dwUI, has AB45MSUMData.BuildWBBST fetch the rows, merges them into the setUI resource dataset
 * and binds the grid to its AB45ABPOS table. The three report buttons differ only in the PrintType
 * string they pass, and each hands setUI to a new AB45MSUMReport.
 */
namespace WPFExcelReport
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OracleClient;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Labs.Filtering;
    using ReflectionStudio.Components.UserControls;
    using ReflectionStudio.Core.Database;
    using ReflectionStudio.Core.Events;
    using ReflectionStudio.Core.Helpers;
    using ExcelX.ExcelLib;

    /// <summary>
    /// AB45MSUM.xaml 的互動邏輯
    /// </summary>
    public partial class AB45MSUM : DocumentBase
    {
        #region Variable
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        
        private Dictionary<string, object> dicParamater;
        /// <summary>
        /// Used only for queries; reports use m_DataX instead, which is built from dicParamater and
        /// whose exAgent m_rpt writes through.
        /// </summary>
        private AB45MSUMData m_Data;
        private AB45MSUMData m_DataX;
        public DataSet setResult;
        /// <summary>
        /// Detached row of tableUI created in Window_Loaded; it only carries WBSRTDATE and
        /// WBENTDATE to GetRawData and is never added to the table.
        /// </summary>
        private DataRow dwUI;

        private AB45MSUMReport m_rpt;
        
        private int ThreadCount = 0;
        private int finishedcount = 0;
        int totalrecord = 0;
        
        /// <summary>
        /// True only while btnRegenerateLastInv_Click runs a query; btnQuery_Click copies it into
        /// m_Data.
        /// </summary>
        private bool flagRegenerateLastMonthData;
        #endregion

        #region New function

        /// <summary>
        /// Looked up as a XAML resource on each access, so the grid binding and the report both
        /// read this one dataset.
        /// </summary>
        public INTEXDataSet setUI
        {
            get
            {
                return (INTEXDataSet)TryFindResource("iNTEXDataSet");
            }
        }

        private ExcelX.ExcelLib.ExcelAgent m_exAgent;
        public OracleCommand orlReadCommand = new OracleCommand();
        private DataTable tableUI;
        private DataSet setANINFOR = new DataSet();

        private String LASTINVDATE;
        private DatePicker dateChooser;
        #endregion

        #region Initial function
        public AB45MSUM()
        {
            InitializeComponent();
            this.Name = "浆纱统计";
            this.Title = "浆纱统计";
        }

        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            try
            {
                base.SetUp(dicParamater);

                InitializeComponent();

                this.dicParamater = dicParamater;
                OracleDB = (OracleConnection)dicParamater["OracleDB"];
                proxy = (IntexReptServBLClient)dicParamater["proxy"];

                orlReadCommand = OracleDB.CreateCommand();
                //加入出貨單號變數
                orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";

                m_Data = new AB45MSUMData();
                m_Data.OracleDB = OracleDB;
                m_Data.proxy = proxy;

                #region 初始化界面數據
   
                tableUI = new DataTable("UIData");
                
                tableUI.Columns.Add("WBSRTDATE", typeof(string));
                tableUI.Columns.Add("WBENTDATE", typeof(string));
               
                // The default range is the whole current month, from day 01 to the last day given
                // by DaysInMonth, e.g. 29 for February in a leap year and 30 for April.
                txtBYEAR.Text = System.DateTime.Now.Year.ToString();
                txtBMONTH.Text = m_Data.Right("00" + System.DateTime.Now.Month.ToString(), 2);
                txtBDAY.Text = "01";

                txtEMONTH.Text = m_Data.Right("00" + System.DateTime.Now.Month.ToString(), 2);
                txtEYEAR.Text = System.DateTime.Now.Year.ToString();
                txtEDAY.Text = System.DateTime.DaysInMonth(System.DateTime.Now.Year, System.DateTime.Now.Month).ToString();
                 
                #endregion

                flagRegenerateLastMonthData = false;
            }
            catch (Exception e)
            {
                Tracer.Error(e.StackTrace, e);
            }
        }

        #endregion

        #region Query & Report

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                finishedcount = 0;
                // Previous results are cleared and accepted first, so the Merge below fills empty
                // tables instead of combining new rows with the last query's rows.
                setUI.Clear();
                setUI.AcceptChanges();

                #region Get Search Key From UI
                string BYEAR = txtBYEAR.Text.ToString();
                string BMONTH = m_Data.Right("00" + txtBMONTH.Text.ToString(), 2);
                string BDAY = m_Data.Right("00" + txtBDAY.Text.ToString(), 2);

                string EYEAR = txtEYEAR.Text.ToString();
                string EMONTH = m_Data.Right("00" + txtEMONTH.Text.ToString(), 2);
                string EDAY = m_Data.Right("00" + txtEDAY.Text.ToString(), 2);

                // Year, month and day are joined as text in that order; GetRawData compares the
                // result with ABPERLDAT as a string and takes the year from characters 0 to 3 and
                // the month from 4 to 5, so the year box must hold four digits and the parts must
                // keep a fixed width for text order to follow date order.
                string sSTARTDATE = BYEAR + m_Data.Right("00" + BMONTH, 2) + m_Data.Right("00" + BDAY.ToString(), 2);
                string sENDDATE = EYEAR + m_Data.Right("00" + EMONTH, 2) + m_Data.Right("00" + EDAY.ToString(), 2);
               
                // dwUI is null until Window_Loaded has run; in that case this line throws and the
                // query only ends in a log entry.
                dwUI["WBSRTDATE"] = sSTARTDATE;
                dwUI["WBENTDATE"] = sENDDATE;
                #endregion

               

                m_Data.flagRegenerateLastMonthData = flagRegenerateLastMonthData;

                using (new LongOperation(this, "读取符合条件的记录"))
                {
                    // BuildWBBST logs its own errors and returns whatever it collected, so a
                    // failed query shows up as an empty grid rather than an exception.
                    setResult = m_Data.BuildWBBST(dwUI);

                    setUI.Merge(setResult);

                    #region BASE DATA

                    totalrecord = setUI.ABPOS.Rows.Count;

                    #endregion

                    // Tables["AB45ABPOS"] is null when the merged result holds no table of that
                    // name, which leaves the grid without data.
                    MasterDg.DataContext = setUI.Tables["AB45ABPOS"];
                   
                }
            }
            catch (Exception exp)
            {
                Tracer.Error(exp.StackTrace, exp);
            }
        }
       #endregion

        #region UI Event

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                dateChooser = (DatePicker)FindName("DateChooser");

                // tableUI is built in SetUp, so if this handler runs first the exception is logged
                // and dwUI stays null.
                dwUI = tableUI.NewRow();

                if (setUI != null)
                {
                }

            }
            catch (Exception exp)
            {
                Tracer.Error(exp.StackTrace, exp);
            }
        }

        #endregion

        #region UI Binding
        public void ItemsControls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataRowView drv = null;

            try
            {
                //用户选中DataGrid行记录时的refresh操作
                ItemsControl itemscontrol = sender as ItemsControl;
                // Only the first newly selected item is taken; an item that is not a DataRowView
                // leaves drv null.
                System.ComponentModel.ICollectionView icv = System.Windows.Data.CollectionViewSource.GetDefaultView(itemscontrol.ItemsSource);

                //---select row
                if (e.AddedItems.Count > 0)
                    drv = e.AddedItems[0] as DataRowView;

                
            }
            catch (Exception exp)
            {
                Tracer.Error(exp.StackTrace, exp);
            }
        }

        #endregion

        #region Button Function

        #region Form Function

        private void Date_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        #region Process Function

        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
               string  AccessType = "JustExcel";
               GenerateReport(AccessType);
            }
            catch (Exception exp)
            {
                Tracer.Error(exp.StackTrace, exp);
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string  AccessType = "DirectPrint";
                GenerateReport(AccessType);
            }
            catch (Exception exp)
            {
                Tracer.Error(exp.StackTrace, exp);
            }
        }

        private void btnPrintPreview_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string  AccessType = "OpenExcel";
                GenerateReport(AccessType);
            }
            catch (Exception exp)
            {
                Tracer.Error(exp.StackTrace, exp);
            }
        }




        /// <summary>
        /// A fresh data object and report are built on every call and fed setUI, so the output
        /// reflects the most recent query.
        /// </summary>
        public void GenerateReport(string PrintType)
        {

            Process[] proc;

            proc = Process.GetProcessesByName("EXCEL");

            using (new LongOperation(this, "读取符合条件的记录"))
            {
                m_DataX = new AB45MSUMData(dicParamater);
                // The Excel application stays hidden while the template is filled.
                m_DataX.exAgent._app.Visible = false;

                m_DataX.OracleDB = OracleDB;
                m_DataX.proxy = proxy;

                m_rpt = new AB45MSUMReport(dicParamater);
                m_rpt.dsSource = setUI;
                m_rpt.PrintType = PrintType;
                // The report shares m_DataX's Excel agent, so both work on the same Excel
                // instance.
                m_rpt.exAgent = m_DataX.exAgent;
                // Exceptions from the report are not caught here; they reach the button handler
                // that called this method and are logged there.
                m_rpt.WriteExcelReport("EXCEL");
            }

        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox txt = sender as TextBox;
        }


        #endregion

        #endregion

        private void btnRegenerateLastInv_Click(object sender, RoutedEventArgs e)
        {
            // Errors in the query are caught inside btnQuery_Click, so the flag is still reset
            // below after a failed query; btnQuery_Click never reads its sender or event
            // arguments, so the null arguments have no effect.
            flagRegenerateLastMonthData = true;

            btnQuery_Click(null, null);

            flagRegenerateLastMonthData = false;
        }

        private void SUMDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
