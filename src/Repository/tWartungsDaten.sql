CREATE TABLE dbo.tWartungsDaten
(
    kWartungsDaten INT NOT NULL PRIMARY KEY,
    cKatalog NVARCHAR(255) NOT NULL,
    cInhalt NVARCHAR(4000) NOT NULL,
    dWartungsDatenTag DATE NOT NULL
);
