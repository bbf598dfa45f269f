/*
 * Abstract base for question screens: WPF user controls shown inside a Windows Forms ElementHost
 * that comes from QuestionParameters. Subclasses supply their predecessor, successor, key handling
 * and next-question logic. They switch screens by making the next control the host's child and
 * sizing it to fill the host. Shared helpers save navigation data, write the ODT document and
 * refill a rich-text comment box from an answered entry.
 */
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows;
using Prinonia.UI.Wpf.TableIndexViewer.Views;
using Prinonia.UI.Wpf.Workflow.Navigation;
using Highlight;
using Telvevio.DomainEntities.Navigation;
using System.Reflection;

namespace Prinonia.UI.Wpf.Workflow
{
	public abstract class QuestionBase : System.Windows.Controls.UserControl
	{
		internal static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		protected NavigationData navigationData = NavigationData.Instance;




		protected QuestionBase(QuestionParameters questionParameters)
		{
			this.QuestionParameters = questionParameters;
		}




		#region Properties
		public QuestionParameters QuestionParameters { get; protected set; }

		private protected abstract QuestionBase Predecessor {get;}
		private protected abstract QuestionBase Successor { get; }

		#endregion




		#region Navigation
		public abstract void ElementHost_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e);
		internal abstract void NextCategory();
		internal abstract void NextQuestion(QuestionBase aQuestion);
		internal abstract void NextQuestion(NodeEntry nextNode);
		#endregion




		#region Functionality
		protected void LoadNewQuestion(QuestionBase nextQuestion, QuestionParameters qp)
		{
			// Setting Child replaces whichever question the host showed before.
			qp.ElementHost.Child = nextQuestion;
			qp.ElementHost.AutoSize = true;
			qp.ElementHost.Dock = DockStyle.Fill;
		}

		public void LoadQuestion9WithColumn(QuestionParameters qp, string table, string column)
		{
			Question9 q9 = new Question9(qp, table, column);
			qp.ElementHost.Child = q9;
			q9.UpdateStatusText();
			qp.ElementHost.AutoSize = true;
			qp.ElementHost.Dock = DockStyle.Fill;
		}

		protected void PrintOut()
		{
			// Navigation data is saved before the document is generated from the model.
			navigationData.Save();
			DocWriter.GenerateODTNew(this.QuestionParameters.Model, this.QuestionParameters.AvNameProvider);
		}

		protected static void UpdateCommentBox(System.Windows.Controls.RichTextBox comment, QuestionsEntry commentEntry)
		{
			if (comment is null)
			{
				return;
			}
			// Clearing first means the box shows only this entry's answer, and a null or
			// unanswered entry leaves it empty.
			comment.Document.Blocks.Clear();
			if (commentEntry != null && commentEntry.IsAnswered)
			{
				comment.AppendText(commentEntry.AnswerAsText);
			}
		}
		#endregion


	}
}
