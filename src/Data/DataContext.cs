using System.Data.Entity;
using NorviTia.Models;

namespace NorviTia.Data
{
    public class DataContext : DbContext
    {
        static DataContext()
        {
            // The database is made from App_Data/schema.sql; EF neither creates nor checks it.
            Database.SetInitializer<DataContext>(null);
        }

        public DbSet<Invoice> Invoices { get; set; }
        public DbSet<InvoiceDetail> InvoiceDetails { get; set; }
        public DbSet<Item> Items { get; set; }
        public DbSet<Shipping> Shippings { get; set; }
    }
}
