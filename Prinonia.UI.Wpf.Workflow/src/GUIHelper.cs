/*
 * Switches a set of WPF button controls on or off together, accepting only Button and ToggleButton
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Prinonia.UI.Wpf.Workflow
{
	internal static class GUIHelper
	{
		public static void EnableOrDisableButtons(IEnumerable<Object> buttons, Boolean enableState)
		{
			foreach (var buttonObject in buttons)
			{
				switch (buttonObject)
				{
					case ToggleButton _toggleButton:
						_toggleButton.IsEnabled = enableState;
						break;
					case Button _button:
						_button.IsEnabled = enableState;
						break;
					default:
						// Any other element stops the loop with an exception, and the buttons
						// before it stay changed.
						throw new ArgumentException("buttonObject is not a recognized button", nameof(buttonObject));
				}
			}
		}
	}
}
