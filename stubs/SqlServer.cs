// A stand-in for SQL Server that runs T-SQL on SQLite.
namespace Stubs {
    using System.Text.RegularExpressions;
    using Microsoft.Data.Sqlite;

    public class SqlServer : SqliteConnection {
        /// <summary>
        /// Unlike SQL Server, which runs T-SQL as written, this stub rewrites each pattern in turn.
        /// After the rewrite, OFFSET paging without ORDER BY succeeds here, although SQL Server
        /// would reject it.
        /// </summary>
        private static readonly string[] rewrites = {
            @"if exists \(.*\)\s*drop table", "drop table if exists",
            @"\[int\] IDENTITY\(1,1\)", "integer primary key",
            @"\(max\)|,(?=\s*\))", "",
            @"(?s)top \(([^)]*)\)(.*)", "$2 limit $1",
            @"offset (\S+) rows fetch next (\S+) rows only", "limit $2 offset $1",
        };

        public override SqliteCommand CreateCommand() => new Command { Connection = this };

        private class Command : SqliteCommand {
            public override SqliteTransaction Transaction => ((SqlServer)Connection).Transaction;

            public override string CommandText {
                get => base.CommandText;
                // CommandText reads back the rewritten text, while SqlCommand returns exactly the
                // text that was set.
                set {
                    for (var i = 0; i < rewrites.Length; i += 2) {
                        value = Regex.Replace(value, rewrites[i], rewrites[i + 1]);
                    }
                    base.CommandText = value;
                }
            }
        }
    }
}
