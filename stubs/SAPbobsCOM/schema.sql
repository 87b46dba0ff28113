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

-- Employees of the users (the sender of a licence request).
CREATE TABLE IF NOT EXISTS "OHEM" ("empID" integer PRIMARY KEY, "userId" integer, "firstName" varchar(50), "lastName" varchar(50), "officeTel" varchar(20), "mobile" varchar(50), "email" varchar(100));

-- The catalogue view SYS.GRANTED_PRIVILEGES: who holds privileges in which company database
-- (the client's database calls the company's schema what is the company database here).
CREATE OR REPLACE VIEW "SYS"."GRANTED_PRIVILEGES" AS
    SELECT DISTINCT grantee::varchar AS "GRANTEE", 'USER'::varchar AS "GRANTEE_TYPE", table_catalog::varchar AS "SCHEMA_NAME"
    FROM information_schema.role_table_grants;

-- BANKA (segment) start-up and the opening of its forms: payment methods, the payable documents
-- (their lines are not used here), cost-accounting dimensions and profit centres, projects, VAT
-- groups, price lists, currencies, catalogue numbers, partner groups, internal reconciliations.
CREATE TABLE IF NOT EXISTS "OPYM" ("PayMethCod" varchar(15) PRIMARY KEY, "Descript" varchar(100), "Type" char(1), "BnkDflt" varchar(30), "DflAccount" varchar(50), "BankCountr" varchar(3));
CREATE TABLE IF NOT EXISTS "OPCH" (LIKE "OINV" INCLUDING ALL);
CREATE TABLE IF NOT EXISTS "ODPO" (LIKE "OINV" INCLUDING ALL);
CREATE TABLE IF NOT EXISTS "ORPC" (LIKE "OINV" INCLUDING ALL);
CREATE TABLE IF NOT EXISTS "ORIN" (LIKE "OINV" INCLUDING ALL);
ALTER TABLE "OADM" ADD COLUMN IF NOT EXISTS "UseMltDims" char(1) DEFAULT 'N';
ALTER TABLE "OADM" ADD COLUMN IF NOT EXISTS "MDStyle" char(1) DEFAULT 'S';
CREATE TABLE IF NOT EXISTS "ODIM" ("DimCode" integer PRIMARY KEY, "DimName" varchar(50), "DimDesc" varchar(100), "DimActive" char(1));
INSERT INTO "ODIM" SELECT 1, 'Dimension 1', 'Dimension 1', 'Y' WHERE NOT EXISTS (SELECT 1 FROM "ODIM");
CREATE TABLE IF NOT EXISTS "OOCR" ("OcrCode" varchar(8) PRIMARY KEY, "OcrName" varchar(30), "DimCode" integer, "Active" char(1) DEFAULT 'Y');
CREATE TABLE IF NOT EXISTS "OPRJ" ("PrjCode" varchar(20) PRIMARY KEY, "PrjName" varchar(100), "Active" char(1) DEFAULT 'Y');
CREATE TABLE IF NOT EXISTS "OVTG" ("Code" varchar(8) PRIMARY KEY, "Name" varchar(100), "Category" char(1), "Rate" numeric(19,6), "Inactive" char(1) DEFAULT 'N');
CREATE TABLE IF NOT EXISTS "OPLN" ("ListNum" integer PRIMARY KEY, "ListName" varchar(32), "BASE_NUM" integer, "Factor" numeric(19,6));
CREATE TABLE IF NOT EXISTS "OCRN" ("CurrCode" varchar(3) PRIMARY KEY, "CurrName" varchar(20));
CREATE TABLE IF NOT EXISTS "OSCN" ("ItemCode" varchar(50), "CardCode" varchar(15), "Substitute" varchar(50), PRIMARY KEY ("ItemCode", "CardCode"));
CREATE TABLE IF NOT EXISTS "OCRG" ("GroupCode" integer PRIMARY KEY, "GroupName" varchar(20), "GroupType" char(1));
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "GroupCode" integer;
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "LicTradNum" varchar(32);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "PymCode" varchar(15);
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "FrgnName" varchar(100);
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "ItmsGrpCod" integer;
ALTER TABLE "ITM1" ADD COLUMN IF NOT EXISTS "Factor" numeric(19,6);
CREATE TABLE IF NOT EXISTS "OITR" ("ReconNum" integer PRIMARY KEY, "ReconDate" timestamp, "ReconType" varchar(4), "Total" numeric(19,6), "CancelAbs" integer, "ReconCurr" varchar(3));
-- Branches and the branches of the users.
CREATE TABLE IF NOT EXISTS "OBPL" ("BPLId" integer PRIMARY KEY, "BPLName" varchar(100), "Disabled" char(1) DEFAULT 'N');
CREATE TABLE IF NOT EXISTS "USR6" ("UserCode" varchar(25), "BPLId" integer, PRIMARY KEY ("UserCode", "BPLId"));

-- (legv-start) The client's database catalogue of table columns (LEGVYKAZY CALLAZA_Bussiness query 4
-- asks whether OADM has a column).
CREATE OR REPLACE VIEW "SYS"."TABLE_COLUMNS" AS
    SELECT table_schema::varchar AS "SCHEMA_NAME", table_name::varchar AS "TABLE_NAME", column_name::varchar AS "COLUMN_NAME",
           data_type::varchar AS "DATA_TYPE_NAME", ordinal_position AS "POSITION"
    FROM information_schema.columns;

-- (legv-books) Chart of accounts, posting periods and cost centres (LEGVYKAZY ledgers and books).
CREATE TABLE IF NOT EXISTS "OACT" ("AcctCode" varchar(15) PRIMARY KEY, "AcctName" varchar(100), "FormatCode" varchar(210),
    "FatherNum" varchar(15), "Levels" integer, "Postable" char(1) DEFAULT 'Y', "GroupMask" integer, "ActCurr" varchar(3), "FrgnName" varchar(100));
CREATE TABLE IF NOT EXISTS "OFPR" ("AbsEntry" integer PRIMARY KEY, "Code" varchar(20), "Name" varchar(20), "F_RefDate" timestamp,
    "T_RefDate" timestamp, "Category" varchar(10));
CREATE TABLE IF NOT EXISTS "OPRC" ("PrcCode" varchar(8) PRIMARY KEY, "PrcName" varchar(30), "DimCode" integer, "Active" char(1) DEFAULT 'Y');

-- BANKA payment jobs (banka-pay): the client database's functions that the code's SQL calls
-- (TO_VARCHAR with or without a format, ADD_DAYS, IFNULL), the documents' open amounts, payment
-- method and reference, the partners' default bank account, and the house banks' accounts.
CREATE OR REPLACE FUNCTION to_varchar(anyelement) RETURNS varchar AS $$ SELECT $1::varchar $$ LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION to_varchar(timestamp, text) RETURNS varchar AS $$ SELECT to_char($1, $2)::varchar $$ LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION to_varchar(date, text) RETURNS varchar AS $$ SELECT to_char($1, $2)::varchar $$ LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION add_days(timestamp, integer) RETURNS timestamp AS $$ SELECT $1 + $2 * interval '1 day' $$ LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION ifnull(anyelement, anyelement) RETURNS anyelement AS $$ SELECT COALESCE($1, $2) $$ LANGUAGE sql IMMUTABLE;
ALTER TABLE "OPCH" ADD COLUMN IF NOT EXISTS "DocStatus" char(1) DEFAULT 'O';
ALTER TABLE "OPCH" ADD COLUMN IF NOT EXISTS "PaidToDate" numeric(19,6) DEFAULT 0;
ALTER TABLE "OPCH" ADD COLUMN IF NOT EXISTS "DocTotalFC" numeric(19,6) DEFAULT 0;
ALTER TABLE "OPCH" ADD COLUMN IF NOT EXISTS "PaidFC" numeric(19,6) DEFAULT 0;
ALTER TABLE "OPCH" ADD COLUMN IF NOT EXISTS "PeyMethod" varchar(15);
ALTER TABLE "OPCH" ADD COLUMN IF NOT EXISTS "NumAtCard" varchar(100);
ALTER TABLE "OPCH" ADD COLUMN IF NOT EXISTS "Project" varchar(20);
ALTER TABLE "OPCH" ADD COLUMN IF NOT EXISTS "BPLId" integer;
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "BankCode" varchar(30);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "BankCountr" varchar(3);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "DflAccount" varchar(50);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "DflIBAN" varchar(50);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "E_Mail" varchar(100);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "validFor" char(1) DEFAULT 'Y';
CREATE TABLE IF NOT EXISTS "DSC1" ("AbsEntry" integer PRIMARY KEY, "BankCode" varchar(30), "Country" varchar(3), "Account" varchar(50), "IBAN" varchar(50), "Branch" varchar(50));

-- (banka-other) Cash desk: the account lines of incoming/outgoing payments (RCT4/VPM4, keyed by
-- the payment's DocEntry as DocNum), the period indicator of posting periods and document series.
CREATE TABLE IF NOT EXISTS "RCT4" ("DocNum" integer, "LineId" integer, "AcctCode" varchar(15), "Descrip" varchar(254), "VatGroup" varchar(8),
    "SumApplied" numeric(19,6), "AppliedFC" numeric(19,6), "OcrCode" varchar(8), "Project" varchar(20), PRIMARY KEY ("DocNum", "LineId"));
CREATE TABLE IF NOT EXISTS "VPM4" (LIKE "RCT4" INCLUDING ALL);
ALTER TABLE "OFPR" ADD COLUMN IF NOT EXISTS "Indicator" varchar(10);
ALTER TABLE "NNM1" ADD COLUMN IF NOT EXISTS "Indicator" varchar(10);
-- (legv-books) The partner's company ID (LEGVYKAZY open items per partner).
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "AddID" varchar(64);
-- The other document tables whose amounts in payment orders a cancelled payment batch takes back:
-- correction invoices (A/P OCPI, A/R OCSI) and drafts (ODRF).
CREATE TABLE IF NOT EXISTS "OCPI" (LIKE "OINV" INCLUDING ALL);
CREATE TABLE IF NOT EXISTS "OCSI" (LIKE "OINV" INCLUDING ALL);
CREATE TABLE IF NOT EXISTS "ODRF" (LIKE "OINV" INCLUDING ALL);
ALTER TABLE "OACT" ADD COLUMN IF NOT EXISTS "Finanse" char(1) DEFAULT 'N';

-- (banka-files) Bank files (CALLAZA_m_CreateFileToBank and its writers): the G/L account of the
-- house bank accounts (its currency), the company's address, the address data of the partners and
-- of their bank accounts, and the documents whose amount in payment orders a made batch records.
ALTER TABLE "DSC1" ADD COLUMN IF NOT EXISTS "GLAccount" varchar(15);
CREATE TABLE IF NOT EXISTS "ADM1" ("Code" integer PRIMARY KEY, "Street" varchar(100), "ZipCode" varchar(20), "City" varchar(100));
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "Address" varchar(254);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "ZipCode" varchar(20);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "City" varchar(100);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "Country" varchar(3);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "CntctPrsn" varchar(90);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "AddID" varchar(64);
ALTER TABLE "OCRB" ADD COLUMN IF NOT EXISTS "AcctName" varchar(250);
ALTER TABLE "OCRB" ADD COLUMN IF NOT EXISTS "Branch" varchar(50);
ALTER TABLE "OCRB" ADD COLUMN IF NOT EXISTS "Street" varchar(100);
ALTER TABLE "OCRB" ADD COLUMN IF NOT EXISTS "ZipCode" varchar(20);
ALTER TABLE "OCRB" ADD COLUMN IF NOT EXISTS "City" varchar(100);
CREATE TABLE IF NOT EXISTS "OCPI" (LIKE "OINV" INCLUDING ALL);
CREATE TABLE IF NOT EXISTS "OCSI" (LIKE "OINV" INCLUDING ALL);
CREATE TABLE IF NOT EXISTS "ODRF" (LIKE "OINV" INCLUDING ALL);
-- The currencies' ISO codes (the payment jobs check the chosen currency has one); the local one.
ALTER TABLE "OCRN" ADD COLUMN IF NOT EXISTS "ISOCurrCod" varchar(3);
INSERT INTO "OCRN" ("CurrCode", "CurrName", "ISOCurrCod") SELECT 'EUR', 'Euro', 'EUR' WHERE NOT EXISTS (SELECT 1 FROM "OCRN" WHERE "CurrCode" = 'EUR');
-- Whether the company works with branches (the payment proposal then filters by them).
ALTER TABLE "OADM" ADD COLUMN IF NOT EXISTS "MltpBrnchs" char(1) DEFAULT 'N';

-- (banka-other) Offsetting: the lines of internal reconciliations, their cancellation, and the
-- partners' addresses that the offsetting record takes.
CREATE TABLE IF NOT EXISTS "ITR1" ("ReconNum" integer, "LineSeq" integer, "ShortName" varchar(15), "TransId" integer, "TransRowId" integer,
    "SrcObjTyp" varchar(20), "SrcObjAbs" integer, "ReconSum" numeric(19,6), "IsCredit" char(1), PRIMARY KEY ("ReconNum", "LineSeq"));
ALTER TABLE "OITR" ADD COLUMN IF NOT EXISTS "Canceled" char(1) DEFAULT 'N';
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "Address" varchar(100);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "Block" varchar(100);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "ZipCode" varchar(20);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "City" varchar(100);

-- (banka-other) Factoring: the open amount, payment method and control account of the A/R
-- invoices, credit memos and correction invoices that are factored.
ALTER TABLE "OINV" ADD COLUMN IF NOT EXISTS "DocStatus" char(1) DEFAULT 'O';
ALTER TABLE "OINV" ADD COLUMN IF NOT EXISTS "PaidToDate" numeric(19,6) DEFAULT 0;
ALTER TABLE "OINV" ADD COLUMN IF NOT EXISTS "DocTotalFC" numeric(19,6) DEFAULT 0;
ALTER TABLE "OINV" ADD COLUMN IF NOT EXISTS "PaidFC" numeric(19,6) DEFAULT 0;
ALTER TABLE "OINV" ADD COLUMN IF NOT EXISTS "CtlAccount" varchar(15);
ALTER TABLE "ORIN" ADD COLUMN IF NOT EXISTS "DocStatus" char(1) DEFAULT 'O';
ALTER TABLE "ORIN" ADD COLUMN IF NOT EXISTS "PaidToDate" numeric(19,6) DEFAULT 0;
ALTER TABLE "ORIN" ADD COLUMN IF NOT EXISTS "DocTotalFC" numeric(19,6) DEFAULT 0;
ALTER TABLE "ORIN" ADD COLUMN IF NOT EXISTS "PaidFC" numeric(19,6) DEFAULT 0;
ALTER TABLE "ORIN" ADD COLUMN IF NOT EXISTS "CtlAccount" varchar(15);
ALTER TABLE "OCSI" ADD COLUMN IF NOT EXISTS "DocStatus" char(1) DEFAULT 'O';
ALTER TABLE "OCSI" ADD COLUMN IF NOT EXISTS "PaidToDate" numeric(19,6) DEFAULT 0;
ALTER TABLE "OCSI" ADD COLUMN IF NOT EXISTS "DocTotalFC" numeric(19,6) DEFAULT 0;
ALTER TABLE "OCSI" ADD COLUMN IF NOT EXISTS "PaidFC" numeric(19,6) DEFAULT 0;
ALTER TABLE "OCSI" ADD COLUMN IF NOT EXISTS "CtlAccount" varchar(15);
-- (legv-books2) The number separators of the general settings (LEGVYKAZY's hook on form 138, CALLAZA.Base
-- CALLAZA_m_HandleVseobecneNastavenia) and the indicators of journal entries (payroll import on form 392).
ALTER TABLE "OADM" ADD COLUMN IF NOT EXISTS "DecSep" varchar(1) DEFAULT '.';
ALTER TABLE "OADM" ADD COLUMN IF NOT EXISTS "ThousSep" varchar(1) DEFAULT ',';
CREATE TABLE IF NOT EXISTS "OIDC" ("Code" varchar(2) PRIMARY KEY, "Name" varchar(30));

-- (banka-other) Reversal of an invoice and its payment: the last payment of the invoice.
ALTER TABLE "OINV" ADD COLUMN IF NOT EXISTS "ReceiptNum" integer;
ALTER TABLE "OINV" ADD COLUMN IF NOT EXISTS "LastPmnTyp" char(1);

-- (report-test) LEGVYKAZY cash vouchers of forms 170/426 (CALLAZA_SAPFORM queries 1-12): the
-- payments' counter reference, foreign-currency totals and project, the partners' VAT ID, the VAT
-- of the payments' account lines, the applied foreign-currency amount of the paid documents' lines,
-- and the reference and control account of the paid documents (with the A/R down payments, ODPI).
ALTER TABLE "ORCT" ADD COLUMN IF NOT EXISTS "CounterRef" varchar(8);
ALTER TABLE "ORCT" ADD COLUMN IF NOT EXISTS "DocTotalFC" numeric(19,6);
ALTER TABLE "ORCT" ADD COLUMN IF NOT EXISTS "CashSumFC" numeric(19,6);
ALTER TABLE "ORCT" ADD COLUMN IF NOT EXISTS "PrjCode" varchar(20);
ALTER TABLE "OVPM" ADD COLUMN IF NOT EXISTS "CounterRef" varchar(8);
ALTER TABLE "OVPM" ADD COLUMN IF NOT EXISTS "DocTotalFC" numeric(19,6);
ALTER TABLE "OVPM" ADD COLUMN IF NOT EXISTS "CashSumFC" numeric(19,6);
ALTER TABLE "OVPM" ADD COLUMN IF NOT EXISTS "PrjCode" varchar(20);
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "VatIdUnCmp" varchar(32);
ALTER TABLE "RCT4" ADD COLUMN IF NOT EXISTS "VatAmnt" numeric(19,6);
ALTER TABLE "RCT4" ADD COLUMN IF NOT EXISTS "VatAmntFC" numeric(19,6);
ALTER TABLE "RCT4" ADD COLUMN IF NOT EXISTS "VatPrcnt" numeric(19,6);
ALTER TABLE "VPM4" ADD COLUMN IF NOT EXISTS "VatAmnt" numeric(19,6);
ALTER TABLE "VPM4" ADD COLUMN IF NOT EXISTS "VatAmntFC" numeric(19,6);
ALTER TABLE "VPM4" ADD COLUMN IF NOT EXISTS "VatPrcnt" numeric(19,6);
ALTER TABLE "RCT2" ADD COLUMN IF NOT EXISTS "AppliedFC" numeric(19,6);
ALTER TABLE "VPM2" ADD COLUMN IF NOT EXISTS "AppliedFC" numeric(19,6);
CREATE TABLE IF NOT EXISTS "ODPI" (LIKE "OINV" INCLUDING ALL);
ALTER TABLE "OINV" ADD COLUMN IF NOT EXISTS "NumAtCard" varchar(100);
ALTER TABLE "ORIN" ADD COLUMN IF NOT EXISTS "NumAtCard" varchar(100);
ALTER TABLE "ODPI" ADD COLUMN IF NOT EXISTS "NumAtCard" varchar(100);
ALTER TABLE "OCSI" ADD COLUMN IF NOT EXISTS "NumAtCard" varchar(100);
ALTER TABLE "ORPC" ADD COLUMN IF NOT EXISTS "NumAtCard" varchar(100);
ALTER TABLE "ODPO" ADD COLUMN IF NOT EXISTS "NumAtCard" varchar(100);
ALTER TABLE "OCPI" ADD COLUMN IF NOT EXISTS "NumAtCard" varchar(100);
ALTER TABLE "ODPI" ADD COLUMN IF NOT EXISTS "CtlAccount" varchar(15);
ALTER TABLE "OPCH" ADD COLUMN IF NOT EXISTS "CtlAccount" varchar(15);
ALTER TABLE "ORPC" ADD COLUMN IF NOT EXISTS "CtlAccount" varchar(15);
ALTER TABLE "ODPO" ADD COLUMN IF NOT EXISTS "CtlAccount" varchar(15);
ALTER TABLE "OCPI" ADD COLUMN IF NOT EXISTS "CtlAccount" varchar(15);
-- (legv-reports) LEGVYKAZY §25a receivables / §53b payables (CALLAZA_FZPNPSK queries 1-2): the VAT
-- of the A/R and A/P invoices and the branch of the A/R invoices.
ALTER TABLE "OINV" ADD COLUMN IF NOT EXISTS "VatSum" numeric(19,6) DEFAULT 0;
ALTER TABLE "OINV" ADD COLUMN IF NOT EXISTS "BPLId" integer;
ALTER TABLE "OPCH" ADD COLUMN IF NOT EXISTS "VatSum" numeric(19,6) DEFAULT 0;
-- (banka-prices) Prescribed prices (BANKA CALLAZA_FDPREC queries 13-14): the lines of A/P invoices,
-- goods receipts and sales quotations, with their price's currency and discount.
CREATE TABLE IF NOT EXISTS "PCH1" (LIKE "INV1" INCLUDING ALL);
CREATE TABLE IF NOT EXISTS "PDN1" (LIKE "INV1" INCLUDING ALL);
CREATE TABLE IF NOT EXISTS "QUT1" (LIKE "INV1" INCLUDING ALL);
ALTER TABLE "PCH1" ADD COLUMN IF NOT EXISTS "Currency" varchar(3);
ALTER TABLE "PCH1" ADD COLUMN IF NOT EXISTS "DiscPrcnt" numeric(19,6) DEFAULT 0;
ALTER TABLE "PDN1" ADD COLUMN IF NOT EXISTS "Currency" varchar(3);
ALTER TABLE "PDN1" ADD COLUMN IF NOT EXISTS "DiscPrcnt" numeric(19,6) DEFAULT 0;
ALTER TABLE "QUT1" ADD COLUMN IF NOT EXISTS "Currency" varchar(3);
ALTER TABLE "QUT1" ADD COLUMN IF NOT EXISTS "DiscPrcnt" numeric(19,6) DEFAULT 0;

-- (legv-reports oss) lines of the A/R credit memos (the OSS return's document list, CALLAZA_FZDOSS / FZOSSPU).
CREATE TABLE IF NOT EXISTS "RIN1" (LIKE "INV1" INCLUDING ALL);

-- The kind of a document (I items, S services): the payment order's constant symbol by it.
ALTER TABLE "OINV" ADD COLUMN IF NOT EXISTS "DocType" char(1) DEFAULT 'I';
ALTER TABLE "OPCH" ADD COLUMN IF NOT EXISTS "DocType" char(1) DEFAULT 'I';
ALTER TABLE "ODPO" ADD COLUMN IF NOT EXISTS "DocType" char(1) DEFAULT 'I';
ALTER TABLE "ORPC" ADD COLUMN IF NOT EXISTS "DocType" char(1) DEFAULT 'I';
ALTER TABLE "ORIN" ADD COLUMN IF NOT EXISTS "DocType" char(1) DEFAULT 'I';
ALTER TABLE "OCPI" ADD COLUMN IF NOT EXISTS "DocType" char(1) DEFAULT 'I';
ALTER TABLE "OCSI" ADD COLUMN IF NOT EXISTS "DocType" char(1) DEFAULT 'I';
ALTER TABLE "ODRF" ADD COLUMN IF NOT EXISTS "DocType" char(1) DEFAULT 'I';
