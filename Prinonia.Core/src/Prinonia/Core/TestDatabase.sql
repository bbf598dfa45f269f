-- The tables of an AV's test database ("<FullID>.test") that the test steps read and write, the
-- event types they log and the stored checks they run. Dispatcher.GetDB runs this script when it
-- creates the file.

-- Old-style findings (OldJob.Log): testCode is the ErrorGroup, errorCode the Error code within it.
CREATE TABLE TestLog (logKey INTEGER PRIMARY KEY AUTOINCREMENT, mediaNumber INTEGER, relativePath TEXT, fileName TEXT,
    testCode INTEGER, errorCode INTEGER, errorCodePosOrCount INTEGER, errorText TEXT, accumulated BOOLEAN,
    timeStamp TEXT, sessionKey TEXT);

-- New-style findings (Job.Log): one row per event, its tags in eventTags.
CREATE TABLE eventTypes (eventTypeId TEXT PRIMARY KEY, eventText TEXT, severity INTEGER);
CREATE TABLE logEvents (eventID INTEGER PRIMARY KEY, eventTypeId TEXT, formattedText TEXT, timeStamp TEXT,
    sessionKey TEXT);
CREATE TABLE eventTags (tagId INTEGER PRIMARY KEY, eventId INTEGER REFERENCES logEvents(eventID), tagType TEXT,
    tagText TEXT);
CREATE TABLE testQueries (queryKey INTEGER PRIMARY KEY, testID TEXT, query TEXT, "desc" TEXT);

-- What lies on the media (StructureTestReadFileCommand) and the MD5 of each file
-- (StructureTestMD5Command fills filesOnDiskTemp, which then replaces filesOnDisk).
CREATE TABLE media (mediaNumber INTEGER PRIMARY KEY, rootFolder TEXT, drive TEXT, hasDocuments TEXT,
    hasTables TEXT, sessionKey TEXT);
CREATE TABLE foldersOnDisk (folderKey INTEGER PRIMARY KEY, mediaNumber INTEGER, fullPath TEXT, folderName TEXT,
    parent TEXT, timeStamp TEXT, sessionKey TEXT);
CREATE TABLE filesOnDisk (fileKey INTEGER PRIMARY KEY AUTOINCREMENT, mediaNumber INTEGER, relativePath TEXT, fileName TEXT,
    extension TEXT, md5 TEXT, size INTEGER, timeStamp TEXT, sessionKey TEXT);
CREATE TABLE filesOnDiskTemp (fileKey INTEGER PRIMARY KEY AUTOINCREMENT, mediaNumber INTEGER, relativePath TEXT, fileName TEXT,
    extension TEXT, md5 TEXT, size INTEGER, timeStamp TEXT, sessionKey TEXT);

-- The contents of fileIndex.xml (ReadFileIndexTestCommand).
CREATE TABLE files (fileKey INTEGER PRIMARY KEY, mediaNumber INTEGER, relativePath TEXT, fileName TEXT,
    extension TEXT, md5 TEXT, timeStamp TEXT, sessionKey TEXT);

-- The expected MD5 and version of each standard schema (filled by StartUpHelper.InsertSchemaValues)
-- and the delivery format they belong to (StartUpHelper.SaveCurrentFormatSettingsToDb).
CREATE TABLE indexSchemas (name TEXT PRIMARY KEY, MD5 TEXT, version TEXT);
CREATE TABLE otherSettings (settingsKey INTEGER PRIMARY KEY, deliveryFormat INTEGER);

-- Event types: the text of each event id; {X} is filled with the values of the event's X tags.
INSERT INTO eventTypes VALUES ('0.1', 'Uventet fejl i {Module}: {Exception}', 3);
INSERT INTO eventTypes VALUES ('0.2', 'XML-bemærkning i {Path} linje {Line}, position {Position}: {XmlError}', 1);
INSERT INTO eventTypes VALUES ('0.3', 'Der er ikke plads nok på drevet {DriveName}: tabellerne kræver {SpaceNeeded} MB', 3);
INSERT INTO eventTypes VALUES ('4.B.1_1', 'Medienumrene er ikke fortløbende fra 1: medie {Medie} findes, men ikke medie {Mangler}', 3);
INSERT INTO eventTypes VALUES ('4.B.1_2', 'Mappen Indices mangler på medie {Medie}', 3);
INSERT INTO eventTypes VALUES ('4.B.1_3', 'Mappen Schemas\Standard mangler på medie {Medie}', 3);
INSERT INTO eventTypes VALUES ('4.B.2_1', 'Mappen Tables mangler på medie {Medie}', 3);
INSERT INTO eventTypes VALUES ('4.B.2_2', 'Mappen ContextDocumentation mangler på medie {Medie}', 3);
INSERT INTO eventTypes VALUES ('4.B.2_3', 'Uønsket mappe {Mappe} på medie {Medie}', 2);
INSERT INTO eventTypes VALUES ('4.B.2_4', 'Mappen Indices eller Schemas findes på medie {Medie}, men hører kun til på medie 1', 3);
INSERT INTO eventTypes VALUES ('4.B.2_5', 'Tom mappe {Mappe} på medie {Medie}', 2);
INSERT INTO eventTypes VALUES ('4.B.2_6', 'Tabelmappen {Mappe} på medie {Medie} er ikke navngivet tableN', 2);
INSERT INTO eventTypes VALUES ('4.B.2_7', 'Tabelmappen {Mappe} på medie {Medie} mangler {Fil}', 2);
INSERT INTO eventTypes VALUES ('4.B.2_8', 'Dokumentsamlingen {Mappe} på medie {Medie} er ikke navngivet docCollectionN', 2);
INSERT INTO eventTypes VALUES ('4.B.2_9', 'Uønsket fil {Fil} i roden af medie {Medie}', 2);
INSERT INTO eventTypes VALUES ('4.C_1', 'Indeksfilen fileIndex.xml mangler i Indices på medie 1', 3);
INSERT INTO eventTypes VALUES ('4.C_2', 'Indeksfilen archiveIndex.xml mangler i Indices på medie 1', 3);
INSERT INTO eventTypes VALUES ('4.C_3', 'Indeksfilen contextDocumentationIndex.xml mangler i Indices på medie 1', 3);
INSERT INTO eventTypes VALUES ('4.C_4', 'Indeksfilen tableIndex.xml mangler i Indices på medie 1', 3);
INSERT INTO eventTypes VALUES ('4.C_5', 'Indeksfilen docIndex.xml mangler i Indices på medie 1, men der er dokumenter', 3);
INSERT INTO eventTypes VALUES ('4.E_1', 'Dokumentmappen {Mappe} på medie {Medie} indeholder ingen fil', 3);
INSERT INTO eventTypes VALUES ('4.E_2', 'Dokumentmappen {Mappe} på medie {Medie} indeholder {Antal} filer', 2);
INSERT INTO eventTypes VALUES ('4.E_3', 'Dokumentet {Fil} på medie {Medie} har en ikke tilladt filtype', 3);
INSERT INTO eventTypes VALUES ('4.E_4', 'Dokumentsamlingen {Mappe} på medie {Medie} rummer {Antal} dokumenter (højst 10000)', 3);
INSERT INTO eventTypes VALUES ('4.E_9', 'Kontekstdokumentet {Fil} på medie {Medie} har en ikke tilladt filtype', 3);
INSERT INTO eventTypes VALUES ('4.E_11', 'Dokumentsamlingen {Mappe} i ContextDocumentation på medie {Medie} rummer {Antal} dokumenter (højst 10000)', 3);
INSERT INTO eventTypes VALUES ('4.F_1', 'Skemaet {Fil} mangler i Schemas\Standard på medie 1', 3);
INSERT INTO eventTypes VALUES ('4.F_6', 'Skemaet {FileName} svarer ikke til den godkendte version {Version}', 3);
INSERT INTO eventTypes VALUES ('4.F_8', 'Skemaet {FileName} svarer ikke til den godkendte version {Version}', 3);
INSERT INTO eventTypes VALUES ('4.G_2', 'Navnet {Navn} på medie {Medie} indeholder tegn uden for A-Z, a-z, 0-9, punktum og bindestreg', 2);
INSERT INTO eventTypes VALUES ('4.G_4', 'Filen {Fil} på medie {Medie} er tom', 2);
INSERT INTO eventTypes VALUES ('4.G_12', 'Filen {Fil} på medie {Medie} har ingen filendelse', 2);
INSERT INTO eventTypes VALUES ('4.C.1_1', 'Ukendt attribut i {Path} linje {Line}, position {Position}: {XmlError}', 3);
INSERT INTO eventTypes VALUES ('4.C.1_2', 'Ukendt navnerum eller skemaplacering i {Path} linje {Line}, position {Position}: {XmlError}', 3);
INSERT INTO eventTypes VALUES ('4.C.1_11', 'Ukendt xmlns i {Path} linje {Line}, position {Position}: {XmlError}', 3);
INSERT INTO eventTypes VALUES ('4.C.1_12', 'Ukendt element i {Path} linje {Line}, position {Position}: {XmlError}', 3);
INSERT INTO eventTypes VALUES ('4.C.2_1', 'Filen {Fil} på medie {Medie} står i fileIndex.xml, men findes ikke', 3);
INSERT INTO eventTypes VALUES ('4.C.2_2', 'Filen {Fil} på medie {Medie} findes, men står ikke i fileIndex.xml', 3);
INSERT INTO eventTypes VALUES ('4.C.2_3', 'Filen {Fil} på medie {Medie} har MD5 {Faktisk}, men fileIndex.xml angiver {Forventet}', 3);

-- Stored checks (PrinoniaSingleQueryAction): each row of a query is one event of that id, its
-- columns the event's tags. Paths are compared in the delivery's form, with "\" between folders.
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.B.1_1', 'Medienumre fortløbende fra 1',
 'SELECT CAST(m.mediaNumber AS TEXT) AS Medie, CAST(m.mediaNumber - 1 AS TEXT) AS Mangler FROM media m
  WHERE m.mediaNumber > 1 AND NOT EXISTS (SELECT 1 FROM media p WHERE p.mediaNumber = m.mediaNumber - 1)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.B.1_2', 'Indices på medie 1',
 'SELECT ''1'' AS Medie WHERE NOT EXISTS (SELECT 1 FROM filesOnDisk WHERE mediaNumber = 1 AND relativePath = ''\Indices'' COLLATE NOCASE)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.B.1_3', 'Schemas\Standard på medie 1',
 'SELECT ''1'' AS Medie WHERE NOT EXISTS (SELECT 1 FROM filesOnDisk WHERE mediaNumber = 1 AND relativePath = ''\Schemas\Standard'' COLLATE NOCASE)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.B.2_1', 'Tables på medie 1',
 'SELECT ''1'' AS Medie WHERE NOT EXISTS (SELECT 1 FROM filesOnDisk WHERE mediaNumber = 1 AND relativePath LIKE ''\Tables\%'')');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.B.2_2', 'ContextDocumentation på medie 1',
 'SELECT ''1'' AS Medie WHERE NOT EXISTS (SELECT 1 FROM filesOnDisk WHERE mediaNumber = 1 AND relativePath LIKE ''\ContextDocumentation\%'')');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.B.2_3', 'Kun Indices, Schemas, Tables, Documents og ContextDocumentation i mediets rod',
 'SELECT f.folderName AS Mappe, CAST(f.mediaNumber AS TEXT) AS Medie FROM foldersOnDisk f JOIN media m ON m.mediaNumber = f.mediaNumber
  WHERE replace(f.parent, ''/'', ''\'') LIKE ''%'' || m.rootFolder AND f.folderName NOT IN (''Indices'', ''Schemas'', ''Tables'', ''Documents'', ''ContextDocumentation'')');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.B.2_4', 'Indices og Schemas kun på medie 1',
 'SELECT DISTINCT CAST(mediaNumber AS TEXT) AS Medie FROM filesOnDisk WHERE mediaNumber > 1 AND (relativePath LIKE ''\Indices%'' OR relativePath LIKE ''\Schemas%'')');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.B.2_5', 'Ingen tomme mapper',
 'SELECT f.folderName AS Mappe, CAST(f.mediaNumber AS TEXT) AS Medie FROM foldersOnDisk f
  WHERE NOT EXISTS (SELECT 1 FROM foldersOnDisk c WHERE c.mediaNumber = f.mediaNumber AND c.parent = f.fullPath)
    AND NOT EXISTS (SELECT 1 FROM filesOnDisk d JOIN media m ON m.mediaNumber = d.mediaNumber WHERE d.mediaNumber = f.mediaNumber
                    AND replace(f.fullPath, ''/'', ''\'') LIKE ''%'' || m.rootFolder || d.relativePath)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.B.2_6', 'Tabelmapper hedder tableN',
 'SELECT DISTINCT substr(relativePath, 9) AS Mappe, CAST(mediaNumber AS TEXT) AS Medie FROM filesOnDisk
  WHERE relativePath LIKE ''\Tables\%'' AND NOT (substr(relativePath, 9) GLOB ''table[1-9]*'' AND substr(relativePath, 14) NOT GLOB ''*[^0-9]*'')');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.B.2_7', 'Tabelmapper rummer tableN.xml og tableN.xsd',
 'SELECT t.folder AS Mappe, CAST(t.mediaNumber AS TEXT) AS Medie, t.folder || x.ext AS Fil
  FROM (SELECT DISTINCT mediaNumber, substr(relativePath, 9) AS folder, relativePath FROM filesOnDisk WHERE relativePath LIKE ''\Tables\%'') t
  CROSS JOIN (SELECT ''.xml'' AS ext UNION SELECT ''.xsd'') x
  WHERE NOT EXISTS (SELECT 1 FROM filesOnDisk f WHERE f.mediaNumber = t.mediaNumber AND f.relativePath = t.relativePath
                    AND f.fileName = t.folder COLLATE NOCASE AND f.extension = x.ext COLLATE NOCASE)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.B.2_8', 'Dokumentsamlinger hedder docCollectionN',
 'SELECT DISTINCT substr(relativePath, 12, instr(substr(relativePath, 12) || ''\'', ''\'') - 1) AS Mappe, CAST(mediaNumber AS TEXT) AS Medie FROM filesOnDisk
  WHERE relativePath LIKE ''\Documents\%'' AND substr(relativePath, 12, instr(substr(relativePath, 12) || ''\'', ''\'') - 1) NOT GLOB ''docCollection[1-9]*''');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.B.2_9', 'Ingen filer i mediets rod',
 'SELECT fileName || extension AS Fil, CAST(mediaNumber AS TEXT) AS Medie FROM filesOnDisk WHERE relativePath = ''''');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.C_1', 'fileIndex.xml',
 'SELECT ''fileIndex.xml'' AS Fil WHERE NOT EXISTS (SELECT 1 FROM filesOnDisk WHERE mediaNumber = 1 AND relativePath = ''\Indices'' COLLATE NOCASE AND fileName || extension = ''fileIndex.xml'' COLLATE NOCASE)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.C_2', 'archiveIndex.xml',
 'SELECT ''archiveIndex.xml'' AS Fil WHERE NOT EXISTS (SELECT 1 FROM filesOnDisk WHERE mediaNumber = 1 AND relativePath = ''\Indices'' COLLATE NOCASE AND fileName || extension = ''archiveIndex.xml'' COLLATE NOCASE)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.C_3', 'contextDocumentationIndex.xml',
 'SELECT ''contextDocumentationIndex.xml'' AS Fil WHERE NOT EXISTS (SELECT 1 FROM filesOnDisk WHERE mediaNumber = 1 AND relativePath = ''\Indices'' COLLATE NOCASE AND fileName || extension = ''contextDocumentationIndex.xml'' COLLATE NOCASE)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.C_4', 'tableIndex.xml',
 'SELECT ''tableIndex.xml'' AS Fil WHERE NOT EXISTS (SELECT 1 FROM filesOnDisk WHERE mediaNumber = 1 AND relativePath = ''\Indices'' COLLATE NOCASE AND fileName || extension = ''tableIndex.xml'' COLLATE NOCASE)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.C_5', 'docIndex.xml når der er dokumenter',
 'SELECT ''docIndex.xml'' AS Fil WHERE EXISTS (SELECT 1 FROM media WHERE hasDocuments = ''True'')
  AND NOT EXISTS (SELECT 1 FROM filesOnDisk WHERE mediaNumber = 1 AND relativePath = ''\Indices'' COLLATE NOCASE AND fileName || extension = ''docIndex.xml'' COLLATE NOCASE)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.E_1', 'Dokumentmapper rummer en fil',
 'SELECT f.folderName AS Mappe, CAST(f.mediaNumber AS TEXT) AS Medie FROM foldersOnDisk f
  WHERE replace(f.parent, ''/'', ''\'') GLOB ''*\Documents\docCollection*'' AND replace(f.parent, ''/'', ''\'') NOT GLOB ''*\Documents\docCollection*\*''
    AND NOT EXISTS (SELECT 1 FROM filesOnDisk d WHERE d.mediaNumber = f.mediaNumber AND replace(f.fullPath, ''/'', ''\'') LIKE ''%'' || d.relativePath)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.E_2', 'Dokumentmapper rummer ikke flere filer',
 'SELECT relativePath AS Mappe, CAST(mediaNumber AS TEXT) AS Medie, CAST(COUNT(*) AS TEXT) AS Antal FROM filesOnDisk
  WHERE relativePath GLOB ''\Documents\docCollection*\*'' AND lower(extension) NOT IN (''.gml'', ''.xsd'') GROUP BY mediaNumber, relativePath HAVING COUNT(*) > 1');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.E_3', 'Tilladte dokumentformater',
 'SELECT relativePath || ''\'' || fileName || extension AS Fil, CAST(mediaNumber AS TEXT) AS Medie FROM filesOnDisk
  WHERE relativePath LIKE ''\Documents\%'' AND lower(extension) NOT IN (''.tif'', ''.jp2'', ''.mp3'', ''.wav'', ''.mpg'', ''.mp4'', ''.gml'', ''.xsd'')');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.E_4', 'Højst 10000 dokumenter i en dokumentsamling',
 'SELECT substr(relativePath, 12, instr(substr(relativePath, 12) || ''\'', ''\'') - 1) AS Mappe, CAST(mediaNumber AS TEXT) AS Medie, CAST(COUNT(DISTINCT relativePath) AS TEXT) AS Antal
  FROM filesOnDisk WHERE relativePath LIKE ''\Documents\%\%'' GROUP BY mediaNumber, Mappe HAVING COUNT(DISTINCT relativePath) > 10000');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.E_9', 'Tilladte formater i kontekstdokumentationen',
 'SELECT relativePath || ''\'' || fileName || extension AS Fil, CAST(mediaNumber AS TEXT) AS Medie FROM filesOnDisk
  WHERE relativePath LIKE ''\ContextDocumentation\%'' AND lower(extension) NOT IN (''.tif'', ''.jp2'', ''.mp3'', ''.wav'', ''.mpg'', ''.mp4'')');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.E_11', 'Højst 10000 dokumenter i en kontekstdokumentsamling',
 'SELECT substr(relativePath, 23, instr(substr(relativePath, 23) || ''\'', ''\'') - 1) AS Mappe, CAST(mediaNumber AS TEXT) AS Medie, CAST(COUNT(DISTINCT relativePath) AS TEXT) AS Antal
  FROM filesOnDisk WHERE relativePath LIKE ''\ContextDocumentation\%\%'' GROUP BY mediaNumber, Mappe HAVING COUNT(DISTINCT relativePath) > 10000');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.F_1', 'Skemaet til hvert indeks',
 'SELECT i.fileName || ''.xsd'' AS Fil FROM filesOnDisk i WHERE i.mediaNumber = 1 AND i.relativePath = ''\Indices'' COLLATE NOCASE AND i.extension = ''.xml'' COLLATE NOCASE
  AND NOT EXISTS (SELECT 1 FROM filesOnDisk s WHERE s.mediaNumber = 1 AND s.relativePath = ''\Schemas\Standard'' COLLATE NOCASE
                  AND s.fileName = i.fileName COLLATE NOCASE AND s.extension = ''.xsd'' COLLATE NOCASE)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.G_2', 'Tilladte tegn i navne',
 'SELECT fileName || extension AS Navn, CAST(mediaNumber AS TEXT) AS Medie FROM filesOnDisk WHERE fileName || extension GLOB ''*[^A-Za-z0-9.-]*''
  UNION SELECT folderName, CAST(mediaNumber AS TEXT) FROM foldersOnDisk WHERE folderName GLOB ''*[^A-Za-z0-9.-]*''');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.G_4', 'Ingen tomme filer',
 'SELECT relativePath || ''\'' || fileName || extension AS Fil, CAST(mediaNumber AS TEXT) AS Medie FROM filesOnDisk WHERE size = 0');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.G_12', 'Filer har en filendelse',
 'SELECT relativePath || ''\'' || fileName AS Fil, CAST(mediaNumber AS TEXT) AS Medie FROM filesOnDisk WHERE ifnull(extension, '''') = ''''');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.C.2_1', 'Filer i fileIndex.xml findes',
 'SELECT x.relativePath || ''\'' || x.fileName || x.extension AS Fil, CAST(x.mediaNumber AS TEXT) AS Medie FROM files x
  WHERE NOT EXISTS (SELECT 1 FROM filesOnDisk d WHERE d.mediaNumber = x.mediaNumber AND d.relativePath = x.relativePath COLLATE NOCASE
                    AND d.fileName = x.fileName COLLATE NOCASE AND d.extension = x.extension COLLATE NOCASE)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.C.2_2', 'Filer på mediet står i fileIndex.xml',
 'SELECT d.relativePath || ''\'' || d.fileName || d.extension AS Fil, CAST(d.mediaNumber AS TEXT) AS Medie FROM filesOnDisk d
  WHERE NOT (d.mediaNumber = 1 AND d.relativePath = ''\Indices'' COLLATE NOCASE AND d.fileName || d.extension = ''fileIndex.xml'' COLLATE NOCASE)
    AND NOT EXISTS (SELECT 1 FROM files x WHERE x.mediaNumber = d.mediaNumber AND x.relativePath = d.relativePath COLLATE NOCASE
                    AND x.fileName = d.fileName COLLATE NOCASE AND x.extension = d.extension COLLATE NOCASE)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.C.2_3', 'MD5 som i fileIndex.xml',
 'SELECT d.relativePath || ''\'' || d.fileName || d.extension AS Fil, CAST(d.mediaNumber AS TEXT) AS Medie, upper(x.md5) AS Forventet, upper(ifnull(d.md5, '''')) AS Faktisk
  FROM filesOnDisk d JOIN files x ON x.mediaNumber = d.mediaNumber AND x.relativePath = d.relativePath COLLATE NOCASE
    AND x.fileName = d.fileName COLLATE NOCASE AND x.extension = d.extension COLLATE NOCASE
  WHERE upper(x.md5) <> upper(ifnull(d.md5, ''''))');

-- The quality-control tree of the workflow (006 NavigationData): its nodes in order under their
-- parent, each node's questions and answers in order, and the question templates per node type.
CREATE TABLE Nodes (nodeKey INTEGER PRIMARY KEY AUTOINCREMENT, id INTEGER, name TEXT, description TEXT,
    nodeType INTEGER, parentKey INTEGER REFERENCES Nodes(nodeKey), position INTEGER);
CREATE TABLE Questions (questionKey INTEGER PRIMARY KEY AUTOINCREMENT, nodeKey INTEGER REFERENCES Nodes(nodeKey),
    position INTEGER, question TEXT, description TEXT, isComment INTEGER, isAnswered INTEGER, isSkipped INTEGER,
    answerAsBoolean INTEGER, answerAsText TEXT);
CREATE TABLE QuestionsMaster (masterKey INTEGER PRIMARY KEY AUTOINCREMENT, nodeKey INTEGER, questionText TEXT,
    description TEXT);

-- The index steps: the contents of archiveIndex.xml, tableIndex.xml, docIndex.xml and
-- contextDocumentationIndex.xml (Telvevio.DomainEntities, mapped in Ra.EntityMappings.NHibernate).
CREATE TABLE archiveIndex (archiveIndexKey INTEGER PRIMARY KEY, sessionKey TEXT, archiveInformationPackageID TEXT,
    archiveInformationPackageIDPrevious TEXT, archivePeriodStart TEXT, archivePeriodEnd TEXT,
    archiveInformationPacketType TEXT, archiveType TEXT, systemName TEXT, alternativeName TEXT, systemPurpose TEXT,
    systemContent TEXT, regionNum TEXT, komNum TEXT, cprNum TEXT, cvrNum TEXT, matrikNum TEXT, bbrNum TEXT,
    whoSygKod TEXT, sourceName TEXT, userName TEXT, predecessorName TEXT, containsDigitalDocuments TEXT,
    searchRelatedOtherRecords TEXT, relatedRecordsName TEXT, systemFileConcept TEXT, multipleDataCollection TEXT,
    personalDataRestrictedInfo TEXT, otherAccessTypeRestrictions TEXT, archiveApproval TEXT, archiveRestrictions TEXT);
CREATE TABLE archiveCreators (archiveCreatorKey INTEGER PRIMARY KEY, archiveIndexKey INTEGER, creatorName TEXT,
    creationPeriodStart TEXT, creationPeriodEnd TEXT);
CREATE TABLE forms (formKey INTEGER PRIMARY KEY, archiveIndexKey INTEGER, formVersion TEXT);
CREATE TABLE formClasses (formClassKey INTEGER PRIMARY KEY, formKey INTEGER, class TEXT, classText TEXT);

CREATE TABLE tableIndex (tableIndexKey INTEGER PRIMARY KEY, dbName TEXT, dbProduct TEXT, version TEXT, sessionKey TEXT);
CREATE TABLE tables (tableKey INTEGER PRIMARY KEY, tableIndexKey INTEGER, tableName TEXT, description TEXT,
    folder TEXT, rows TEXT);
CREATE TABLE columns (columnKey INTEGER PRIMARY KEY, tableKey INTEGER, tableName TEXT, colName TEXT, colNumber TEXT,
    colType TEXT, colOriginalType TEXT, defaultValue TEXT, colDescription TEXT, nullAble INTEGER);
-- functionalDescriptionKey gives the rows a key, which the functional description step's
-- writable loads need.
CREATE TABLE functionalDescription (functionalDescriptionKey INTEGER PRIMARY KEY, columnKey INTEGER, functionalDescription TEXT);
CREATE TABLE FunctionalDescriptionType (functionalDescriptionType TEXT PRIMARY KEY);
-- Keys: constraintType 'PK' (its columns in newConstraintColumns) or 'FK' (its column pairs in
-- newReferenceColumns); constraintColumns and referencedColumns show them by constraint name.
CREATE TABLE constraintNames (constraintKey INTEGER PRIMARY KEY, constraintType TEXT, constraintName TEXT,
    tableName TEXT, tableKey INTEGER, referencedTable TEXT);
CREATE TABLE newConstraintColumns (constraintKey INTEGER, columnName TEXT);
CREATE TABLE newReferenceColumns (referenceKey INTEGER PRIMARY KEY, constraintKey INTEGER, constraintColumn TEXT,
    referencedColumn TEXT);
CREATE VIEW constraintColumns AS
    SELECT n.constraintName, n.tableName, c.columnName AS constraintColumnName FROM constraintNames n
        JOIN newConstraintColumns c ON c.constraintKey = n.constraintKey
    UNION ALL
    SELECT n.constraintName, n.tableName, r.constraintColumn FROM constraintNames n
        JOIN newReferenceColumns r ON r.constraintKey = n.constraintKey;
CREATE VIEW referencedColumns AS
    SELECT n.constraintName, n.referencedTable AS referencedTableName, r.referencedColumn AS referencedColumnName
    FROM constraintNames n JOIN newReferenceColumns r ON r.constraintKey = n.constraintKey;
CREATE TABLE views (viewKey INTEGER PRIMARY KEY, tableIndexKey INTEGER, viewName TEXT, description TEXT,
    queryOriginal TEXT);

CREATE TABLE documents (docKey INTEGER PRIMARY KEY, dID TEXT, medieNumber TEXT, relativePath TEXT, pID TEXT,
    originalFileName TEXT, originalExtension TEXT, archiveExtension TEXT, gmlXSD TEXT, sessionKey TEXT, docname TEXT);

CREATE TABLE contextDocumentationIndex (indexKey INTEGER PRIMARY KEY, sessionKey TEXT);
CREATE TABLE contextDocumentationDocuments (docKey INTEGER PRIMARY KEY, indexKey INTEGER, sessionKey TEXT, dID TEXT,
    docTitle TEXT, docDescription TEXT, docDate TEXT, medieNumber TEXT, relativePath TEXT, originalFileName TEXT,
    archiveExtension TEXT, docname TEXT, archivalProvisions INTEGER, archivalTransformationInformation INTEGER,
    archivalInformationOther INTEGER);
-- The files in each document's folder (Documents\<relativePath>\<dID> and
-- ContextDocumentation\<relativePath>\<dID> on its medium), as the file index lists them and the MD5
-- check holds them to the disk (a view on filesOnDisk would follow it when the MD5 step renames
-- it away): the workflow takes the documents' file names and folders from them (the folder from
-- the one that holds the media, \<medium's rootFolder>\Documents\...), and the context documents'
-- format as their ingest writes it.
CREATE VIEW documentContentOnDisk AS
    SELECT d.dID, f.fileName || f.extension AS name, '\' || m.rootFolder || f.relativePath AS relativePath FROM documents d
        JOIN files f ON f.mediaNumber = d.medieNumber AND f.relativePath = '\Documents\' || d.relativePath || '\' || d.dID
        JOIN media m ON m.mediaNumber = f.mediaNumber;
CREATE VIEW contextDocumentationDocumentContentOnDisk AS
    SELECT c.dID, f.fileName || f.extension AS name, '\' || m.rootFolder || f.relativePath AS relativePath,
        lower(substr(f.extension, 2)) AS extension
    FROM contextDocumentationDocuments c JOIN files f ON f.mediaNumber = c.medieNumber
        AND f.relativePath = '\ContextDocumentation\' || c.relativePath || '\' || c.dID
        JOIN media m ON m.mediaNumber = f.mediaNumber;

INSERT INTO FunctionalDescriptionType VALUES ('Myndighedsidentifikation'), ('Dokumentidentifikation'),
    ('Lagringsform'), ('Afleveret'), ('Sagsidentifikation'), ('Sagstitel'), ('Dokumenttitel'), ('Dokumentdato'),
    ('Afsender_modtager'), ('Digital_signatur'), ('FORM'), ('Kassation');

INSERT INTO eventTypes VALUES ('0.4', 'Den oprindelige fileIndex.xml (.original) kunne ikke slettes efter omskrivningen', 2);
INSERT INTO eventTypes VALUES ('4.F_3', 'Skemaet {FileName} svarer ikke til den godkendte version {Version}', 3);
INSERT INTO eventTypes VALUES ('4.F_4', 'Skemaet {FileName} svarer ikke til den godkendte version {Version}', 3);
INSERT INTO eventTypes VALUES ('4.F_5', 'Skemaet {FileName} svarer ikke til den godkendte version {Version}', 3);
INSERT INTO eventTypes VALUES ('4.F_7', 'Skemaet {FileName} svarer ikke til den godkendte version {Version}', 3);
INSERT INTO eventTypes VALUES ('4.C.1_3', 'Skemaadvarsel i {Path} linje {Line}, position {Position}: {XmlError}', 2);
INSERT INTO eventTypes VALUES ('4.C.1_4', 'archiveIndex.xml overholder ikke sit skema: {Path} linje {Line}, position {Position}: {XmlError}', 3);
INSERT INTO eventTypes VALUES ('4.C.1_5', 'contextDocumentationIndex.xml overholder ikke sit skema: {Path} linje {Line}, position {Position}: {XmlError}', 3);
INSERT INTO eventTypes VALUES ('4.C.1_6', 'Fejl i en relation i contextDocumentationIndex.xml: {Path} linje {Line}, position {Position}: {XmlError}', 3);
INSERT INTO eventTypes VALUES ('4.C.1_7', 'Dublet i tableIndex.xml: {Path} linje {Line}, position {Position}: {XmlError}', 3);
INSERT INTO eventTypes VALUES ('4.C.1_8', 'tableIndex.xml overholder ikke sit skema: {Path} linje {Line}, position {Position}: {XmlError}', 3);
INSERT INTO eventTypes VALUES ('4.C.1_9', 'Dublet i docIndex.xml: {Path} linje {Line}, position {Position}: {XmlError}', 3);
INSERT INTO eventTypes VALUES ('4.C.1_10', 'docIndex.xml overholder ikke sit skema: {Path} linje {Line}, position {Position}: {XmlError}', 3);
INSERT INTO eventTypes VALUES ('4.E_6', 'Kontekstdokumentet {Dokument} står i contextDocumentationIndex.xml, men findes ikke under ContextDocumentation', 3);
INSERT INTO eventTypes VALUES ('4.E_7', 'Kontekstdokumentmappen {Mappe} på medie {Medie} står ikke i contextDocumentationIndex.xml', 3);
INSERT INTO eventTypes VALUES ('4.E_10', 'Kontekstdokumentet {Dokument} står flere gange i contextDocumentationIndex.xml', 3);
INSERT INTO eventTypes VALUES ('4.E_12', 'Kontekstdokumentet {Dokument} har filer i flere formater', 2);
INSERT INTO eventTypes VALUES ('6.C_1', 'Tabelmapperne i tableIndex.xml er ikke nummereret fortløbende: {FolderNumber} ({TableName})', 3);
INSERT INTO eventTypes VALUES ('6.C_4', 'Kolonnerne i tabellen {TableName} ({FolderNumber}) er ikke nummereret fortløbende fra c1', 3);
INSERT INTO eventTypes VALUES ('6.C_5', 'Tabelnavnet {TableName} står flere gange i tableIndex.xml', 3);

INSERT INTO testQueries (testID, "desc", query) VALUES ('4.E_6', 'Kontekstdokumenter findes på mediet',
 'SELECT dID AS Dokument FROM contextDocumentationDocuments WHERE medieNumber IS NULL');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.E_7', 'Kontekstdokumentmapper står i indekset',
 'SELECT DISTINCT f.relativePath AS Mappe, CAST(f.mediaNumber AS TEXT) AS Medie FROM filesOnDisk f
  WHERE f.relativePath LIKE ''\ContextDocumentation\%\%''
    AND NOT EXISTS (SELECT 1 FROM contextDocumentationDocuments d WHERE f.relativePath LIKE ''%\'' || d.dID)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.E_10', 'Kontekstdokument-ID er entydige',
 'SELECT dID AS Dokument FROM contextDocumentationDocuments GROUP BY dID HAVING COUNT(*) > 1');
INSERT INTO testQueries (testID, "desc", query) VALUES ('4.E_12', 'Et format pr. kontekstdokument',
 'SELECT d.dID AS Dokument FROM contextDocumentationDocuments d JOIN filesOnDisk f
    ON f.mediaNumber = CAST(d.medieNumber AS INTEGER) AND f.relativePath = ''\ContextDocumentation\'' || d.relativePath || ''\'' || d.dID
  GROUP BY d.docKey HAVING COUNT(DISTINCT lower(f.extension)) > 1');
INSERT INTO testQueries (testID, "desc", query) VALUES ('6.C_1', 'Tabelmapper nummereret table1 til tableN',
 'SELECT folder AS FolderNumber, tableName AS TableName FROM tables
  WHERE NOT (folder GLOB ''table[1-9]*'' AND substr(folder, 6) NOT GLOB ''*[^0-9]*'')
     OR CAST(substr(folder, 6) AS INTEGER) > (SELECT COUNT(*) FROM tables)
     OR folder IN (SELECT folder FROM tables GROUP BY folder HAVING COUNT(*) > 1)');
INSERT INTO testQueries (testID, "desc", query) VALUES ('6.C_5', 'Entydige tabelnavne',
 'SELECT tableName AS TableName FROM tables GROUP BY upper(tableName) HAVING COUNT(*) > 1');

-- Named queries the steps fetch with OldJob.GetQuery (pidCount: the documents that have a parent).
CREATE TABLE prinoniaQueries (name TEXT PRIMARY KEY, query TEXT, sessionKey TEXT);
INSERT INTO prinoniaQueries VALUES ('pidCount', 'SELECT COUNT(*) AS pidCount FROM documents WHERE ifnull(pID, '''') <> ''''', '1');

-- The table, key, view and document-relation steps.
INSERT INTO prinoniaQueries VALUES ('emptyTableFolders',
 'SELECT f.folderName FROM foldersOnDisk f WHERE f.parent IN (SELECT fullPath FROM foldersOnDisk WHERE folderName = ''Tables'')
  AND NOT EXISTS (SELECT 1 FROM filesOnDisk d WHERE d.mediaNumber = f.mediaNumber AND d.relativePath = ''\Tables\'' || f.folderName COLLATE NOCASE)', '1');
-- Findings of the key and view steps: the id is the Error group and code ("4.<Error.Tables>").
INSERT INTO eventTypes VALUES ('4.0', 'Tabellen {Tabel} mangler en gyldig primærnøgle {Nøgle}: {Fejl}', 3);
INSERT INTO eventTypes VALUES ('4.1', 'Primærnøglen {Nøgle} i tabellen {Tabel}: {Fejl}', 3);
INSERT INTO eventTypes VALUES ('4.2', 'Fremmednøglen {Nøgle} i tabellen {Tabel}: {Fejl}', 3);
INSERT INTO eventTypes VALUES ('4.3', 'Fremmednøglen {Nøgle} i tabellen {Tabel} svarer ikke til tabelindekset: {Fejl}', 3);
INSERT INTO eventTypes VALUES ('4.12', 'Forespørgslen {View} kan ikke udføres: {Fejl}', 3);
INSERT INTO eventTypes VALUES ('4.13', 'Forespørgsler: {Fejl}', 1);
INSERT INTO eventTypes VALUES ('4.20', 'Forespørgslen {View} er ikke tilladt: {Fejl}', 3);
INSERT INTO eventTypes VALUES ('4.23', 'Fremmednøglen {Nøgle} i tabellen {Tabel}: {Fejl}', 1);
INSERT INTO eventTypes VALUES ('6.C_13', 'Tabeldata har feltfunktionen Sagsidentifikation, men arkiveringsversionsindeks angiver ikke systemFileConcept', 3);
INSERT INTO eventTypes VALUES ('6.C_13_1', 'Arkiveringsversionsindeks angiver systemFileConcept, men ingen kolonne har feltfunktionen Sagsidentifikation', 3);
INSERT INTO eventTypes VALUES ('6.C_14', 'Tabeldata har feltfunktionen Dokumentidentifikation, men arkiveringsversionsindeks angiver ikke containsDigitalDocuments', 3);
INSERT INTO eventTypes VALUES ('6.C_14_1', 'Arkiveringsversionsindeks angiver containsDigitalDocuments, men ingen kolonne har feltfunktionen Dokumentidentifikation', 3);
