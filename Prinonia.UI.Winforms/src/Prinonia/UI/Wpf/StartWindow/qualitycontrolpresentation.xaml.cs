/*
 * Fills this control from the quality control report set as its DataContext. Load casts the
 * context and rebuilds the error and hint lists, using two static helpers that put one finding on
 * each line. It then copies the report's general info strings into the text fields. Load does
 * nothing while DataContext is null, so call it after setting the report.
 */
using System.Windows.Controls;
using Prinonia.UI.Winforms.QualityControlReport;

namespace Prinonia.UI.Wpf.StartWindow
{
	/// <summary>
	/// Interaction logic for QualityControlPresentation.xaml
	/// </summary>
	public partial class QualityControlPresentation : UserControl
	{
		public QualityControlPresentation()
		{
			InitializeComponent();
		}

		public void Load()
		{
			if (DataContext == null)
				return;

			// If DataContext holds any other type, this cast throws InvalidCastException.
			var q = (Prinonia.UI.Winforms.QualityControlReport.QualityControlReport)DataContext;

			// Selecting everything and blanking the selection clears earlier content, so calling
			// Load again does not append the errors twice.
			ErrorList.SelectAll();
			ErrorList.Selection.Text = string.Empty;
			ErrorList.AppendText(LoadErrors(q));

			// Kontekstdokumenter
			KontekstdokumenterAntal.Text = q.GenerelInfo.ContentsDocuments.numbers;
			KontekstdokumenterAntalSider.Text = string.Empty;

			// Dokumenter
			DokumenterAntal.Text = q.GenerelInfo.Documents.numbers;
			DokumenterAntalSider.Text = string.Empty;

			AvidSize.Text = q.GenerelInfo.AvidSize;

			// Tabeller
			TabellerAntal.Text = q.GenerelInfo.Tables.numbers;
			TabellerAntalKolonner.Text = q.GenerelInfo.Tables.columns;

			Format.Text = q.GenerelInfo.GetFormatAsText();

			SystemPurpose.Text = q.GenerelInfo.Purpose;

			SystemName.Text = q.GenerelInfo.Name;

			TestStart.Text = q.GenerelInfo.AutoTestStart;
			TestStop.Text = q.GenerelInfo.AutoTestEnd;
			TestDuration.Text = q.GenerelInfo.AutoTestDuration;
			
			ListOfHints.SelectAll();
			ListOfHints.Selection.Text = string.Empty;
			ListOfHints.AppendText(LoadHints(q));
		}

		private static string LoadErrors(Prinonia.UI.Winforms.QualityControlReport.QualityControlReport q)
		{
			var result = string.Empty;
			foreach (var error in q.Findings.Errors)
			{
				// Each Value is followed by a newline, so two errors give two lines and no errors
				// give an empty string.
				result += error.Value + System.Environment.NewLine;
			}
			return result;
		}

		private static string LoadHints(Prinonia.UI.Winforms.QualityControlReport.QualityControlReport q)
		{
			var result = string.Empty;
			foreach (var hint in q.Findings.Warnings)
			{
				result += hint.Value + System.Environment.NewLine;
			}
			return result;
		}
	}
}
