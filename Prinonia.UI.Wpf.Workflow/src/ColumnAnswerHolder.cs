/*
 * Holds one column's five QuestionsEntry answers; being a struct, it is copied on assignment, so
 * changes made to a copy never reach the original.
 */
using Telvevio.DomainEntities.Navigation;

namespace Prinonia.UI.Wpf.Workflow
{
    internal struct ColumnAnswerHolder
    {
        public QuestionsEntry MissingTranslation { get; set; }
        public QuestionsEntry ErroneouslyTranslation { get; set; }
        public QuestionsEntry MissingUnitDescription { get; set; }
        public QuestionsEntry MarkupInColumn { get; set; }
        public QuestionsEntry Comment { get; set; }
    }
}
