/*
 * Entity for a stored query with its key, test id and description.
 */
#region

#endregion

namespace Prinonia.Entities
{
	public class TestQuery
	{
		public virtual int QueryKey { get; set; }
		public virtual string TestId { get; set;}
		public virtual string Description { get; set; }
		public virtual string Query { get; set; }
	}
}
