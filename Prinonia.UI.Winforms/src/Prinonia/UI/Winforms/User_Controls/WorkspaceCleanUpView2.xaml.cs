/*
 * Keeps a set of WPF check boxes in step with the shared static MainForm.settings object. The
 * constructor copies each stored flag into its check box once, after the XAML elements exist, and
 * each event handler then writes one check box's current state back to its matching setting. A
 * null check state is stored as false, so the settings hold only plain true or false. Nothing here
 * re-reads the settings after construction, so later changes made elsewhere do not show in an open
 * control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Prinonia.Common;
using Prinonia.Core;
using Application = System.Windows.Application;

namespace Prinonia.UI.Winforms.User_Controls
{
	/// <summary>
	/// Interaction logic for WorkspaceCleanUpView2.xaml
	/// </summary>
	public partial class WorkspaceCleanUpView2
	{
		public WorkspaceCleanUpView2()
		{
			// Must run before the assignments below, because the named check boxes are created
			// when the XAML loads.
			InitializeComponent();
			KontekstdokumenterTestgruppe.IsChecked = MainForm.settings.Documentation.Active;
			DokumenterTestgruppe.IsChecked = MainForm.settings.Documents.Active;
			TabellerTestgruppe.IsChecked = MainForm.settings.TableTest.Active;
			Primærnøgletest.IsChecked = MainForm.settings.TableTest.PrimaryKeyTest;
			Fremmednøgletest.IsChecked = MainForm.settings.TableTest.ForeignKeyTest;
			md5test.IsChecked = MainForm.settings.FileIndex.MD5Test;
			// Check boxes with the Doc prefix map to settings.Documents and the unprefixed ones to
			// settings.Documentation, and the handlers below keep the same pairing.
			BlankeDokumenter.IsChecked = MainForm.settings.Documentation.Blank_All_Documents;
			DocBlankeDokumenter.IsChecked = MainForm.settings.Documents.Blank_All_Documents;
			DocKompression.IsChecked = MainForm.settings.Documents.Compression;
			Kompression.IsChecked = MainForm.settings.Documentation.Compression;
		}

		private void KontekstdokumenterTestgruppe_OnChecked(object sender, RoutedEventArgs e)
		{
			// IsChecked is a nullable bool. A null (indeterminate) state stores false and true
			// stores true, and the && skips the cast when the value is null.
			MainForm.settings.Documentation.Active = KontekstdokumenterTestgruppe.IsChecked != null && (bool) KontekstdokumenterTestgruppe.IsChecked;
		}

		private void DokumenterTestgruppe_OnChecked(object sender, RoutedEventArgs e)
		{
			MainForm.settings.Documents.Active = DokumenterTestgruppe.IsChecked != null && (bool) DokumenterTestgruppe.IsChecked;
		}

		private void TabellerTestgruppe_OnChecked(object sender, RoutedEventArgs e)
		{
			MainForm.settings.TableTest.Active = TabellerTestgruppe.IsChecked != null && (bool) TabellerTestgruppe.IsChecked;
		}

		private void Primærnøgle_OnClick(object sender, RoutedEventArgs e)
		{
			// Uses the same null-to-false mapping as the group handlers, here for a single
			// table-test flag.
			MainForm.settings.TableTest.PrimaryKeyTest = Primærnøgletest.IsChecked != null && (bool) Primærnøgletest.IsChecked;
		}

		private void Fremmednøgle_OnClick(object sender, RoutedEventArgs e)
		{
			MainForm.settings.TableTest.ForeignKeyTest = Fremmednøgletest.IsChecked != null && (bool) Fremmednøgletest.IsChecked;
		}

		private void DocKompression_OnClick(object sender, RoutedEventArgs e)
		{
			MainForm.settings.Documents.Compression = DocKompression.IsChecked != null && (bool)DocKompression.IsChecked;
		}
		
		private void Kompression_OnClick(object sender, RoutedEventArgs e)
		{
			MainForm.settings.Documentation.Compression = Kompression.IsChecked != null && (bool)Kompression.IsChecked;
		}

		private void BlankeDokumenter_OnClick(object sender, RoutedEventArgs e)			
		{
			MainForm.settings.Documentation.Blank_All_Documents = BlankeDokumenter.IsChecked != null && (bool)BlankeDokumenter.IsChecked;
		}

		private void DocBlankeDokumenter_OnClick(object sender, RoutedEventArgs e)
		{
			MainForm.settings.Documents.Blank_All_Documents = DocBlankeDokumenter.IsChecked != null && (bool)DocBlankeDokumenter.IsChecked;
		}

		private void Md5test_OnClick(object sender, RoutedEventArgs e)
		{
			// Writes to settings.FileIndex, the only FileIndex flag this control touches.
			MainForm.settings.FileIndex.MD5Test = md5test.IsChecked != null && (bool)md5test.IsChecked;
		}
	}
}
