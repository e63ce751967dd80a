using System.Windows.Controls;

namespace Labs.Filtering
{
    /// <summary>
    /// The grid that screens bind their result tables to.
    /// </summary>
    public class FilteringDataGrid : DataGrid
    {
    }
}
