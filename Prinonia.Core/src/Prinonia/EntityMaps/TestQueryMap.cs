/*
 * Fluent NHibernate mapping of TestQuery onto the testQueries table; queryKey is the identifier
 * and its values come from the database's native generator.
 */
#region
using Prinonia.Entities;
using Prinonia;
using FluentNHibernate.Mapping;
using NHibernate.Mapping;

#endregion

namespace Prinonia.EntityMaps
{
	public class TestQueryMap : ClassMap<TestQuery>
	{
		public TestQueryMap()
		{
			Id(c => c.QueryKey).Column("queryKey").GeneratedBy.Native();
			Map(c => c.TestId).Column( "testID" );
			Map(c => c.Query).Column( "query" );
			Map(c => c.Description).Column( "desc" );
			Table("testQueries");
		}
	}
}
