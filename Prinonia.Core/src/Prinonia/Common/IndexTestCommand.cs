/*
 * Abstract test command that stores the index name it tests. Its sealed execute hands the context
 * to the overridable TestIndex hook, which does nothing unless a subclass overrides it.
 */
using JALMENIA.Remoting;

namespace Prinonia.Common
{
    public abstract class IndexTestCommand : PrinoniaTestCommand
    {
        public string IndexName { get; set; }


        public IndexTestCommand(Messenger context, IndexTestCommand template)
            : base(context, template)
        {
            IndexName= template.IndexName;
        }

        public IndexTestCommand(AViD target, JobSettings settings, string indexName) : base(target, settings) { IndexName = indexName; }

        protected virtual void TestIndex(CommandContext context) { }

        /// <summary>
        /// Sealed, so subclasses can only change behaviour through TestIndex.
        /// </summary>
        protected sealed override void execute(CommandContext context)
        {
            TestIndex(context);
        }

    }
}
