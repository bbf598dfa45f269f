/*
 * Holds one ODT object's data as mutable properties: nested string lists, boolean flags and plain
 * strings. It has no methods. Callers fill it through the setters and read it back, and nothing in
 * the class checks the values or links them to one another.
 */
using System.Collections.Generic;
using DocumentFormat.OpenXml.Wordprocessing;
namespace Prinonia.Utilities.ODT
{
    public class ODTObject
    {

        /// <summary>
        /// None of the nested-list properties has an initializer, so each starts null; code that
        /// reads one must check for null or assign a list first. Each outer entry is its own list
        /// of strings, and the class sets no limit on the count or the inner lengths.
        /// </summary>
        public IList<IList<string>> EKSTRA_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV { get; set; }
        public IList<IList<string>> KONTEKSTDOKUMENTNAVNE_SOM_VI_HAR_KOMMENTARER_TIL { get; set; }
        public IList<IList<string>> FORESPØRGSELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL { get; set; }
        public IList<IList<string>> TABELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL { get; set; }
        public IList<IList<string>> HEADLINE {get; set;}
        /// <summary>
        /// These four flags default to false. The like-named _KOMMENTARER lists further down are
        /// separate properties, and nothing in the class keeps a flag and its list in step.
        /// </summary>
        public bool FORKERT_AFLEVERINGSBESTEMMELSE { get; set; }
        public bool IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE { get; set; }
        public bool FORKERT_ARKIVERINGSVERSIONSID { get; set; }
        public bool FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML { get; set; }
        public IList<IList<string>> EKSTRA_KONTEKSTDOKUMENTER { get; set; }
        public IList<IList<string>> MANGLENDE_KONTEKSTDOKUMENTER { get; set; }
        public IList<IList<string>> EKSTRA_TABELLER { get; set; }
        public IList<IList<string>> MANGLENDE_TABELLER { get; set; }
        public IList<IList<string>> MANGLENDE_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV { get; set; }
        public IList<IList<string>> KONTEKSTDOKUMENTER_DER_IKKE_ER_LÆSBARE { get; set; }
        public IList<IList<string>> KONTEKSTDOKUMENTER_MED_FORKERT_INDHOLD { get; set; }
        public IList<IList<string>> KONTEKSTDOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL { get; set; }
        public IList<IList<string>> TABELLER_MED_MANGELFULDE_BESKRIVELSER { get; set; }
        public IList<IList<string>> KOLONNER_MED_UOVERSATTE_KODEVÆRDIER { get; set; }
        public IList<IList<string>> KOLONNER_MED_MANGELFULDE_BESKRIVELSER { get; set; }
        public IList<IList<string>> KOLONNER_MED_MANGELFULDE_ENHEDSBESKRIVELSER { get; set; }
        public IList<IList<string>> KOLONNER_MED_OPMÆRKET_TEKST { get; set; }
        public IList<IList<string>> KOLONNER_SOM_VI_HAR_KOMMENTARER_TIL { get; set; }
        public IList<IList<string>> SQL_FORESPØRGSLER_GIVER_IKKE_ET_FORVENTELIGT_RESULTAT { get; set; }
        public IList<IList<string>> DOKUMENTER_DER_IKKE_ER_LÆSBARE { get; set; }
        public IList<IList<string>> DOKUMENTER_MED_FORKERT_INDHOLD { get; set; }
        public IList<IList<string>> DOKUMENTER_UDEN_INDHOLD { get; set; }
        public IList<IList<string>> DOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL { get; set; }
        /// <summary>
        /// The four contact strings have no initializer, so they start null rather than the
        /// placeholder text the later strings get.
        /// </summary>
        public string CONTACTPERSON1DELIVER { get; set; }
        public string CONTACTPERSON2DELIVER { get; set; }
        public string CONTACTPERSON1SUPPLIER { get; set; }
        public string CONTACTPERSON2SUPPLIER { get; set; }
        public IList<IList<string>> IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE_KOMMENTARER {get; set;}
        public IList<IList<string>> FORKERT_AFLEVERINGSBESTEMMELSE_KOMMENTARER {get; set;}		
        public IList<IList<string>> FORKERT_ARKIVERINGSVERSIONSID_KOMMENTARER {get; set;}		
        /// <summary>
        /// Declared as List rather than IList, so only a List or a subclass of it can be assigned
        /// here, unlike the neighbouring properties.
        /// </summary>
        public List<IList<string>> FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML_KOMMENTARER {get; set;}		

        /// <summary>
        /// This and every string below start as "[missing value]", so a field that is never set
        /// reads as that text. Assigning null replaces the placeholder with null.
        /// </summary>
        public string AVID { get; set; } = "[missing value]";

        public string DATO { get; set; } = "[missing value]";

        public string SYSTEMNAVN { get; set; } = "[missing value]";

        public string FRIST { get; set; } = "[missing value]";

        public string AFLEVERENDEPART { get; set; } = "[missing value]";

        public string LEVERANDØR { get; set; } = "[missing value]";

        public string LEVERANDØRMAIL { get; set; } = "[missing value]";

        public string JOURNALNUMMER { get; set; } = "[missing value]";

        public string BRUGERNAVN { get; set; } = "[missing value]";

        public string TELEFON { get; set; } = "[missing value]";

        public string MAIL { get; set; } = "[missing value]";
        
        public string INDLEDNING { get; set; } = "[missing value]";

        public string FOOTER { get; set; } = "[missing value]";

    }
}
