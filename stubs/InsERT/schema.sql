-- Stand-in for the ERP's company database (part of the ERP stand-in, see stubs/InsERT):
-- the tables and columns that NormeTor's own SQL and the stand-in's objects use, on SQLite.
--
-- Types: declared with SQL Server names so the ADODB replacement can map them to the CLR types
-- ADO gives: INT -> Int32, BIT -> Boolean (0/1), MONEY / DECIMAL(p,s) -> Decimal,
-- DATETIME -> DateTime (stored as text 'yyyy-MM-dd HH:mm:ss'), VARCHAR(n) / TEXT -> String.
-- Text columns are COLLATE NOCASE, as SQL Server compares text case-insensitively (ASCII only here).
--
-- Ids: every id column is INT PRIMARY KEY and is never assigned by SQLite. Whoever adds a row
-- takes the next id from ins_ident (ido_nazwa = the table's name, ido_wartosc = the next free
-- id), inserts the row with it and stores the counter + 1. NormeTor does so itself for
-- fl__Flagi, sl_CechaTw, sl_GrupaTw, sl_CechaKh and sl_GrupaKh; the stand-in does the same for
-- tw__Towar, kh__Kontrahent, dok__Dokument, adr__Ewid and adr_Historia. The other dictionaries
-- are only seeded.
--
-- dane_json: members of the stand-in's objects that no SQL of the project reads are kept as
-- one JSON text in the row (prices, units, barcodes beyond the first, phones, accounts,
-- document positions and payments, ...).

CREATE TABLE ins_ident (
    ido_nazwa VARCHAR(50) COLLATE NOCASE NOT NULL PRIMARY KEY,
    ido_wartosc INT NOT NULL
);

-- Stand-in's own settings (e.g. 'Wersja', reported as Subiekt.Wersja).
CREATE TABLE standin_Parametr (
    spar_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL PRIMARY KEY,
    spar_Wartosc VARCHAR(255) COLLATE NOCASE NULL
);

CREATE TABLE pd_Uzytkownik (
    uz_Id INT NOT NULL PRIMARY KEY,
    uz_Identyfikator VARCHAR(20) COLLATE NOCASE NOT NULL,
    uz_Nazwisko VARCHAR(51) COLLATE NOCASE NULL,
    uz_Imie VARCHAR(20) COLLATE NOCASE NULL,
    uz_Haslo VARCHAR(255) NULL -- as given by Dodatki.Szyfruj; NULL: no password
);

CREATE TABLE tw_Parametr (
    twp_NazwaCeny1 VARCHAR(50) COLLATE NOCASE NULL,
    twp_NazwaCeny2 VARCHAR(50) COLLATE NOCASE NULL,
    twp_NazwaCeny3 VARCHAR(50) COLLATE NOCASE NULL,
    twp_NazwaCeny4 VARCHAR(50) COLLATE NOCASE NULL,
    twp_NazwaCeny5 VARCHAR(50) COLLATE NOCASE NULL,
    twp_NazwaCeny6 VARCHAR(50) COLLATE NOCASE NULL,
    twp_NazwaCeny7 VARCHAR(50) COLLATE NOCASE NULL,
    twp_NazwaCeny8 VARCHAR(50) COLLATE NOCASE NULL,
    twp_NazwaCeny9 VARCHAR(50) COLLATE NOCASE NULL,
    twp_NazwaCeny10 VARCHAR(50) COLLATE NOCASE NULL,
    twp_DomNarzut1 MONEY NULL,
    twp_DomNarzut2 MONEY NULL,
    twp_DomNarzut3 MONEY NULL,
    twp_DomNarzut4 MONEY NULL,
    twp_DomNarzut5 MONEY NULL,
    twp_DomNarzut6 MONEY NULL,
    twp_DomNarzut7 MONEY NULL,
    twp_DomNarzut8 MONEY NULL,
    twp_DomNarzut9 MONEY NULL,
    twp_DomNarzut10 MONEY NULL,
    twp_StalaCena1 BIT NULL,
    twp_StalaCena2 BIT NULL,
    twp_StalaCena3 BIT NULL,
    twp_StalaCena4 BIT NULL,
    twp_StalaCena5 BIT NULL,
    twp_StalaCena6 BIT NULL,
    twp_StalaCena7 BIT NULL,
    twp_StalaCena8 BIT NULL,
    twp_StalaCena9 BIT NULL,
    twp_StalaCena10 BIT NULL,
    twp_SymbolAuto BIT NOT NULL DEFAULT 0
);

CREATE TABLE kh_Parametr (
    khp_SymbolAuto BIT NOT NULL DEFAULT 0
);

CREATE TABLE sl_FormaPlatnosci (
    fp_Id INT NOT NULL PRIMARY KEY,
    fp_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL,
    fp_Termin INT NOT NULL DEFAULT 0, -- days
    fp_Typ INT NOT NULL, -- 0 kredyt, 1 karta (sprzedaż), 2 karta (zakup), 3 raty
    fp_Aktywna BIT NOT NULL DEFAULT 1
);

CREATE TABLE sl_Kategoria (
    kat_Id INT NOT NULL PRIMARY KEY,
    kat_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL
);

CREATE TABLE sl_Magazyn (
    mag_Id INT NOT NULL PRIMARY KEY,
    mag_Symbol VARCHAR(10) COLLATE NOCASE NOT NULL,
    mag_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL,
    mag_Glowny BIT NOT NULL DEFAULT 0
);

CREATE TABLE rb__RachBankowy (
    rb_Id INT NOT NULL PRIMARY KEY,
    rb_TypObiektu INT NOT NULL, -- 0: the company's own account
    rb_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL,
    rb_Numer VARCHAR(50) COLLATE NOCASE NULL,
    rb_IdWaluty INT NULL, -- sl_Waluta.wl_Id
    rb_Podstawowy BIT NOT NULL DEFAULT 0
);

CREATE TABLE sl_StawkaVAT (
    vat_Id INT NOT NULL PRIMARY KEY,
    vat_Nazwa VARCHAR(20) COLLATE NOCASE NOT NULL,
    vat_Stawka DECIMAL(5,2) NOT NULL, -- percent, e.g. 23
    vat_Symbol VARCHAR(5) COLLATE NOCASE NOT NULL -- the rate as text ('23') or 'zw', 'np'
);

CREATE TABLE sl_Panstwo (
    pa_Id INT NOT NULL PRIMARY KEY,
    pa_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL,
    pa_KodPanstwaUE VARCHAR(2) COLLATE NOCASE NULL,
    pa_CzlonekUE BIT NOT NULL DEFAULT 0
);

CREATE TABLE sl_Wojewodztwo (
    woj_Id INT NOT NULL PRIMARY KEY,
    woj_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL
);

CREATE TABLE sl_Waluta (
    wl_Id INT NOT NULL PRIMARY KEY,
    wl_Symbol VARCHAR(3) COLLATE NOCASE NOT NULL,
    wl_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL,
    wl_Aktywna BIT NOT NULL DEFAULT 1
);

CREATE TABLE sl_KrajPochodzenia (
    krp_Id INT NOT NULL PRIMARY KEY,
    krp_Kod VARCHAR(2) COLLATE NOCASE NOT NULL,
    krp_Nazwa VARCHAR(50) COLLATE NOCASE NULL
);

CREATE TABLE fl_Grupy (
    flp_Id INT NOT NULL PRIMARY KEY,
    flp_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL
);

CREATE TABLE fl__Flagi (
    flg_Id INT NOT NULL PRIMARY KEY,
    flg_Numer INT NOT NULL, -- colour 1..10
    flg_Text VARCHAR(50) COLLATE NOCASE NOT NULL,
    flg_IdGrupy INT NOT NULL, -- fl_Grupy.flp_Id
    flg_Domyslna BIT NOT NULL DEFAULT 0 -- not given by NormeTor's INSERT
);

CREATE TABLE sl_CechaTw (
    ctw_Id INT NOT NULL PRIMARY KEY,
    ctw_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL
);

CREATE TABLE sl_GrupaTw (
    grt_Id INT NOT NULL PRIMARY KEY,
    grt_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL
);

CREATE TABLE sl_CechaKh (
    ckh_Id INT NOT NULL PRIMARY KEY,
    ckh_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL
);

CREATE TABLE sl_GrupaKh (
    grk_Id INT NOT NULL PRIMARY KEY,
    grk_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL
);

CREATE TABLE sl_Rabat (
    rt_id INT NOT NULL PRIMARY KEY,
    rt_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL,
    rt_Procent DECIMAL(5,2) NOT NULL
);

CREATE TABLE sl_CrmBranza (
    bra_Id INT NOT NULL PRIMARY KEY,
    bra_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL
);

-- Goods (Towar). tw_Rodzaj: 1 towar, 2 usługa, 4 opakowanie, 8 komplet.
-- tw_KodKreskowy is the basic barcode (TowaryManager.Istnieje/Wczytaj also look a product up by it).
CREATE TABLE tw__Towar (
    tw_Id INT NOT NULL PRIMARY KEY,
    tw_Rodzaj INT NOT NULL DEFAULT 1,
    tw_Symbol VARCHAR(20) COLLATE NOCASE NOT NULL,
    tw_Nazwa VARCHAR(50) COLLATE NOCASE NOT NULL,
    tw_Opis VARCHAR(255) COLLATE NOCASE NULL,
    tw_DostSymbol VARCHAR(20) COLLATE NOCASE NULL,
    tw_KodKreskowy VARCHAR(20) COLLATE NOCASE NULL,
    tw_Zablokowany BIT NOT NULL DEFAULT 0,
    tw_SklepInternet BIT NOT NULL DEFAULT 0,
    tw_SerwisAukcyjny BIT NOT NULL DEFAULT 0,
    tw_SprzedazMobilna BIT NOT NULL DEFAULT 0,
    dane_json TEXT NULL
);

-- Towar.Cechy: the link between goods and sl_CechaTw.
CREATE TABLE tw_CechaTw (
    cht_IdTowar INT NOT NULL, -- tw__Towar.tw_Id
    cht_IdCecha INT NOT NULL, -- sl_CechaTw.ctw_Id
    PRIMARY KEY (cht_IdTowar, cht_IdCecha)
);

-- Stock of a product in a warehouse.
CREATE TABLE tw_Stan (
    st_TowId INT NOT NULL, -- tw__Towar.tw_Id
    st_MagId INT NOT NULL, -- sl_Magazyn.mag_Id
    st_Stan DECIMAL(18,4) NOT NULL DEFAULT 0,
    st_StanRez DECIMAL(18,4) NOT NULL DEFAULT 0,
    PRIMARY KEY (st_TowId, st_MagId)
);

-- Contractors (Kontrahent). Name, NIP and main address are the row in adr__Ewid with
-- adr_TypAdresu = 1 and adr_IdObiektu = kh_Id.
CREATE TABLE kh__Kontrahent (
    kh_Id INT NOT NULL PRIMARY KEY,
    kh_Symbol VARCHAR(20) COLLATE NOCASE NOT NULL,
    kh_EMail VARCHAR(255) COLLATE NOCASE NULL,
    kh_Zablokowany BIT NOT NULL DEFAULT 0,
    dane_json TEXT NULL
);

-- Customer features (Kontrahent.Cechy): the link between customers and sl_CechaKh.
CREATE TABLE kh_CechaKh (
    ckk_IdKontrahent INT NOT NULL, -- kh__Kontrahent.kh_Id
    ckk_IdCecha INT NOT NULL, -- sl_CechaKh.ckh_Id
    PRIMARY KEY (ckk_IdKontrahent, ckk_IdCecha)
);

-- Addresses. adr_TypAdresu: 1 a contractor's main address (adr_IdObiektu = kh_Id), 2 its
-- correspondence address, 3 its delivery address, 8 the company's own data
-- (Subiekt.PodmiotNazwa = adr_Nazwa, DanePodmiotu.NIP = adr_NIP).
CREATE TABLE adr__Ewid (
    adr_Id INT NOT NULL PRIMARY KEY,
    adr_IdObiektu INT NOT NULL,
    adr_TypAdresu INT NOT NULL,
    adr_Nazwa VARCHAR(50) COLLATE NOCASE NULL,
    adr_NazwaPelna VARCHAR(255) COLLATE NOCASE NULL,
    adr_Ulica VARCHAR(60) COLLATE NOCASE NULL,
    adr_NrDomu VARCHAR(10) COLLATE NOCASE NULL,
    adr_NrLokalu VARCHAR(10) COLLATE NOCASE NULL,
    adr_Kod VARCHAR(8) COLLATE NOCASE NULL,
    adr_Miejscowosc VARCHAR(40) COLLATE NOCASE NULL,
    adr_IdPanstwo INT NULL, -- sl_Panstwo.pa_Id
    adr_IdWojewodztwo INT NULL, -- sl_Wojewodztwo.woj_Id
    adr_NIP VARCHAR(20) COLLATE NOCASE NULL
);

-- Addresses as put on documents (SuDokument.AdresDostawyId = adrh_Id).
CREATE TABLE adr_Historia (
    adrh_Id INT NOT NULL PRIMARY KEY,
    adrh_Nazwa VARCHAR(255) COLLATE NOCASE NULL,
    adrh_Ulica VARCHAR(60) COLLATE NOCASE NULL,
    adrh_NrDomu VARCHAR(10) COLLATE NOCASE NULL,
    adrh_NrLokalu VARCHAR(10) COLLATE NOCASE NULL,
    adrh_Kod VARCHAR(8) COLLATE NOCASE NULL,
    adrh_Miejscowosc VARCHAR(40) COLLATE NOCASE NULL,
    adrh_IdPanstwo INT NULL, -- sl_Panstwo.pa_Id
    adrh_Telefon VARCHAR(35) COLLATE NOCASE NULL
);

-- Documents (SuDokument). dok_Typ: FZ/RR 1, FS 2, FZk 5, FSk 6, MM 9, PZ 10, WZ 11, PW 12,
-- RW 13, ZD 15, ZK 16, PA 21; dok_Podtyp 1 with dok_Typ 1 is RR. dok_OdbiorcaId is
-- SuDokument.KontrahentId, dok_MagId the (sending) warehouse, dok_Nr SuDokument.Numer.
-- dok_Podtytul: '' until the document is sent, then the remote id as text.
CREATE TABLE dok__Dokument (
    dok_Id INT NOT NULL PRIMARY KEY,
    dok_Typ INT NOT NULL,
    dok_Podtyp INT NOT NULL DEFAULT 0,
    dok_Nr INT NULL,
    dok_NrPelny VARCHAR(30) COLLATE NOCASE NULL,
    dok_NrPelnyOryg VARCHAR(30) COLLATE NOCASE NULL,
    dok_Podtytul VARCHAR(50) COLLATE NOCASE NOT NULL DEFAULT '',
    dok_MagId INT NULL,
    dok_OdbiorcaId INT NULL,
    dok_DataWyst DATETIME NULL,
    dok_Status INT NOT NULL DEFAULT 0,
    dok_Uwagi VARCHAR(500) COLLATE NOCASE NULL,
    dok_WartBrutto MONEY NOT NULL DEFAULT 0,
    dane_json TEXT NULL
);
