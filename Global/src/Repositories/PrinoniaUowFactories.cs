using Prinonia;
using Prinonia.Common;
using Telvevio.Common.Repository;

namespace Prinonia.Repositories.Factories
{
    /// <summary>
    /// Units of work on one database of one AV. The session factories behind them are the ones
    /// PrinoniaUowFactory caches, so every caller of an AV's database shares them.
    /// </summary>
    public abstract class PrinoniaBaseUowFactory
    {
        protected PrinoniaBaseUowFactory(AViD avid)
        {
            AVID = avid;
        }

        public AViD AVID { get; private set; }

        public abstract IUnitOfWork GetUnitOfWork();
    }

    /// <summary>
    /// Units of work on the AV's "&lt;FullID&gt;.test".
    /// </summary>
    public class PrinoniaTestUowFactory : PrinoniaBaseUowFactory
    {
        public PrinoniaTestUowFactory(AViD avid) : base(avid) { }

        public override IUnitOfWork GetUnitOfWork()
        {
            return PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(AVID);
        }
    }

    /// <summary>
    /// Units of work on the AV's "&lt;FullID&gt;.av".
    /// </summary>
    public class PrinoniaAvUowFactory : PrinoniaBaseUowFactory
    {
        public PrinoniaAvUowFactory(AViD avid) : base(avid) { }

        public override IUnitOfWork GetUnitOfWork()
        {
            return PrinoniaUowFactory.Instance.GetAvDbUnitOfWork(AVID);
        }
    }
}
