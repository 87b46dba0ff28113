-- Stands in for the ERP client's company database: a plain schema of the client's own tables,
-- with only the columns that the project's SQL and the data API stand-in use. Names are stored
-- as the client's database keeps them (upper case / as quoted); the stand-in's Recordset quotes
-- unquoted upper-case names. Loading it again changes nothing.

-- Administration data (one row) and users.
CREATE TABLE IF NOT EXISTS "OADM" (
    "CompnyName" varchar(100), "PrintHeadr" varchar(100), "CompnyAddr" varchar(254), "Country" varchar(3),
    "MainCurncy" varchar(3), "SysCurrncy" varchar(3), "QtyDec" integer, "MeasureDec" integer, "PercentDec" integer,
    "PriceDec" integer, "RateDec" integer, "SumDec" integer, "TaxIdNum" varchar(32), "TaxIdNum2" varchar(32),
    "FreeZoneNo" varchar(32), "Phone1" varchar(20), "Fax" varchar(20), "Manager" varchar(100), "TaxOffice" varchar(50),
    "VatItemDef" varchar(8), "GLMethod" char(1), "ActSegSep" varchar(1), "CurOnRight" char(1));
INSERT INTO "OADM" SELECT 'Company', 'Company', '', 'SK', 'EUR', 'EUR', 2, 2, 2, 2, 4, 2, '', '', '', '', '', '', '', '', 'C', '-', 'Y'
WHERE NOT EXISTS (SELECT 1 FROM "OADM");

CREATE TABLE IF NOT EXISTS "OUSR" ("USERID" integer PRIMARY KEY, "USER_CODE" varchar(25) UNIQUE, "U_NAME" varchar(155), "SUPERUSER" char(1), "E_Mail" varchar(100));
INSERT INTO "OUSR" VALUES (1, 'manager', 'manager', 'Y', '') ON CONFLICT DO NOTHING;
-- Permissions per user and permission key: 1 full, 2 read only, 3 none.
CREATE TABLE IF NOT EXISTS "USR3" ("UserLink" integer, "PermId" varchar(20), "Permission" varchar(1), PRIMARY KEY ("UserLink", "PermId"));

CREATE TABLE IF NOT EXISTS "OCRY" ("Code" varchar(3) PRIMARY KEY, "Name" varchar(100));

-- Period categories, document series and their defaults per user (0: every user).
CREATE TABLE IF NOT EXISTS "OACP" ("AbsEntry" integer PRIMARY KEY, "PeriodCat" varchar(10), "FinancYear" integer, "InvPayBP" varchar(15), "CashRcptAc" varchar(15), "RoundAcct" varchar(15));
CREATE TABLE IF NOT EXISTS "NNM1" ("Series" integer PRIMARY KEY, "ObjectCode" varchar(20), "DocSubType" varchar(2) DEFAULT '--', "SeriesName" varchar(20), "NextNumber" integer);
CREATE TABLE IF NOT EXISTS "NNM2" ("ObjectCode" varchar(20), "DocSubType" varchar(2), "UserSign" integer, "Series" integer, PRIMARY KEY ("ObjectCode", "DocSubType", "UserSign"));

-- Business partners, their bank accounts, banks.
CREATE TABLE IF NOT EXISTS "OCRD" ("CardCode" varchar(15) PRIMARY KEY, "CardName" varchar(100), "CardType" char(1) DEFAULT 'C', "DebPayAcct" varchar(15));
CREATE TABLE IF NOT EXISTS "OCRB" ("AbsEntry" integer PRIMARY KEY, "CardCode" varchar(15), "BankCode" varchar(30), "Country" varchar(3), "SwiftNum" varchar(50), "Account" varchar(50), "IBAN" varchar(50));
CREATE TABLE IF NOT EXISTS "ODSC" ("AbsEntry" integer PRIMARY KEY, "BankCode" varchar(30), "BankName" varchar(250), "SwiftNum" varchar(50), "CountryCod" varchar(3));

-- Items and their prices per price list.
CREATE TABLE IF NOT EXISTS "OITM" ("ItemCode" varchar(50) PRIMARY KEY, "ItemName" varchar(200));
CREATE TABLE IF NOT EXISTS "ITM1" ("ItemCode" varchar(50), "PriceList" integer, "Price" numeric(19,6), "Currency" varchar(3), PRIMARY KEY ("ItemCode", "PriceList"));

-- A/R invoices.
CREATE TABLE IF NOT EXISTS "OINV" (
    "DocEntry" integer PRIMARY KEY, "DocNum" integer, "ObjType" varchar(20), "UserSign" integer, "Series" integer,
    "CardCode" varchar(15), "CardName" varchar(100), "DocDate" timestamp, "DocDueDate" timestamp, "TaxDate" timestamp,
    "VatDate" timestamp, "DocCur" varchar(3), "DocRate" numeric(19,6), "DocTotal" numeric(19,6), "Comments" varchar(254),
    "JrnlMemo" varchar(50), "CANCELED" char(1) DEFAULT 'N');
CREATE TABLE IF NOT EXISTS "INV1" (
    "DocEntry" integer, "LineNum" integer, "ObjType" varchar(20), "ItemCode" varchar(50), "Dscription" varchar(200),
    "Quantity" numeric(19,6), "Price" numeric(19,6), "LineTotal" numeric(19,6), "AcctCode" varchar(15), "VatGroup" varchar(8),
    PRIMARY KEY ("DocEntry", "LineNum"));

-- Incoming (ORCT) and outgoing (OVPM) payments; lines: 1 checks, 2 paid documents, 3 credit cards.
CREATE TABLE IF NOT EXISTS "ORCT" (
    "DocEntry" integer PRIMARY KEY, "DocNum" integer, "ObjType" varchar(20), "UserSign" integer, "Series" integer, "DocType" char(1),
    "CardCode" varchar(15), "CardName" varchar(100), "DocCurr" varchar(3), "DocRate" numeric(19,6), "DocDate" timestamp,
    "DocDueDate" timestamp, "TaxDate" timestamp, "VatDate" timestamp, "JrnlMemo" varchar(50), "Comments" varchar(254),
    "CashAcct" varchar(15), "CashSum" numeric(19,6), "TrsfrAcct" varchar(15), "TrsfrSum" numeric(19,6), "CheckAcct" varchar(15),
    "DocTotal" numeric(19,6), "Canceled" char(1) DEFAULT 'N');
CREATE TABLE IF NOT EXISTS "RCT1" ("DocNum" integer, "LineId" integer, "BankCode" varchar(30), "CountryCod" varchar(3), "CheckSum" numeric(19,6), PRIMARY KEY ("DocNum", "LineId"));
CREATE TABLE IF NOT EXISTS "RCT2" ("DocNum" integer, "LineId" integer, "DocEntry" integer, "InvType" varchar(20), "SumApplied" numeric(19,6), PRIMARY KEY ("DocNum", "LineId"));
CREATE TABLE IF NOT EXISTS "RCT3" ("DocNum" integer, "LineId" integer, "CreditCard" integer, "CrCardNum" varchar(64), "CardValid" timestamp, "CreditSum" numeric(19,6), PRIMARY KEY ("DocNum", "LineId"));
CREATE TABLE IF NOT EXISTS "OVPM" (LIKE "ORCT" INCLUDING ALL);
CREATE TABLE IF NOT EXISTS "VPM1" (LIKE "RCT1" INCLUDING ALL);
CREATE TABLE IF NOT EXISTS "VPM2" (LIKE "RCT2" INCLUDING ALL);
CREATE TABLE IF NOT EXISTS "VPM3" (LIKE "RCT3" INCLUDING ALL);

-- Journal entries.
CREATE TABLE IF NOT EXISTS "OJDT" (
    "TransId" integer PRIMARY KEY, "Number" integer, "TransType" varchar(20), "UserSign" integer, "RefDate" timestamp,
    "DueDate" timestamp, "TaxDate" timestamp, "VatDate" timestamp, "Ref1" varchar(100), "Ref2" varchar(100),
    "Memo" varchar(50), "LocTotal" numeric(19,6), "StornoToTr" integer);
CREATE TABLE IF NOT EXISTS "JDT1" (
    "TransId" integer, "Line_ID" integer, "TransType" varchar(20), "Account" varchar(15), "ShortName" varchar(15),
    "Debit" numeric(19,6), "Credit" numeric(19,6), "FCDebit" numeric(19,6), "FCCredit" numeric(19,6), "FCCurrency" varchar(3),
    "Ref1" varchar(100), "Ref2" varchar(100), "LineMemo" varchar(50), "RefDate" timestamp, "DueDate" timestamp,
    "TaxDate" timestamp, "VatDate" timestamp, PRIMARY KEY ("TransId", "Line_ID"));

-- Attachments, choose-from-list layouts, internal messages, report layouts.
CREATE TABLE IF NOT EXISTS "OATC" ("AbsEntry" integer PRIMARY KEY);
CREATE TABLE IF NOT EXISTS "ATC1" ("AbsEntry" integer, "Line" integer, "srcPath" varchar(254), "FileName" varchar(254), "FileExt" varchar(8), "Date" timestamp, "UsrID" integer, "Override" char(1), PRIMARY KEY ("AbsEntry", "Line"));
CREATE TABLE IF NOT EXISTS "OCFL" ("ObjName" varchar(20) PRIMARY KEY);
CREATE TABLE IF NOT EXISTS "CFL1" ("ObjName" varchar(20), "LineNum" integer, "FieldNo" varchar(50), "DispName" varchar(100), "ShowType" char(1), "VisIndex" integer, PRIMARY KEY ("ObjName", "LineNum"));
CREATE TABLE IF NOT EXISTS "OALR" ("Code" integer PRIMARY KEY, "Subject" varchar(254), "UserText" text, "AttEntry" integer, "Date" timestamp, "Time" integer, "UserSign" integer);
CREATE TABLE IF NOT EXISTS "OAIB" ("AlertCode" integer, "UserSign" integer, "NameTo" varchar(100), "UserCode" varchar(25), "UserType" integer, "SendEmail" char(1), "EmailAddr" varchar(254));
CREATE TABLE IF NOT EXISTS "OAOB" ("AlertCode" integer, "UserSign" integer);
CREATE TABLE IF NOT EXISTS "RDOC" ("DocCode" varchar(20) PRIMARY KEY, "DocName" varchar(100), "TypeCode" varchar(20));
CREATE TABLE IF NOT EXISTS "RDFL" ("TypeCode" varchar(20), "UserSign" integer, "LayoutCode" varchar(20), PRIMARY KEY ("TypeCode", "UserSign"));

-- Metadata: user tables, user fields and their valid values, keys, user-defined objects.
CREATE TABLE IF NOT EXISTS "OUTB" ("TableName" varchar(20) PRIMARY KEY, "Descr" varchar(100), "ObjectType" integer);
CREATE TABLE IF NOT EXISTS "CUFD" (
    "TableID" varchar(20), "FieldID" integer, "AliasID" varchar(50), "Descr" varchar(80), "TypeID" char(1), "EditType" char(1),
    "EditSize" integer, "Dflt" varchar(254), "NotNull" char(1), "RTable" varchar(20), PRIMARY KEY ("TableID", "FieldID"));
CREATE TABLE IF NOT EXISTS "UFD1" ("TableID" varchar(20), "FieldID" integer, "IndexID" integer, "FldValue" varchar(254), "Descr" varchar(254), PRIMARY KEY ("TableID", "FieldID", "IndexID"));
CREATE TABLE IF NOT EXISTS "OUKD" ("TableName" varchar(20), "KeyId" integer, "KeyName" varchar(50), "UniqueKey" char(1), PRIMARY KEY ("TableName", "KeyId"));
CREATE TABLE IF NOT EXISTS "UKD1" ("TableName" varchar(20), "KeyId" integer, "ElemId" integer, "ColAlias" varchar(50), PRIMARY KEY ("TableName", "KeyId", "ElemId"));
CREATE TABLE IF NOT EXISTS "OUDO" (
    "Code" varchar(50) PRIMARY KEY, "Name" varchar(100), "TableName" varchar(20), "TYPE" integer, "CanFind" char(1), "CanDelete" char(1),
    "CanCancel" char(1), "CanClose" char(1), "CanLog" char(1), "CanYrTrnsf" char(1), "MngSeries" char(1));
CREATE TABLE IF NOT EXISTS "UDO1" ("Code" varchar(50), "SonNum" integer, "TableName" varchar(20), PRIMARY KEY ("Code", "SonNum"));
CREATE TABLE IF NOT EXISTS "UDO2" ("Code" varchar(50), "ColumnNumber" integer, "ColAlias" varchar(50), "ColumnDesc" varchar(100), PRIMARY KEY ("Code", "ColumnNumber"));

-- The client's database compatibility: the one-row table DUMMY and the catalogue view SYS.OBJECTS.
CREATE TABLE IF NOT EXISTS "DUMMY" ("DUMMY" char(1));
INSERT INTO "DUMMY" SELECT 'X' WHERE NOT EXISTS (SELECT 1 FROM "DUMMY");
CREATE SCHEMA IF NOT EXISTS "SYS";
CREATE OR REPLACE VIEW "SYS"."OBJECTS" AS
    SELECT n.nspname::varchar AS "SCHEMA_NAME", p.proname::varchar AS "OBJECT_NAME",
           CASE p.prokind WHEN 'p' THEN 'PROCEDURE' ELSE 'FUNCTION' END::varchar AS "OBJECT_TYPE"
    FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace
    UNION ALL
    SELECT schemaname::varchar, tablename::varchar, 'TABLE'::varchar FROM pg_tables;
