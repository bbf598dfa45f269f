namespace Telvevio.DomainEntities.TableIndex.Extensions
    {
    /// <summary>
    /// Extensions for annotated entities.
    /// </summary>
    public static class AnnotatedEntityExtensions
        {
        /// <summary>
        /// Determines whether the description length is less than or equal to two characters.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>True if the length is less than or equal to 2; otherwise, false.</returns>
        public static bool HasLackingDescription(this IAnnotatedEntity entity)
            {
            // Descriptions of zero, one or two characters count as lacking; a null Description
            // throws rather than returning true.
            return entity.Description.Length <= 2;
            }
        }
    }
