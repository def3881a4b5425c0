// Stand-in of the host platform (not STOR's code): persistence in PostgreSQL, one table per entity (a subtype's
// table holds its own attributes under the same key as its base's), values always passed as parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using GEst.Common.Collections;
using GEst.Common.Fields;
using GEst.Description;
using Npgsql;

namespace GEst.Common.Database
{
    /// <summary>The database connection: one transaction per thread while one is open, else a connection per call.</summary>
    public static class Db
    {
        [ThreadStatic] private static NpgsqlConnection connection;
        [ThreadStatic] private static NpgsqlTransaction transaction;
        [ThreadStatic] private static int depth;

        public static string ConnectionString { get; set; }

        /// <summary>The transaction open on this thread, if any.</summary>
        public static NpgsqlTransaction CurrentTransaction => transaction;

        /// <summary>Opens a transaction (or joins the open one); it commits when the outermost one is completed and disposed.</summary>
        public static TransactionScope Transaction() => new TransactionScope();

        public sealed class TransactionScope : IDisposable
        {
            private bool completed, disposed;
            private readonly bool outer;

            internal TransactionScope()
            {
                outer = depth++ == 0;
                if (outer)
                {
                    connection = new NpgsqlConnection(ConnectionString);
                    connection.Open();
                    transaction = connection.BeginTransaction();
                }
            }

            public void Complete() => completed = true;

            public void Dispose()
            {
                if (disposed) return;
                disposed = true;
                depth--;
                if (!completed && !outer && transaction != null)
                {
                    transaction.Rollback();
                    transaction = null;
                }
                if (!outer) return;
                try
                {
                    if (transaction != null)
                    {
                        if (completed) transaction.Commit(); else transaction.Rollback();
                    }
                }
                finally
                {
                    connection.Dispose();
                    connection = null;
                    transaction = null;
                }
            }
        }

        private static T Run<T>(string sql, IDictionary<string, object> parameters, Func<NpgsqlCommand, T> action)
        {
            var own = connection == null ? new NpgsqlConnection(ConnectionString) : null;
            try
            {
                own?.Open();
                using (var command = new NpgsqlCommand(sql, own ?? connection, own == null ? transaction : null))
                {
                    foreach (var p in parameters ?? new Dictionary<string, object>())
                        command.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                    return action(command);
                }
            }
            finally
            {
                own?.Dispose();
            }
        }

        public static int Execute(string sql, IDictionary<string, object> parameters = null) => Run(sql, parameters, c => c.ExecuteNonQuery());

        public static object Scalar(string sql, IDictionary<string, object> parameters = null) => Run(sql, parameters, c => c.ExecuteScalar());

        /// <summary>The rows of a query, each by lower-cased column name.</summary>
        public static List<Dictionary<string, object>> Query(string sql, IDictionary<string, object> parameters = null) => Run(sql, parameters, c =>
        {
            var rows = new List<Dictionary<string, object>>();
            using (var reader = c.ExecuteReader())
                while (reader.Read())
                {
                    var row = new Dictionary<string, object>();
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i).ToLowerInvariant()] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    rows.Add(row);
                }
            return rows;
        });
    }

    /// <summary>Reads and writes objects to their tables.</summary>
    public static class Persistence
    {
        /// <summary>FROM item of an entity (an alias follows it): its table, or its base's table joined with its own.</summary>
        public static string Source(IObjectDescription od)
        {
            var tables = ((ObjectDescription)od).Chain().Select(d => d.Table).ToList();
            return tables.Count == 1 ? tables[0] : $"(SELECT * FROM {string.Join(" JOIN ", tables.Select((t, i) => i == 0 ? t : $"{t} USING ({od.Key.ToLowerInvariant()})"))})";
        }

        public static Dictionary<string, object> Load(IObjectDescription od, object key) =>
            Db.Query($"SELECT * FROM {Source(od)} s WHERE {od.Key.ToLowerInvariant()} = @key", new Dictionary<string, object> { ["key"] = key }).FirstOrDefault();

        public static List<object> Keys(IObjectDescription od, string backLink, object ownerKey) =>
            Db.Query($"SELECT {od.Key.ToLowerInvariant()} AS k FROM {Source(od)} s WHERE {backLink.ToLowerInvariant()} = @owner",
                new Dictionary<string, object> { ["owner"] = ownerKey }).Select(r => r["k"]).ToList();

        /// <summary>The keys of the rows of an entity (subtypes included) that meet the condition.</summary>
        public static List<object> Select(IObjectDescription od, GEst.Expression.ILexem condition, int top = 0,
            IEnumerable<(GEst.Expression.ILexem lexem, bool descending)> orderBy = null)
        {
            var context = new GEst.Expression.SqlContext();
            var alias = context.Push(od);
            var where = condition is GEst.Expression.Condition c ? c.ToSql(context) : "TRUE";
            var order = orderBy == null || !orderBy.Any() ? "" : " ORDER BY " + string.Join(", ", orderBy.Select(o => context.Operand(o.lexem) + (o.descending ? " DESC" : "")));
            var sql = $"SELECT {alias}.{od.Key.ToLowerInvariant()} AS k FROM {Source(od)} {alias} WHERE {where}{order}{(top > 0 ? " LIMIT " + top : "")}";
            return Db.Query(sql, context.Parameters).Select(r => r["k"]).ToList();
        }

        /// <summary>
        /// Inserts or updates the object and, within the same transaction, its changed and removed children;
        /// beforeWrite is given each object (this one and those written with it) before it is written.
        /// </summary>
        /// <returns>The objects written, each with true where it was inserted.</returns>
        public static List<(BaseObject, bool)> Save(BaseObject bo, Action<BaseObject> beforeWrite = null)
        {
            var written = new List<(BaseObject, bool)>();
            using (var tx = Db.Transaction())
            {
                Write(bo, written, beforeWrite);
                tx.Complete();
            }
            return written;
        }

        private static void Write(BaseObject bo, List<(BaseObject, bool)> written, Action<BaseObject> beforeWrite)
        {
            // Written once, though it may be reached again (a new object set in a link of its own child).
            if (written.Any(w => ReferenceEquals(w.Item1, bo)))
                return;
            if (bo.IsNew || bo.IsDirty)
            {
                beforeWrite?.Invoke(bo);
                written.Add((bo, bo.IsNew));
                // A new object with an Int key (no Guid made for it) takes the next number of its root table.
                if (bo.IsNew && bo.PrimaryKey == null && bo.Description.GetAttribute(bo.Description.Key).Type == "Int")
                {
                    var root = ((ObjectDescription)bo.Description).Chain().First(o => o.Base == null);
                    bo.Fields[bo.Description.Key].Value = Convert.ToInt32(Db.Scalar($"SELECT coalesce(max({bo.Description.Key.ToLowerInvariant()}), 0) + 1 FROM {root.Table}"));
                }
                foreach (var od in ((ObjectDescription)bo.Description).Chain())
                    WriteRow(bo, od, bo.IsNew);
            }
            // A part set in a reverse link (an object made with this one that links back to it), or changed through it
            // (a form's box at a path through the link), or a new object set in a link (not the one being written), is
            // written with it.
            foreach (var part in bo.Fields.OfType<LinkField>().Where(f => f.WasEdited && (f.Attribute.BackLink != null || f.Value is BaseObject o && o.IsNew)
                             || f.Attribute.BackLink != null && f.Linked != null && f.Linked.IsModified())
                         .Select(f => f.Value).OfType<BaseObject>().ToList())
                Write(part, written, beforeWrite);
            foreach (var list in bo.Fields.OfType<ChildList>().Where(l => l.Loaded))
            {
                foreach (var removed in list.Removed.ToList())
                    Delete(removed);
                list.Removed.Clear();
                foreach (BaseObject child in list)
                    Write(child, written, beforeWrite);
            }
            bo.Saved();
        }

        /// <summary>
        /// Inserts the object's own columns of one table of its chain, or updates them; gives the rows the statement
        /// touched, or -1 where an update had no column to write.
        /// </summary>
        public static int WriteRow(BaseObject bo, IObjectDescription od, bool insert)
        {
            var values = od.OwnAttributes.Where(a => a.Stored && a.Name != bo.Description.Key)
                .ToDictionary(a => a.Column, a => bo.Fields[a.Name].StoredValue);
            if (od.Base == null && !od.IsView)
                values["objecttype"] = bo.DataName;
            var columns = values.Keys.ToList();
            values["key"] = bo.PrimaryKey;
            var keyColumn = bo.Description.Key.ToLowerInvariant();
            if (insert)
                return Db.Execute($"INSERT INTO {od.Table} ({string.Join(", ", new[] { keyColumn }.Concat(columns))}) VALUES ({string.Join(", ", new[] { "@key" }.Concat(columns.Select(c => "@" + c)))})", values);
            return columns.Count == 0 ? -1 : Db.Execute($"UPDATE {od.Table} SET {string.Join(", ", columns.Select(c => c + " = @" + c))} WHERE {keyColumn} = @key", values);
        }

        public static void Delete(BaseObject bo)
        {
            using (var tx = Db.Transaction())
            {
                if (!bo.IsNew)
                    foreach (var od in ((ObjectDescription)bo.Description).Chain().Reverse())
                        Db.Execute($"DELETE FROM {od.Table} WHERE {bo.Description.Key.ToLowerInvariant()} = @key", new Dictionary<string, object> { ["key"] = bo.PrimaryKey });
                tx.Complete();
            }
            bo.IsDeleted = true;
            bo.Apartment?.Forget(bo);
        }
    }
}
