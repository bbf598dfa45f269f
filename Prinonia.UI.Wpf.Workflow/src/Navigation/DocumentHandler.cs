using System;
using System.Collections.Generic;
using System.Linq;
using Telvevio.DomainEntities.Documents;

namespace Prinonia.UI.Wpf.Workflow.Navigation
{
    /// <summary>
    /// Picks the documents the workflow shows: the document types are the original formats (the
    /// original file's extension), and each call draws a new random sample of a type.
    /// </summary>
    public class DocumentHandler
    {
        private static readonly Random Random = new Random();

        private readonly NavigationData navigationData;

        public DocumentHandler(NavigationData navigationData)
        {
            this.navigationData = navigationData;
        }

        private static string DocumentType(DocIndexEntry doc)
        {
            return doc.OriginalExtension ?? string.Empty;
        }

        /// <summary>
        /// At most sampleSize documents of the type, chosen at random and in random order.
        /// </summary>
        public IEnumerable<DocIndexEntry> GetListOfRandomDocuments(string docType, int sampleSize = 150)
        {
            var documents = navigationData.GetDocumentsFromDB().Where(doc => DocumentType(doc) == docType).ToList();
            lock (Random)
            {
                return documents.OrderBy(doc => Random.Next()).Take(sampleSize).ToList();
            }
        }

        /// <summary>
        /// The document types with their document counts, the most (or least) frequent first, at
        /// most limit of them; the keys keep that order.
        /// </summary>
        public IDictionary<string, int> GetSortedListOfDocumentTypes(bool mostPopular = true, int limit = 5)
        {
            var counts = navigationData.GetDocumentsFromDB()
                .GroupBy(DocumentType)
                .Select(group => new KeyValuePair<string, int>(group.Key, group.Count()));
            var sorted = mostPopular
                ? counts.OrderByDescending(pair => pair.Value).ThenBy(pair => pair.Key)
                : counts.OrderBy(pair => pair.Value).ThenBy(pair => pair.Key);

            var result = new Dictionary<string, int>();
            foreach (var pair in sorted.Take(limit))
                result.Add(pair.Key, pair.Value);
            return result;
        }
    }
}
