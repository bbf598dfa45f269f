/*
 * Builds one shared, static table that maps each placeholder tag to the fixed Danish text blocks
 * of a letter asking for changes to an archive version. The static constructor calls LoadTexts
 * before any other member of Templates is used, and LoadTexts can be called again later to replace
 * the whole table with a newly built one. The entries come in a few shapes, told apart only by how
 * many strings they hold: a lone {token} string, a heading with a body, a heading with an empty
 * body, and a heading with lead-in and closing text around a list. Code that reads the table has
 * to pick strings by position, so the order inside each array matters as much as the text.
 */
using log4net;
using System.Collections.Generic;

namespace Prinonia.Utilities.ODT
{
    /// <summary>
    /// Static holder for the letter's fixed texts, keyed by placeholder tag. Each Template wraps an
    /// ordered array of strings, and the position of each string is what gives it its role.
    /// </summary>
    public class Templates
    {
        /// <summary>
        /// Public and mutable, so any caller can replace or edit the table. LoadTexts assigns a new
        /// instance, so a reference taken before a reload keeps pointing at the old table.
        /// </summary>
        public static Dictionary<PlaceholderTags, Template> ParagraphDictionary = new Dictionary<PlaceholderTags, Template>();

        /// <summary>
        /// Runs once before the first use of Templates, so the dictionary is filled before any
        /// lookup.
        /// </summary>
        static Templates()
        {
            // If LoadTexts throws here, for example on a duplicate key, the runtime wraps the
            // exception in a TypeInitializationException, and every later use of Templates in the
            // same application domain fails the same way, because a failed static constructor is
            // not run again. Each of the 41 keys added in LoadTexts is distinct, so the table as
            // written does not hit this.
            LoadTexts();
        }

        /// <summary>
        /// Rebuilds the whole table from scratch. Calling it again discards any entries added at
        /// runtime, and because it starts from a fresh dictionary, the Add calls below never see an
        /// existing key.
        /// </summary>
        public static void LoadTexts()
        {
            
            // A new dictionary is needed here because Dictionary.Add throws ArgumentException on a
            // duplicate key. Reusing the old table would make a second call fail on the first
            // entry.
            ParagraphDictionary = new Dictionary<PlaceholderTags, Template>();
            // These single-string entries hold only a {name} token. The token is the text that the
            // matching Set_ value is meant to replace.
            ParagraphDictionary.Add(PlaceholderTags.AFLEVERENDEPART, new Template( new[] { "{afleverendePart}" }));
            // The whole string is the token, so the paragraph built from this entry consists only
            // of whatever value replaces {leverandør}.
            ParagraphDictionary.Add(PlaceholderTags.LEVERANDØR, new Template(new[] { "{leverandør}" }));
            // Any code that looks for this token has to match it exactly as written, including the
            // camel case and the ø character, or the token stays in the text unreplaced.
            ParagraphDictionary.Add(PlaceholderTags.LEVERANDØRMAIL, new Template(new[] { "{leverandørMail}" }));
            // A fixed label comes before the token here, unlike the two entries above, so the
            // label stays even when the value is empty: replacing {journalnummer} with "" leaves
            // "Journalnummer: " in the text.
            ParagraphDictionary.Add(PlaceholderTags.JOURNALNUMMER, new Template(new[] { "Journalnummer: {journalnummer}" }));
            // Unlike the other contact entries, this one holds fixed text with no {telefon} token.
            // INDLEDNING uses {telefon} instead.
            ParagraphDictionary.Add(PlaceholderTags.TELEFON, new Template(new[] { "Telefon: 00 00 00 00" }));
            // Headline followed by an empty second string. Most entries follow the same layout: a
            // heading first, then the body.
            ParagraphDictionary.Add(PlaceholderTags.HEADLINE,new Template(new[] {"Nødvendige ændringer i jeres arkiveringsversion af {systemnavn}",""}));
            // Single string whose paragraphs are separated by \r\n\r\n. It uses {systemnavn},
            // {avid}, {frist}, {telefon}, {mail} and {brugernavn}, so every one of these must be
            // set, or its token is left in the text.
            ParagraphDictionary.Add(PlaceholderTags.INDLEDNING, new Template(new[] { "Nu har jeg testet arkiveringsversionen af {systemnavn}, {avid}. Desværre må jeg meddele, at der en række ændringer, I skal gennemføre og/eller et antal spørgsmål, I skal besvare, før jeg kan godkende arkiveringsversionen. \r\n\r\nDe nødvendige ændringer er beskrevet på de næste sider, og jeg håber, at det klart og tydeligt fremgår, hvad der skal foretages. Hvis ikke, er I velkomne til at kontakte mig for en uddybning eller præcisering.\r\n\r\nI bedes aflevere en tilrettet arkiveringsversion senest {frist}.\r\n\r\nHvis I har spørgsmål til dette brev, er I meget velkomne til at kontakte mig. Jeg kan kontaktes på telefon {telefon} eller på mail {mail}\r\n\r\nMed venlig hilsen\r\n{brugernavn}\r\nDigital bevaring" }));
            // Heading at index 0, body at index 1. The body uses a single \r\n, a line break
            // inside the paragraph, where INDLEDNING uses \r\n\r\n between paragraphs. The body
            // also ends with a trailing space.
            ParagraphDictionary.Add(PlaceholderTags.FORKERT_AFLEVERINGSBESTEMMELSE, new Template(new[] { "Forkert afleveringsbestemmelse", "Arkiveringsversionen indeholder ikke den gældende afleveringsbestemmelse. \r\nVed genaflevering skal I indsætte den korrekte afleveringsbestemmelse. " }));
            // Two-string section with no {token} in either string, so it reads the same in every
            // letter. It is stored under its own tag, apart from the unreadable-context-document
            // entry further down, which carries much of the same wording.
            ParagraphDictionary.Add(PlaceholderTags.IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE, new Template(new[] { "Ikke læsbar afleveringsbestemmelse", "Arkiveringsversionen indeholder en afleveringsbestemmelse, hvor alt indhold ikke er læsbart. I skal indsætte et nyt læsbare dokument, som er i en kvalitet, der svarer til originaldokumentet. Dette skal I gøre, så disse lever op til bestemmelse 5.J i bekendtgørelsen, så fremtidige brugere kan tolke og forstå indholdet i dokumentet. En måde at bevare en god kvalitet i de konverterede og komprimerede dokumenter er ved at kigge på, hvilken DPI dokumenterne har. " }));
            // FORKERT_AFLEVERINGSBESTEMMELSE, IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE,
            // FORKERT_ARKIVERINGSVERSIONSID and FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML each have a
            // matching _KOMMENTARER entry. FORKERT_ARKIVERINGSPERIODE_KOMMENTARER is the only
            // comment entry here with no fixed-text entry under the same name.
            ParagraphDictionary.Add(PlaceholderTags.FORKERT_ARKIVERINGSVERSIONSID, new Template(new[] { "Forkert arkiveringsversionsID", "Arkiveringsversionens ID er ikke den, der er fastlagt i afleveringsbestemmelsen. Da vi ikke er sikre på, at I har afleveret det data, som I skal aflevere, beder vi jer gensende en ny arkiveringsversion.   " }));
            // Comment sections carry a heading and an empty body. The body comes from the
            // strComment passed to the matching Add_..._KOMMENTARER method.
            ParagraphDictionary.Add(PlaceholderTags.FORKERT_ARKIVERINGSVERSIONSID_KOMMENTARER, new Template(new[] { "Kommentar til arkiveringsversionsID", ""}));
            // FORKERT_ARKIVERINGSPERIODE_KOMMENTARER and
            // FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML_KOMMENTARER share the same heading text. A
            // letter that adds both would show the heading twice.
            ParagraphDictionary.Add(PlaceholderTags.FORKERT_ARKIVERINGSPERIODE_KOMMENTARER, new Template(new[] { "Kommentar til arkiveringsversionens periode", ""}));
            // Companion of the FORKERT_AFLEVERINGSBESTEMMELSE entry. The two are separate keys, so
            // looking up one never returns the other, and each must be added on its own.
            ParagraphDictionary.Add(PlaceholderTags.FORKERT_AFLEVERINGSBESTEMMELSE_KOMMENTARER, new Template(new[] { "Kommentar til arkiveringsbestemmelsens korrekthed", ""}));
            // Companion of the IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE entry. The heading sits at index
            // 0 and index 1 stays empty, the same layout as the other comment sections.
            ParagraphDictionary.Add(PlaceholderTags.IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE_KOMMENTARER, new Template(new[] { "Kommentar til arkiveringsversionens læsbarhed", ""}));
            // archiveIndex.xml, archivePeriodStart and archivePeriodEnd appear in the body as
            // plain text with no braces. Replacing {name} tokens does not touch them, so they
            // reach the letter exactly as written.
            ParagraphDictionary.Add(PlaceholderTags.FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML, new Template(new[] { "Forkert tidsperiode i archiveIndex.xml", "Arkiveringsversionens tidsperiode angivet i archiveIndex.xml er ikke den, der er fastlagt i afleveringsbestemmelsen. Ved genaflevering skal I opmærke den korrekte tidsperiode i archivePeriodStart og archivePeriodEnd i archiveIndex.xml og sørge for at arkiveringsversionens data ligger inden for denne periode og er dækkende for hele perioden. " }));
            // The key differs from FORKERT_ARKIVERINGSPERIODE_KOMMENTARER, so both can sit in the
            // dictionary at once. Only the heading text is the same.
            ParagraphDictionary.Add(PlaceholderTags.FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML_KOMMENTARER, new Template(new[] { "Kommentar til arkiveringsversionens periode", ""})); 
            // List sections have three strings: the heading, the text placed before the list, and
            // the text placed after it. The third string starts with \r\n so it begins on a new
            // line below the list.
            ParagraphDictionary.Add(PlaceholderTags.EKSTRA_KONTEKSTDOKUMENTER, new Template(new[] { "Ekstra kontekstdokumenter", "I afleveringsbestemmelsen er det angivet, at arkiveringsversionen skal indeholde en liste af kontekstdokumenter. Følgende kontekstdokument(er) findes i arkiveringsversionen, men er ikke angivet i afleveringsbestemmelsen:", "\r\nHvis det er korrekt, at filerne skal være i arkiveringsversionen, skal I kontakte arkivaren på sagen for at få revideret afleveringsbestemmelsen.  \r\nHvis det er en fejl, bedes I slette dem og efterfølgende opdatere contextDocumentationIndex.xml og fileIndex.xml. " }));
            // Same three-part layout as EKSTRA_KONTEKSTDOKUMENTER. Here the lead-in at index 1
            // ends with ": " (colon and space), where the entry above ends with ":" alone, so the
            // space before the list differs between the two sections.
            ParagraphDictionary.Add(PlaceholderTags.MANGLENDE_KONTEKSTDOKUMENTER, new Template(new[] { "Manglende kontekstdokumenter", "I afleveringsbestemmelsen er det angivet, at arkiveringsversionen skal indeholde en liste af kontekstdokumenter. Disse kontekstdokumenter er ikke at finde i arkiveringsversionen: ", "\r\nI skal indsætte de manglende kontekstdokumenter eller alternativt kontakte den arkivar, I var I kontakt med i det afleveringsforberedende forløb, for at bede om en revideret afleveringsbestemmelse." }));
            // The closing text at index 2 has no leading \r\n, unlike the two entries above. Where
            // it lands relative to the list depends only on how the reading code joins the parts,
            // not on the text itself.
            ParagraphDictionary.Add(PlaceholderTags.KOLONNER_SOM_VI_HAR_KOMMENTARER_TIL, new Template(new[] { "Kolonner, som vi har kommentarer til", "Følgende kolonner har vi kommentar(er) eller spørgsmål til:", "I skal ved genaflevering have forholdt jer til kommentarerne/spørgsmålene." }));
            // Only one closing instruction follows the list, to contact the archivist. The
            // matching context-document entry also tells the reader how to delete the extra files.
            ParagraphDictionary.Add(PlaceholderTags.EKSTRA_TABELLER, new Template(new[] { "Ekstra tabeller", "I afleveringsbestemmelsen er det angivet, at arkiveringsversionen skal indeholde en række tabeller. Følgende tabeller findes i arkiveringsversionen, men er ikke angivet i afleveringsbestemmelsen: ", "\r\nHvis det er korrekt, at tabellerne skal være i arkiveringsversionen, skal I kontakte arkivaren på sagen for at få revideret afleveringsbestemmelsen.  " }));           
            // Built like MANGLENDE_KONTEKSTDOKUMENTER, with only the nouns changed. The closing
            // text starts with \r\n so that it begins below the list.
            ParagraphDictionary.Add(PlaceholderTags.MANGLENDE_TABELLER, new Template(new[] { "Manglende tabeller", "I afleveringsbestemmelsen er det angivet, at arkiveringsversionen skal indeholde en række tabeller. Disse tabeller er ikke at finde i arkiveringsversionen: ", "\r\nI skal indsætte de manglende tabeller eller alternativt kontakte den arkivar, I var I kontakt med i det afleveringsforberedende forløb, for at bede om en revideret afleveringsbestemmelse." })); 
            // The lead-in text is empty here, so the list follows the heading directly.
            ParagraphDictionary.Add(PlaceholderTags.TABELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL, new Template(new[] { "Kommentarer til tabeller", "","\r\nI skal ved genaflevering have forholdt jer til kommentarerne/spørgsmålene." }));
            // TABELNAVNE_, KONTEKSTDOKUMENTNAVNE_ and FORESPØRGSELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL
            // all end with the same closing string. A change to that wording has to be made in
            // each of the three entries.
            ParagraphDictionary.Add(PlaceholderTags.KONTEKSTDOKUMENTNAVNE_SOM_VI_HAR_KOMMENTARER_TIL, new Template(new[] { "Kommentarer til Kontekstdokumenter", "Følgende kontekstdokumenter har vi kommentar(er) eller spørgsmål til: ","\r\nI skal ved genaflevering have forholdt jer til kommentarerne/spørgsmålene." }));
            // Lead-in ends with ": " and the closing text begins with \r\n, the same shape as the
            // context-document comment section above.
            ParagraphDictionary.Add(PlaceholderTags.FORESPØRGSELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL, new Template(new[] { "Kommentarer til SQL-forespørgsler", "Følgende SQL-forespørgsler har vi kommentar(er) eller spørgsmål til: ","\r\nI skal ved genaflevering have forholdt jer til kommentarerne/spørgsmålene." }));
            // The lead-in ends with "\r\n ", so the list starts on a new line, one space in,
            // instead of after the colon. 'view' in single quotes is literal text, not a token.
            ParagraphDictionary.Add(PlaceholderTags.MANGLENDE_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV, new Template(new[] { "Manglende SQL-forespørgsler navngivet med præfiks AV", "I afleveringsbestemmelsen er det angivet, at arkiveringsversionen skal indeholde en række SQL-forespørgsler navngivet med præfiks AV. Disse skal angives i tableIndex.xml i elementet 'view'. Følgende SQL-forespørgsler mangler i arkiveringsversionen:\r\n ", "\r\nI skal indsætte de manglende SQL-forespørgsler I tableIndex.xml og sikre, at de giver et forventeligt resultat." }));    
            // Same line breaks as the entry above: "\r\n " at the end of index 1 and \r\n at the
            // start of index 2, so the list stands on its own lines between both texts.
            ParagraphDictionary.Add(PlaceholderTags.EKSTRA_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV, new Template(new[] { "Ekstra SQL-forespørgsler navngivet med præfiks AV", "I afleveringsbestemmelsen er det angivet, at arkiveringsversionen skal indeholde en række SQL-forespørgsler navngivet med præfiks AV. Følgende SQL-forespørgsler findes i arkiveringsversionen, men er ikke angivet i afleveringsbestemmelsen:\r\n ", "\r\nHvis det er korrekt, at SQL-forespørgslerne skal være i arkiveringsversionen, skal I kontakte arkivaren på sagen for at få revideret afleveringsbestemmelsen."}));
            // The closing text starts with a space, not \r\n. If the three parts are joined with
            // no separator, it continues on the same line as the last list item.
            ParagraphDictionary.Add(PlaceholderTags.KONTEKSTDOKUMENTER_DER_IKKE_ER_LÆSBARE, new Template(new[] { "Kontekstdokumenter, der ikke er læsbare", "Følgende kontekstdokumenter er i en kvalitet, hvor alt indhold ikke er læsbart:", " I skal indsætte nye læsbare dokumenter, som er i en kvalitet, der svarer til originaldokumentet. Dette skal I gøre, så disse lever op til bestemmelse 5.J i bekendtgørelsen, så fremtidige brugere kan tolke og forstå indholdet i dokumenterne. En måde at bevare en god kvalitet i de konverterede og komprimerede dokumenter er ved at kigge på hvilken DPI dokumenterne  har." }));
            // A leading space on the closing text here too, as in the unreadable-context-document
            // entry. The lead-in ends with ": ".
            ParagraphDictionary.Add(PlaceholderTags.KONTEKSTDOKUMENTER_MED_FORKERT_INDHOLD, new Template(new[] { "Kontekstdokumenter med forkert indhold", "Følgende kontekstdokumenter indeholder ikke det, som deres titler og/eller beskrivelser angiver, at der skal være: ", " I skal indsætte de korrekte dokumenter." }));
            // This entry has only two strings, with no trailing text. Any code that reads index 2
            // must handle that.
            ParagraphDictionary.Add(PlaceholderTags.KONTEKSTDOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL, new Template(new[] { "Kontekstdokumenter, som vi har kommentarer til", "Følgende kontekstdokumenter har vi kommentar(er) eller spørgsmål til: " }));
            // The closing text has neither a leading space nor a leading break, so any spacing
            // after the list has to come from the code that assembles the section.
            ParagraphDictionary.Add(PlaceholderTags.TABELLER_MED_MANGELFULDE_BESKRIVELSER, new Template(new[] { "Tabeller med mangelfulde beskrivelser", "Følgende tabeller har en mangelfuld beskrivelse: ", "I skal i tableIndex.xml tilføje beskrivelser, der stemmer med tabellens indhold, så disse lever op til kravet i bek. 1007, 6.C, og så fremtidige brugere kan tolke og forstå indholdet. " }));
            // First of four column sections, 90 to 93, that share the three-part layout. Each
            // lead-in ends just before the list, and each closing text names tableIndex.xml as the
            // place to change.
            ParagraphDictionary.Add(PlaceholderTags.KOLONNER_MED_UOVERSATTE_KODEVÆRDIER, new Template(new[] { "Kolonner med uoversatte kodeværdier", "Følgende kolonner indeholder kodede værdier, der ikke er oversat: ", "I skal i tableIndex.xml oprette fremmednøgler på de nævnte kolonner, således at fremmednøglerne peger over på en primærnøgle, der oversætter den kodede værdi. Dette skal I gøre så disse lever op til kravet i bek. 1007, 4.A.2, og så fremtidige brugere kan tolke og forstå indholdet. " }));
            // Wording matches TABELLER_MED_MANGELFULDE_BESKRIVELSER, with columns in place of
            // tables. It is a separate key, so the two texts can be edited independently.
            ParagraphDictionary.Add(PlaceholderTags.KOLONNER_MED_MANGELFULDE_BESKRIVELSER, new Template(new[] { "Kolonner med mangelfulde beskrivelser", "Følgende kolonner har en mangelfuld beskrivelse: ", "I skal i tableIndex.xml tilføje beskrivelser der stemmer med kolonnens indhold, så disse lever op til kravet i bek. 1007, 6.C, og så fremtidige brugere kan tolke og forstå indholdet. " }));
            // The longest of the column closing texts. It is still a single string at index 2, so
            // it stays one paragraph unless the reading code splits it.
            ParagraphDictionary.Add(PlaceholderTags.KOLONNER_MED_MANGELFULDE_ENHEDSBESKRIVELSER, new Template(new[] { "Kolonner med mangelfulde enhedsbeskrivelser", "Følgende kolonner har en mangelfuld enhedsbeskrivelse: ", "I skal i tableIndex.xml tilføje beskrivelser med enhedsangivelser, der stemmer med kolonnens indhold, så disse lever op til kravet i bek. 1007, 6.C, og så fremtidige brugere kan tolke og forstå indholdet. Hvis vi eksempelvis ikke dokumenterer, at der er tale om danske kroner, hele 1000 kroner, millioner af kroner eller euro, så kan denne information gå tabt for en eftertid som må gætte sig frem. " }));
            // The lead-in ends with ":" and no space, while most of the other lead-ins end with ":
            // ".
            ParagraphDictionary.Add(PlaceholderTags.KOLONNER_MED_OPMÆRKET_TEKST, new Template(new[] { "Kolonner med opmærket tekst", "Vi har konstateret at følgende kolonner ser ud til at indeholde opmærket tekst:", "Ifølge bek. 1007 5.B.2 må datatypen string kun indeholde ikke-opmærket tekst, som umiddelbart kan fortolkes.  Hvis der er tale om historiske bevaringsværdige data som kun eksisterer i denne kolonne, så bør denne splittes op i flere tabeller, så systematikken i data bibeholdes. Hvis der er tale om data, som eksisterer i andre tabeller kan I henvende jer til arkivaren på sagen for evt. løsning om at kunne kassere de kolonner, hvor det gør sig gældende." }));
            // Shortest three-part entry. Every one of its parts is fixed text with no {token}.
            ParagraphDictionary.Add(PlaceholderTags.SQL_FORESPØRGSLER_GIVER_IKKE_ET_FORVENTELIGT_RESULTAT, new Template(new[] { "SQL-forespørgsler giver ikke et forventeligt resultat", "Følgende SQL-forespørgsler giver ikke et forventet resultat: ", "I skal tilrette SQL-forespørgslerne." }));
            // The lead-in says the findings come from a sample. The closing text repeats that and
            // says a new sample will be taken on redelivery, as in the two entries that follow.
            ParagraphDictionary.Add(PlaceholderTags.DOKUMENTER_DER_IKKE_ER_LÆSBARE, new Template(new[] { "Dokumenter, der ikke er læsbare", "Baseret på en stikprøve har vi fundet  følgende dokumenter, der i en kvalitet, hvor alt indhold ikke er læsbart:", "I skal indsætte nye læsbare dokumenter, som er i en kvalitet, der svarer til originaldokumentet. Dette skal I gøre, så disse lever op til bestemmelse 5.J i bekendtgørelsen, så fremtidige brugere kan tolke og forstå indholdet i dokumenterne. En måde at bevare en god kvalitet i de konverterede og komprimerede dokumenter er ved at kigge på hvilken DPI dokumenterne  har. Bemærk, at ovenstående dokumenter kun er baseret på en stikprøve, og at det er jeres ansvar at sikre, at den strukturelle konvertering for alle arkiveringsversionens dokumenter er foregået uden datatab. Ved genaflevering tjekker vi for ovennævnte dokumenter samt foretager en ny stikprøve. " }));
            // The lead-in names docIndex.xml as literal text. The closing text ends with a
            // trailing space, like most of the longer bodies in this table.
            ParagraphDictionary.Add(PlaceholderTags.DOKUMENTER_MED_FORKERT_INDHOLD, new Template(new[] { "Dokumenter med forkert indhold", "Følgende dokumenter indeholder ikke det, som deres beskrivelser i docIndex.xml angiver: ", "I bedes rette op, så der er fuld overensstemmelse mellem beskrivelser og indhold. Bemærk, at ovenstående dokumenter kun er baseret på en stikprøve, og at det er jeres ansvar at sikre, at den strukturelle konvertering for alle arkiveringsversionens dokumenter er foregået korrekt. Ved genaflevering tjekker vi for ovennævnte dokumenter samt foretager en ny stikprøve. " }));
            // Same sample-based closing wording as the two entries above, with an extra first
            // sentence. Changing the shared part means editing all three strings.
            ParagraphDictionary.Add(PlaceholderTags.DOKUMENTER_UDEN_INDHOLD, new Template(new[] { "Dokumenter uden indhold", "Følgende dokumenter er ensfarvede, men docIndex.xml angiver, at der burde være indhold:", "I bedes undersøge om originaldokumenterne også er uden indhold, og at det ikke er i konverteringen at indholdet er tabt.  Dette skal I gøre, så disse lever op til bestemmelse 5.J i bekendtgørelsen, så fremtidige brugere kan tolke og forstå indholdet i dokumenterne. Bemærk, at ovenstående dokumenter kun er baseret på en stikprøve, og at det er jeres ansvar at sikre, at den strukturelle konvertering for alle arkiveringsversionens dokumenter er foregået korrekt. Ved genaflevering tjekker vi for ovennævnte dokumenter samt foretager en ny stikprøve. " }));
            // Last of the three-part list sections. Its closing text is the same as in
            // KOLONNER_SOM_VI_HAR_KOMMENTARER_TIL, with no leading line break.
            ParagraphDictionary.Add(PlaceholderTags.DOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL, new Template(new[] { "Dokumenter, som vi har kommentarer til", "Følgende dokumenter har vi kommentar(er) eller spørgsmål til: ", "I skal ved genaflevering have forholdt jer til kommentarerne/spørgsmålene." }));
            // Two footer lines, kept in this order.
            ParagraphDictionary.Add(PlaceholderTags.FOOTERTEXT, new Template(new[] { "E-Mail: mailbox@archive.example - Hjemmeside: www.archive.example ", "CVR-nr: 00000000 - EAN-nr: 0000000000000" }));
            // Closing summary as ordered lines. The empty strings act as blank separator lines.
            ParagraphDictionary.Add(PlaceholderTags.SUMMARY_ERRORS, new Template(new string[] { "Forhold der skal rettes eller tages stilling til:", "I skal tilrette fejlen(e) i jeres arkiveringsversion.",
                                                                                    "Da vi i jeres sag ikke har kunnet se nogen korrespondance om at ovennævnte fejl er til stede, så antager vi, at I ikke selv har kørt en PRINONIA-test inden afsendelse",
                                                                                    "PRINONIA tester for om arkiveringsversioner lever op til de fleste af kravene i de gældende bekendtgørelser for arkiveringsversioner, og vi kan kun anbefale at teste med PRINONIA inden fremsendelse.",
                                                                                    "PRINONIA kan downloades på https://www.archive.example/da/offentlig-forvaltning/it-leverandoerer/prinonia-testprogram-arkiveringsversioner/",
                                                                                    "",
                                                                                    "I kan læse mere om de enkelte fejltyper i PRINONIA-programmet eller i dokumentet ”Hvad udgør en PRINONIA-test”, som også ligger på https://www.archive.example/da/offentlig-forvaltning/it-leverandoerer/prinonia-testprogram-arkiveringsversioner/. Det første nummer i fejlbeskeden er et identifikationnummer for fejltypen.",
                                                                                    "",
                                                                                    "Hvis I mener, at de(n) pågældende fejl i arkiveringsversionen ikke kan udbedres, så bør I kontakte mig."}));
        }
    }
}
