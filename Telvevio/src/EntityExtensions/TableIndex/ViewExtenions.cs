/*
 * Marks a View as an AV query when its name starts with "AV".
 */
using Telvevio.DomainEntities.TableIndex;

namespace Telvevio.EntityExtensions.TableIndex {
  public static class ViewExtenions {
    public static bool IsAvQuery(this View view) {
      // The check is case-sensitive, so "av" names don't match, and a null Name throws.
      return view.Name.StartsWith("AV");
    }
  }
}
