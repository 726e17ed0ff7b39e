/*
 * Entity classes for invoices, their lines, items and shipping options, plus a view model for
 * ordering. An Invoice holds InvoiceDetail rows through its virtual collection, each line linked
 * back by InvoiceID and to an Item by ItemID. OrderQuantity extends Item with a quantity and
 * invoice number but is marked NotMapped, so it lives only in memory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace NorviTia.Models
{
    public class Invoice
    {
        public int ID { get; set; }
        public string OrderNumber { get; set; }
        public string CustomName { get; set; }
        public string CustomUrl { get; set; }
        public string DiscountCode { get; set; }
        public int CustomID { get; set; }
        public string PurchaseOrderNumber { get; set; }
        public string ShipName { get; set; }
        public string ShipAddr1 { get; set; }
        public string ShipAddr2 { get; set; }
        public string ShipCity { get; set; }
        public string ShipState { get; set; }
        public string ShipZip { get; set; }
        public int ShippingID { get; set; }
        public int StatusID { get; set; }
        public string UserIP { get; set; }
        public string Custom9 { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// Set from the server's local clock when the object is built; rows loaded by EF get the
        /// stored value instead.
        /// </summary>
        public DateTime Created { get; set; } = DateTime.Now;
        public virtual ICollection<InvoiceDetail> InvoiceDetails { get; set; }
    }

    public class InvoiceDetail
    {
        public int ID { get; set; }
        public int InvoiceID { get; set; }
        public int ItemID { get; set; }
        public int Quantity { get; set; }
        /// <summary>
        /// Ties the Item navigation to the ItemID column, so a line's Item is the row whose ID
        /// equals ItemID.
        /// </summary>
        [ForeignKey("ItemID")]
        public virtual Item Item { get; set; }
    }

    public class Item
    {
        public int ID { get; set; }
        public string ItemName { get; set; }
        public string ItemText { get; set; }
        public string Image { get; set; }
        public int Status { get; set; }
        public bool InActive { get; set; }
    }

    public class Shipping
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public class OrderView
    {
        public List<OrderQuantity> Items { get; set; }
    }

    [NotMapped]
    public class OrderQuantity : Item
    {
        public int Quantity { get; set; }
        public int InvoiceID { get; set; }
    }
}
