-- Seed data of the SQL Server stand-in (part of the stand-in, not the vendor's database): one small restaurant.

-- Places and stations
INSERT INTO LGR_LokaleGrupy VALUES (1, 1, 'ZT', 'ZenvaTix');
INSERT INTO LOK_Lokale VALUES (1, 1, 1, 'REST', 'Restauracja Pod Lipą');
INSERT INTO SSG_StanowiskaSprzedazyGrupy VALUES (1, 1, 1, 'SALA', 'Sala główna');
INSERT INTO SSP_StanowiskaSprzedazy VALUES (1, 1, 1, 'BAR', 'Bar', 1, 1);
-- A second sales point (the garden bar): its own price level from a date on, only cash and card, no shift open yet
INSERT INTO SSP_StanowiskaSprzedazy VALUES (2, 1, 2, 'OGR', 'Ogródek', 1, 1);
-- A third one (the terrace), no shift open: where a login meets no shift
INSERT INTO SSP_StanowiskaSprzedazy VALUES (3, 1, 3, 'TAR', 'Taras', 1, 1);
INSERT INTO STA_Stanowiska (STA_ID, STA_SSPID, STA_Nr, STA_Skrot, STA_Nazwa, STA_NumerSeryjnyTerminala, STA_CzyGlowne, STA_CzyMobilne, STA_CENID, STA_OPRIDZalogowany, STA_DataOstatniejAktywnosci) VALUES
  (1, 1, 1, 'T1', 'Terminal 1', 'TERM-0001', 0, 1, NULL, NULL, NULL),
  (2, 1, 2, 'T2', 'Terminal 2', 'TERM-0002', 0, 1, NULL, NULL, NULL),
  (3, 1, 10, 'POS', 'Kasa główna', 'POS-0010', 1, 0, NULL, 1, '2026-12-10 08:00:00.000'),
  (4, 2, 3, 'T3', 'Terminal 3', 'TERM-0003', 0, 1, NULL, NULL, NULL),
  (5, 3, 4, 'T4', 'Terminal 4', 'TERM-0004', 0, 1, NULL, NULL, NULL);

INSERT INTO PAR_Parametry VALUES (1, NULL,
  1, 4, 6,
  'Restauracja Pod Lipą', 'Sp. z o.o.', '5250000000', 'PL5250000000', '012345678', '00-001',
  'Warszawa', 'ul. Lipowa 1', 'Bank Polski', '00 1111 2222 3333 4444 5555 6666', 'serwis@example.com', 'mazowieckie',
  'Warszawa', 'Warszawa',
  0, 1,
  1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
  1, 0, 0,
  0, 0, 0,
  1, 0, 1, 0,
  0, 0, 0,
  1, 1,
  15, 1, 1, 1);

INSERT INTO KNF_Konfiguracja VALUES
  (1, 'MobileCzyWymuszacStolik', '1', 0, 0),
  (2, 'MobileSemaforRachunkow', '0', 0, 0),
  (3, 'MobileWalutaSymbol', 'zł', 0, 0),
  (4, 'MobileCzyDrukowacRachunek', '1', 0, 1);
INSERT INTO ZMI_Zmienne VALUES (1, 0, '1.0');
INSERT INTO JEZ_Jezyki VALUES (1, 'PL', 'Polski', 'pl-PL'), (2, 'EN', 'English', 'en-GB');

-- Operators and rights
INSERT INTO OPR_Operatorzy VALUES
  (1, 'KIER', 'Anna', 'Kierownik', 1, 'anna', NULL, 1111, 'CARD-0001', 4, -16776961, 1, 0),
  (2, 'KEL1', 'Jan', 'Kowalski', 1, 'jan', NULL, 2222, 'CARD-0002', 1, -65536, 1, 0),
  (3, 'KEL2', 'Maria', 'Nowak', 2, 'maria', NULL, 3333, 'CARD-0003', 1, -16744448, 1, 0);
INSERT INTO UPR_Uprawnienia VALUES
  (103, 'Zmiana konfiguracji połączenia'),
  (105, 'Zmiana parametrów'),
  (10001, 'Otwarcie rachunku'),
  (10002, 'Zamknięcie rachunku'),
  (10011, 'Otwarcie zmiany'),
  (10021, 'Storno przed zamówieniem'),
  (10022, 'Storno po zamówieniu'),
  (10042, 'Przejmowanie obcych rachunków'),
  (10054, 'Rabatowanie pozycji'),
  (10059, 'Rabatowanie rachunku'),
  (10060, 'Wartość ustalona'),
  (10061, 'Dowolna cena'),
  (10062, 'Zwrot'),
  (10063, 'Zmiana ilości przed zamówieniem'),
  (10064, 'Zmiana ilości po zamówieniu'),
  (10068, 'Pokazanie receptury'),
  (10069, 'Przekazanie rachunku'),
  (10200, 'Sprzedaż POS'),
  (10301, 'Sprzedaż zastrzeżona'),
  (10302, 'Zastrzeżone formy rabatowania');
-- Power: 1 none, 2 needs authorisation, 3 has, 4 may authorise others. Operator 1 (manager) has 4, and 3 where the bill screen
-- accepts only 2 and 3 (price, quantity, POS sale, restricted sale, closing).
INSERT INTO OPU_OperatorzyUprawnienia VALUES
  (1, 1, 103, 4),
  (2, 1, 105, 4),
  (3, 1, 10001, 4),
  (4, 1, 10002, 3),
  (5, 1, 10011, 4),
  (6, 1, 10021, 4),
  (7, 1, 10022, 4),
  (8, 1, 10042, 4),
  (9, 1, 10054, 4),
  (10, 1, 10061, 3),
  (11, 1, 10062, 4),
  (12, 1, 10063, 3),
  (13, 1, 10064, 4),
  (14, 1, 10068, 4),
  (15, 1, 10069, 4),
  (16, 1, 10200, 3),
  (17, 1, 10301, 3),
  (18, 1, 10302, 4),
  (19, 2, 10001, 3),
  (20, 2, 10002, 3),
  (21, 2, 10011, 3),
  (22, 2, 10021, 3),
  (23, 2, 10022, 2),
  (24, 2, 10042, 2),
  (25, 2, 10054, 3),
  (26, 2, 10061, 2),
  (27, 2, 10062, 1),
  (28, 2, 10063, 3),
  (29, 2, 10064, 2),
  (30, 2, 10068, 3),
  (31, 2, 10069, 3),
  (32, 2, 10200, 3),
  (33, 2, 10301, 1),
  (34, 2, 10302, 2),
  (35, 3, 10001, 3),
  (36, 3, 10002, 3),
  (37, 3, 10011, 3),
  (38, 3, 10021, 3),
  (39, 3, 10022, 2),
  (40, 3, 10042, 2),
  (41, 3, 10054, 1),
  (42, 3, 10061, 2),
  (43, 3, 10062, 1),
  (44, 3, 10063, 3),
  (45, 3, 10064, 2),
  (46, 3, 10068, 3),
  (47, 3, 10069, 3),
  (48, 3, 10200, 3),
  (49, 3, 10301, 1),
  (50, 3, 10302, 2),
  (51, 1, 10059, 4),
  (52, 1, 10060, 4),
  (53, 2, 10059, 3),
  (54, 2, 10060, 2),
  (55, 3, 10059, 1),
  (56, 3, 10060, 1);
INSERT INTO CZP_CzasPracy VALUES
  (1, 1, 1, '2026-12-10 08:00:00.000', NULL),
  (2, 2, 1, '2026-12-10 08:05:00.000', NULL);
INSERT INTO WIA_Wiadomosci VALUES
  (1, 1, 2, '2026-12-10 09:00:00.000', 'Stolik 5 zarezerwowany na 18:00', 1, NULL, NULL),
  (2, 3, 1, '2026-12-10 09:01:00.000', 'Proszę o kontakt z kierownikiem', 1, NULL, NULL);

-- Shift
INSERT INTO DSN_DokumentySprzedazyZmiany VALUES (1, 1, 1, 3, 1, '2026-12-10 08:00:00.000', NULL, NULL, NULL);

-- VAT, categories, articles
INSERT INTO VAT_StawkiVAT VALUES (1, 1, 'A', 23), (2, 2, 'B', 8), (3, 3, 'C', 5);
INSERT INTO KGR_KategorieGrupy VALUES (1, 'Kuchnia'), (2, 'Bar');
INSERT INTO KAT_Kategorie (KAT_ID, KAT_Nr, KAT_Skrot, KAT_Nazwa, KAT_KGRID, KAT_KATIDNadrzednej, KAT_Kolor, KAT_CzyWymuszacOpisDoKuchni, KAT_CzyCechaK, KAT_CzyCechaP, KAT_CzyCechaR, KAT_KategoriaHotelowa) VALUES
  (1, 1, 'DANIA', 'Dania główne', 1, NULL, -23296, 0, 0, 0, 0, 'GASTRO 11'),
  (2, 2, 'ZUPY', 'Zupy', 1, NULL, -32944, 0, 0, 0, 0, 'GASTRO 11'),
  (3, 3, 'NAPOJE', 'Napoje', 1, NULL, -16728876, 0, 0, 0, 0, 'NAPOJE 12'),
  (4, 4, 'PIZZA', 'Pizza', 1, 1, -5317, 1, 0, 0, 0, 'GASTRO 11'),
  (5, 5, 'DODATKI', 'Dodatki', 1, NULL, -6632142, 0, 0, 0, 0, 'GASTRO 11'),
  (6, 6, 'CECHA', 'Cechy kuchenne', 1, NULL, 0, 0, 1, 0, 0, NULL);
INSERT INTO ART_Artykuly (ART_ID, ART_Nr, ART_Skrot, ART_Nazwa, ART_Opis, ART_ARRID, ART_VATID, ART_CenaKatalogowa, ART_CzyCenaOtwarta, ART_PrecyzjaSprzedazy, ART_Kolor, ART_PunktyPlus, ART_PunktyMinus, ART_CzySprzedazZastrzezona) VALUES
  (1, 101, 'SCHAB', 'Schabowy z ziemniakami', 'Kotlet schabowy, ziemniaki, kapusta', 1, 2, 32.00, 0, 0, -23296, 3, 0, 0),
  (2, 102, 'PIEROGI', 'Pierogi ruskie', 'Pierogi z serem i ziemniakami', 1, 2, 24.00, 0, 0, NULL, 2, 100, 0),
  (3, 103, 'BURGER', 'Burger wołowy', 'Burger z wołowiną', 1, 2, 36.00, 0, 0, -65536, 4, 0, 0),
  (4, 201, 'ROSOL', 'Rosół', 'Rosół z makaronem', 1, 2, 14.00, 0, 0, NULL, 1, 0, 0),
  (5, 202, 'ZUREK', 'Żurek', 'Żurek z jajkiem', 1, 2, 16.00, 0, 0, NULL, 1, 50, 0),
  (6, 301, 'COLA', 'Coca-Cola 0,33', NULL, 1, 1, 9.00, 0, 0, NULL, 1, 30, 0),
  (7, 302, 'WODA', 'Woda mineralna', NULL, 1, 1, 7.00, 0, 0, NULL, 0, 0, 0),
  (8, 303, 'KAWA', 'Kawa czarna', NULL, 1, 1, 10.00, 0, 0, -7650029, 1, 40, 0),
  (9, 304, 'PIWO', 'Piwo 0,5', NULL, 1, 1, 14.00, 0, 0, NULL, 1, 0, 1),
  (10, 401, 'MARGH', 'Pizza Margherita', 'Sos, ser, bazylia', 3, 2, 30.00, 0, 0, NULL, 3, 0, 0),
  (11, 501, 'FRYTKI', 'Frytki', NULL, 1, 2, 9.00, 0, 0, NULL, 0, 0, 0),
  (12, 502, 'SALATKA', 'Surówka', NULL, 1, 2, 7.00, 0, 0, NULL, 0, 0, 0),
  (13, 503, 'SOS', 'Sos czosnkowy', NULL, 1, 2, 3.00, 0, 0, NULL, 0, 0, 0),
  (14, 601, 'ZESTAW', 'Zestaw dnia', 'Zupa, danie i napój', 2, 2, 39.00, 0, 0, -16711936, 5, 0, 0),
  (15, 901, 'NAPIWEK', 'Napiwek', NULL, 1, 1, 0, 1, 2, NULL, 0, 0, 0),
  (16, 902, 'BEZCEB', 'Bez cebuli', NULL, 1, 2, 0, 0, 0, NULL, 0, 0, 0),
  (17, 104, 'RYBA', 'Ryba dnia', 'Cena wg wagi', 1, 2, 45.00, 1, 0, NULL, 0, 0, 0);
INSERT INTO REN_Receptury VALUES
  (1, 1, 'Schab panierowany smażony na smalcu', 'schab 200 g, bułka tarta, jajko, ziemniaki 250 g, kapusta 150 g'),
  (2, 10, 'Ciasto 30 cm', 'mąka, sos pomidorowy, mozzarella 150 g, bazylia');
INSERT INTO AXK_ArtXKat VALUES
  (1, 1, 1), (2, 2, 1), (3, 3, 1), (4, 4, 2), (5, 5, 2), (6, 6, 3), (7, 7, 3), (8, 8, 3), (9, 9, 3), (10, 10, 4),
  (11, 11, 5), (12, 12, 5), (13, 13, 5), (14, 14, 1), (15, 15, 3), (16, 16, 6), (17, 17, 1);
INSERT INTO SXK_SspXKat VALUES (1, 1, 1), (2, 1, 2), (3, 1, 3), (4, 1, 4), (5, 1, 5), (6, 1, 6);
INSERT INTO SXA_SsgXArt VALUES (1, 1, 2, 20, 1, 1001), (2, 1, 4, 15, 1, 1002);
INSERT INTO AKK_ArtykulyKodyKreskowe VALUES (1, 6, 1, 1, '5449000000996'), (2, 7, 1, 1, '5900541000000');
INSERT INTO ARU_ArtykulyUkryte VALUES (1, 15, 1);

-- Prices
INSERT INTO CEN_Cenniki VALUES (1, 1, 'Cennik podstawowy'), (2, 2, 'Happy hour');
INSERT INTO CXS_CenXSsp VALUES (1, 1, 2, '2026-01-01 00:00:00.000', '2026-01-31 23:59:59.000');
INSERT INTO CXS_CenXSsp VALUES (2, 2, 2, '2020-01-01 00:00:00.000', NULL);
INSERT INTO CTL_CennikiTypyLinijek VALUES (1, 1, 'NORM', 'Porcja normalna'), (2, 2, 'DUZA', 'Porcja duża'), (3, 3, 'MALA', 'Porcja mała');
INSERT INTO CEL_CennikiLinijki (CEL_ID, CEL_CENID, CEL_ARTID, CEL_GodzinaOd, CEL_GodzinaDo, CEL_Zawartosc, CEL_Cena, CEL_CenaNetto, CEL_CTLID, CEL_KPWID) VALUES
  (1, 1, 1, 0, 1440, 1, 32.00, 29.63, 1, NULL),
  (2, 1, 2, 0, 1440, 1, 24.00, 22.22, 1, NULL),
  (3, 1, 3, 0, 1440, 1, 36.00, 33.33, 1, NULL),
  (4, 1, 4, 0, 1440, 1, 14.00, 12.96, 1, NULL),
  (5, 1, 5, 0, 1440, 1, 16.00, 14.81, 1, NULL),
  (6, 1, 6, 0, 1440, 1, 9.00, 7.32, 1, NULL),
  (7, 1, 7, 0, 1440, 1, 7.00, 5.69, 1, NULL),
  (8, 1, 8, 0, 1440, 1, 10.00, 8.13, 1, NULL),
  (9, 1, 9, 0, 1440, 1, 14.00, 11.38, 1, NULL),
  (10, 1, 10, 0, 1440, 1, 30.00, 27.78, 1, NULL),
  (11, 1, 10, 0, 1440, 1.5, 40.00, 37.04, 2, NULL),
  (12, 1, 11, 0, 1440, 1, 9.00, 8.33, 1, NULL),
  (13, 1, 12, 0, 1440, 1, 7.00, 6.48, 1, NULL),
  (14, 1, 13, 0, 1440, 1, 3.00, 2.78, 1, NULL),
  (15, 1, 14, 0, 1440, 1, 39.00, 36.11, 1, NULL),
  (16, 1, 15, 0, 1440, 1, 0, 0, 1, NULL),
  (17, 1, 16, 0, 1440, 1, 0, 0, 1, NULL),
  (18, 1, 4, 0, 1440, 0.5, 9.00, 8.33, 3, NULL),
  (19, 2, 6, 0, 1440, 1, 6.00, 4.88, 1, NULL),
  (20, 2, 9, 0, 1440, 1, 10.00, 8.13, 1, NULL),
  (21, 1, 17, 0, 1440, 1, 45.00, 41.67, 1, NULL);

-- Sets and modifier groups: the set "Zestaw dnia" (14) and the pizza's (10) extras
INSERT INTO ZEN_ZestawyNaglowki VALUES (1, 14, 'Zestaw dnia'), (2, 10, 'Pizza - dodatki');
INSERT INTO ZGM_ZestawyGrupyModyfikacji VALUES
  (1, 1, 'ZUPA', 'Wybór zupy', 1, 1, 1),
  (2, 1, 'NAPOJ', 'Wybór napoju', 1, 1, 2),
  (3, 2, 'DOD', 'Dodatki do pizzy', 0, 2, 1);
INSERT INTO ZEL_ZestawyLinijki VALUES
  (1, 1, NULL, 2, 1, 1, 0, 1, 0, 0, 0, 1),
  (2, 1, 1, 4, 1, 1, 0, 1, 0, 0, 0, 2),
  (3, 1, 1, 5, 1, 1, 2.00, 0, 1, 0, 0, 3),
  (4, 1, 2, 6, 1, 1, 0, 1, 0, 0, 0, 4),
  (5, 1, 2, 7, 1, 1, 0, 0, 0, 0, 0, 5),
  (6, 2, 3, 13, 1, 1, 3.00, 0, 1, 0, 0, 1),
  (7, 2, 3, 16, 1, 1, 0, 0, 0, 0, 0, 2),
  (8, 2, 3, 12, 1, 1, 7.00, 0, 1, 0, 0, 3);

-- Images, screens, buttons: a button shows on the screen PRZ_EKRIDParent, a navigation button (no article) opens PRZ_EKRID
INSERT INTO OBR_Obrazki VALUES (1, 'logo', X'89504E470D0A1A0A');
INSERT INTO EKR_Ekrany VALUES (1, 'Ekran główny', 800, 600, -1, NULL), (2, 'Napoje', 800, 600, -1, NULL);
INSERT INTO PRZ_Przyciski VALUES
  (1, 0, 1, 1, 1, 0, 0, 100, 150, 'Schabowy', -23296, 0, 'Arial', 12, 1, 0, 0, -16777216, 1, 1),
  (2, 0, 1, 2, 1, 150, 0, 100, 150, 'Pierogi', -23296, 0, 'Arial', 12, 0, 0, 0, -16777216, 1, 1),
  (3, 0, 1, 14, 1, 300, 0, 100, 150, 'Zestaw', -16711936, 0, 'Arial', 12, 0, 0, 0, -16777216, 1, 1),
  (4, 2, 1, 0, 0, 0, 100, 100, 150, 'Napoje', -16728876, 0, 'Arial', 12, 1, 0, 0, -1, 0, 0),
  (5, 0, 2, 6, 3, 0, 0, 100, 150, 'Cola', -16728876, 0, 'Arial', 12, 0, 0, 0, -16777216, 1, 1),
  (6, 0, 2, 8, 3, 150, 0, 100, 150, 'Kawa', -7650029, 1, 'Arial', 12, 0, 0, 0, -16777216, 1, 1),
  (7, 0, 1, 16, 6, 450, 0, 100, 150, 'Bez cebuli', 0, 0, 'Arial', 12, 0, 0, 0, -16777216, 1, 0);

-- Pay forms, discounts, opening and closing types, authorisation
INSERT INTO FPT_FormyPlatnosciTypy VALUES (1, 'Gotówka'), (2, 'Karta'), (3, 'Pokój hotelowy'), (4, 'Opaska'), (5, 'Bilet');
-- Systems by the ids the close screen routes on: 8 hotel room, 76 ticket, 78 SOFTCOM
INSERT INTO SAT_SystemyAutoryzacjiTransakcji VALUES (8, 'Hotel'), (76, 'Bilet'), (78, 'SOFTCOM');
INSERT INTO SAU_SposobyAutoryzacjiTransakcji (SAU_ID, SAU_Nazwa, SAU_SATID, SAU_Serwer, SAU_KatalogWymiany, SAU_Port, SAU_Baza, SAU_User, SAU_Haslo, SAU_DodatkoweParametry, SAU_ZmianaFormyPlatnosci, SAU_IloscKopiiWydruku, SAU_MID) VALUES
  (1, 'Obciążenie pokoju', 8, '127.0.0.1', '', 0, '', '', '', '', '', 1, ''),
  (2, 'Opaska SOFTCOM', 78, 'http://127.0.0.1:18181', '', 18181, '', '', '', 'softcom-test-key', '', 1, ''),
  (3, 'Bilet', 76, '', '', 0, '', '', '', '', '', 1, '');
INSERT INTO SAS_SposobyAutoryzacjiTransakcjiStanowiska VALUES (1, 1, 2, ''), (2, 2, 2, ''), (3, 1, 1, ''), (4, 2, 1, '');
INSERT INTO FPL_FormyPlatnosci VALUES
  (1, 1, 'GOT', 'Gotówka', 1, NULL, NULL, 0, 1),
  (2, 2, 'KARTA', 'Karta płatnicza', 2, NULL, NULL, 0, 1),
  (3, 3, 'HOTEL', 'Obciążenie pokoju', 3, 1, 3, 0, 1),
  (4, 4, 'OPASKA', 'Opaska SOFTCOM', 4, 2, NULL, 0, 1),
  (5, 5, 'BILET', 'Bilet', 5, 3, NULL, 0, 1);
INSERT INTO FXS_FplXSsp VALUES (1, 1, 2), (2, 2, 2);
INSERT INTO FRT_FormyRabatowaniaTypy VALUES (1, 'Rabat na rachunek'), (2, 'Rabat na pozycję'), (3, 'Napiwek');
INSERT INTO FRB_FormyRabatowania VALUES
  (1, 1, 'P10', 'Rabat 10% na pozycję', 2, 10, NULL, 'Rabat procentowy na pozycję', 0, 0, 1),
  (2, 2, 'P5ZL', 'Rabat 5 zł na pozycję', 2, NULL, 5.00, 'Rabat kwotowy na pozycję', 0, 0, 1),
  (3, 3, 'P50', 'Rabat kierownika 50%', 2, 50, NULL, 'Rabat zastrzeżony', 1, 0, 1),
  (4, 4, 'WU', 'Wartość ustalona', 1, NULL, NULL, 'Cena rachunku ustalona ręcznie', 0, 0, 1),
  (5, 5, 'R10', 'Rabat 10% na rachunek', 1, 10, NULL, 'Rabat procentowy na rachunek', 0, 0, 1),
  (6, 6, 'R20', 'Rabat 20% na rachunek', 1, 20, NULL, 'Rabat zastrzeżony na rachunek', 1, 0, 1),
  (7, 7, 'N10', 'Napiwek 10%', 3, 10, NULL, 'Napiwek doliczany do rachunku', 0, 1, 1);
INSERT INTO RXS_FrbXSsp VALUES (1, 1, 1), (2, 2, 1), (3, 3, 1), (4, 5, 1), (5, 6, 1), (6, 7, 1);
INSERT INTO TOR_TypyOtwarciaRachunkow VALUES
  (1, 'SALA', 'Na sali', NULL, -16711936, 1, 0, 0, 0, 1, 0, 0, NULL, 1, NULL, 1, 0, 0, 0, 0, 1, 1, NULL, NULL),
  (2, 'WYNOS', 'Na wynos', NULL, -256, 0, 0, 1, 0, 1, 0, 0, 2, 1, NULL, 1, 0, 0, 1, 0, 2, 1, NULL, NULL),
  (3, 'DOST', 'Z dostawą', NULL, -65281, 0, 0, 1, 0, 1, 1, 1, 2, 1, NULL, 1, 0, 0, 1, 1, 3, 1, NULL, NULL),
  (4, 'HOTEL', 'Gość hotelowy', NULL, -16776961, 0, 0, 0, 0, 1, 0, 1, NULL, 1, NULL, 1, 1, 0, 0, 0, 4, 1, NULL, NULL);
INSERT INTO TZR_TypyZamknieciaRachunku VALUES
  (1, 'PAR', 'Paragon', 1, 0, 0, 1),
  (2, 'FV', 'Faktura', 0, 1, 1, 1),
  (3, 'HOT', 'Na pokój', 1, 0, 0, 1);
INSERT INTO TXS_TzrXSsp VALUES (1, 1, 1), (2, 2, 1), (3, 3, 1);
INSERT INTO OPZ_OpisyDoKuchni VALUES
  (1, NULL, 'Na szybko', 1), (2, 1, 'Bez ziemniaków', 2), (3, 1, 'Dobrze wysmażone', 3), (4, 4, 'Podwójny ser', 4), (5, 3, 'Bez lodu', 5);
INSERT INTO OST_OpisyStorn VALUES (1, 'Pomyłka kelnera'), (2, 'Rezygnacja gościa'), (3, 'Reklamacja');
INSERT INTO FEB_FunkcjeEkranuBonowania VALUES
  (1, 'Ilość', 1), (2, 'Rabat', 1), (3, 'Cena', 1), (4, 'Numer gościa', 1), (5, 'Kolejność podawania', 1), (6, 'Opóźnienie', 0);

-- Tables and room layouts
INSERT INTO UKS_UkladySali VALUES (1, 'Sala główna', 1, 1, NULL, 20, 1.0, 1.0), (2, 'Ogródek', 1, 0, NULL, 20, 1.0, 1.0);
INSERT INTO STO_Stoliki (STO_ID, STO_SSGID, STO_Nr, STO_Skrot, STO_Nazwa, STO_UKSID, STO_Ksztalt, STO_LiczbaMiejsc, STO_X, STO_Y, STO_KAT, STO_Wysokosc, STO_Szerokosc, STO_Kolor, STO_OGTID, STO_CzyRozmieszczenieReczne, STO_Gora, STO_Dol, STO_Lewo, STO_Prawo, STO_KolorKrzeselek, STO_CzyZablokowany, STO_CzyUsuniety) VALUES
  (1, 1, 1, 'S1', 'Stolik 1', 1, 1, 4, 10, 10, 0, 80, 80, -1, NULL, 0, 1, 1, 1, 1, -8355712, 0, 0),
  (2, 1, 2, 'S2', 'Stolik 2', 1, 1, 4, 110, 10, 0, 80, 80, -1, NULL, 0, 1, 1, 1, 1, -8355712, 0, 0),
  (3, 1, 3, 'S3', 'Stolik 3', 1, 2, 6, 210, 10, 0, 80, 120, -1, NULL, 0, 2, 2, 1, 1, -8355712, 0, 0),
  (4, 1, 4, 'S4', 'Stolik 4', 1, 2, 2, 10, 110, 45, 60, 60, -1, NULL, 1, 1, 1, 0, 0, -8355712, 0, 0),
  (5, 1, 5, 'S5', 'Stolik 5', 2, 1, 4, 10, 10, 0, 80, 80, -1, NULL, 0, 1, 1, 1, 1, -8355712, 0, 0),
  (6, 1, 6, 'S6', 'Stolik 6', 2, 1, 4, 110, 10, 0, 80, 80, -1, NULL, 0, 1, 1, 1, 1, -8355712, 0, 0),
  (7, 1, 7, 'S7', 'Stolik 7', NULL, 1, 4, 0, 0, 0, 80, 80, -1, NULL, 0, 1, 1, 1, 1, -8355712, 1, 0);

-- Customers, loyalty, hotel, tickets
INSERT INTO KON_Kontrahenci VALUES
  (1, 1, 'KOWALSKA', 'Ewa Kowalska', '', 'ul. Polna 2', '00-002', 'Warszawa', '600100200', 1, NULL, 'KARTA-1001', '2030-12-31 00:00:00.000', 0, 0),
  (2, 2, 'FIRMA', 'Firma Handlowa Sp. z o.o.', '5260000000', 'ul. Długa 5', '00-003', 'Warszawa', '221234567', 2, NULL, NULL, NULL, 0, 0),
  (3, 3, 'HOTEL', 'Gość hotelowy Jan Wiśniewski', '', '', '', '', '', 3, NULL, NULL, NULL, 0, 0),
  (4, 4, 'ZABL', 'Klient zablokowany', '', '', '', '', '', NULL, NULL, 'KARTA-1002', '2030-12-31 00:00:00.000', 0, 1);
INSERT INTO KOP_KontrahenciPunkty VALUES (1, 1, NULL, 120, '2026-11-01 12:00:00.000');
INSERT INTO ZAS_Zasoby VALUES (1, '101'), (2, '102');
INSERT INTO ROP_RestrykcjeLimitow VALUES (1, 'Bez limitu', 1), (2, 'Ostrzeżenie', 2), (3, 'Blokada', 3);
INSERT INTO ROW_Limity VALUES (1, 'Bez limitu', NULL, 1), (2, 'HB - obiadokolacja', 150.00, 3);
INSERT INTO RZN_Rezerwacje VALUES (1, 'RZ/2026/001', 3, '2026-12-08 14:00:00.000', '2026-12-15 12:00:00.000', 'Pobyt 7 dni', 0);
INSERT INTO RZM_RezerwacjeMeldunki VALUES (1, 1, 1, '2026-12-08 14:00:00.000', '2026-12-15 12:00:00.000', NULL);
INSERT INTO RZL_RezerwacjeLudzie VALUES (1, 1, 'Jan', 'Wiśniewski', 2), (2, 1, 'Zofia', 'Wiśniewska', 1);
INSERT INTO BIL_Bilety VALUES (1, 'BIL-0001', 50.00, '2030-12-31 00:00:00.000', NULL, NULL, NULL),
  (2, '0A1B2C3D', 100.00, '2030-12-31 00:00:00.000', NULL, NULL, NULL);

-- One open bill on table 1 of station 1 (waiter 2) with two lines
INSERT INTO DSR_DokumentySprzedazyRachunki (DSR_ID, DSR_DSNID, DSR_NrRachunku, DSR_NrPelny, DSR_STAID, DSR_SSPID, DSR_OPRID, DSR_OPRIDOtwarcia, DSR_CENID, DSR_TORID, DSR_TZRID, DSR_STOID, DSR_NrStolika, DSR_Opis, DSR_IloscGosci, DSR_DataOtwarcia, DSR_DataOstatniejObslugi, DSR_CenaNominalnaBrutto, DSR_KwotaRachunku, DSR_Timestamp) VALUES
  (1, 1, 1, '1/1/2026', 1, 1, 2, 2, 1, 1, 1, 1, '1', 'Stolik 1', 2, '2026-12-10 12:00:00.000', '2026-12-10 12:05:00.000', 50.00, 50.00, 1);
INSERT INTO DSU_DokumentySprzedazyUzupelnienie VALUES (1, 1, NULL, NULL);
INSERT INTO DSL_DokumentySprzedazyLinijki (DSL_ID, DSL_DSRID, DSL_NrPozycji, DSL_ARTID, DSL_Nazwa, DSL_CTLID, DSL_DLTID, DSL_DLSID, DSL_Ilosc, DSL_Zawartosc, DSL_Cena, DSL_CenaNominalnaBrutto, DSL_CenaSprzedazyBrutto, DSL_Wartosc, DSL_VATProcent, DSL_KolejnoscPodawania, DSL_NrGoscia, DSL_IloscCzesciKrojona, DSL_IloscCzesciDzielona, DSL_IloscTalerzy, DSL_OPRID, DSL_STAID, DSL_DataDodania, DSL_DataZamowienia, DSL_CzyZamowiony) VALUES
  (1, 1, 1, 1, 'Schabowy z ziemniakami', 1, 1, 3, 1, 1, 32.00, 32.00, 32.00, 32.00, 8, 1, 1, 0, 0, 1, 2, 1, '2026-12-10 12:01:00.000', '2026-12-10 12:01:00.000', 1),
  (2, 1, 2, 6, 'Coca-Cola 0,33', 1, 1, 3, 2, 1, 9.00, 9.00, 9.00, 18.00, 23, 1, 1, 0, 0, 0, 2, 1, '2026-12-10 12:01:00.000', '2026-12-10 12:01:00.000', 1);
