-- Seed of a new stand-in company database (part of the ERP stand-in, see stubs/InsERT):
-- the dictionaries and settings the code expects to find. Runs after schema.sql.

-- Next free id per table (see schema.sql).
INSERT INTO ins_ident (ido_nazwa, ido_wartosc) VALUES
    ('fl__Flagi', 1),
    ('sl_CechaTw', 1),
    ('sl_GrupaTw', 1),
    ('sl_CechaKh', 1),
    ('sl_GrupaKh', 3),
    ('tw__Towar', 1),
    ('kh__Kontrahent', 1),
    ('dok__Dokument', 1),
    ('adr__Ewid', 2),
    ('adr_Historia', 1);

INSERT INTO standin_Parametr (spar_Nazwa, spar_Wartosc) VALUES
    ('Wersja', '1.0 (stand-in)');

INSERT INTO pd_Uzytkownik (uz_Id, uz_Identyfikator, uz_Nazwisko, uz_Imie, uz_Haslo) VALUES
    (1, 'Admin', 'Kowalski', 'Jan', NULL);

-- Three price levels; levels 4..10 have no name, so they do not exist.
INSERT INTO tw_Parametr (twp_NazwaCeny1, twp_NazwaCeny2, twp_NazwaCeny3,
        twp_DomNarzut1, twp_DomNarzut2, twp_DomNarzut3,
        twp_StalaCena1, twp_StalaCena2, twp_StalaCena3, twp_SymbolAuto) VALUES
    ('Detaliczna', 'Hurtowa', 'Specjalna', 30, 15, 10, 0, 0, 0, 0);

INSERT INTO kh_Parametr (khp_SymbolAuto) VALUES (0);

INSERT INTO sl_FormaPlatnosci (fp_Id, fp_Nazwa, fp_Termin, fp_Typ, fp_Aktywna) VALUES
    (1, 'Karta płatnicza', 0, 1, 1),
    (2, 'Karta przy zakupie', 0, 2, 1),
    (3, 'Termin 14 dni', 14, 0, 1),
    (4, 'Raty', 0, 3, 1),
    (5, 'Bon towarowy', 0, 1, 0);

INSERT INTO sl_Kategoria (kat_Id, kat_Nazwa) VALUES
    (1, 'Sprzedaż'),
    (2, 'Zakup');

INSERT INTO sl_Magazyn (mag_Id, mag_Symbol, mag_Nazwa, mag_Glowny) VALUES
    (1, 'MAG', 'Magazyn główny', 1);

INSERT INTO sl_Waluta (wl_Id, wl_Symbol, wl_Nazwa, wl_Aktywna) VALUES
    (1, 'PLN', 'złoty polski', 1),
    (2, 'EUR', 'euro', 1),
    (3, 'USD', 'dolar amerykański', 0);

INSERT INTO rb__RachBankowy (rb_Id, rb_TypObiektu, rb_Nazwa, rb_Numer, rb_IdWaluty, rb_Podstawowy) VALUES
    (1, 0, 'Rachunek główny', '12 3456 0000 0000 0000 0000 0001', 1, 1);

INSERT INTO sl_StawkaVAT (vat_Id, vat_Nazwa, vat_Stawka, vat_Symbol) VALUES
    (1, '23%', 23, '23'),
    (2, '8%', 8, '8'),
    (3, '5%', 5, '5'),
    (4, '0%', 0, '0'),
    (5, 'zwolniona', 0, 'zw'),
    (6, 'nie podlega', 0, 'np');

INSERT INTO sl_Panstwo (pa_Id, pa_Nazwa, pa_KodPanstwaUE, pa_CzlonekUE) VALUES
    (1, 'Polska', 'PL', 1),
    (2, 'Niemcy', 'DE', 1),
    (3, 'Czechy', 'CZ', 1),
    (4, 'Słowacja', 'SK', 1),
    (5, 'Litwa', 'LT', 1),
    (6, 'Ukraina', 'UA', 0),
    (7, 'Wielka Brytania', 'GB', 0),
    (8, 'Stany Zjednoczone', 'US', 0);

INSERT INTO sl_Wojewodztwo (woj_Id, woj_Nazwa) VALUES
    (1, 'dolnośląskie'),
    (2, 'kujawsko-pomorskie'),
    (3, 'lubelskie'),
    (4, 'lubuskie'),
    (5, 'łódzkie'),
    (6, 'małopolskie'),
    (7, 'mazowieckie'),
    (8, 'opolskie'),
    (9, 'podkarpackie'),
    (10, 'podlaskie'),
    (11, 'pomorskie'),
    (12, 'śląskie'),
    (13, 'świętokrzyskie'),
    (14, 'warmińsko-mazurskie'),
    (15, 'wielkopolskie'),
    (16, 'zachodniopomorskie');

INSERT INTO sl_KrajPochodzenia (krp_Id, krp_Kod, krp_Nazwa) VALUES
    (1, 'PL', 'Polska');

-- Flag groups NormeTor looks for by name; the flags themselves are added by NormeTor.
INSERT INTO fl_Grupy (flp_Id, flp_Nazwa) VALUES
    (1, 'Zamówienia od klientów'),
    (2, 'Zamówienia do dostawców'),
    (3, 'Faktury sprzedaży'),
    (4, 'Faktury zakupu');

INSERT INTO sl_Rabat (rt_id, rt_Nazwa, rt_Procent) VALUES
    (1, 'Stały klient', 5);

-- Customer groups (NormeTor only looks them up by name).
INSERT INTO sl_GrupaKh (grk_Id, grk_Nazwa) VALUES
    (1, 'Hurtownie'),
    (2, 'Detal');

INSERT INTO sl_CrmBranza (bra_Id, bra_Nazwa) VALUES
    (1, 'Handel'),
    (2, 'Usługi');

-- The company's own data (NIP with a valid checksum).
INSERT INTO adr__Ewid (adr_Id, adr_IdObiektu, adr_TypAdresu, adr_Nazwa, adr_NazwaPelna, adr_Ulica,
        adr_NrDomu, adr_NrLokalu, adr_Kod, adr_Miejscowosc, adr_IdPanstwo, adr_IdWojewodztwo, adr_NIP) VALUES
    (1, 0, 8, 'Firma Testowa', 'Firma Testowa Sp. z o.o.', 'Przykładowa',
        '1', NULL, '00-001', 'Warszawa', 1, 7, '779-243-34-21');
