// Stand-in for the Wawi's assembly CYLATRO.Database: its SQL Server database, here a SQLite file
// named by the setting USAGEDATA_DB and created from src/Repository/tWartungsDaten.sql. SQL in
// SQL Server's dialect is mapped to SQLite where the two differ.
using CYLATRO.Database.Entities.Dbo;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace CYLATRO.Database
{
    /// <summary>
    /// Liefert Verbindungen zur Datenbank
    /// </summary>
    public class DbConnectionManager
    {
        public static DbConnectionManager Current { get; } = new DbConnectionManager();

        /// <summary>
        /// Öffnet eine Verbindung; eine neue Datei erhält das Schema.
        /// </summary>
        public DbConnection GetDbConnection()
        {
            var file = Environment.GetEnvironmentVariable("USAGEDATA_DB") ?? "usagedata.db";
            var isNew = !File.Exists(file);
            var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file }.ToString());
            connection.Open();
            if (isNew)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = DatabaseConnection.ToSqlite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Repository", "tWartungsDaten.sql")));
                    command.ExecuteNonQuery();
                }
            }
            return connection;
        }
    }

    /// <summary>
    /// Eine Sitzung auf der Datenbank
    /// </summary>
    public interface IDatabaseConnection
    {
        /// <summary>
        /// Erzeugt einen Befehl in der Sitzung aus SQL im Dialekt des SQL Servers.
        /// </summary>
        DbCommand CreateCommand(string sql);
    }

    /// <summary>
    /// Verbindung zur Datenbank; ein Batch ist eine Transaktion, beim Dispose übernommen.
    /// </summary>
    public class DatabaseConnection : IDatabaseConnection, IDisposable
    {
        private readonly DbConnection _connection;

        private readonly bool _ownsConnection;

        private readonly DbTransaction _transaction;

        public DatabaseConnection(DbConnection connection, bool ownsConnection) : this(connection, ownsConnection, null)
        {
        }

        private DatabaseConnection(DbConnection connection, bool ownsConnection, DbTransaction transaction)
        {
            _connection = connection;
            _ownsConnection = ownsConnection;
            _transaction = transaction;
        }

        public DatabaseConnection BeginBatch() => new DatabaseConnection(_connection, false, _connection.BeginTransaction());

        public DbCommand CreateCommand(string sql)
        {
            var command = _connection.CreateCommand();
            command.Transaction = _transaction;
            command.CommandText = ToSqlite(sql);
            return command;
        }

        public void Dispose()
        {
            _transaction?.Commit();
            _transaction?.Dispose();
            if (_ownsConnection)
            {
                _connection.Dispose();
            }
        }

        internal static string ToSqlite(string sql)
        {
            sql = sql.Replace("dbo.", "").Replace("GETDATE()", "datetime('now', 'localtime')");
            sql = Regex.Replace(sql, @"\bISNULL\(", "IFNULL(", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"\bCONVERT\(\s*date\s*,", "date(", RegexOptions.IgnoreCase);
        }
    }
}

namespace CYLATRO.Database.Extensions
{
    /// <summary>
    /// Datenzugriff einer Sitzung, für die Tabelle dbo.tWartungsDaten
    /// </summary>
    public static class DatabaseConnectionExtensions
    {
        private const string Columns = "kWartungsDaten, cKatalog, cInhalt, dWartungsDatenTag";

        /// <summary>
        /// Fügt die Einträge ein oder ersetzt die mit derselben Id.
        /// </summary>
        public static void CreateOrUpdate(this IDatabaseConnection session, IEnumerable<WartungsDatenEntity> entities)
        {
            foreach (var entity in entities)
            {
                using (var command = session.CreateCommand($"INSERT OR REPLACE INTO tWartungsDaten ({Columns}) VALUES ($id, $katalog, $inhalt, $tag)"))
                {
                    AddParameter(command, "$id", entity.Id);
                    AddParameter(command, "$katalog", entity.Katalog);
                    AddParameter(command, "$inhalt", entity.Inhalt);
                    // A DATE column keeps the day only.
                    AddParameter(command, "$tag", entity.NutzungsTag.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    command.ExecuteNonQuery();
                }
            }
        }

        public static async Task<IList<T>> FindAllWhereAsync<T>(this IDatabaseConnection session, string where) where T : WartungsDatenEntity
        {
            var result = new List<T>();
            using (var command = session.CreateCommand($"SELECT {Columns} FROM dbo.tWartungsDaten WHERE {where}"))
            using (var reader = await command.ExecuteReaderAsync())
            {
                while (await reader.ReadAsync())
                {
                    result.Add((T)new WartungsDatenEntity(reader.GetInt32(0), reader.GetString(1), reader.GetString(2), reader.GetDateTime(3)));
                }
            }
            return result;
        }

        public static async Task<T> ExecuteScalarAsync<T>(this IDatabaseConnection session, string sql)
        {
            using (var command = session.CreateCommand(sql))
            {
                return (T)Convert.ChangeType(await command.ExecuteScalarAsync(), typeof(T), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Löscht die Einträge anhand ihrer Ids.
        /// </summary>
        public static async Task DeleteAsync(this IDatabaseConnection session, IEnumerable<WartungsDatenEntity> entities)
        {
            foreach (var entity in entities)
            {
                using (var command = session.CreateCommand("DELETE FROM tWartungsDaten WHERE kWartungsDaten = $id"))
                {
                    AddParameter(command, "$id", entity.Id);
                    await command.ExecuteNonQueryAsync();
                }
            }
        }

        private static void AddParameter(DbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }
    }
}

namespace CYLATRO.Database.Entities.Dbo
{
    /// <summary>
    /// Eine Zeile der Tabelle dbo.tWartungsDaten
    /// </summary>
    public class WartungsDatenEntity
    {
        public WartungsDatenEntity(int id, string katalog, string inhalt, DateTime nutzungsTag)
        {
            Id = id;
            Katalog = katalog;
            Inhalt = inhalt;
            NutzungsTag = nutzungsTag;
        }

        public int Id { get; }

        public string Katalog { get; }

        public string Inhalt { get; }

        public DateTime NutzungsTag { get; }
    }
}
