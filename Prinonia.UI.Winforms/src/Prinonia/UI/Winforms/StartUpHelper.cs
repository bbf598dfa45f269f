/*
 * Seeds the settings and schema tables at startup to match the active delivery format, as chosen
 * by GlobalSettings.SubmissionFormatIs128. Both public methods read that flag, so they stay
 * consistent only when it does not change between calls. SaveCurrentFormatSettingsToDb builds an
 * OtherSettingsType with the format number and passes it to Saving, which begins its own
 * transaction on the unit of work and commits it. InsertSchemaValues replaces the indexSchemas
 * rows by running one prebuilt SQL script on a command the caller supplies.
 */
using System.Text;
using System.Linq;
using System.Data;

using Telvevio.Common.Repository;
using Telvevio.Common.Repository.NHibernate;
using Telvevio.DomainEntities.Settings;
using Global;

namespace Prinonia.UI.Winforms
{
    public static class StartUpHelper
    {
        #region private members:
        /// <summary>
        /// Builds the script for format 128: one delete, then seven rows of name, MD5 and version,
        /// including researchIndex.xsd, which the 1007 script lacks.
        /// </summary>
        private static string GetSchemaValuesFor128()
        {
            StringBuilder str = new StringBuilder();
            // Clearing the table first lets the script be rerun without leaving duplicate rows.
            str.AppendLine("DELETE FROM indexSchemas;");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('archiveIndex.xsd','70b4597edad0728813f3f28ff185a9c5','0.9.6');");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('contextDocumentationIndex.xsd','5767a33beaefc287541343460980703b','0.9.5');");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('docIndex.xsd','c13efd26f0190c12e1bdbda172fa9259','0.8.3');");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('fileIndex.xsd','5144948ca96c138bdb32ea6737cbf620','0.9.6');");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('tableIndex.xsd','95f9f7f69fdae49187d8367f16a25f0e','0.9.3');");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('XMLSchema.xsd','94ED1A93CE3147D01BCB2FC1126255ED','1.0');");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('researchIndex.xsd','09ae6eeac94636ed5e599bd6701916dd','1.0.0');");
            return str.ToString();
        }

        /// <summary>
        /// Builds the script for format 1007: one delete, then six rows, with different MD5 and
        /// version values for some of the same schema names.
        /// </summary>
        private static string GetSchemaValuesFor1007()
        {
            StringBuilder str = new StringBuilder();
            str.AppendLine("DELETE FROM indexSchemas;");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('archiveIndex.xsd','173A55066BF25975EB2D4E3770A65EA5','0.9.4');");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('contextDocumentationIndex.xsd','198d67e3d8a8515b4a0aee5320e7926c','0.9.4');");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('docIndex.xsd','c13efd26f0190c12e1bdbda172fa9259','0.8.3');");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('fileIndex.xsd','bc828d70d073029ce8c5fdbc6651c4f3','0.9.5');");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('tableIndex.xsd','95f9f7f69fdae49187d8367f16a25f0e','0.9.3');");
            str.AppendLine("INSERT INTO indexSchemas(name,MD5, version) VALUES ('XMLSchema.xsd','94ED1A93CE3147D01BCB2FC1126255ED','1.0');");
            return str.ToString();
        }

        #endregion private members

        /// <summary>
        /// Saves the current format settings to database.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        public static void SaveCurrentFormatSettingsToDb(UnitOfWork unitOfWork)
        {
            // by default it is 1007, otherwise it is 128
            var currentFormat = new OtherSettingsType { DeliveryFormat = 1007 };

            // The 1007 default is overwritten only when the flag is true; any other state keeps
            // 1007.
            if (GlobalSettings.SubmissionFormatIs128)
            {
                currentFormat.DeliveryFormat = 128;
            }

            Saving(unitOfWork, currentFormat);
        }

        /// <summary>
        /// Saves the specified format within the unit of work.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        /// <param name="currentFormat">The current format.</param>
        private static void Saving(UnitOfWork unitOfWork, OtherSettingsType currentFormat)
        {
            // The transaction covers only the Add or Merge below; if either throws, Commit is
            // never reached.
            unitOfWork.BeginTransaction();
            IReadWriteRepository<OtherSettingsType> repository = unitOfWork.GetRepository<OtherSettingsType>();
            
            // A null result from All() goes to Merge, an empty one to Add, and a non-empty one to
            // Merge, so the entity is inserted only when the repository reports no rows.
            if (repository.All() != null)
            {
                if (!repository.All().Any())
                {
                    repository.Add(currentFormat);
                }
                else
                {
                    repository.Merge(currentFormat);
                }
            }
            else
            {
                repository.Merge(currentFormat);
            }

            unitOfWork.Commit();
        }

        /// <summary>
        /// Inserts the schema values.
        /// </summary>
        /// <param name="cmd">The CMD.</param>
        public static void InsertSchemaValues(IDbCommand cmd)
        {
            // The same flag that chose the stored DeliveryFormat chooses the script, so 128 pairs
            // with the seven-row set and 1007 with the six-row set.
            string schemaValue = GlobalSettings.SubmissionFormatIs128 ? GetSchemaValuesFor128() : GetSchemaValuesFor1007();

            // The whole semicolon-separated script is sent as one command text, so the
            // connection's provider must accept several statements in a single execution.
            cmd.CommandText = schemaValue;
            cmd.ExecuteNonQuery();
        }
    }
}
