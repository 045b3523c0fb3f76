/*
 * Collects query clauses, each tagged Must, Should, MustNot or Filter and optionally skipped by a
 * condition flag. Build then runs every stored lambda against the descriptor given to Create and
 * joins the results with NEST's query operators. Should clauses are ORed into one group that is
 * ANDed with the rest, so their position in the call chain does not matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelteBex.Elasticsearch
{
    /// <summary>
    /// ES 查询构造器
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class QueryBuilder<T> where T : class
    {
        private Nest.QueryContainerDescriptor<T> _descriptor;

        private readonly List<QueryWrapper<T>> _queryWrappers =
            new List<QueryWrapper<T>>();

        QueryBuilder(Nest.QueryContainerDescriptor<T> descriptor)
        {
            this._descriptor = descriptor;
        }

        public static QueryBuilder<T> Create(Nest.QueryContainerDescriptor<T> descriptor)
        {
            return new QueryBuilder<T>(descriptor);
        }

        public Nest.QueryContainer Build()
        {
            // With no clauses the result is null rather than an empty bool query.
            if (!this._queryWrappers.Any())
            {
                return null;
            }

            Nest.QueryContainer container = null;
            Nest.QueryContainer should = null;

            foreach (var queryWrapper in this._queryWrappers)
            {
                // Relies on NEST's operators: && joins into a bool must and returns the other side
                // when one side is null, ! wraps a clause as must_not, and unary + wraps it as
                // filter. Should falls to the default case and leaves container untouched.
                container = queryWrapper.QueryType switch
                {
                    QueryType.Must => container && queryWrapper.Query(this._descriptor),
                    QueryType.MustNot => container && !queryWrapper.Query(this._descriptor),
                    QueryType.Filter => container && +queryWrapper.Query(this._descriptor),
                    _ => container
                };
                // Should 之间相或，整体再与 Must 等条件相与
                should = queryWrapper.QueryType == QueryType.Should ? should || queryWrapper.Query(this._descriptor) : should;
            }

            // Example: Must(a), Should(b), Should(c) gives a AND (b OR c). With only Should(b) the
            // result is b alone, so a lone Should clause must match.
            return container && should;
        }

        /// <summary>
        /// Passing false as condition skips the clause, so optional clauses can be chained without
        /// if statements. Should, MustNot and Filter follow the same rule.
        /// </summary>
        public QueryBuilder<T> Must(Func<Nest.QueryContainerDescriptor<T>, Nest.QueryContainer> query, bool condition = true)
        {
            if (!condition)
            {
                return this;
            }

            this._queryWrappers.Add(QueryWrapper<T>.Create(QueryType.Must, query));
            return this;
        }

        public QueryBuilder<T> Should(Func<Nest.QueryContainerDescriptor<T>, Nest.QueryContainer> query, bool condition = true)
        {
            if (!condition)
            {
                return this;
            }

            this._queryWrappers.Add(QueryWrapper<T>.Create(QueryType.Should, query));
            return this;
        }

        public QueryBuilder<T> MustNot(Func<Nest.QueryContainerDescriptor<T>, Nest.QueryContainer> query, bool condition = true)
        {
            if (!condition)
            {
                return this;
            }

            this._queryWrappers.Add(QueryWrapper<T>.Create(QueryType.MustNot, query));
            return this;
        }

        public QueryBuilder<T> Filter(Func<Nest.QueryContainerDescriptor<T>, Nest.QueryContainer> queryContainer, bool condition = true)
        {
            if (!condition)
            {
                return this;
            }

            this._queryWrappers.Add(QueryWrapper<T>.Create(QueryType.Filter, queryContainer));
            return this;
        }
    }

    internal class QueryWrapper<T> where T : class
    {
        public QueryType QueryType { get; set; }

        /// <summary>
        /// Invoked only inside Build, once for each Build call.
        /// </summary>
        public Func<Nest.QueryContainerDescriptor<T>, Nest.QueryContainer> Query { get; set; }

        private QueryWrapper(QueryType queryType, Func<Nest.QueryContainerDescriptor<T>, Nest.QueryContainer> query)
        {
            this.QueryType = queryType;
            this.Query = query;
        }

        public static QueryWrapper<T> Create(QueryType queryType, Func<Nest.QueryContainerDescriptor<T>, Nest.QueryContainer> query)
        {
            return new QueryWrapper<T>(queryType, query);
        }
    }

    public enum QueryType
    {
        Must,
        Should,
        MustNot,
        Filter,
    }
}
