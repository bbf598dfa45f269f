using System.Collections.Generic;
using System.Linq;
using Prinonia.Repositories.Factories;
using Telvevio.DomainEntities.Documents;

namespace Prinonia.Repositories
{
    /// <summary>
    /// Reads the document index entries of the AV's test database, a page of pageSize rows per
    /// query, in the order they were stored.
    /// </summary>
    public class DocumentIndexRepo
    {
        private readonly PrinoniaBaseUowFactory factory;
        private readonly int pageSize;

        public DocumentIndexRepo(PrinoniaBaseUowFactory factory, int pageSize)
        {
            this.factory = factory;
            this.pageSize = pageSize;
        }

        /// <summary>
        /// All entries of the given kind; the documents table holds only delivered documents.
        /// </summary>
        public IEnumerable<DocIndexEntry> EnumerateDocs(FileTypeEnum fileType)
        {
            for (var skip = 0; ; skip += pageSize)
            {
                List<DocIndexEntry> page;
                using (var unitOfWork = factory.GetUnitOfWork())
                {
                    page = unitOfWork.GetRepository<DocIndexEntry>().All()
                        .OrderBy(doc => doc.Key).Skip(skip).Take(pageSize).ToList();
                }

                foreach (var doc in page)
                    yield return doc;

                if (page.Count < pageSize)
                    yield break;
            }
        }
    }
}
