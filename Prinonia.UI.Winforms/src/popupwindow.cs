/*
 * Exposes an EnteredText property read from a newly created text box.
 */
using System.Windows.Controls;

public class PopupWindow
{
	public string EnteredText
	{
		get { return new TextBox().Text; }
	}
}
