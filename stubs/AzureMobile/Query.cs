// Stand-in for the LINQ table queries of Microsoft.WindowsAzure.MobileServices: one query shape
// run either over the local store (in memory) or against the service as an OData request.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace Microsoft.WindowsAzure.MobileServices
{
    public interface IMobileServiceTableQuery<T>
    {
        IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);
        IMobileServiceTableQuery<U> Select<U>(Expression<Func<T, U>> selector);
        IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector);
        IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector);
        IMobileServiceTableQuery<T> Skip(int count);
        IMobileServiceTableQuery<T> Take(int count);
        IMobileServiceTableQuery<T> IncludeTotalCount();
        Task<List<T>> ToListAsync();
        Task<IEnumerable<T>> ToEnumerableAsync();
    }

    public interface IQueryResultEnumerable<out T> : IEnumerable<T>
    {
        long TotalCount { get; }
    }

    internal sealed class QueryResultEnumerable<T> : IQueryResultEnumerable<T>
    {
        private readonly List<T> _items;
        public QueryResultEnumerable(List<T> items, long totalCount) { _items = items; TotalCount = totalCount; }
        public long TotalCount { get; }
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>What a query asks for, on the entity type of its table.</summary>
    internal sealed class QueryDescription
    {
        public Type EntityType;
        public List<LambdaExpression> Filters = new List<LambdaExpression>();
        public List<(LambdaExpression Key, bool Descending)> Orderings = new List<(LambdaExpression, bool)>();
        public int? Skip, Take;
        public bool IncludeTotalCount;
        public LambdaExpression Projection;

        public QueryDescription Clone() => new QueryDescription
        {
            EntityType = EntityType, Filters = Filters.ToList(), Orderings = Orderings.ToList(),
            Skip = Skip, Take = Take, IncludeTotalCount = IncludeTotalCount, Projection = Projection
        };

        /// <summary>Filters, orders and pages entities in memory; returns the rows and the filtered count.</summary>
        public (List<object> Items, long Count) Apply(IEnumerable<object> entities)
        {
            var rows = entities;
            foreach (var filter in Filters)
            {
                var compiled = filter.Compile();
                rows = rows.Where(r => Matches(compiled, r)).ToList();
            }
            var list = rows.ToList();
            long count = list.Count;
            IOrderedEnumerable<object> ordered = null;
            foreach (var (key, descending) in Orderings)
            {
                var compiled = key.Compile();
                Func<object, object> keyOf = r => compiled.DynamicInvoke(r);
                ordered = ordered == null
                    ? (descending ? list.OrderByDescending(keyOf) : list.OrderBy(keyOf))
                    : (descending ? ordered.ThenByDescending(keyOf) : ordered.ThenBy(keyOf));
            }
            IEnumerable<object> result = ordered ?? (IEnumerable<object>)list;
            if (Skip.HasValue) result = result.Skip(Skip.Value);
            if (Take.HasValue) result = result.Take(Take.Value);
            return (Project(result).ToList(), count);
        }

        /// <summary>As in the store's SQL, a null member (tolower of a null column) matches nothing.</summary>
        private static bool Matches(Delegate filter, object row)
        {
            try { return (bool)filter.DynamicInvoke(row); }
            catch (TargetInvocationException e) when (e.InnerException is NullReferenceException) { return false; }
        }

        public IEnumerable<object> Project(IEnumerable<object> rows)
        {
            if (Projection == null) return rows;
            var compiled = Projection.Compile();
            return rows.Select(r => compiled.DynamicInvoke(r));
        }

        /// <summary>The OData query string the service receives ($filter, $orderby, $skip, $top, $inlinecount).</summary>
        public string ToODataQuery(string extraFilter = null, int? skip = null, int? take = null)
        {
            var parts = new List<string>();
            var filters = Filters.Select(f => ODataWriter.Write(f)).ToList();
            if (extraFilter != null) filters.Add(extraFilter);
            if (filters.Count > 0) parts.Add("$filter=" + Uri.EscapeDataString(string.Join(" and ", filters)));
            if (Orderings.Count > 0)
                parts.Add("$orderby=" + Uri.EscapeDataString(string.Join(",", Orderings.Select(o => ODataWriter.Write(o.Key) + (o.Descending ? " desc" : "")))));
            if ((skip ?? Skip).HasValue) parts.Add("$skip=" + (skip ?? Skip).Value);
            if ((take ?? Take).HasValue) parts.Add("$top=" + (take ?? Take).Value);
            if (IncludeTotalCount) parts.Add("$inlinecount=allpages");
            return string.Join("&", parts);
        }
    }

    internal sealed class MobileServiceTableQuery<T> : IMobileServiceTableQuery<T>
    {
        internal readonly QueryDescription Description;
        internal readonly Func<QueryDescription, Task<(List<object> Items, long Count)>> Run;

        internal MobileServiceTableQuery(QueryDescription description, Func<QueryDescription, Task<(List<object>, long)>> run)
        {
            Description = description;
            Run = run;
        }

        private MobileServiceTableQuery<T> With(Action<QueryDescription> change)
        {
            var d = Description.Clone();
            change(d);
            return new MobileServiceTableQuery<T>(d, Run);
        }

        public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate) => With(d => d.Filters.Add(predicate));
        public IMobileServiceTableQuery<U> Select<U>(Expression<Func<T, U>> selector)
        {
            var d = Description.Clone();
            d.Projection = selector;
            return new MobileServiceTableQuery<U>(d, Run);
        }
        public IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector) => With(d => d.Orderings.Add((keySelector, false)));
        public IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector) => With(d => d.Orderings.Add((keySelector, true)));
        public IMobileServiceTableQuery<T> Skip(int count) => With(d => d.Skip = count);
        public IMobileServiceTableQuery<T> Take(int count) => With(d => d.Take = count);
        public IMobileServiceTableQuery<T> IncludeTotalCount() => With(d => d.IncludeTotalCount = true);

        public async Task<List<T>> ToListAsync() => (await Run(Description).ConfigureAwait(false)).Items.Cast<T>().ToList();

        public async Task<IEnumerable<T>> ToEnumerableAsync()
        {
            var (items, count) = await Run(Description).ConfigureAwait(false);
            return new QueryResultEnumerable<T>(items.Cast<T>().ToList(), count);
        }
    }

    /// <summary>Writes a LINQ predicate or key selector as an OData expression.</summary>
    internal static class ODataWriter
    {
        public static string Write(LambdaExpression lambda) => Visit(lambda.Body, lambda.Parameters[0], true);

        private static string Visit(Expression e, ParameterExpression p, bool predicate = false)
        {
            if (predicate && e.Type == typeof(bool) && e is MemberExpression && UsesParameter(e, p))
                return "(" + Visit(e, p) + " eq true)";
            switch (e)
            {
                case BinaryExpression b:
                    string op;
                    switch (b.NodeType)
                    {
                        case ExpressionType.AndAlso: op = "and"; break;
                        case ExpressionType.OrElse: op = "or"; break;
                        case ExpressionType.Equal: op = "eq"; break;
                        case ExpressionType.NotEqual: op = "ne"; break;
                        case ExpressionType.GreaterThan: op = "gt"; break;
                        case ExpressionType.GreaterThanOrEqual: op = "ge"; break;
                        case ExpressionType.LessThan: op = "lt"; break;
                        case ExpressionType.LessThanOrEqual: op = "le"; break;
                        default: throw new NotSupportedException("Operator " + b.NodeType + " is not supported in a table query.");
                    }
                    bool logical = op == "and" || op == "or";
                    return "(" + Visit(b.Left, p, logical) + " " + op + " " + Visit(b.Right, p, logical) + ")";
                case UnaryExpression u when u.NodeType == ExpressionType.Not:
                    return "not(" + Visit(u.Operand, p, true) + ")";
                case UnaryExpression u when (u.NodeType == ExpressionType.Convert || u.NodeType == ExpressionType.ConvertChecked) && UsesParameter(u, p):
                    return Visit(u.Operand, p, predicate);
                case MemberExpression m when UsesParameter(m, p):
                    var name = SystemPropertyResolver.JsonName(m.Member);
                    return m.Expression == p ? name : Visit(m.Expression, p) + "/" + name;
                case MethodCallExpression c when c.Object != null && UsesParameter(c, p) && c.Arguments.Count == 0
                                              && (c.Method.Name == "ToLower" || c.Method.Name == "ToUpper" || c.Method.Name == "Trim"):
                    return c.Method.Name.ToLowerInvariant() + "(" + Visit(c.Object, p) + ")";
                default:
                    if (UsesParameter(e, p))
                        throw new NotSupportedException("Expression '" + e + "' is not supported in a table query.");
                    return Literal(Expression.Lambda(e).Compile().DynamicInvoke());
            }
        }

        private static bool UsesParameter(Expression e, ParameterExpression p)
        {
            var finder = new ParameterFinder(p);
            finder.Visit(e);
            return finder.Found;
        }

        private sealed class ParameterFinder : ExpressionVisitor
        {
            private readonly ParameterExpression _p;
            public bool Found;
            public ParameterFinder(ParameterExpression p) { _p = p; }
            protected override Expression VisitParameter(ParameterExpression node)
            {
                if (node == _p) Found = true;
                return node;
            }
        }

        internal static string Literal(object value)
        {
            switch (value)
            {
                case null: return "null";
                case string s: return "'" + s.Replace("'", "''") + "'";
                case bool b: return b ? "true" : "false";
                case Enum en: return Convert.ToInt64(en, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                case DateTime dt: return "datetimeoffset'" + new DateTimeOffset(dt.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(dt, DateTimeKind.Utc) : dt).ToString("o", CultureInfo.InvariantCulture) + "'";
                case DateTimeOffset dto: return "datetimeoffset'" + dto.ToString("o", CultureInfo.InvariantCulture) + "'";
                case Guid g: return "'" + g + "'";
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return "'" + value.ToString().Replace("'", "''") + "'";
            }
        }
    }
}
