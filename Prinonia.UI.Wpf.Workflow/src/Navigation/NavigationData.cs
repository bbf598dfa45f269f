/*
 * Builds, loads and saves a navigation tree of NodeEntry objects, using NHibernate units of work
 * from the factory in GlobalSettings.TestFactory. The static constructor creates the single
 * Instance, and its constructor runs LoadAllSteps. If a node named Root is already stored, it
 * becomes MainNode. Otherwise the question templates are written, and a Root with fixed top-level
 * sections is built and filled with submission agreements, context documentation, sampled
 * documents and tables, with question copies on the leaves. Raw SQL then updates document names
 * and paths. Public getters read sections of MainNode or query the index entities, and Save adds
 * or merges MainNode back into the store.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using Prinonia.Repositories;
using Prinonia.Repositories.Factories;
using Prinonia.UI.Wpf.Workflow.Annotations;
using Global;
using log4net;
using NHibernate.Util;
using Telvevio.Common.Repository;
using Telvevio.Common.Repository.NHibernate;
using Telvevio.DomainEntities;
using Telvevio.DomainEntities.ArchiveIndex;
using Telvevio.DomainEntities.ContextDocumentationIndex;
using Telvevio.DomainEntities.Documents;
using Telvevio.DomainEntities.Navigation;
using Telvevio.DomainEntities.TableIndex;
using Telvevio.DomainEntities.TableIndex.Extensions;
using Column = Telvevio.DomainEntities.TableIndex.Column;
using Table = Telvevio.DomainEntities.TableIndex.Table;

namespace Prinonia.UI.Wpf.Workflow.Navigation
{
    /// <summary>
    ///     Factory class for making the Navigation-tree
    ///     Make the tree and save the root Node inside NavigationRootNode
    /// </summary>
    public class NavigationData
    {
        /// <summary>
        /// Logger named after the declaring type; only Save writes to it.
        /// </summary>
        private static readonly ILog localLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// ClearTable accepts only names in this array, so these two names are the only text ever
        /// concatenated into its DELETE statement.
        /// </summary>
        private static readonly string[] clearableTables = {"Questions", "Nodes"};

        /// <summary>
        /// Set once in the constructor from GlobalSettings.TestFactory. Every method here except
        /// Save opens its units of work and raw commands through this field. Save reads
        /// GlobalSettings.TestFactory again itself.
        /// </summary>
        internal readonly PrinoniaTestUowFactory prinoniaTestUowFactory;

        /// <summary>
        /// Constructed with this instance. Document-type counts and random document samples are
        /// delegated to it.
        /// </summary>
        private readonly DocumentHandler documentHandler;

        /// <summary>
        /// Runs on first use of the type. Creating Instance here means the whole load-or-build of
        /// the tree, with its database access, happens at that moment.
        /// </summary>
        static NavigationData()
        {
            Instance = new NavigationData();
        }

        /// <summary>
        /// The order is required. The factory must be set before DocumentHandler is built and
        /// before LoadAllSteps runs, because LoadAllSteps and the Insert methods use both.
        /// </summary>
        private NavigationData()
        {
            prinoniaTestUowFactory = GlobalSettings.TestFactory;
            documentHandler = new DocumentHandler(this);
            LoadAllSteps();
        }


        /// <summary>
        ///     NavigationData.Instance
        /// </summary>
        public static NavigationData Instance { get; }

        /// <summary>
        /// Evaluated on every read. Each access runs a fresh COUNT query through
        /// TestForPresenceOfDocIndex; nothing is cached.
        /// </summary>
        public bool IsDocIndexPresent => TestForPresenceOfDocIndex();


        /// <summary>
        ///     MainNode in navigation-tree
        /// </summary>
        public NodeEntry MainNode { get; private set; }

        /// <summary>
        /// Set to true only when LoadAllSteps finds a stored Root, and LoadAllSteps then returns at
        /// once. So the clearing branch runs only on a later LoadAllSteps call whose load finds no
        /// Root.
        /// </summary>
        private bool NavigationExists { get; set; }


        /// <summary>
        /// Saves the tree when the instance is finalized. Save does nothing if
        /// GlobalSettings.TestFactory is null at that point.
        /// </summary>
        ~NavigationData()
        {
            Save();
        }


        /// <summary>
        /// Writes one QuestionsMasterEntry per template tuple in a single transaction. NodeKey is
        /// the NodeType cast to int, which is the key AddQuestionsToNode filters on. It must run
        /// before CreateNodes, or the built nodes get no questions.
        /// </summary>
        private void AddMasterQuestions()
        {
            using (var unitOfWork = prinoniaTestUowFactory.GetUnitOfWork())
            {
                unitOfWork.BeginTransaction();
                var qRep = unitOfWork.GetRepository<QuestionsMasterEntry>();
                foreach (var qTuple in GetQuestionTemplates())
                    qRep.Add(new QuestionsMasterEntry
                    {
                        NodeKey = (int) qTuple.Item1,
                        QuestionText = qTuple.Item2,
                        Description = qTuple.Item3
                    });
                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Loads all master entries into memory and keeps those whose NodeKey equals the given
        /// type. Each one becomes a new QuestionsEntry on the node, with IsComment true when the
        /// text contains "Kommentar". With the templates stored once, a Column node gets five
        /// questions and one of them is a comment, while a Document node gets three questions and
        /// one comment.
        /// </summary>
        private static void AddQuestionsToNode(IUnitOfWork unitOfWork, NodeEntry node, NodeType nodeType)
        {
            foreach (var questEntry in unitOfWork.GetRepository<QuestionsMasterEntry>().All().ToList()
                .Where(t => t.NodeKey == (int) nodeType)
                .Select(questionsMasterEntry => new {questionsMasterEntry, t = new QuestionsEntry()})
                .Select(@t => @t.questionsMasterEntry))
                node.AddQuestion(new QuestionsEntry
                {
                    Node = node,
                    Question = questEntry.QuestionText,
                    Description = questEntry.Description,
                    IsComment = questEntry.QuestionText.Contains("Kommentar")
                });
        }

        /// <summary>
        /// The single &amp; evaluates both calls, so Nodes is still cleared when clearing Questions
        /// returns false. The result is true only if both deletes removed at least one row.
        /// </summary>
        private bool ClearNavigation()
        {
            return ClearTable("Questions") & ClearTable("Nodes");
        }

        /// <summary>
        /// Returns false without touching the database when there is no factory or the name is not
        /// whitelisted. The DELETE runs directly on the session's connection, with no transaction
        /// begun here. The result only says whether rows were removed, so an already empty
        /// Questions table makes ClearNavigation false, and LoadAllSteps then throws.
        /// </summary>
        private bool ClearTable(string tableName)
        {
            if (prinoniaTestUowFactory == null) return false;
            if (!clearableTables.Contains(tableName)) return false;
            using (var unitOfWork = (UnitOfWork) prinoniaTestUowFactory.GetUnitOfWork())
            {
                using (var command = unitOfWork.Session.Connection.CreateCommand())
                {
                    command.CommandText = "Delete from " + tableName + ";";

                    return command.ExecuteNonQuery() > 0;
                }
            }
        }


        /// <summary>
        /// Creates Root with Id 1 and copies the six sections from MakeMainNodes under it. MainNode
        /// must be assigned before the Insert calls, because each one looks up its section through
        /// FindNodeById(MainNode, ...). The Insert methods open their own units of work only to
        /// read questions. The tree is written only when Root is added and committed at the end.
        /// </summary>
        private void CreateNodes()
        {
            using (var unitOfWork = prinoniaTestUowFactory.GetUnitOfWork())
            {
                unitOfWork.BeginTransaction();
                var rep2 = unitOfWork.GetRepository<NodeEntry>();
                var start = new NodeEntry {Name = "Root", Id = 1, Description = "Top level"};
                foreach (var node in MakeMainNodes())
                {
                    // Copies each section with Parent set to Root, because MakeMainNodes leaves
                    // Parent null.
                    var node1 = new NodeEntry {Id = node.Id, Name = node.Name, Description = node.Description, Parent = start};
                    start.AddChild(node1);
                }
                MainNode = start;

                // Each Insert call fills one section in place and stores it back into
                // MainNode.Children.
                InsertSubmissionAgreements();

                InsertContextDocumentationDocuments();

                InsertRandomDocumentsToNodeTree();

                InsertTables();

                InsertViews();

                // Added only after every section is filled, so the whole graph reaches the
                // database in this one commit.
                rep2.Add(start);
                unitOfWork.Commit();
            }
        }

        /// <summary>
        ///     Find the index of a child in a node by Id
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nodeType"></param>
        /// <returns>-1 if nothing is found</returns>
        private static int FindChildNodeIndexById(NodeEntry node, NodeType nodeType)
        {
            // Works on a list copy of Children. The Insert methods use the index to store their
            // section back into MainNode.Children.
            return node.Children.ToList().FindIndex(n => n.Id == (int) nodeType);
        }

        /// <summary>
        /// Looks only at the direct children of the node, comparing Id with the NodeType's int
        /// value, and returns null when nothing matches. The Insert methods call AddChild on the
        /// result, so the section must exist.
        /// </summary>
        public static NodeEntry FindNodeById(NodeEntry node, NodeType nodeType)
        {
            return node.Children.FirstOrDefault(n => n.Id == (int) nodeType);
        }

        /// <summary>
        /// Returns the first stored ArchiveIndex, or null when there is none.
        /// </summary>
        public ArchiveIndex GetArchiveIndexFromDb()
        {
            return prinoniaTestUowFactory.GetUnitOfWork().GetRepository<ArchiveIndex>().All().FirstOrDefault();
        }

        public IEnumerable<ContextDocumentationDocument> GetContextDocumentationDocumentFromDb(
            bool withSubmissionAgreements = true)
        {
            // With the flag false, documents whose category has ArchivalProvisions set are
            // filtered out. The default true returns all of them, so
            // InsertContextDocumentationDocuments also lists the submission agreements under the
            // context documentation section.
            var res = withSubmissionAgreements
                ? prinoniaTestUowFactory.GetUnitOfWork().GetRepository<ContextDocumentationDocument>().All()
                : prinoniaTestUowFactory.GetUnitOfWork().GetRepository<ContextDocumentationDocument>().All().Where(
                    entry => entry.DocumentCategory.SubmissionInformation.ArchivalProvisions == false);
            return res.AsEnumerable();
        }

        public ContextDocumentationIndex GetContextDocumentationIndexFromDb()
        {
            return prinoniaTestUowFactory.GetUnitOfWork().GetRepository<ContextDocumentationIndex>().All().FirstOrDefault();
        }

        public IEnumerable<NodeEntry> GetContextDocumentNodes()
        {
            // Throws when MainNode is null or has no Contextdoc section, because Find then returns
            // null before .Children is read. The other Get...Nodes methods behave the same way.
            return MainNode.Children.ToList().Find(x => x.Id == (int) NodeType.Contextdoc).Children;
        }


        public IEnumerable<NodeEntry> GetDocumentNodes()
        {
            return MainNode.Children.ToList().Find(x => x.Id == (int) NodeType.Document).Children;
        }

        public IEnumerable<DocIndexEntry> GetDocumentsFromDB()
        {
            // Enumerates only entries of FileTypeEnum.Document, through a DocumentIndexRepo built
            // on the same factory.
            return new DocumentIndexRepo(prinoniaTestUowFactory, 1000).EnumerateDocs(FileTypeEnum.Document);
        }

        public ITwoWayEnumerator<DocIndexEntry> GetCollectionOfRandomDocuments(string docType,
            int sampleSize = 150)
        {
            // Returns the same kind of sample as GetListOfRandomDocuments, wrapped by
            // TwoWayEnumeratorHelper.
            return TwoWayEnumeratorHelper.GetTwoWayEnumerator(
                documentHandler.GetListOfRandomDocuments(docType, sampleSize));
        }

        public IEnumerable<DocIndexEntry> GetListOfRandomDocuments(string docType,
            int sampleSize = 150)
        {
            // InsertRandomDocumentsToNodeTree calls this with the default sampleSize of 150 for
            // every document type.
            return documentHandler.GetListOfRandomDocuments(docType, sampleSize);
        }

        public IEnumerable<NodeEntry> GetMainNodes()
        {
            return MainNode.Children;
        }

        private static IEnumerable<Tuple<NodeType, string, string>> GetQuestionTemplates()
        {
            // Item1 is the node type that becomes NodeKey, Item2 is the question text, and every
            // Item3 description is empty. There are 25 templates: 14 for submission agreements
            // (each question followed by a "Kommentar?" entry), 3 for context documents, 3 for
            // documents and 5 for columns. There are none for tables.
            return new List<Tuple<NodeType, string, string>>
            {
                Tuple.Create(NodeType.Submissionagreement, "Korrekt?", ""),
                Tuple.Create(NodeType.Submissionagreement, "Kommentar?", ""),
                Tuple.Create(NodeType.Submissionagreement, "Læsbart?", ""),
                Tuple.Create(NodeType.Submissionagreement, "Kommentar?", ""),
                Tuple.Create(NodeType.Submissionagreement, "arkiveringsversionsID?", ""),
                Tuple.Create(NodeType.Submissionagreement, "Kommentar?", ""),
                Tuple.Create(NodeType.Submissionagreement, "tidsperiode?", ""),
                Tuple.Create(NodeType.Submissionagreement, "Kommentar?", ""),
                Tuple.Create(NodeType.Submissionagreement, "forventede dokumenter?", ""),
                Tuple.Create(NodeType.Submissionagreement, "Kommentar?", ""),
                Tuple.Create(NodeType.Submissionagreement, "forventede tabeller?", ""),
                Tuple.Create(NodeType.Submissionagreement, "Kommentar?", ""),
                Tuple.Create(NodeType.Submissionagreement, "forventede forespørgsler?", ""),
                Tuple.Create(NodeType.Submissionagreement, "Kommentar?", ""),
                Tuple.Create(NodeType.Contextdoc, "Læsbart?", ""),
                Tuple.Create(NodeType.Contextdoc, "Korrekt?", ""),
                Tuple.Create(NodeType.Contextdoc, "Kommentar?", ""),
                Tuple.Create(NodeType.Document, "Læsbart?", ""),
                Tuple.Create(NodeType.Document, "Korrekt?", ""),
                Tuple.Create(NodeType.Document, "Kommentar?", ""),
                Tuple.Create(NodeType.Column, "Er der manglende oversættelse af kodede værdier i kolonnen?", ""),
                Tuple.Create(NodeType.Column, "Er der en mangelfuld beskrivelse af kolonnen?", ""),
                Tuple.Create(NodeType.Column, "Er der manglende enhedsangivelse i kolonnen?", ""),
                Tuple.Create(NodeType.Column, "Er der opmærket tekst i kolonnen?", ""),
                Tuple.Create(NodeType.Column, "Kommentar?", "")
            };
        }

        public IDictionary<string, int> GetSortedListOfDocumentTypes(bool mostPopular = true,
            int limit = 5)
        {
            // Keys are document type names and values are counts. InsertRandomDocumentsToNodeTree
            // uses both, putting the count into each type node's description.
            return documentHandler.GetSortedListOfDocumentTypes(mostPopular, limit);
        }

        public IEnumerable<NodeEntry> GetSubmissionAgreementNodes()
        {
            return MainNode.Children.ToList().Find(x => x.Id == (int) NodeType.Submissionagreement).Children;
        }

        public IEnumerable<ContextDocumentationDocument> GetSubmissionAgreementsFromIndex()
        {
            // Applies the opposite filter to GetContextDocumentationDocumentFromDb(false): only
            // documents whose category has ArchivalProvisions set.
            return
                prinoniaTestUowFactory.GetUnitOfWork().GetRepository<ContextDocumentationDocument>().All().Where(
                    entry =>
                        entry.DocumentCategory.SubmissionInformation.ArchivalProvisions).AsEnumerable();
        }


        public TableNodeHandler GetTableNodeHandler([NotNull] NodeEntry node)
        {
            // A new handler is created on each call. The NotNull attribute is an annotation only
            // and is not checked here.
            return new TableNodeHandler(node);
        }

        public IList<NodeEntry> GetTableNodes()
        {
            return MainNode.Children.ToList().Find(x => x.Id == (int) NodeType.Table).Children;
        }


        public IEnumerable<Table> GetTablesFromDb()
        {
            // The method is an iterator, so this query runs only when the result is enumerated.
            // Only the first TableIndex is used. The cast is needed because FirstOrNull returns
            // object.
            var tableIndex = (TableIndex) prinoniaTestUowFactory.GetUnitOfWork().GetRepository<TableIndex>().All().FirstOrNull();
            if (tableIndex == null)
            {
                // With no stored TableIndex the sequence is empty, so InsertTables adds no table
                // nodes.
                yield break;
            }
            foreach (var table in tableIndex.Tables)
            {
                yield return table;
            }
        }

        public IEnumerable<NodeEntry> GetViewNodes()
        {
            return MainNode.Children.ToList().Find(x => x.Id == (int) NodeType.ViewRoot).Children;
        }

        public IEnumerable<Telvevio.DomainEntities.TableIndex.View> GetViewsFromDb(bool getOnlyAvView = false)
        {
            // Runs lazily like GetTablesFromDb, reading only the first TableIndex and yielding
            // nothing when none is stored.
            var tableIndex = (TableIndex) prinoniaTestUowFactory.GetUnitOfWork().GetRepository<TableIndex>().All().FirstOrNull();
            if (tableIndex == null)
            {
                yield break;
            }

            // With getOnlyAvView set, only views for which IsAvQuery is true are returned.
            if (getOnlyAvView)
                foreach (var view in tableIndex.Views.Where(v => v.IsAvQuery()))
                {
                    yield return view;
                }
            else
                foreach (var view in tableIndex.Views)
                {
                    yield return view;
                }
        }


        /// <summary>
        /// Adds one child under the Contextdoc section per document. Each child has NodeType and
        /// Subject set and gets the Contextdoc questions. Nothing is saved here; the nodes are
        /// persisted when CreateNodes adds Root.
        /// </summary>
        private void InsertContextDocumentationDocuments()
        {
            using (var unitOfWork = prinoniaTestUowFactory.GetUnitOfWork())
            {
                var contextDocuments = GetContextDocumentationDocumentFromDb();
                var contextDocumentationNode = FindNodeById(MainNode, NodeType.Contextdoc);
                foreach (var doc in contextDocuments)
                {
                    var contextDocumentationNodeEntry = new NodeEntry
                    {
                        Parent = contextDocumentationNode,
                        Name = doc.DocumentTitle,
                        Description = doc.DocumentDescription,
                        Subject = doc,
                        NodeType = NodeType.Contextdoc
                    };
                    AddQuestionsToNode(unitOfWork, contextDocumentationNodeEntry, NodeType.Contextdoc);
                    contextDocumentationNode.AddChild(contextDocumentationNodeEntry);
                }

                // The section was changed in place, so this puts the same object back at its own
                // index in MainNode.Children.
                MainNode.Children[FindChildNodeIndexById(MainNode, NodeType.Contextdoc)] = contextDocumentationNode;
            }
        }

        /// <summary>
        /// Adds one grouping node under the Document section for each document type, holding a
        /// random sample requested with size 150. For example, a type counted at 1200 gets the
        /// description "1200 dokumenter". Grouping nodes get no NodeType and no questions; only
        /// their document children do.
        /// </summary>
        private void InsertRandomDocumentsToNodeTree()
        {
            using (var unitOfWork = prinoniaTestUowFactory.GetUnitOfWork())
            {
                var documentTypes = documentHandler.GetSortedListOfDocumentTypes();

                var docNode = FindNodeById(MainNode, NodeType.Document);

                foreach (var documentType in documentTypes)
                {
                    var documentList = GetListOfRandomDocuments(documentType.Key);

                    var n1 = new NodeEntry
                    {
                        Parent = docNode,
                        Name = documentType.Key,
                        Description = $"{documentType.Value} dokumenter"
                    };

                    SetDocumentnodesInNode(documentList, n1, unitOfWork);

                    docNode.AddChild(n1);
                }

                MainNode.Children[FindChildNodeIndexById(MainNode, NodeType.Document)] = docNode;
            }
        }

        /// <summary>
        /// Adds one child per submission agreement under its section, with Subject set and the
        /// fourteen submission agreement questions copied onto it.
        /// </summary>
        private void InsertSubmissionAgreements()
        {
            using (var unitOfWork = prinoniaTestUowFactory.GetUnitOfWork())
            {
                var submissionAgreements = GetSubmissionAgreementsFromIndex();

                var submissionAgreementNode = FindNodeById(MainNode, NodeType.Submissionagreement);


                foreach (var doc in submissionAgreements)
                {
                    var submissionAgreementNode1 = new NodeEntry
                    {
                        Parent = submissionAgreementNode,
                        Name = doc.DocumentTitle,
                        Description = doc.DocumentDescription,
                        Subject = doc,
                        NodeType = NodeType.Submissionagreement
                    };
                    AddQuestionsToNode(unitOfWork, submissionAgreementNode1, NodeType.Submissionagreement);
                    submissionAgreementNode.AddChild(submissionAgreementNode1);
                }

                MainNode.Children[FindChildNodeIndexById(MainNode, NodeType.Submissionagreement)] =
                    submissionAgreementNode;
            }
        }


        /// <summary>
        /// Adds one node per table, with one child node per column. Table nodes get no questions,
        /// while each column node gets the five column questions through SetColumnnodesInNode.
        /// </summary>
        private void InsertTables()
        {
            using (var unitOfWork = prinoniaTestUowFactory.GetUnitOfWork())
            {
                var tables = GetTablesFromDb();

                var tableNode = FindNodeById(MainNode, NodeType.Table);

                foreach (var table in tables)
                {
                    var tableNodeEntry = new NodeEntry
                    {
                        Parent = tableNode,
                        Name = table.Name,
                        Description = table.Description,
                        Subject = table,
                        NodeType = NodeType.Table
                    };
                    SetColumnnodesInNode(table, tableNodeEntry, unitOfWork);
                    tableNode.AddChild(tableNodeEntry);
                }

                MainNode.Children[FindChildNodeIndexById(MainNode, NodeType.Table)] = tableNode;
            }
        }

        private void InsertViews()
        {
        }

        /// <summary>
        /// Public, so it can run again after construction. A stored Root is used as is. Otherwise,
        /// if an earlier call had found a tree, Questions and Nodes are deleted first, and an
        /// ApplicationException is thrown when either delete removes no rows. The tree is then
        /// rebuilt in a fixed order: master questions first, because AddQuestionsToNode reads them,
        /// then nodes, then the name and path updates.
        /// </summary>
        public void LoadAllSteps()
        {
            LoadNodeData();

            if (MainNode != null)
            {
                NavigationExists = true;
                return;
            }
            if (NavigationExists)
            {
                if (!ClearNavigation())
                {
                    throw new ApplicationException("Could not clear NavigationTree");
                }
            }
            AddMasterQuestions();
            CreateNodes();
            UpdateDocumentsNamesAndPath();
        }

        private void LoadNodeData()
        {
            // Matches by Name "Root", not by Id. Null means no stored tree, and LoadAllSteps then
            // rebuilds it.
            MainNode =
                prinoniaTestUowFactory.GetUnitOfWork().GetRepository<NodeEntry>().All()
                    .FirstOrDefault(entry => entry.Name == "Root");
        }

        private static IEnumerable<NodeEntry> MakeMainNodes()
        {
            // Item1 is the section Id, taken from NodeType, so FindNodeById and the Get...Nodes
            // methods can find each section. Item3 is the name and Item4 the description.
            var menuItems =
                new List<Tuple<int, int, string, string>>
                {
                    new Tuple<int, int, string, string>((int) NodeType.Prolog, 0, "Prolog", "Indtast grundoplysninger"),
                    new Tuple<int, int, string, string>((int) NodeType.Submissionagreement, 0,
                        "Afleveringsbestemmelse", ""),
                    new Tuple<int, int, string, string>((int) NodeType.Contextdoc, 0, "Konteksdokumentationstest", ""),
                    new Tuple<int, int, string, string>((int) NodeType.Document, 0, "Gennemgang af Dokumenter", ""),
                    new Tuple<int, int, string, string>((int) NodeType.Table, 0, "Gennemgang af Tabeller", ""),
                    new Tuple<int, int, string, string>((int) NodeType.Answer, 0, "Udkast til Svarskrivelse", "")
                };
            // The method is an iterator, so every enumeration yields new NodeEntry objects with a
            // null Parent.
            foreach (var menuItem in menuItems)
                yield return
                    new NodeEntry
                    {
                        Name = menuItem.Item3,
                        Id = menuItem.Item1,
                        Parent = null,
                        Description = menuItem.Item4
                    };
        }

        /// <summary>
        /// Returns without writing when GlobalSettings.TestFactory is null. MainNode is added when
        /// the Node repository is empty and merged otherwise. An InvalidOperationException is
        /// logged and swallowed, and the commit still runs. Any other exception is logged and
        /// rethrown, which skips the commit.
        /// </summary>
        public void Save()
        {
            var fact = GlobalSettings.TestFactory;
            if (fact == null)
            {
                return;
            }
            using (var unitOfWork = fact.GetUnitOfWork())
            {
                unitOfWork.BeginTransaction();
                try
                {
                    var rep = unitOfWork.GetRepository<NodeEntry>();

                    if (rep.All() == null)
                    {
                        rep.Merge(MainNode);
                    }
                    else if (rep.All().Any()==false)
                    {
                        rep.Add(MainNode);
                    }
                    else
                    {
                        rep.Merge(MainNode);
                    }


                    rep = null;
                }
                catch (InvalidOperationException e)
                {
                    localLog.Error(e);
                }
                catch (Exception e)
                {
                    localLog.Error(e);
                    throw;
                }

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Adds one Column child per column of the table, with the Column as Subject and the five
        /// column questions copied onto it.
        /// </summary>
        private void SetColumnnodesInNode(Table table, NodeEntry tmp, IUnitOfWork unitOfWork)
        {
            foreach (var col in table.Columns)
            {
                var setColumnnodesInNode = new NodeEntry
                {
                    Parent = tmp,
                    Name = col.Name,
                    Description = col.Description,
                    Subject = col,
                    NodeType = NodeType.Column
                };
                AddQuestionsToNode(unitOfWork, setColumnnodesInNode, NodeType.Column);
                tmp.AddChild(setColumnnodesInNode);
            }
        }

        /// <summary>
        /// Each document node takes OriginalFileName as its Name and DocumentId as its Description.
        /// The DocIndexEntry is kept as Subject, and the three document questions are copied on.
        /// </summary>
        private void SetDocumentnodesInNode(IEnumerable<DocIndexEntry> docList, NodeEntry tmp, IUnitOfWork unitOfWork)
        {
            foreach (var doc in docList)
            {
                var setDocumentnodesInNode = new NodeEntry
                {
                    Parent = tmp,
                    Name = doc.OriginalFileName,
                    Description = doc.DocumentId,
                    Subject = doc,
                    NodeType = NodeType.Document
                };
                AddQuestionsToNode(unitOfWork, setDocumentnodesInNode, NodeType.Document);
                tmp.AddChild(setDocumentnodesInNode);
            }
        }


        /// <summary>
        /// Counts rows in filesOnDisk whose fileName and extension, joined together, equal
        /// docIndex.xml ignoring case. For example, "DOCINDEX" with ".XML" matches. The result is
        /// true only when exactly one row matches, so two matching rows give false.
        /// </summary>
        private bool TestForPresenceOfDocIndex()
        {
            using (var unitOfWork = (UnitOfWork) prinoniaTestUowFactory.GetUnitOfWork())
            {
                using (var command = unitOfWork.Session.Connection.CreateCommand())
                {
                    command.CommandText = "SELECT count(1) FROM filesOnDisk WHERE UPPER(fileName || extension) = UPPER('docIndex.xml');";

                    return Convert.ToInt32(command.ExecuteScalar()) == 1;
                }
            }
        }

        /// <summary>
        /// Copies extension, relative path and name from contextDocumentationDocumentContentOnDisk
        /// into rows with the same dID. The EXISTS clause leaves rows without a match unchanged
        /// instead of setting their columns to NULL. It runs in its own transaction, and the
        /// returned row count is not checked.
        /// </summary>
        private void UpdateContextdocumentationdocumentsTable(UnitOfWork unitOfWork)
        {
            unitOfWork.BeginTransaction();
            using (var command = unitOfWork.Session.Connection.CreateCommand())
            {
                var sb = new StringBuilder();

                sb.AppendLine("UPDATE contextdocumentationdocuments  ");
                sb.AppendLine("SET ");
                sb.AppendLine(
                    "    (archiveExtension, relativepath, docname) = (SELECT contextDocumentationDocumentContentOnDisk.extension, contextDocumentationDocumentContentOnDisk.relativepath,contextDocumentationDocumentContentOnDisk.name ");
                sb.AppendLine("                                FROM contextDocumentationDocumentContentOnDisk ");
                sb.AppendLine(
                    "                                WHERE contextDocumentationDocumentContentOnDisk.dID = contextdocumentationdocuments.dID) ");
                sb.AppendLine("WHERE ");
                sb.AppendLine("    EXISTS ( ");
                sb.AppendLine("       SELECT * ");
                sb.AppendLine("       FROM contextDocumentationDocumentContentOnDisk ");
                sb.AppendLine(
                    "       WHERE contextDocumentationDocumentContentOnDisk.dID = contextdocumentationdocuments.dID ");
                sb.AppendLine("   );");
                command.CommandText = sb.ToString();

                command.ExecuteNonQuery();
            }
            unitOfWork.Commit();
        }

        /// <summary>
        /// When all exrtaction and transformation is done we need to update some pathnames in the diffenrent tables.
        /// </summary>
        private void UpdateDocumentsNamesAndPath()
        {
            // Both updates share one unit of work but begin and commit their own transactions one
            // after another, with documents first.
            using (var unitOfWork = (UnitOfWork) prinoniaTestUowFactory.GetUnitOfWork())
            {
                UpdateDocumentsTable(unitOfWork);
                UpdateContextdocumentationdocumentsTable(unitOfWork);
            }
        }

        /// <summary>
        /// Sets docname and relativepath from documentcontentondisk for rows with a matching did.
        /// Rows without a match are left as they are by the EXISTS clause.
        /// </summary>
        private static void UpdateDocumentsTable(UnitOfWork unitOfWork)
        {
            unitOfWork.BeginTransaction();
            using (var command = unitOfWork.Session.Connection.CreateCommand())
            {
                var sb = new StringBuilder();
                sb.AppendLine("UPDATE documents ");
                sb.AppendLine("SET    ( docname, relativepath ) = (SELECT documentcontentondisk.name, ");
                sb.AppendLine("                                        documentcontentondisk.relativepath ");
                sb.AppendLine("                                 FROM   documentcontentondisk ");
                sb.AppendLine("                                 WHERE  documentcontentondisk.did = documents.did) ");
                sb.AppendLine("WHERE  EXISTS (SELECT * ");
                sb.AppendLine("               FROM   documentcontentondisk ");
                sb.AppendLine("               WHERE  documentcontentondisk.did = documents.did);");
                command.CommandText = sb.ToString();
                // Only a negative return counts as failure and throws. Zero updated rows is
                // accepted.
                if (command.ExecuteNonQuery() < 0)
                {
                    throw new UpdateDBExcepction("documents");
                }
            }
            unitOfWork.Commit();
        }
    }
}
