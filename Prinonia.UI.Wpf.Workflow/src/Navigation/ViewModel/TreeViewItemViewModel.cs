/*
 * Builds a three-level tree of view models for navigation. RootViewModel wraps each given node in
 * a MainStepViewModel. Its LoadChildren wraps each child node in a StepViewModel, whose
 * LoadChildren wraps each question in a QuestionItemViewModel. Each level takes its Name straight
 * from the domain entry it wraps.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Prinonia.UI.Wpf.Workflow.Navigation.ViewModel
{
    public class QuestionItemViewModel : TreeViewItemViewModel
    {
        readonly Telvevio.DomainEntities.Navigation.QuestionsEntry _question;

        /// <summary>
        /// Passes false to the base constructor, while both step types pass true; this type also
        /// has no LoadChildren override.
        /// </summary>
        public QuestionItemViewModel(Telvevio.DomainEntities.Navigation.QuestionsEntry question, StepViewModel parentNode) : base(parentNode, false)
        {
            _question = question;
        }

        public string Name
        {
            get { return _question.Question; }
        }
    }

    public class RootViewModel
    {
        /// <summary>
        /// Projects the nodes, in order, into one MainStepViewModel each; a null array throws from
        /// the query, and an empty array gives an empty MainSteps.
        /// </summary>
        public RootViewModel(Telvevio.DomainEntities.Navigation.NodeEntry[] nodes)
        {
            MainSteps = new ReadOnlyCollection<MainStepViewModel>(
                (from node in nodes
                 select new MainStepViewModel(node)).ToList());
        }

        /// <summary>
        /// The private setter fixes the list once the constructor has run, and the
        /// ReadOnlyCollection wrapper blocks adding or removing steps.
        /// </summary>
        public ReadOnlyCollection<MainStepViewModel> MainSteps { get; private set; }
    }
    public class MainStepViewModel : TreeViewItemViewModel
    {
        readonly Telvevio.DomainEntities.Navigation.NodeEntry _node;

        public MainStepViewModel(Telvevio.DomainEntities.Navigation.NodeEntry node)
            : base(null, true)
        {
            _node = node;
        }

        public string Name
        {
            get { return _node.Name; }
        }

        protected override void LoadChildren()
        {
            var navigationData = NavigationData.Instance;
            foreach (var child in _node.Children)
            {
                // Steps created here get null as their parent, so a StepViewModel under a main
                // step has no link back to it.
                base.Children.Add(new StepViewModel(child, null));
            }

        }
    }

    public class StepViewModel : TreeViewItemViewModel
    {
        readonly Telvevio.DomainEntities.Navigation.NodeEntry _node;

        public StepViewModel(Telvevio.DomainEntities.Navigation.NodeEntry node, StepViewModel parentNode) : base(parentNode, true)
        {
            _node = node;
        }

        public string Name
        {
            get { return _node.Name; }
        }

        protected override void LoadChildren()
        {
            var navigationData = NavigationData.Instance;
            // Iterates Questions rather than Children, so child nodes below a step are not turned
            // into view models here.
            foreach (var child in _node.Questions)
            {
                // Passes this as the parent, so each question item links back to its step.
                Children.Add(new QuestionItemViewModel(child, this));
            }

        }
    }
}
