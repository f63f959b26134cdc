using System.Data.Linq;

namespace MicroGrid.sqlce
{
    /// <summary>
    /// The app's local database in isolated storage.
    /// </summary>
    public class ManagerDataContext : DataContext
    {
        public const string DBConnectionString = "Data Source=isostore:/MicroGrid.sdf";

        public ManagerDataContext(string connectionString)
            : base(connectionString)
        {
        }

        public Table<Skinable> skinTable;
    }
}
