// Stand-in of the host platform (not STOR's code): the server-side helpers STOR's server components call: the base
// of process handlers, the open transaction of the running process (ServerProcessor), the command factory (Parser),
// logged command execution (SqlLogFile), tracing (TraceWrapper) and per-key locks (Locker<T>).
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Npgsql;

namespace GEst.Server.Processing
{
    /// <summary>A server component that prepares and executes the processes its GetProcessKeys name.</summary>
    public abstract class BaseHandler : GEst.Common.BaseComponent
    {
    }

    /// <summary>The server's view of the process being run.</summary>
    public static class ServerProcessor
    {
        /// <summary>
        /// The database transaction the current process runs in (the one Db.Transaction() opened on this thread),
        /// with a token that is never cancelled (the stand-in does not cancel running processes).
        /// </summary>
        public static IDbTransaction GetTransaction(out CancellationToken cancellationToken)
        {
            cancellationToken = CancellationToken.None;
            var transaction = GEst.Common.Database.Db.CurrentTransaction;
            if (transaction == null || transaction.Connection == null)
                throw new InvalidOperationException("No database transaction is open for the current process.");
            return transaction;
        }
    }
}

namespace GEst.Parsing
{
    /// <summary>Makes the commands and parameters of the platform's database (PostgreSQL).</summary>
    public class Parser
    {
        public static Parser Current { get; } = new Parser();

        /// <summary>A new command; the caller sets its connection, transaction and text.</summary>
        public IDbCommand GetCommand() => new NpgsqlCommand();

        /// <summary>A parameter with that name and value (null is sent as NULL).</summary>
        public IDbDataParameter CreateParameter(string name, object value) =>
            new NpgsqlParameter(name, value ?? DBNull.Value);
    }
}

namespace GEst.LogFile
{
    /// <summary>What a logged command does.</summary>
    public enum SqlCommandType { Select, Insert, Update, Delete, Execute }

    /// <summary>Runs database commands and writes each one, with its duration or its error, to the trace.</summary>
    public static class SqlLogFile
    {
        /// <summary>
        /// Runs the command and returns the number of rows it affected. A stored procedure command (CommandType
        /// StoredProcedure, CommandText the routine's name) is called by its parameters' names, and the routine's
        /// output values are set into the Output/InputOutput parameters.
        /// </summary>
        public static int ExecuteAndLog(IDbCommand command, SqlCommandType type, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var watch = Stopwatch.StartNew();
            try
            {
                using (cancellationToken.Register(() => { try { command.Cancel(); } catch (Exception) { } }))
                {
                    int result = command.CommandType == CommandType.StoredProcedure
                        ? GEst.Common.Database.StoredRoutine.Execute(command)
                        : command.ExecuteNonQuery();
                    GEst.Common.TraceWrapper.WriteLine($"SQL {type} ({watch.ElapsedMilliseconds} ms): {command.CommandText}");
                    return result;
                }
            }
            catch (Exception ex)
            {
                GEst.Common.TraceWrapper.WriteLine($"SQL {type} failed ({watch.ElapsedMilliseconds} ms): {command.CommandText}: {ex.Message}");
                throw;
            }
        }
    }
}

namespace GEst.Common
{
    /// <summary>The platform's trace: each line with its time, to the System.Diagnostics trace and to standard error.</summary>
    public static class TraceWrapper
    {
        private static readonly object sync = new object();

        public static void WriteLine(string message)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{Thread.CurrentThread.ManagedThreadId}] {message}";
            lock (sync)
            {
                Trace.WriteLine(line);
                Console.Error.WriteLine(line);
            }
        }
    }
}

namespace GEst.Threading
{
    /// <summary>
    /// Locks by key: Wait(key) blocks while another thread holds that key, then holds it; Set(key) releases it.
    /// The thread that holds a key may take it again (it is then released by as many Set calls). Set(key, hold)
    /// releases the key but keeps other waiters out for that long, which spaces out work under one key.
    /// </summary>
    public class Locker<T>
    {
        private sealed class Entry
        {
            public Thread Owner;
            public int Count;
            public int Waiting;
            public DateTime FreeAt;
        }

        private readonly object sync = new object();
        private readonly Dictionary<T, Entry> entries;

        public Locker() : this(null) { }

        public Locker(IEqualityComparer<T> comparer)
        {
            entries = new Dictionary<T, Entry>(comparer ?? EqualityComparer<T>.Default);
        }

        /// <summary>Takes the lock of the key, waiting while another thread holds it; returns the key.</summary>
        public T Wait(T key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            var me = Thread.CurrentThread;
            lock (sync)
            {
                if (!entries.TryGetValue(key, out var entry))
                    entries[key] = entry = new Entry();
                if (entry.Owner == me)
                {
                    entry.Count++;
                    return key;
                }
                entry.Waiting++;
                try
                {
                    while (true)
                    {
                        if (entry.Owner == null)
                        {
                            var rest = entry.FreeAt - DateTime.UtcNow;
                            if (rest <= TimeSpan.Zero)
                                break;
                            Monitor.Wait(sync, rest);
                        }
                        else
                            Monitor.Wait(sync);
                    }
                }
                finally
                {
                    entry.Waiting--;
                }
                entry.Owner = me;
                entry.Count = 1;
                return key;
            }
        }

        /// <summary>Releases the lock of the key.</summary>
        public void Set(T key) => Set(key, TimeSpan.Zero);

        /// <summary>Releases the lock of the key; the next Wait on it goes on only once hold has passed.</summary>
        public void Set(T key, TimeSpan hold)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (sync)
            {
                if (!entries.TryGetValue(key, out var entry) || entry.Owner == null)
                    throw new SynchronizationLockException($"The key {key} is not locked.");
                if (--entry.Count > 0)
                    return;
                entry.Owner = null;
                entry.FreeAt = hold > TimeSpan.Zero ? DateTime.UtcNow + hold : DateTime.MinValue;
                if (entry.Waiting == 0 && hold <= TimeSpan.Zero)
                    entries.Remove(key);
                Monitor.PulseAll(sync);
            }
        }
    }
}
