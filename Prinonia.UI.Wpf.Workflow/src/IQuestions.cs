using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Prinonia.UI.Wpf.Workflow.ViewModel;

namespace Prinonia.UI.Wpf.Workflow
{
	public interface IQuestions
	{
		/// <summary>
		/// Handles key input on the Windows Forms host of the WPF content.
		/// </summary>
		void ElementHost_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e);

		/// <summary>
		/// Gets or sets the Availability Name provider.
		/// </summary>
		Func<string> AvNameProvider { get; set; }

		/// <summary>
		/// Gets or sets the element host.
		/// </summary>
		ElementHost TheElementHost { get; set; }
		/// <summary>
		/// Gets or sets the model.
		/// </summary>
		/// <value>The model.</value>
		MainWorkFlowViewModel Model { get; set; }

		/// <summary>
		/// Gets or sets the document path provider.
		/// </summary>
		/// <value>The document path.</value>
		Func<string> DocPath { get; set; }

		/// <summary>
		/// Gets or sets the element host for the popup.
		/// </summary>
		ElementHost ThePopupElementHost { get; set; }

		/// <summary>
		/// Gets or sets the popup window.
		/// </summary>
		PopupWindow DocViewerWindow { get; set; }

	}
}
