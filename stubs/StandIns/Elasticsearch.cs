// Stand-in for an Elasticsearch 7 node (127.0.0.1:9200): indices with aliases, documents held in memory,
// _create/_doc writes, _delete_by_query and _search (bool, term, match, range; sort, from/size, terms aggregation).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace StandIns
{
    public static class Elasticsearch
    {
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, JsonObject>> Indices = new ConcurrentDictionary<string, ConcurrentDictionary<string, JsonObject>>();
        private static readonly ConcurrentDictionary<string, string> Aliases = new ConcurrentDictionary<string, string>();

        public static void Map(WebApplication app)
        {
            var es = app.MapGroup("").RequireHost("*:9200");
            es.AddEndpointFilter(async (context, next) =>
            {
                context.HttpContext.Response.Headers["X-Elastic-Product"] = "Elasticsearch";
                return await next(context);
            });

            es.MapGet("/", () => Results.Json(new { name = "standin", cluster_name = "docking", version = new { number = "7.17.5", build_flavor = "default" }, tagline = "You Know, for Search" }));

            es.MapMethods("/{index}", new[] { "HEAD" }, (string index) => Resolve(index).Any() ? Results.Ok() : Results.NotFound());

            es.MapPut("/{index}", async (string index, HttpRequest request) =>
            {
                var body = await Body(request);
                if (Indices.ContainsKey(index) || Aliases.ContainsKey(index))
                {
                    return Error(400, "resource_already_exists_exception", $"index [{index}] already exists");
                }

                var aliases = (body?["aliases"] as JsonObject)?.Select(a => a.Key).ToList() ?? new List<string>();
                if (aliases.Contains(index) || aliases.Any(Indices.ContainsKey))
                {
                    return Error(400, "invalid_alias_name_exception", $"Invalid alias name [{index}]: an index or data stream exists with the same name as the alias");
                }

                Indices[index] = new ConcurrentDictionary<string, JsonObject>();
                aliases.ForEach(alias => Aliases[alias] = index);
                return Results.Json(new { acknowledged = true, shards_acknowledged = true, index });
            });

            es.MapPut("/{index}/_create/{id}", async (string index, string id, HttpRequest request) =>
            {
                var docs = Writable(index);
                return docs.TryAdd(id, (JsonObject)await Body(request))
                    ? Results.Json(Written(index, id, "created"), statusCode: 201)
                    : Error(409, "version_conflict_engine_exception", $"[{id}]: version conflict, document already exists");
            });

            es.MapMethods("/{index}/_doc/{id}", new[] { "PUT", "POST" }, async (string index, string id, HttpRequest request) =>
            {
                var docs = Writable(index);
                var created = !docs.ContainsKey(id);
                docs[id] = (JsonObject)await Body(request);
                return Results.Json(Written(index, id, created ? "created" : "updated"), statusCode: created ? 201 : 200);
            });

            es.MapPost("/{index}/_delete_by_query", async (string index, HttpRequest request) =>
            {
                var query = (await Body(request))?["query"];
                var deleted = 0;
                foreach (var docs in Resolve(index))
                {
                    foreach (var doc in docs.Where(d => Matches(query, d.Value)).ToList())
                    {
                        deleted += docs.TryRemove(doc.Key, out _) ? 1 : 0;
                    }
                }

                return Results.Json(new { took = 1, timed_out = false, total = deleted, deleted, batches = 1, failures = Array.Empty<object>() });
            });

            es.MapPost("/{index}/_search", async (string index, HttpRequest request) =>
            {
                var body = await Body(request) ?? new JsonObject();
                var indices = Resolve(index).ToList();
                if (indices.Count == 0)
                {
                    return Error(404, "index_not_found_exception", $"no such index [{index}]");
                }

                var hits = indices.SelectMany(docs => docs.Select(d => (Index: Indices.First(i => i.Value == docs).Key, Id: d.Key, Source: d.Value)))
                    .Where(d => Matches(body["query"], d.Source)).ToList();
                var sorts = (body["sort"] as JsonArray)?.Select(Sort).ToList() ?? new List<(string Field, bool Descending)>();
                IOrderedEnumerable<(string Index, string Id, JsonObject Source)> ordered = null;
                foreach (var (field, descending) in sorts)
                {
                    Func<(string Index, string Id, JsonObject Source), object> key = d => Comparable(Field(d.Source, field));
                    ordered = ordered == null
                        ? (descending ? hits.OrderByDescending(key, Comparer) : hits.OrderBy(key, Comparer))
                        : (descending ? ordered.ThenByDescending(key, Comparer) : ordered.ThenBy(key, Comparer));
                }

                var from = (int?)body["from"] ?? 0;
                var size = (int?)body["size"] ?? 10;
                var page = (ordered ?? (IEnumerable<(string Index, string Id, JsonObject Source)>)hits).Skip(from).Take(size).Select(d => new JsonObject
                {
                    ["_index"] = d.Index,
                    ["_type"] = "_doc",
                    ["_id"] = d.Id,
                    ["_score"] = 1.0,
                    ["_source"] = d.Source.DeepClone(),
                    ["sort"] = new JsonArray(sorts.Select(s => Field(d.Source, s.Field)?.DeepClone()).ToArray())
                });
                var result = new JsonObject
                {
                    ["took"] = 1,
                    ["timed_out"] = false,
                    ["_shards"] = new JsonObject { ["total"] = 1, ["successful"] = 1, ["skipped"] = 0, ["failed"] = 0 },
                    ["hits"] = new JsonObject
                    {
                        ["total"] = new JsonObject { ["value"] = hits.Count, ["relation"] = "eq" },
                        ["max_score"] = 1.0,
                        ["hits"] = new JsonArray(page.ToArray<JsonNode>())
                    }
                };
                if ((body["aggs"] ?? body["aggregations"]) is JsonObject aggs)
                {
                    var typed = request.Query["typed_keys"] == "true";
                    var aggregations = new JsonObject();
                    foreach (var (name, agg) in aggs)
                    {
                        var field = Unkeyword((string)agg["terms"]?["field"]);
                        var buckets = hits.Select(h => Field(h.Source, field)).Where(v => v != null)
                            .GroupBy(v => v.ToJsonString()).Select(g => (Key: g.First(), Count: g.Count()))
                            .OrderByDescending(b => b.Count).Take((int?)agg["terms"]?["size"] ?? 10).ToList();
                        var prefix = buckets.Any() && buckets[0].Key.GetValueKind() == JsonValueKind.Number ? "lterms" : "sterms";
                        aggregations[typed ? prefix + "#" + name : name] = new JsonObject
                        {
                            ["doc_count_error_upper_bound"] = 0,
                            ["sum_other_doc_count"] = 0,
                            ["buckets"] = new JsonArray(buckets.Select(b => (JsonNode)new JsonObject { ["key"] = b.Key.DeepClone(), ["doc_count"] = b.Count }).ToArray())
                        };
                    }

                    result["aggregations"] = aggregations;
                }

                return Results.Text(result.ToJsonString(), "application/json");
            });
        }

        private static readonly Comparer<object> Comparer = Comparer<object>.Create((a, b) => a == null ? (b == null ? 0 : -1) : b == null ? 1
            : a is double x && b is double y ? x.CompareTo(y) : string.CompareOrdinal(a.ToString(), b.ToString()));

        private static async Task<JsonNode> Body(HttpRequest request)
        {
            using var reader = new System.IO.StreamReader(request.Body);
            var text = await reader.ReadToEndAsync();
            return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
        }

        private static IResult Error(int status, string type, string reason) =>
            Results.Json(new { error = new { root_cause = new[] { new { type, reason } }, type, reason }, status }, statusCode: status);

        private static object Written(string index, string id, string result) =>
            new { _index = Aliases.TryGetValue(index, out var real) ? real : index, _type = "_doc", _id = id, _version = 1, result, _shards = new { total = 1, successful = 1, failed = 0 }, _seq_no = 0, _primary_term = 1 };

        /// <summary>
        /// 索引名或别名对应的索引
        /// </summary>
        private static IEnumerable<ConcurrentDictionary<string, JsonObject>> Resolve(string name)
        {
            return name.Split(',').SelectMany(n => Indices.TryGetValue(n, out var docs) ? new[] { docs }
                : Aliases.TryGetValue(n, out var index) && Indices.TryGetValue(index, out docs) ? new[] { docs } : Array.Empty<ConcurrentDictionary<string, JsonObject>>());
        }

        /// <summary>
        /// 写入时索引不存在则自动创建（与 ES 的 action.auto_create_index 相同）
        /// </summary>
        private static ConcurrentDictionary<string, JsonObject> Writable(string name) =>
            Resolve(name).FirstOrDefault() ?? Indices.GetOrAdd(name, _ => new ConcurrentDictionary<string, JsonObject>());

        private static (string Field, bool Descending) Sort(JsonNode sort)
        {
            if (sort is JsonValue)
            {
                return ((string)sort, false);
            }

            var (field, spec) = sort.AsObject().First();
            var order = spec is JsonObject options ? (string)options["order"] : (string)spec;
            return (Unkeyword(field), order == "desc");
        }

        private static string Unkeyword(string field) => field?.EndsWith(".keyword") == true ? field[..^8] : field;

        private static JsonNode Field(JsonObject source, string field)
        {
            JsonNode node = source;
            foreach (var part in field.Split('.'))
            {
                node = (node as JsonObject)?[part];
            }

            return node;
        }

        private static object Comparable(JsonNode value)
        {
            return value == null ? null : value.GetValueKind() == JsonValueKind.Number ? value.GetValue<double>() : (object)value.ToString();
        }

        private static bool Matches(JsonNode query, JsonObject doc)
        {
            if (query is not JsonObject q || q.Count == 0)
            {
                return true;
            }

            var (kind, spec) = q.First();
            switch (kind)
            {
                case "bool":
                    var must = Clauses(spec["must"]).Concat(Clauses(spec["filter"])).ToList();
                    var should = Clauses(spec["should"]).ToList();
                    var minimum = (int?)spec["minimum_should_match"] ?? (must.Count == 0 && should.Count > 0 ? 1 : 0);
                    return must.All(c => Matches(c, doc)) && !Clauses(spec["must_not"]).Any(c => Matches(c, doc)) && should.Count(c => Matches(c, doc)) >= minimum;
                case "term":
                case "match":
                case "range":
                    var (field, condition) = spec.AsObject().First(p => p.Key != "boost");
                    var value = Field(doc, Unkeyword(field));
                    return kind switch
                    {
                        "term" => Same(value, condition is JsonObject t ? t["value"] : condition),
                        "match" => Words(condition is JsonObject m ? m["query"] : condition).Any(w => value?.ToString().Contains(w, StringComparison.OrdinalIgnoreCase) == true),
                        _ => InRange(value, condition.AsObject())
                    };
                default:
                    throw new InvalidOperationException("unsupported query " + kind);
            }
        }

        private static IEnumerable<JsonNode> Clauses(JsonNode node) => node is JsonArray array ? array : node == null ? Enumerable.Empty<JsonNode>() : new[] { node };

        private static IEnumerable<string> Words(JsonNode text) => text.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries);

        private static bool Same(JsonNode value, JsonNode expected)
        {
            return value != null && expected != null && Comparer.Compare(Comparable(value), Comparable(expected)) == 0
                || value is JsonValue v && expected is JsonValue e && v.ToString() == e.ToString();
        }

        private static bool InRange(JsonNode value, JsonObject bounds)
        {
            if (value == null)
            {
                return false;
            }

            var actual = Comparable(value);
            foreach (var (op, bound) in bounds)
            {
                var limit = bound.GetValueKind() == JsonValueKind.Number || actual is not double ? Comparable(bound)
                    : double.Parse(bound.ToString(), CultureInfo.InvariantCulture);
                var compare = Comparer.Compare(actual, limit);
                var ok = op switch { "gt" => compare > 0, "gte" => compare >= 0, "lt" => compare < 0, "lte" => compare <= 0, _ => true };
                if (!ok)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
