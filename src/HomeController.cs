using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using NorviTia.Models;
using NorviTia.Data;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Text;

namespace NorviTia.Controllers
{
    public class HomeController : Controller
    {
        private DataContext db = new DataContext();

        public HomeController()
        {
        }

        [Authorize]
        public ActionResult Index(int? id)
        {
            FontFamily fontFamily = new FontFamily("Arial");
            Font font = new Font(fontFamily, 8, FontStyle.Regular, GraphicsUnit.Point);
            RectangleF rectF = new RectangleF(10, 10, 500, 500);
            SolidBrush solidBrush = new SolidBrush(Color.Black);
            String familyNames = "";
            // Get an array of the system font families.
            FontFamily[] fontFamilies;
            InstalledFontCollection installedFontCollection = new InstalledFontCollection();
            //Now, get all the font families.
            fontFamilies = installedFontCollection.Families;
            int count = fontFamilies.Length;
            for (int j = 0; j < count; ++j)
            {
                familyNames += fontFamilies[j].Name;
                familyNames += ",  ";
            }
            font.Dispose(); solidBrush.Dispose(); fontFamily.Dispose(); installedFontCollection.Dispose();

            ViewBag.Message = "Create Order";

            ViewBag.CList = new SelectList(db.Items.Where(m => m.Status == 1 || m.Status == 2).ToList(), "ID", "ItemName");

            Invoice invoice = new Invoice();
            if (id.HasValue)
            {
                if (InvoiceExists(id.Value))
                {
                    invoice = GetInvoice(id);
                    if (!OwnsInvoice(invoice)) { invoice = new Invoice(); }
                }
            }
            return View(invoice);
        }

        private Invoice GetInvoice(int? id)
        {
            Invoice invoice = db.Invoices
                .Where(m => m.ID == id)
                .FirstOrDefault();

                return invoice;
        }

        private bool OwnsInvoice(Invoice invoice)
        {
            return invoice != null && invoice.CreatedBy == User.Identity.Name;
        }

        [HttpPost]
        [Authorize]
        public ActionResult Index(Invoice invoice)
        {
            Invoice inv = new Invoice();
            inv.CustomName = invoice.CustomName != null ? invoice.CustomName:"";
            inv.CustomUrl = invoice.CustomUrl;
            inv.DiscountCode = invoice.DiscountCode;
            inv.PurchaseOrderNumber = invoice.PurchaseOrderNumber;
            inv.ShipName = invoice.ShipName;
            inv.ShipAddr1 = invoice.ShipAddr1;
            inv.ShipAddr2 = invoice.ShipAddr2;
            inv.ShipCity = invoice.ShipCity;
            inv.ShipState = invoice.ShipState;
            inv.ShipZip = invoice.ShipZip;
            inv.UserIP = Request.ServerVariables["remote_host"];
            inv.CreatedBy = User.Identity.Name;
            inv.Custom9 = Request.UserHostAddress;
            inv.CustomID = invoice.CustomID;

            if (invoice.ID == 0)
            {
                // add
                db.Invoices.Add(inv);
            }
            else
            {
                // update the caller's own invoice, keeping what the form doesn't carry
                Invoice stored = GetInvoice(invoice.ID);
                if (!OwnsInvoice(stored)) { return HttpNotFound(); }
                inv.ID = invoice.ID;
                inv.Created = stored.Created;
                inv.StatusID = stored.StatusID;
                inv.ShippingID = stored.ShippingID;
                db.Entry(stored).State = System.Data.Entity.EntityState.Detached;
                db.Invoices.Attach(inv);
                db.Entry(inv).State = System.Data.Entity.EntityState.Modified;
            }
            db.SaveChanges();
            inv.OrderNumber = DateTime.Today.ToString("MMddyyyy") + "-" + inv.ID.ToString("00000");
            db.SaveChanges();

            if(inv.CustomName.Length > 0)
            {
                CreateCustom(inv.ID, inv.CustomName, inv.CustomUrl, inv.DiscountCode, inv.CustomID);
            }

            return RedirectToAction("Order", new { id = inv.ID });
        }

        public ActionResult getPDF(string i)
        {
            return Redirect("../images/"+ i + ".pdf");
        }

        public bool InvoiceExists(int id)
        {
            var result = db.Invoices
                .Where(m => m.ID == id).Count();
            if (result == 0)
            {
                return false;
            }
            return true;
        }

        [Authorize]
        public ActionResult Order(int id)
        {
            var invItem = db.Invoices
                            .Where(m => m.ID == id)
                            .FirstOrDefault();
            if (!OwnsInvoice(invItem)) { return HttpNotFound(); }

            OrderView ov = new OrderView();
            List<OrderQuantity> orderQuantity = new List<OrderQuantity>();

            var itemsList = db.Items.Where(m => m.InActive == false).OrderBy(m => m.Status);

            foreach (var x in itemsList)
            {
                if ((x.Status == 2 || x.Status == 1 && invItem.CustomID == x.ID ) || x.Status != 1)
                {
                    try
                    {
                        OrderQuantity item = new OrderQuantity();
                        item.ID = x.ID;
                        item.Image = x.Image;
                        item.ItemName = x.ItemName;
                        item.ItemText = x.ItemText;
                        var existItem = db.InvoiceDetails.Where(m => m.InvoiceID == id && m.ItemID == x.ID).FirstOrDefault();
                        item.Quantity = invItem.CustomName.Length > 0 && (x.Status == 1 || x.Status == 2) ? 1:(existItem == null ? 0 : existItem.Quantity);
                        item.Status = x.Status;
                        item.InActive = x.InActive;
                        item.InvoiceID = id;
                        orderQuantity.Add(item);
                    }
                    catch (Exception) { }
                }
            }
            ov.Items = orderQuantity;

            var details = db.InvoiceDetails.Where(m => m.InvoiceID == id);
            foreach (var item in details) {
                var i = db.InvoiceDetails.Find(item.ID);
                db.InvoiceDetails.Remove(i);
            }
            db.SaveChanges();

            return View(ov);
        }

        [HttpPost]
        [Authorize]
        public ActionResult Order(OrderView ov)
        {
            int invoiceID = 0;
            foreach (var x in ov.Items)
            {
                try {
                    if (x.Quantity > 0 && OwnsInvoice(db.Invoices.Find(x.InvoiceID)))
                    {
                        InvoiceDetail det = new InvoiceDetail();
                        det.InvoiceID = x.InvoiceID;
                        det.Quantity = x.Quantity;
                        det.ItemID = x.ID;
                        db.InvoiceDetails.Add(det);
                        db.SaveChanges();
                    }
                    invoiceID = x.InvoiceID;
                }
                catch (Exception){}
            }
            db.SaveChanges();

            return RedirectToAction("Confirm", new { id = invoiceID });
        }

        [Authorize]
        public ActionResult Confirm(int id)
        {
            var invoice = db.Invoices
                .Include("InvoiceDetails")
                .Include("InvoiceDetails.Item")
                .Where(t => t.ID == id)
                .FirstOrDefault();
            if (!OwnsInvoice(invoice)) { return HttpNotFound(); }

            return View(invoice);
        }

        [HttpPost]
        [Authorize]
        public ActionResult Confirm(Invoice inv)
        {
            var invoice = db.Invoices
                .Include("InvoiceDetails")
                .Include("InvoiceDetails.Item")
                .Where(t => t.ID == inv.ID)
                .FirstOrDefault();
            if (!OwnsInvoice(invoice)) { return HttpNotFound(); }
            invoice.ShippingID = inv.ShippingID;

            String rush = "Standard";
            if(invoice.ShippingID > 1) { rush = "**RUSH**"; }

            CreateOrder(invoice);

            CustomerEmail(invoice.ID, invoice.CreatedBy, invoice.CustomName);

            CyvaViaEmail(invoice.ID, invoice.CustomName,rush);

            invoice.StatusID = 9;
            db.Invoices.Attach(invoice);
            db.Entry(invoice).State = System.Data.Entity.EntityState.Modified; 

            db.SaveChanges();

            return RedirectToAction("Thanks", new { id = "" });
        }

        protected void CreateCustom(int id,string company, string url, string code, int itemID)
        {
            Item itemI = db.Items
                .Where(m => m.ID == itemID)
                .FirstOrDefault();

            var imgFile = itemI.Image;
            var imgPath = Server.MapPath(imgFile);

            PdfDocument document = new PdfDocument();

            PdfPage page = document.AddPage();
            page.Width = PdfSharp.Drawing.XUnit.FromPoint(630);
            page.Height = PdfSharp.Drawing.XUnit.FromPoint(810);

            XGraphics gfx = XGraphics.FromPdfPage(page);

            using (XImage image = XImage.FromFile(imgPath))
            {
                gfx.DrawImage(image, 0, 0, 630, 810);
            }

            XSolidBrush brush = new XSolidBrush(XColor.FromArgb(8, 59, 93));

            XFont font = new XFont("ProximaNova-Bold", 14, XFontStyleEx.Bold);
            XFont fontu = new XFont("ProximaNova-Bold", 10, XFontStyleEx.Bold);
            XFont fonta = new XFont("ProximaNova-Bold", 8, XFontStyleEx.Bold);

            gfx.DrawString(company, font, brush, 403, 703.372);
            gfx.DrawString("www.flyerclient.example/" + code, fontu, brush, 403, 737.98);
            gfx.DrawString(code, fonta, brush, 524, 774.784);

            string pdfPath = Server.MapPath("~/images/" +id.ToString()+ ".pdf");
            document.Save(pdfPath);

            string jpgOutput = Server.MapPath("~/images/" + id.ToString()+"_thumb");
            string destPath = Server.MapPath("~/images/" + id.ToString() + ".JPG");
            try
            {

                System.Diagnostics.ProcessStartInfo procStartInfo =
                    new System.Diagnostics.ProcessStartInfo()
                    {
                        FileName = "/usr/bin/pdftoppm",
                        Arguments = "-jpeg -singlefile -r 96 \"" + pdfPath + "\" \"" + jpgOutput + "\"",
                        UseShellExecute = false,
                        CreateNoWindow = true
                    };
                using (var proc = System.Diagnostics.Process.Start(procStartInfo))
                {
                    proc.WaitForExit(10000);
                }

                // Since pdftoppm adds a .jpg to the end...fix it up.
                string sourcePath = jpgOutput + ".jpg";
                if (System.IO.File.Exists(sourcePath))
                {
                    System.IO.File.Copy(sourcePath, destPath, overwrite: true);
                    System.IO.File.Delete(sourcePath);
                }
            }
            catch (Exception)
            {
            }
        }

        protected void CreateOrder(Invoice invoice)
        {
            PdfDocument document = new PdfDocument();

            PdfPage page = document.AddPage();
            page.Width = PdfSharp.Drawing.XUnit.FromPoint(612);
            page.Height = PdfSharp.Drawing.XUnit.FromPoint(792);

            XGraphics gfx = XGraphics.FromPdfPage(page);
            XFont font = new XFont("OpenSans-SemiBold", 14, XFontStyleEx.Bold);
            XFont fontu = new XFont("OpenSans-SemiBold", 12, XFontStyleEx.Regular);
            XFont fonti = new XFont("OpenSans-SemiBold", 12, XFontStyleEx.Underline);
            XFont fonta = new XFont("OpenSans-SemiBold", 10, XFontStyleEx.Regular);
            XStringFormat format = new XStringFormat();
            format.Alignment = XStringAlignment.Center;

            gfx.DrawString("WELMENIX FLYER", font, XBrushes.Black, new XPoint(306, 28.238), format);
            gfx.DrawString("ORDER FORM", font, XBrushes.Black, new XPoint(306, 42.238), format);

            using (XImage image = XImage.FromFile(Server.MapPath("~/images/WelmeNixLogo.jpg")))
            { gfx.DrawImage(image, 50, 42, 135, 50); }

            using (XImage image = XImage.FromFile(Server.MapPath("~/images/aclarklogo.jpg")))
            { gfx.DrawImage(image, 400, 42, 150, 50); }

            double y1 = 125.116;
            gfx.DrawString("Shipping Address", fonti, XBrushes.Black, new XPoint(50, y1));
            y1 += 20;
            gfx.DrawString(invoice.ShipName, fontu, XBrushes.Black, new XPoint(50, y1));
            y1 += 12;
            gfx.DrawString(invoice.ShipAddr1, fontu, XBrushes.Black, new XPoint(50, y1));
            if (invoice.ShipAddr2 != null)
            {
                y1 += 12;
                gfx.DrawString(invoice.ShipAddr2, fontu, XBrushes.Black, new XPoint(50, y1));
            }
            y1 += 12;
            gfx.DrawString(invoice.ShipCity + ", " + invoice.ShipState + " " + invoice.ShipZip, fontu, XBrushes.Black, new XPoint(50, y1));
            y1 += 25;
            gfx.DrawString("Ordered By: " + invoice.CreatedBy, fonta, XBrushes.Black, new XPoint(50, y1));

            double y2 = 125.116;
            gfx.DrawString("Billing Address", fonti, XBrushes.Black, new XPoint(340, y2));
            y2 += 20;
            gfx.DrawString("WelmeNix Insurance Services, LLC", fontu, XBrushes.Black, new XPoint(340, y2));
            y2 += 12;
            gfx.DrawString("100 Example Rd.", fontu, XBrushes.Black, new XPoint(340, y2));
            y2 += 12;
            gfx.DrawString("Sample City, ST 00000", fontu, XBrushes.Black, new XPoint(340, y2));

            double y3 = 208.772;
            gfx.DrawString("PO#: " + invoice.PurchaseOrderNumber, fontu, XBrushes.Black, new XPoint(340, y3));
            y3 += 12;
            gfx.DrawString("Date: " + invoice.Created.ToString(), fontu, XBrushes.Black, new XPoint(340, y3));
            y3 += 12;
            if (invoice.ShippingID == 1) { gfx.DrawString("Standard: " + DateTime.Now.AddDays(7).ToString("MM/dd/yyyy"), fontu, XBrushes.Black, new XPoint(340, y3)); }
            else { int day;
                if (DateTime.Now.DayOfWeek < DayOfWeek.Wednesday) { day = 3; } else { day = 5; } 
                gfx.DrawString("**RUSH**: " + DateTime.Now.AddDays(day).ToString("MM/dd/yyyy"), fontu, XBrushes.Black, new XPoint(340, y3)); }
            y3 += 12;
            gfx.DrawString(invoice.OrderNumber , fontu, XBrushes.Black, new XPoint(340, y3));
           
            gfx.DrawRectangle(XPens.Black, 40, 212, 240, 100);
            gfx.DrawString("# of Packages of 50 for:", fonti, XBrushes.Black, new XPoint(306, 340.116), format);
            double y4 = 352.116;
            foreach (var item in invoice.InvoiceDetails)
            {
                y4 += 12;
                gfx.DrawString(item.Quantity + " " + item.Item.ItemText, fontu, XBrushes.Black, new XPoint(40, y4));
            }

            if (invoice.CustomName.Length > 0)
            {
                double y5 = 220.116;
                gfx.DrawString("Flexible Pet Insurance Coverage", fonti, XBrushes.Black, new XPoint(40, y5));
                y5 += 24;
                gfx.DrawString("Name: " + invoice.CustomName, fontu, XBrushes.Black, new XPoint(40, y5));
                y5 += 12;
                gfx.DrawString("Url: " + invoice.CustomUrl, fontu, XBrushes.Black, new XPoint(40, y5));
                y5 += 12;
                gfx.DrawString("Discount: " + invoice.DiscountCode, fontu, XBrushes.Black, new XPoint(40, y5));
            }

            document.Save(Server.MapPath("~/images/" + invoice.ID.ToString() +"_order.pdf"));
        }

        [Authorize]
        public ActionResult Thanks()
        {
            return View();
        }

        public ActionResult Contact()
        { 
            ViewBag.Message = "Your contact page.";

            return View();
        }

        protected void CustomerEmail(int id, string custemail, string custom)
        {
            System.Net.Mail.MailAddress to = new System.Net.Mail.MailAddress(custemail, "WelmeNix");
            System.Net.Mail.MailAddress from = new System.Net.Mail.MailAddress("DoNotReply@printorders.example", "CalbeBex");
            string subject;
            String body = EmailBody("Customer", id);

            subject = "Your Flyer Order: " + id.ToString();

            System.Net.Mail.Attachment att;
            List<System.Net.Mail.Attachment> attachments = new List<System.Net.Mail.Attachment>();

            if (custom.Length > 0)
            {
                att = new System.Net.Mail.Attachment(Server.MapPath("~/images/")+id.ToString()+".pdf");
                att.Name = id.ToString() + ".pdf";
                attachments.Add(att);
            }

            SendEmail(from, to, subject, body, attachments);
            attachments.Clear();
        }

        protected void CyvaViaEmail(int id, string custom, string rush)
        {
            System.Net.Mail.MailAddress to;
            System.Net.Mail.MailAddress from = new System.Net.Mail.MailAddress("DoNotReply@printorders.example", "CalbeBex Order");

            System.Net.Mail.Attachment att;
            List<System.Net.Mail.Attachment> attachments = new List<System.Net.Mail.Attachment>();

            if (custom.Length > 0)
            {
                att = new System.Net.Mail.Attachment(Server.MapPath("~/images/") + id.ToString() + ".pdf");
                att.Name = id + ".pdf";
                attachments.Add(att);
            }

            var invItems = db.InvoiceDetails.Where(m => m.InvoiceID == id).ToList();
            foreach (var item in invItems)
            {
                var itemI = db.Items.Where(m => m.ID == item.ItemID).FirstOrDefault();
                if (itemI.Status == 0)
                {
                    att = new System.Net.Mail.Attachment(Server.MapPath("~/images/") + itemI.ID + ".pdf");
                    att.Name = itemI.ID + ".pdf";
                    attachments.Add(att);
                }
            }

            att = new System.Net.Mail.Attachment(Server.MapPath("~/images/") + id.ToString()+"_order.pdf");
            att.Name = id + "_Order.pdf";
            attachments.Add(att);

            String body = EmailBody("Order",id);

            var subject = rush + " WelmeNix Flyer Order: " + id;

            String emailAdd = System.Configuration.ConfigurationManager.AppSettings["RegisterEmail"].ToString();

            to = new System.Net.Mail.MailAddress(emailAdd, "CalbeBex");

            SendEmail(from, to, subject, body, attachments);
        }

        protected String EmailBody(String email, int id)
        {
            String body; String itms = "";
            Boolean custItem = false;
            var invoice = db.Invoices
                .Include("InvoiceDetails")
                .Include("InvoiceDetails.Item")
                .Where(t => t.ID == id)
                .FirstOrDefault();

            foreach (var item in invoice.InvoiceDetails)
            {
                itms += item.Quantity + " - " + item.Item.ItemText + Environment.NewLine;
                if (item.Item.Status == 1) { custItem = true; }
            }

            body = "";
            if (email == "Customer")
            {
                body = "Thank you for placing your flyer order with CalbeBex Printing. We have received your order and are now processing it.";
            }
            else if (email == "Order")
            {
                body = "The following order was placed at " + DateTime.Now.ToString();
            }
            if (custItem) { body += " Please see the attached PDF for a proof of the custom flyer."; }

            body += Environment.NewLine + Environment.NewLine + itms;

            return body;
        }

        public void SendEmail(System.Net.Mail.MailAddress from, System.Net.Mail.MailAddress to,
            String subject, String body, List<System.Net.Mail.Attachment> attachments = null)
        {
            var smtpClient = new System.Net.Mail.SmtpClient("localhost", 25);

            System.Net.Mail.MailMessage mailMessage = new System.Net.Mail.MailMessage(from, to);
            mailMessage.Body = body;
            mailMessage.Subject = subject;

            if (attachments != null)
            {
                foreach (System.Net.Mail.Attachment attchmnt in attachments)
                {
                    mailMessage.Attachments.Add(attchmnt);
                }
            }
            try
            {
                smtpClient.Send(mailMessage);
            }
            finally
            {
                mailMessage.Dispose();
                smtpClient.Dispose();
            }
        }

        public JsonResult GetShip()
        {
            List<Shipping> ship = db.Shippings.ToList();

            return Json(ship, JsonRequestBehavior.AllowGet);
        }

        public JsonResult GetCust()
        {
            List<Item> item = db.Items.Where(m => m.Status == 1 || m.Status == 2).ToList();

            return Json(item, JsonRequestBehavior.AllowGet);
        }
    }
}
