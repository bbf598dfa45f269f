/*
 * Maps the navigation tree. Nodes rows form a tree through parentKey and own ordered Questions
 * rows, while QuestionsMaster holds question texts linked to a node only by a plain key.
 */
using FluentNHibernate.Mapping;
using Telvevio.DomainEntities.Navigation;

namespace Ra.EntityMappings.NHibernate.Navigation
{
    /// <summary>
    /// Nodes and Questions keep their order (position); saving the root saves the whole tree.
    /// </summary>
    public class NodeEntryMap : ClassMap<NodeEntry>
    {
        public NodeEntryMap()
        {
            Table("Nodes");
            Id(x => x.Key).Column("nodeKey").GeneratedBy.Native();
            // Id is an ordinary column next to the generated key, Key.
            Map(x => x.Id).Column("id");
            Map(x => x.Name).Column("name");
            Map(x => x.Description).Column("description");
            Map(x => x.NodeType).Column("nodeType").CustomType<NodeType>();
            // Read-only: parentKey and position are written only through the parent's Children
            // list, so setting Parent alone does not move a node.
            References(x => x.Parent).Column("parentKey").Not.Insert().Not.Update();
            // The list index is stored as position, and a child removed from the list is deleted.
            HasMany(x => x.Children).KeyColumn("parentKey").AsList(i => i.Column("position")).Cascade.AllDeleteOrphan();
            HasMany(x => x.Questions).KeyColumn("nodeKey").AsList(i => i.Column("position")).Cascade.AllDeleteOrphan();
        }
    }

    public class QuestionsEntryMap : ClassMap<QuestionsEntry>
    {
        public QuestionsEntryMap()
        {
            Table("Questions");
            Id(x => x.Key).Column("questionKey").GeneratedBy.Native();
            // Read-only like Parent; nodeKey is written from the owning node's Questions list.
            References(x => x.Node).Column("nodeKey").Not.Insert().Not.Update();
            Map(x => x.Question).Column("question");
            Map(x => x.Description).Column("description");
            Map(x => x.IsComment).Column("isComment");
            Map(x => x.IsAnswered).Column("isAnswered");
            Map(x => x.IsSkipped).Column("isSkipped");
            Map(x => x.AnswerAsBoolean).Column("answerAsBoolean");
            Map(x => x.AnswerAsText).Column("answerAsText");
        }
    }

    public class QuestionsMasterEntryMap : ClassMap<QuestionsMasterEntry>
    {
        public QuestionsMasterEntryMap()
        {
            Table("QuestionsMaster");
            Id(x => x.Key).Column("masterKey").GeneratedBy.Native();
            // A plain number, not a reference, so there is no join or cascade to Nodes.
            Map(x => x.NodeKey).Column("nodeKey");
            Map(x => x.QuestionText).Column("questionText");
            Map(x => x.Description).Column("description");
        }
    }
}
