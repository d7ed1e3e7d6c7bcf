/*
 * Opens one database connection from a named connection string, using the provider name as the
 * .NET type to create, and keeps a single command that every method reuses. Each query method
 * overwrites that command's text and runs it. Parameters set through the indexer stay on the
 * command for all later queries. Paged reads append an OFFSET/FETCH clause and can first run a
 * count of all matching rows. BeginTransation must be called before Commit.
 */
namespace Core.DB {
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.Common;
    using System.Text.RegularExpressions;

    public class DbHelp {
        private DbCommand command;

        public DbHelp(string name) {
            var setting = ConfigurationManager.ConnectionStrings[name];
            // ProviderName must be a type name that Type.GetType can load, for a DbConnection with
            // a public parameterless constructor.
            var connection = (DbConnection)Activator.CreateInstance(Type.GetType(setting.ProviderName));
            connection.ConnectionString = setting.ConnectionString;
            connection.Open();
            command = connection.CreateCommand();
        }

        public object this[string name] {
            set {
                // Parameters are only ever added or overwritten, never removed, so a value bound
                // for one query is still bound for later ones.
                if (!command.Parameters.Contains(name)) {
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = name;
                    command.Parameters.Add(parameter);
                }
                command.Parameters[name].Value = value;
            }
        }

        public void BeginTransation() => command.Transaction = command.Connection.BeginTransaction();

        public void Commit() => command.Transaction.Commit();

        public void ExecuteNonQuery(string sql) => Command(sql).ExecuteNonQuery();

        public int Count(string sql) => Convert.ToInt32(Command(sql).ExecuteScalar());

        public DataTable ExecuteSql(string sql) => Load(Command(sql).ExecuteReader());

        public DataTable ExecuteSql(string sql, int pageIndex, int pageSize, out int rowCount) => Load(ExecuteReader(sql, pageIndex, pageSize, out rowCount));

        /// <summary>
        /// For example, pageIndex 2 and pageSize 10 skip 20 rows and return the next 10. SQL Server
        /// accepts OFFSET only after an ORDER BY, so sql must end with one.
        /// </summary>
        public DbDataReader ExecuteReader(string sql, int pageIndex, int pageSize) =>
            Command(sql + " offset " + pageIndex * pageSize + " rows fetch next " + pageSize + " rows only").ExecuteReader();

        public DbDataReader ExecuteReader(string sql, int pageIndex, int pageSize, out int rowCount) {
            // The greedy match removes everything from the last "order by" on, because SQL Server
            // rejects ORDER BY in a derived table that has no TOP or OFFSET. For example, "select
            // * from a order by id" becomes "select count(*) from (select * from a ) t".
            rowCount = Count("select count(*) from (" + Regex.Replace(sql, @"(?is)(.*)order\s+by.*", "$1") + ") t");
            return ExecuteReader(sql, pageIndex, pageSize);
        }

        private DbCommand Command(string sql) {
            command.CommandText = sql;
            return command;
        }

        private static DataTable Load(DbDataReader reader) {
            var table = new DataTable();
            table.Load(reader);
            return table;
        }
    }
}
