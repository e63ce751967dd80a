namespace WPFExcelReport
{
    /// <summary>
    /// A summary line of a data layer; AB45MSUMData keeps a list of them that it starts empty.
    /// </summary>
    public class WGSummary
    {
    }
}
