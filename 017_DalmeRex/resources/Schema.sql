-- The program's database (SQLite). Created on first start by DalmeRex.Database.
-- Column names are those the program's SQL and field lists use; values are kept as text
-- unless the code reads them as numbers, dates or flags.

CREATE TABLE Config (
  Name TEXT NOT NULL PRIMARY KEY COLLATE NOCASE,
  Value TEXT
);

CREATE TABLE ConfigMachine (
  Machine TEXT NOT NULL COLLATE NOCASE,
  Name TEXT NOT NULL COLLATE NOCASE,
  Value TEXT,
  PRIMARY KEY (Machine, Name)
);

CREATE TABLE Customer (
  CustomerID TEXT NOT NULL PRIMARY KEY,
  CustomerIDShown TEXT,
  Title TEXT, FirstName TEXT, LastName TEXT, AddName TEXT,
  Street TEXT, City TEXT, ZIPCode TEXT, PostBox TEXT, PBZIPCode TEXT, PBCity TEXT,
  Region TEXT, Country TEXT,
  Phone TEXT, Phone2 TEXT, Mobile TEXT, Fax TEXT, Email TEXT, Remark TEXT,
  ComplThirdPCompanyName TEXT, ComplThirdPPerson TEXT, ComplThirdPStreet TEXT, ComplThirdPCity TEXT,
  ComplThirdPZipcode TEXT, ComplThirdPPoBox TEXT, ComplThirdPPoZipCode TEXT, ComplThirdPPhone TEXT,
  ComplThirdPEmail TEXT, ComplThirdPPoCity TEXT,
  LastChange DATETIME,
  ReplikID TEXT
);

CREATE TABLE System (
  SystemID TEXT NOT NULL PRIMARY KEY,
  SystemIDShown TEXT,
  CustomerID TEXT,
  Identifier TEXT,
  Selection TEXT,
  OwnerAddress BOOLEAN,
  ContactPerson TEXT, Street TEXT, City TEXT, ZIPCode TEXT, Country TEXT,
  Phone TEXT, Mobile TEXT, Fax TEXT, Email TEXT,
  Remark TEXT,
  TelltaleNumber TEXT, FactoryNumber TEXT,
  FurnaceFuel TEXT, NozzleSize TEXT, SprayAngle TEXT, OilPressure TEXT,
  PipeType TEXT, PipeVolume TEXT, OperatingPressure TEXT, AbsPressure TEXT,
  Special01 TEXT, Special02 TEXT, Special03 TEXT, Special04 TEXT, Special05 TEXT,
  Special06 TEXT, Special07 TEXT, Special08 TEXT, Special09 TEXT, Special10 TEXT,
  AdditionalData1 TEXT, AdditionalData2 TEXT, AdditionalData3 TEXT,
  BoilerManufacturer TEXT, BoilerType TEXT, BoilerPower TEXT, BoilerPowerUnit TEXT, BoilerYear TEXT,
  BoilerSerialNumber TEXT,
  FurnaceManufacturer TEXT, FurnaceType TEXT, FurnacePower TEXT, FurnacePowerUnit TEXT, FurnaceYear TEXT,
  FurnaceSerialNumber TEXT, FurnaceOrderNumber TEXT,
  LastChange DATETIME,
  ReplikID TEXT
);

CREATE TABLE Report (
  TemplateName TEXT NOT NULL PRIMARY KEY,
  Description TEXT,
  Culture TEXT,
  TemplateXML TEXT
);

CREATE TABLE Logo (
  LogoID INTEGER PRIMARY KEY,
  Image BLOB
);
