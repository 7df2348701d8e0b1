-- The program's database (SQLite). Created on first start by DalmeRex.Database.
-- Column names are those the program's SQL and field lists use; values are kept as text
-- unless the code reads them as numbers or dates. A flag is an INTEGER, so the "1"/"0" the
-- code writes reads back as "1"/"0" (a BOOLEAN column would read back "True").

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
  OwnerAddress INTEGER,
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
  Altitude TEXT, BoilerPowerText TEXT, BoilerTypeInt TEXT, ComplDescription TEXT,
  ComplEquipment TEXT, ComplEquipmentId TEXT, ComplEquipmentManufacturer TEXT,
  ComplEquipmentModel TEXT, ComplEquipmentO2Correct TEXT, ComplEquipmentPermitCo TEXT,
  ComplEquipmentPermitNOX TEXT, ComplEquipmentPermitNo TEXT, ComplEquipmentPermitUnit TEXT,
  ComplEquipmentPermitload TEXT, ComplEquipmentSerial TEXT, ComplEquipmentSiteRated TEXT,
  ComplEquipmentSiteRpm TEXT, ComplFuelEngineHorsepower TEXT, ComplFuelEnginePowerUnit TEXT,
  ComplFuelHeatInput TEXT, ComplFuelName TEXT, ComplFuelSpecificFuelComsumption TEXT,
  ComplFuelType TEXT, ComplSicNaics TEXT, ComplTestDataFuelHeatContent TEXT,
  ComplTestDataFuelUsage TEXT, ComplTestDataHourOperated TEXT, ComplTestDataPoint TEXT,
  ComplTestDataType TEXT, ComplThirdPCity TEXT, ComplThirdPCompanyName TEXT, ComplThirdPEmail TEXT,
  ComplThirdPPerson TEXT, ComplThirdPPhone TEXT, ComplThirdPPoBox TEXT, ComplThirdPPoCity TEXT,
  ComplThirdPPoZipCode TEXT, ComplThirdPRemark TEXT, ComplThirdPSameasFolder TEXT,
  ComplThirdPStreet TEXT, ComplThirdPZipcode TEXT, CrossDimA TEXT, CrossDimB TEXT,
  CrossSectionType TEXT, DewpAmbAir TEXT, FillupOil TEXT, FillupRefrigerant TEXT,
  FurnacePowerText TEXT, HumAmbAir TEXT, InjectorType TEXT, InstallDate TEXT, LastChimneyVisit TEXT,
  LastMaintenance TEXT, LastService TEXT, MaintenanceInterval TEXT, MaxPressHigh TEXT,
  MaxPressLow TEXT, NextMaintenance TEXT, OffsetFactor TEXT, PitotFactor TEXT, Refrigerant TEXT,
  SmokeOutletType TEXT, StartUpBoiler TEXT, StartUpBurner TEXT, TempAmbAir TEXT, Special11 TEXT,
  Special12 TEXT, Special13 TEXT, Special14 TEXT, Special15 TEXT, Special16 TEXT, DataSheet TEXT,
  ComplFuelFFactor TEXT,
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

CREATE TABLE TASK (
  TaskID TEXT NOT NULL PRIMARY KEY,
  SystemID TEXT,
  InitialTime DATETIME,
  StartTime DATETIME,
  Employee1 TEXT,
  Description TEXT,
  TaskType INTEGER,
  TaskState INTEGER,
  LastChange DATETIME
);

CREATE TABLE Measurement (
  MeasurementID TEXT NOT NULL PRIMARY KEY,
  SystemID TEXT,
  -- text as the program writes it (DateTime "G" of the current culture), which DATETIME can't read back
  MeasureTime TEXT,
  EndTime TEXT,
  Type INTEGER,
  FormularID TEXT,
  Protocol TEXT,
  ApplicationData TEXT,
  -- compliance testing: the measurements that hold the checks of this measurement
  ComplPreCheckID TEXT, ComplPostCheckID TEXT, ComplRepeatabilityCheckID TEXT, ComplStabilityCheckID TEXT,
  LastChange DATETIME
);

CREATE TABLE Formular (
  FormularID TEXT NOT NULL PRIMARY KEY,
  Template TEXT,
  LastChange DATETIME
);

CREATE TABLE FormularData (
  FormularID TEXT NOT NULL,
  FieldName TEXT NOT NULL,
  FieldValue TEXT,
  PRIMARY KEY (FormularID, FieldName)
);

-- compliance testing: the calibration gas cylinders (O2 in vol%, CO, NO and NO2 in ppm)
CREATE TABLE CalibrationGas (
  Name TEXT NOT NULL PRIMARY KEY,
  CylinderID TEXT,
  Manufacturer TEXT,
  ExpiryDate TEXT,
  O2 REAL, CO REAL, NO REAL, NO2 REAL
);

CREATE TABLE Refrigerants (
  Name TEXT NOT NULL PRIMARY KEY
);

INSERT INTO Refrigerants (Name) VALUES ('R134a');
INSERT INTO Refrigerants (Name) VALUES ('R404A');
INSERT INTO Refrigerants (Name) VALUES ('R407C');
INSERT INTO Refrigerants (Name) VALUES ('R410A');
INSERT INTO Refrigerants (Name) VALUES ('R22');
INSERT INTO Refrigerants (Name) VALUES ('R32');
INSERT INTO Refrigerants (Name) VALUES ('R290');
INSERT INTO Refrigerants (Name) VALUES ('R744');

-- refrigerant bookings of the systems (Type 3: a refill read from an instrument)
CREATE TABLE RefrigerantStock (
  EntryID TEXT NOT NULL PRIMARY KEY,
  SystemID TEXT,
  ExecutionDate TEXT,
  Refrigerant TEXT,
  Amount TEXT,
  Recipient TEXT,
  ShortName TEXT,
  BookingDate TEXT,
  Type INTEGER,
  LastChange DATETIME
);
