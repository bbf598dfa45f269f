namespace Telvevio.DomainEntities.TableIndex.Extensions
    {
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// View extensions.
    /// </summary>
    public static class ViewExtenions
        {
        /// <summary>
        /// Each keyword ends with a space, so a word such as a column name beginning with these
        /// letters but running on does not match. A keyword followed by a newline or tab is not
        /// matched either.
        /// </summary>
        private static readonly List<string> UnwantedContentList = new List<string>
            {
                "DELETE ",
                "DROP ",
                "CREATE ",
                "INSERT ",
                "UPDATE ",
                "ALTER "
            };

        /// <summary>
        /// Determines whether the name of this view denotes an AV Query
        /// by naming convention.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>True if the view name denotes an AV query; otherwise, false.</returns>
        public static bool IsAvQuery(this View view)
            {
            // The "AV" prefix check is case-sensitive and culture-sensitive because no
            // StringComparison is passed.
            return view.Name.StartsWith("AV");
            }

        /// <summary>
        /// Determines if the logic behind the AV Query includes
        /// SQL that is not wanted, i.e. DDL and DML.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>True if the logic contains unwanted content.</returns>
        public static bool HasUnwantedContent(this View view)
            { 
            // Matching ignores case, and a keyword anywhere in the text counts, including inside
            // comments or string literals. A null QueryOriginal throws.
            return UnwantedContentList.Any(x => view.QueryOriginal.IndexOf(x, System.StringComparison.OrdinalIgnoreCase) >= 0);
            }
        }
    }
