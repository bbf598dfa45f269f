/*
 * Shows a document in a WPF window, with page navigation by keys, an automatic page timer, a zoom
 * slider that is saved to settings, and a horizontal scroll bar. Both constructors turn the entry
 * into a full path and pass it to GeneralConstruction. That method must call InitializeComponent
 * before it touches any named control. The reader is placed in a WinForms ElementHost, inside a
 * scrollable WinForms Panel, inside a WindowsFormsHost. Page commands all go through the
 * FlowDocumentReader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Prinonia.UI.Wpf.Workflow.Navigation;
using Prinonia.UI.Wpf.Workflow.Properties;
using Castle.Core.Internal;
using log4net;
using Telvevio.DomainEntities.ContextDocumentationIndex;
using Telvevio.DomainEntities.Documents;
using static System.String;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Label = System.Windows.Controls.Label;
using Panel = System.Windows.Forms.Panel;
using Slider = System.Windows.Controls.Slider;

namespace Prinonia.UI.Wpf.Workflow
{
	/// <summary>
	/// Interaction logic for DocViewer.xaml
	/// </summary>
	public partial class DocViewer
	{
		private const int Index = 0;
		private static ILog Log { get; } = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private static PopupWindow _form;
		public static bool Hidden = true;

		private List<BitmapFrame> frames;

		private DispatcherTimer timer = new DispatcherTimer();


        public DocViewer(string basePath, ContextDocumentationDocument document, bool usePath = false)
		{
			if (document == null)
			{
				return;
			}
			var path = document.GetAFullPath(basePath);
		    GeneralConstruction(path, usePath, document.DocumentTitle);
		}

        public DocViewer(string basePath, DocIndexEntry document, bool usePath = false)
		{
			if (document == null) return;
		    var path = document.GetAFullPath(basePath);
		    GeneralConstruction(path, usePath, document.OriginalFileName);
		}

	    internal FlowDocumentReader FlowDocumentViewer { get; set; }


		private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			try
			{
				// The shell opens the text shown in PathTextBox, which is the document's folder. A
				// launch failure is only logged.
				Process.Start(new ProcessStartInfo { FileName = PathTextBox.Text, UseShellExecute = true, Verb = "open" });
			}
			catch (System.ComponentModel.Win32Exception exception)
			{
				Log.Error(exception);
			}
		}

		private void CheckFileExist(string path)
		{
			try
			{
				if (!File.Exists(path))
				{
					var e = new FileNotFoundException(path);
					Log.Error(e);
					throw e;
				}
			}
			catch (Exception exception)
			{
				Log.Error(exception);
			}
		}

		private void GeneralConstruction(string path, bool usePath, string documentTitle)
		{
			InitializeComponent();
			// Preview (tunneling) handling sees PageUp and PageDown before child controls can
			// consume them.
			PreviewKeyDown += TiffViewer_PreviewKeyDown;
			FlowDocumentViewer = new FlowDocumentReader(this, path, usePath, documentTitle);
			// Keeps the frame list exposed by the reader just built.
			frames = FlowDocumentViewer.CurrentFrames;
			SetFileName(documentTitle);

			if (usePath)
			{
				// Existence is checked only for path-based viewing, and a missing file is only
				// logged.
				CheckFileExist(path);
			}

			SetPathTextBox(path);
			SetupFlowDocumentViewer();
		}

		private string GetFirstSubmissionAgreementTitle()
		{
			return NavigationData.Instance.GetSubmissionAgreementsFromIndex().First().DocumentTitle;
		}

		/// <summary>
		/// Returns the width of the widest connected screen, or 0 if no screens are reported.
		/// </summary>
		private static int GetWidthOffScreens()
		{
			var biggestWidth = 0;
			foreach (var screen in Screen.AllScreens)
			{
				if (screen.Bounds.Width > biggestWidth)
				{
					biggestWidth = screen.Bounds.Width;
				}
			}
			return biggestWidth;
		}

		public void NextPage()
		{
			FlowDocumentViewer.NextPage();
		}

		private void PauseButton_OnClick(object sender, RoutedEventArgs e)
		{
			timer.Stop();
		}

		public void PreviousPage()
		{
			FlowDocumentViewer.PreviousPage();
		}

		private void RunButton_OnClick(object sender, RoutedEventArgs e)
		{
			// The old timer is stopped before it is replaced. Its Tick handler stays attached, so
			// it would otherwise keep turning pages.
			timer.Stop();
			timer = new DispatcherTimer();
			timer.Tick += Timer_Tick;
			// A higher PageSlider value means faster paging. For example, a value of 250 gives a
			// 750 ms interval.
			var milliseconds = 1000 - PageSlider.Value;
			var interval = TimeSpan.FromMilliseconds(milliseconds);
			timer.Interval = interval;
			timer.Start();
		}

		public void SetFileName(string documentTitle)
		{
			// Casting to IEnumerable selects the Castle IsNullOrEmpty extension, so a null title
			// is shown as an empty string.
			NameTextBox.Text = !((IEnumerable)documentTitle).IsNullOrEmpty() ? documentTitle : Empty;
		}

		public void SetForm(PopupWindow popupWindow)
		{
			// Both fields are static, so the popup is shared by every DocViewer and
			// FlowDocumentReader.
			_form = popupWindow;
			FlowDocumentReader.Form = popupWindow;
		}

		private void SetPathTextBox(string documentPath)
		{
			if (documentPath == null)
			{
				PathTextBox.Text = "Ingen sti";
				return;
			}
			// Shows the containing folder, not the file. GetDirectoryName gives null for a root
			// path, which throws here.
			PathTextBox.Text = Path.GetDirectoryName(documentPath) ?? throw new InvalidOperationException();
		}

		private void SetupFlowDocumentViewer()
		{
			var panel = new Panel();
			var elementHost = new ElementHost { Child = FlowDocumentViewer };
			panel.Controls.Add(elementHost);
			elementHost.Dock = DockStyle.Fill;
			var formsHost = new WindowsFormsHost { Child = panel };
			panel.AutoScroll = true;
			TiffFlowDocumentReaderDock.Children.Add(formsHost);

			var hScrollBar = new HScrollBar { Dock = DockStyle.Bottom };
			var biggestWidth = GetWidthOffScreens();
			ZoomSlider.ValueChanged += (sender, e) =>
			{
				// Width grows linearly with zoom. For example, with a widest screen of 1920 and
				// zoom 50, width = 200 + 1.5 × 1920 × 0.5 = 1640.
				FlowDocumentViewer.Width = 200 + 1.5 * biggestWidth * ZoomSlider.Value / 100;
                // Each zoom change is written to user settings at once.
                SaveZoomSetting(ZoomSlider.Value);
				ZoomLabel.Content = $"{Math.Round(ZoomSlider.Value, 0)}%";
			};

			hScrollBar.Scroll += (sender, args) =>
			{
				var margin = FlowDocumentViewer.Margin;
				// Scrolling shifts the reader left through a negative margin. For example, a value
				// of 11 with width 1920 gives a left margin of -384.
				margin.Left = -hScrollBar.Value / 55.0 * biggestWidth;
				FlowDocumentViewer.Margin = margin;
			};
			panel.Controls.Add(hScrollBar);
			// This runs after the handler is attached, so restoring the saved zoom applies the
			// width. If the saved value equals the slider's current value, no change event fires.
			ZoomSlider.Value = GetZoomValueFromSettings();
		}

		private static void SaveZoomSetting(double zoom)
		{
			Settings.Default.ZoomSlider = zoom;
			Settings.Default.Save();
		}

		private static double GetZoomValueFromSettings()
		{
            return Settings.Default.ZoomSlider;
		}

		private void TiffViewer_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.PageUp:
					PreviousPage();
					break;

				case Key.PageDown:
					NextPage();
					break;
			}
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			NextPage();
		}
	}
}
