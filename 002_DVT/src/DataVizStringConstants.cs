/*
 * Collects the literal strings shared across the viewer: table names, column and header captions,
 * file extensions, axis indices, and labels for flow history and total history exports. The parser
 * in this document uses TrendExport to spot title lines and CSV to test file extensions.
 */
using ProcessViz.Infrastructure;
using System;

namespace DVT
{
    public static class DataVizStringConstants
    {
        /// <summary>
        /// Names of data tables or sources; StatusTable holds the text "Status", not the member
        /// name.
        /// </summary>
        public const string FastData = "FastData";
         public const string SlowData = "SlowData";
         public const string AuditTrail = "AuditTrail";
         public const string AlarmLog = "AlarmLog";
         public const string StatusTable = "Status";
         public const string UserNoteTable = "UserNoteTable";

        /// <summary>
        /// Column and caption texts. Pairs such as ElapseTimeSec and ElapsedTime spell similar
        /// captions differently, so code that matches stored text must use the exact constant.
        /// </summary>
        public const string DateTime = "DateTime";
        public const string Notes = "Notes";
        public const string StatusReport = "Status Report";
        public const string ElapseTimeSec = "Elapse Time(sec)";
        public const string Date = "Date";
        public const string Time ="Time";
        
        public const string ElapsedTime = "Elapsed Time (sec)";
        public const string StatusReports = "Status Reports";
        public const string Ms = "mS";
        public const string TimeStamp = "TimeStamp";
        public const string ElapsTime = "Elapsed Time";
        /// <summary>
        /// Extensions include the leading dot and are lowercase, so a file extension must be
        /// lowercased before comparing, as HasValidFileContent does.
        /// </summary>
        public const string CSV = ".csv";
        public const string TXT = ".txt";
        public const string DVP = ".dvp";
        public const string ZIP = ".zip";
        // updated for Left and Right axis visible range
        public const int VisibleRangeOfLeftAxis=0;
        public const int VisibleRangeOfRightAxis=1;
        public const string TotHist = "TotHist";
        public const string HistDataLog = "HistDataLogfile";

        #region History View

        /// <summary>
        /// Flow RangeData
        /// </summary>
        public const string MassFwdTotal ="Mass Fwd Total";
        public const string VolFwdTotal ="Vol Fwd Total";
        public const string FlowRangeValue = "Flow Range Value";
        public const string MultiphaseFlowValue = "Multiphase flow Value";
        public const string FlowRangeData ="FlowRangeValue";
        public const string MultiphaseFlowData ="MultiphaseflowValue";

        public const string FlowRange = "Flow Range";
        public const string Multiphase = "Multiphase";
        public const string FwdTotal = "Fwd Total";
        public const string FwdInv = "Fwd Inv";
        /// <summary>
        /// Several constants hold shortened forms of one label, such as Abs Tota beside Abs Total,
        /// and Bidir To, Bidir Tot, Bidir Tota and Bidir Total. Each is a distinct literal, so
        /// matching code must name the exact form.
        /// </summary>
        public const string AbsTota = "Abs Tota";
        public const string AbsTotal = "Abs Total";
        public const string BidirTo = "Bidir To";
        public const string BidirTota = "Bidir Tota";
        public const string BidirTotal = "Bidir Total";
        public const string BidirTot = "Bidir Tot";
        public const string FwdTot = "Fwd Tot";
        public const string AbsInv = "Abs Inv";
        public const string BidirIn = "Bidir In";
        public const string BidirInv = "Bidir Inv";
        public const string RevInv = "Rev Inv";
        /// <summary>
        /// ProLinkDataLogTrendParser treats any line containing this text as a title line. The line
        /// is copied to the recalc buffer but never inserted, and it is skipped while searching for
        /// the separator.
        /// </summary>
        public const string TrendExport = "Trend Export";
        public const string DataLogExport = "DataLog Export";
        public const string DSTOFF ="DST OFF";
        public const string DSTON ="DST ON";
        public const string NA = "N/A";

        #region StatusReport Categories
        /// <summary>
        /// Category keys are lowercase; the flow range and multiphase keys are the base key plus a
        /// suffix.
        /// </summary>
        public const string FlowHistoryExport = "flowhistory export";
        public const string FlowRangeExport = "flowhistory export_flowrange";
        public const string MultiphaseExport = "flowhistory export_multiphase";
        #endregion

        #region Total History
        /// <summary>
        /// Day, uppercase short month and year text for 1 January 1970, the same epoch the parser
        /// uses for stored times.
        /// </summary>
        public const string DefaultDateTime ="01/JAN/1970";
        public const string ElapseTime ="Elapse Time";
        #endregion
        #endregion
    }
}
