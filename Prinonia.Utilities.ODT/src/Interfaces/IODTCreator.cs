/*
 * Declares a fluent builder chain whose return types fix the order of calls. IODTCreator.Configure
 * yields an IODTCreatorBasedUpon, which chooses the source of the document texts and yields an
 * IODTCreatorAddText. Every Set_ and Add_ member of IODTCreatorAddText returns that same
 * interface, so any number of them can be chained one after another. SaveToFile returns void, so
 * it ends the chain. Members that take tables receive rows as lists of string cells.
 */
using System.Collections.Generic;

namespace Prinonia.Utilities.ODT.Interfaces
{
    public interface IODTCreator
    {
        /// <summary>
        /// Entry point of the chain: no value can be set and nothing can be saved until a text
        /// source is chosen on the returned object.
        /// </summary>
        IODTCreatorBasedUpon Configure();
    }

    public interface IODTCreatorAddText
    {
        /// <summary>
        /// Ends the chain, since it returns void. Overwrite defaults to false, so a caller who
        /// wants an existing file replaced must pass true.
        /// </summary>
        void SaveToFile(string filePath, bool overwrite = false);
        IODTCreatorAddText Set_AVID(string strAVID);
        IODTCreatorAddText Set_DATO(string strDATO);
        /// <summary>
        /// Overload that takes no argument, so the implementation, not the caller, decides the
        /// value; Set_FRIST has the same pair of overloads.
        /// </summary>
        IODTCreatorAddText Set_DATO();
        IODTCreatorAddText Set_SYSTEMNAVN(string strSYSTEMNAVN);
        IODTCreatorAddText Set_FRIST(string strFRIST);
        IODTCreatorAddText Set_FRIST();
        IODTCreatorAddText Set_AFLEVERENDEPART(string strAFLEVERENDEPART);
        IODTCreatorAddText Set_LEVERANDØR(string strLEVERANDØR);
        IODTCreatorAddText Set_LEVERANDØRMAIL(string strLEVERANDØRMAIL);
        IODTCreatorAddText Set_JOURNALNUMMER(string strJOURNALNUMMER);
        IODTCreatorAddText Set_BRUGERNAVN(string strBRUGERNAVN);
        IODTCreatorAddText Set_TELEFON(string strTELEFON);
        IODTCreatorAddText Set_MAIL(string strMAIL);
        /// <summary>
        /// Parameterless Add_ members take no data, while each _KOMMENTARER companion takes a
        /// single comment string for the same item.
        /// </summary>
        IODTCreatorAddText Add_FORKERT_AFLEVERINGSBESTEMMELSE();
        IODTCreatorAddText Add_FORKERT_AFLEVERINGSBESTEMMELSE_KOMMENTARER(string strComment);
        IODTCreatorAddText Add_IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE();
        IODTCreatorAddText Add_IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE_KOMMENTARER(string strComment);
            
        IODTCreatorAddText Add_FORKERT_ARKIVERINGSVERSIONSID();
        IODTCreatorAddText Add_FORKERT_ARKIVERINGSVERSIONSID_KOMMENTARER(string strComment);
        IODTCreatorAddText Add_FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML();
        
        IODTCreatorAddText Add_FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML_KOMMENTARER(string strComment);
        /// <summary>
        /// Each table-taking Add_ member gets an outer list of rows, with each row an inner list of
        /// cell strings. The interface sets no rule on row length, empty lists or null.
        /// </summary>
        IODTCreatorAddText Add_EKSTRA_KONTEKSTDOKUMENTER(IList<IList<string>> tableData);

        IODTCreatorAddText Add_MANGLENDE_KONTEKSTDOKUMENTER(IList<IList<string>> tableData);

        IODTCreatorAddText Add_HEADLINE(IList<IList<string>> tableData);
        IODTCreatorAddText Add_EKSTRA_TABELLER(IList<IList<string>> tableData);                       
        IODTCreatorAddText Add_MANGLENDE_TABELLER(IList<IList<string>> tableData);
        IODTCreatorAddText Add_MANGLENDE_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV(IList<IList<string>> tableData);
        IODTCreatorAddText Add_EKSTRA_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV(IList<IList<string>> tableData);
        IODTCreatorAddText Add_KONTEKSTDOKUMENTER_DER_IKKE_ER_LÆSBARE(IList<IList<string>> tableData);
        IODTCreatorAddText Add_KONTEKSTDOKUMENTER_MED_FORKERT_INDHOLD(IList<IList<string>> tableData);
        IODTCreatorAddText Add_KONTEKSTDOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL(IList<IList<string>> tableData);
        IODTCreatorAddText Add_KONTEKSTDOKUMENTNAVNE_SOM_VI_HAR_KOMMENTARER_TIL(IList<IList<string>> tableData);
        IODTCreatorAddText Add_TABELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL(IList<IList<string>> tableData);
        /// <summary>
        /// The comments on the SQL queries; its texts are the FORESPØRGSELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL
        /// entry of Templates.ParagraphDictionary.
        /// </summary>
        IODTCreatorAddText Add_FORESPØRGSELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL(IList<IList<string>> tableData);
        IODTCreatorAddText Add_TABELLER_MED_MANGELFULDE_BESKRIVELSER(IList<IList<string>> tableData);
        IODTCreatorAddText Add_KOLONNER_MED_UOVERSATTE_KODEVÆRDIER(IList<IList<string>> tableData);
        IODTCreatorAddText Add_KOLONNER_MED_MANGELFULDE_BESKRIVELSER(IList<IList<string>> tableData);
        IODTCreatorAddText Add_KOLONNER_MED_MANGELFULDE_ENHEDSBESKRIVELSER(IList<IList<string>> tableData);
        IODTCreatorAddText Add_KOLONNER_MED_OPMÆRKET_TEKST(IList<IList<string>> tableData);
        IODTCreatorAddText Add_KOLONNER_SOM_VI_HAR_KOMMENTARER_TIL(IList<IList<string>> tableData);
        IODTCreatorAddText Add_SQL_FORESPØRGSLER_GIVER_IKKE_ET_FORVENTELIGT_RESULTAT(IList<IList<string>> tableData);
        IODTCreatorAddText Add_DOKUMENTER_DER_IKKE_ER_LÆSBARE(IList<IList<string>> tableData);
        IODTCreatorAddText Add_DOKUMENTER_MED_FORKERT_INDHOLD(IList<IList<string>> tableData);
        IODTCreatorAddText Add_DOKUMENTER_UDEN_INDHOLD(IList<IList<string>> tableData);
        IODTCreatorAddText Add_DOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL(IList<IList<string>> tableData);
        /// <summary>
        /// Four contact-person setters, two named DELIVER and two named SUPPLIER, each taking one
        /// string and returning the same interface for further chaining.
        /// </summary>
        IODTCreatorAddText Set_CONTACTPERSON1DELIVER(string person1Deliver);
        IODTCreatorAddText Set_CONTACTPERSON2DELIVER(string person);
        IODTCreatorAddText Set_CONTACTPERSON1SUPPLIER(string strPerson);
        IODTCreatorAddText Set_CONTACTPERSON2SUPPLIER(string strPerson);
    }
    /// <summary>
    /// Second step of the chain: calling either member is the only way shown here to reach the
    /// object that accepts texts and data.
    /// </summary>
    public interface IODTCreatorBasedUpon
    {
        IODTCreatorAddText UseEmbeddedTemplates();
        /// <summary>
        /// Alternative to UseEmbeddedTemplates that takes a file name; it returns the same
        /// interface, so the calls that follow are identical whichever source is picked.
        /// </summary>
        IODTCreatorAddText UseTextsFromFile(string fileName);
    }
}
