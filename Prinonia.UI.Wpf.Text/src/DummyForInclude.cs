/*
 * Declares an empty public class with no members in the Properties namespace.
 */
namespace Prinonia.UI.Wpf.Text.Properties
{
  public class DummyForInclude
  {
  }
}
