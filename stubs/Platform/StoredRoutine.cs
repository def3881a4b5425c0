// Stand-in of the host platform (not STOR's code): calls of PostgreSQL procedures and functions by name, with the
// callers' parameters matched to the routine's arguments (as read from pg_proc), used by ExecStoredProcedureProcess and
// by SqlLogFile for stored-procedure commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Npgsql;

namespace GEst.Common.Database
{
    /// <summary>
    /// Calls a stored routine. The name may carry a schema ("stor.sp_CalcRemains"); names are matched without regard
    /// to case, as PostgreSQL folds unquoted names. A caller's parameter ("@UserID", "InvoiceId") goes to the argument
    /// of the same name (also p_name, _name, in_name, pname), cast to the argument's type; where the names do not match
    /// the arguments, the values go in the order given. A procedure is called with CALL (its OUT arguments as NULL), a
    /// function with SELECT * FROM.
    /// </summary>
    internal static class StoredRoutine
    {
        internal sealed class Argument
        {
            public string Name;
            public string Type;
            /// <summary>i (in), o (out), b (inout), v (variadic), t (table column).</summary>
            public char Mode;
            public bool IsInput => Mode == 'i' || Mode == 'b' || Mode == 'v';
        }

        internal sealed class Routine
        {
            public string Schema;
            public string Name;
            public bool IsProcedure;
            public int Defaults;
            public List<Argument> Arguments = new List<Argument>();
            public IEnumerable<Argument> Inputs => Arguments.Where(a => a.IsInput);
            public string QualifiedName => Quote(Schema) + "." + Quote(Name);
        }

        /// <summary>The statement and its parameters for a call of the routine with these values.</summary>
        internal sealed class Call
        {
            public string Sql;
            public Dictionary<string, object> Parameters = new Dictionary<string, object>();
            /// <summary>The callers' parameter names by the routine's argument names (for output values).</summary>
            public Dictionary<string, string> Outputs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Calls the routine inside the thread's open transaction (Db), returning the rows it gives back.</summary>
        public static List<Dictionary<string, object>> Run(string name, IDictionary parameters)
        {
            var values = new List<KeyValuePair<string, object>>();
            if (parameters != null)
                foreach (DictionaryEntry e in parameters)
                    values.Add(new KeyValuePair<string, object>(Convert.ToString(e.Key), e.Value));
            var routine = Find(name, values.Select(v => v.Key).ToList(), (sql, p) => Db.Query(sql, p));
            var call = Build(name, routine, values);
            return Db.Query(call.Sql, call.Parameters);
        }

        /// <summary>
        /// Runs a command whose CommandType is StoredProcedure on its own connection and transaction, then sets the
        /// routine's output values into its Output/InputOutput/ReturnValue parameters.
        /// </summary>
        public static int Execute(IDbCommand command)
        {
            var npgsql = command as NpgsqlCommand ?? throw new NotSupportedException("Only PostgreSQL commands are supported.");
            var inputs = npgsql.Parameters.Cast<NpgsqlParameter>()
                .Where(p => p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput)
                .Select(p => new KeyValuePair<string, object>(p.ParameterName, p.Value)).ToList();
            var names = npgsql.Parameters.Cast<NpgsqlParameter>().Where(p => p.Direction != ParameterDirection.ReturnValue)
                .Select(p => p.ParameterName).ToList();
            var routine = Find(npgsql.CommandText, names, (sql, p) => Query(npgsql, sql, p));
            var call = Build(npgsql.CommandText, routine, inputs);
            List<Dictionary<string, object>> rows;
            int affected;
            using (var run = new NpgsqlCommand(call.Sql, npgsql.Connection, npgsql.Transaction) { CommandTimeout = npgsql.CommandTimeout })
            {
                foreach (var p in call.Parameters)
                    run.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                rows = Read(run, out affected);
            }
            var row = rows.FirstOrDefault();
            if (row != null)
                foreach (NpgsqlParameter p in npgsql.Parameters)
                {
                    if (p.Direction == ParameterDirection.Input) continue;
                    var column = p.Direction == ParameterDirection.ReturnValue
                        ? row.Keys.FirstOrDefault()
                        : row.Keys.FirstOrDefault(k => Matches(k, p.ParameterName));
                    if (column != null)
                        p.Value = row[column] ?? DBNull.Value;
                }
            return affected;
        }

        private static List<Dictionary<string, object>> Query(NpgsqlCommand owner, string sql, IDictionary<string, object> parameters)
        {
            using (var command = new NpgsqlCommand(sql, owner.Connection, owner.Transaction))
            {
                foreach (var p in parameters)
                    command.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                return Read(command, out _);
            }
        }

        private static List<Dictionary<string, object>> Read(NpgsqlCommand command, out int affected)
        {
            var rows = new List<Dictionary<string, object>>();
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new Dictionary<string, object>();
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i).ToLowerInvariant()] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    rows.Add(row);
                }
                affected = reader.RecordsAffected;
            }
            return rows;
        }

        /// <summary>The routine of that name whose input arguments fit the given parameter names best; null if there is none.</summary>
        internal static Routine Find(string qualifiedName, IList<string> given,
            Func<string, IDictionary<string, object>, List<Dictionary<string, object>>> query)
        {
            var (schema, name) = Split(qualifiedName);
            var parameters = new Dictionary<string, object> { ["name"] = name };
            string schemaCondition;
            if (schema == null)
                schemaCondition = "n.nspname = ANY (current_schemas(false))";
            else
            {
                schemaCondition = "lower(n.nspname) = lower(@schema)";
                parameters["schema"] = schema;
            }
            var rows = query(
                "SELECT n.nspname AS nsp, p.proname AS pro, p.prokind::text AS kind, p.pronargdefaults AS defaults, " +
                "p.proargnames AS names, p.proargmodes::text[] AS modes, " +
                "ARRAY(SELECT format_type(t.oid, NULL) FROM unnest(coalesce(p.proallargtypes, p.proargtypes::oid[])) WITH ORDINALITY AS u(oid, i) " +
                "JOIN pg_type t ON t.oid = u.oid ORDER BY u.i) AS types " +
                $"FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace WHERE lower(p.proname) = lower(@name) AND {schemaCondition} " +
                "AND p.prokind IN ('f', 'p')",
                parameters);
            var routines = rows.Select(r =>
            {
                var routine = new Routine
                {
                    Schema = (string)r["nsp"],
                    Name = (string)r["pro"],
                    IsProcedure = (string)r["kind"] == "p",
                    Defaults = Convert.ToInt32(r["defaults"]),
                };
                var types = (string[])r["types"];
                var names = r["names"] as string[];
                var modes = r["modes"] as string[];
                for (int i = 0; i < types.Length; i++)
                    routine.Arguments.Add(new Argument
                    {
                        Type = types[i],
                        Name = names != null && i < names.Length && names[i] != "" ? names[i] : null,
                        Mode = modes != null && i < modes.Length ? modes[i][0] : 'i',
                    });
                return routine;
            }).ToList();
            if (routines.Count == 0)
                return null;
            // Exact spelling first, then the one whose arguments take every given name, then the one that can take as
            // many values as given.
            return routines
                .OrderByDescending(r => r.Name == name && (schema == null || r.Schema == schema))
                .ThenByDescending(r => given.All(g => r.Arguments.Any(a => a.Name != null && Matches(a.Name, g))))
                .ThenByDescending(r => r.Inputs.Count() >= given.Count && r.Inputs.Count() - r.Defaults <= given.Count)
                .First();
        }

        /// <summary>The SQL of the call: CALL for a procedure, SELECT * FROM for a function.</summary>
        internal static Call Build(string qualifiedName, Routine routine, IList<KeyValuePair<string, object>> values)
        {
            var call = new Call();
            var args = new List<string>();
            if (routine == null)
            {
                // No such routine in the catalog: call it as named, by position, and let PostgreSQL report the error.
                for (int i = 0; i < values.Count; i++)
                {
                    args.Add("@p" + i);
                    call.Parameters["p" + i] = values[i].Value;
                }
                call.Sql = $"CALL {qualifiedName}({string.Join(", ", args)})";
                return call;
            }
            var inputs = routine.Inputs.ToList();
            bool named = values.All(v => inputs.Any(a => a.Name != null && Matches(a.Name, v.Key)));
            if (named)
            {
                int i = 0;
                foreach (var a in routine.Arguments)
                {
                    if (a.IsInput)
                    {
                        var match = values.Where(v => Matches(a.Name, v.Key)).ToList();
                        if (match.Count == 0) continue;
                        args.Add($"{Quote(a.Name)} => @p{i}::{a.Type}");
                        call.Parameters["p" + i++] = match[0].Value;
                    }
                    else if (routine.IsProcedure && a.Mode == 'o')
                        args.Add($"{Quote(a.Name)} => NULL::{a.Type}");
                }
            }
            else
            {
                // By position; once the values run out, the remaining inputs keep their defaults and a procedure's
                // remaining OUT arguments are named (positions after a skipped argument cannot be given).
                int given = 0, i = 0;
                bool positional = true;
                foreach (var a in routine.Arguments)
                {
                    if (a.IsInput)
                    {
                        if (positional && given < values.Count)
                        {
                            args.Add($"@p{i}::{a.Type}");
                            call.Parameters["p" + i++] = values[given++].Value;
                        }
                        else
                            positional = false;
                    }
                    else if (routine.IsProcedure && a.Mode == 'o')
                    {
                        if (positional)
                            args.Add($"NULL::{a.Type}");
                        else if (a.Name != null)
                            args.Add($"{Quote(a.Name)} => NULL::{a.Type}");
                    }
                }
            }
            call.Sql = routine.IsProcedure
                ? $"CALL {routine.QualifiedName}({string.Join(", ", args)})"
                : $"SELECT * FROM {routine.QualifiedName}({string.Join(", ", args)})";
            return call;
        }

        /// <summary>Whether a caller's parameter name ("@Id", ":id", "Id") names the routine's argument (id, p_id, _id ...).</summary>
        internal static bool Matches(string argument, string parameter)
        {
            if (argument == null || parameter == null) return false;
            var a = argument.ToLowerInvariant();
            var p = parameter.TrimStart('@', ':', '?').ToLowerInvariant();
            return a == p || a == "p_" + p || a == "_" + p || a == "in_" + p || a == "p" + p;
        }

        private static (string schema, string name) Split(string qualifiedName)
        {
            var text = qualifiedName.Trim();
            int dot = text.LastIndexOf('.');
            return dot < 0 ? (null, Unquote(text)) : (Unquote(text.Substring(0, dot)), Unquote(text.Substring(dot + 1)));
        }

        private static string Unquote(string identifier) =>
            identifier.Length > 1 && identifier[0] == '"' && identifier[identifier.Length - 1] == '"'
                ? identifier.Substring(1, identifier.Length - 2).Replace("\"\"", "\"")
                : identifier;

        internal static string Quote(string identifier) => "\"" + identifier.Replace("\"", "\"\"") + "\"";
    }
}
