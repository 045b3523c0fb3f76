using System.Collections.Generic;
using System.Linq;
using TelteBex.Api;
using TelteBex.Entity;
using TelteBex.Extensions;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// TelteBex.Extensions through its public calls
    /// </summary>
    public class ExtensionsTests
    {
        public class Row
        {
            public string Name { get; set; }

            public int Age { get; set; }
        }

        private static readonly List<Row> Rows = new List<Row>
        {
            new Row { Name = "b", Age = 30 },
            new Row { Name = "a", Age = 30 },
            new Row { Name = "c", Age = 20 },
            new Row { Name = "d", Age = 40 },
        };

        [Fact]
        public void ConditionalsFilterOnlyWhenTheirConditionHoldsAndRangesKeepTheirBounds()
        {
            var conditionals = Conditionals<Row>.And(r => r.Name != "d")
                .And(r => r.Name == "nobody", condition: false)
                .AndObjectRange(r => r.Age, new ValueRange<int> { Min = 20, IncludeMin = false, Max = 30, IncludeMax = true });

            var names = Rows.AsQueryable().Where(conditionals).Select(r => r.Name).OrderBy(n => n).ToList();

            Assert.Equal(new[] { "a", "b" }, names);
            Assert.Equal(4, Rows.AsQueryable().Where(Conditionals<Row>.WithRange(r => r.Age, null)).Count());
        }

        [Fact]
        public void OrderBysSortByEveryKeyInTurn()
        {
            var orderBys = OrderBys<Row>.With(r => r.Age, true).With(r => r.Name, false);

            var names = Rows.AsQueryable().OrderBy(orderBys).Select(r => r.Name).ToList();

            Assert.Equal(new[] { "d", "a", "b", "c" }, names);
        }

        [Fact]
        public void PageResultCarriesThePagingAndMapsTheRows()
        {
            var page = new PagedList<Row> { PageIndex = 2, PageSize = 2, TotalCount = 4, TotalPages = 2, Items = Rows.Skip(2) };

            var result = page.PageResult<Row, string>(r => r.Name);

            Assert.Equal((2, 2, 2, 4), (result.PageNo, result.PageSize, result.TotalPage, result.TotalRows));
            Assert.Equal(new[] { "c", "d" }, result.Rows);
        }

        [Fact]
        public void TryFromJsonRefusesBadJsonWithoutThrowing()
        {
            Assert.True(new Row { Name = "x", Age = 1 }.ToJson().TryFromJson(out Row row));
            Assert.Equal(("x", 1), (row.Name, row.Age));
            Assert.False("{not json".TryFromJson(out Row bad));
            Assert.False("{not json".TryFromJson(out int number));
            Assert.Null(bad);
        }
    }
}
