CREATE TABLE Shippings (ID INTEGER PRIMARY KEY, Name TEXT);
CREATE TABLE Items (ID INTEGER PRIMARY KEY, ItemName TEXT, ItemText TEXT, Image TEXT, Status INT NOT NULL, InActive BIT NOT NULL);
CREATE TABLE Invoices (ID INTEGER PRIMARY KEY, OrderNumber TEXT, CustomName TEXT, CustomUrl TEXT, DiscountCode TEXT,
  CustomID INT NOT NULL, PurchaseOrderNumber TEXT, ShipName TEXT, ShipAddr1 TEXT, ShipAddr2 TEXT, ShipCity TEXT, ShipState TEXT,
  ShipZip TEXT, ShippingID INT NOT NULL, StatusID INT NOT NULL, UserIP TEXT, Custom9 TEXT, CreatedBy TEXT, Created DATETIME NOT NULL);
CREATE TABLE InvoiceDetails (ID INTEGER PRIMARY KEY, InvoiceID INT NOT NULL REFERENCES Invoices(ID),
  ItemID INT NOT NULL REFERENCES Items(ID), Quantity INT NOT NULL);

INSERT INTO Shippings VALUES (1, 'Standard'), (2, 'Rush');
-- Stock items keep IDs well away from invoice IDs: both name files in images/.
INSERT INTO Items VALUES
  (101, 'Stock Flyer', 'Pet Insurance Stock Flyer', '~/images/101.jpg', 0, 0),
  (102, 'Custom Dog Flyer', 'Custom Flyer - Dogs', '~/images/102.jpg', 1, 0),
  (103, 'Custom Cat Flyer', 'Custom Flyer - Cats', '~/images/103.jpg', 1, 0),
  (104, 'Custom Business Cards', 'Custom Business Cards', '~/images/104.jpg', 2, 0),
  (105, 'Old Stock Flyer', 'Retired Stock Flyer', '~/images/105.jpg', 0, 1);
