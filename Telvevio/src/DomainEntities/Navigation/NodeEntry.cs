using System.Collections.Generic;

namespace Telvevio.DomainEntities.Navigation
{
    /// <summary>
    /// A node of the quality-control tree with its children and questions, in order. Id is the
    /// node's number among its siblings' kind (a section's NodeType value, the root's 1); Key is
    /// its row. Subject is the table, column or document the node was built from; it is not
    /// stored.
    /// </summary>
    public class NodeEntry
    {
        public virtual int Key { get; set; }
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public virtual NodeEntry Parent { get; set; }
        public virtual NodeType NodeType { get; set; }
        public virtual object Subject { get; set; }
        public virtual IList<NodeEntry> Children { get; set; } = new List<NodeEntry>();
        public virtual IList<QuestionsEntry> Questions { get; set; } = new List<QuestionsEntry>();

        public virtual void AddChild(NodeEntry child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        public virtual void AddQuestion(QuestionsEntry question)
        {
            question.Node = this;
            Questions.Add(question);
        }
    }

    /// <summary>
    /// One question on a node and its answer; IsAnswered tells a real answer from a skip.
    /// </summary>
    public class QuestionsEntry
    {
        public virtual int Key { get; set; }
        public virtual NodeEntry Node { get; set; }
        public virtual string Question { get; set; }
        public virtual string Description { get; set; }
        public virtual bool IsComment { get; set; }
        public virtual bool IsAnswered { get; set; }
        public virtual bool IsSkipped { get; set; }
        public virtual bool AnswerAsBoolean { get; set; }
        public virtual string AnswerAsText { get; set; }
    }

    /// <summary>
    /// A question template, copied onto every node of the type NodeKey ((int)NodeType).
    /// </summary>
    public class QuestionsMasterEntry
    {
        public virtual int Key { get; set; }
        public virtual int NodeKey { get; set; }
        public virtual string QuestionText { get; set; }
        public virtual string Description { get; set; }
    }
}
