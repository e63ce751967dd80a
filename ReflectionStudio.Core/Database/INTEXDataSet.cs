using System.Data;

namespace ReflectionStudio.Core.Database
{
    /// <summary>
    /// The screens' data set; query results are merged into it beside its table ABPOS.
    /// </summary>
    public class INTEXDataSet : DataSet
    {
        public INTEXDataSet()
        {
            Tables.Add("ABPOS");
        }

        public DataTable ABPOS
        {
            get { return Tables["ABPOS"]; }
        }
    }
}
