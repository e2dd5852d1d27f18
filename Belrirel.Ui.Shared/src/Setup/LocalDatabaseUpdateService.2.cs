using Belrirel.Core.Solving;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.V2Migration;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Belrirel.Results;
using Sentry;
using System.Linq;

namespace Belrirel.Ui.Shared.Setup;

/// <summary>
/// The primary constructor parameters are copied into readonly fields. The V2DbContext factory is
/// used only for the import step.
/// </summary>
public class LocalDatabaseUpdateService(
    IDbContextFactory<LocalDbContext> dbContextFactory,
    IDbContextFactory<V2DbContext> v2DbContextFactory,
    ILogger<LocalDatabaseUpdateService> logger) : ILocalDatabaseUpdateService
{
    private readonly IDbContextFactory<LocalDbContext> _dbContextFactory = dbContextFactory;
    private readonly IDbContextFactory<V2DbContext> _v2DbContextFactory = v2DbContextFactory;
    private readonly ILogger<LocalDatabaseUpdateService> _logger = logger;
    /// <summary>
    /// Number of newest backup files that PruneOldBackupDatabases keeps. With 5 matching files, the
    /// 2 oldest are deleted.
    /// </summary>
    private readonly int _maxBackupFiles = 3;

    /// <summary>
    /// Every handled path returns Success or a BelrirelError that carries the caught exception, so
    /// callers check the result rather than catching.
    /// </summary>
    public async Task<Result<BelrirelError>> UpdateDatabase()
    {
        // Declared outside the try so the SqliteException handler can close its connection and the
        // finally block can dispose it. It stays null if creating the context itself fails.
        LocalDbContext? db = null;

        try
        {
            db = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);

            var appliedBeforeMigrations = (await db.Database.GetAppliedMigrationsAsync().ConfigureAwait(false)).ToList();
            // Pending migrations are all known migrations minus the applied ones, in model order.
            // For example, known A,B,C with A,B applied gives [C], so the tag reads B until
            // migrate succeeds.
            var pendingMigrations = db.Database.GetMigrations().Except(appliedBeforeMigrations).ToList();
            SentrySdk.SetTag("db.migration.current", appliedBeforeMigrations.LastOrDefault() ?? "none");
            _logger.LogInformation("Applied migrations: {Count} (current: {Current})", appliedBeforeMigrations.Count, appliedBeforeMigrations.LastOrDefault() ?? "none");
            _logger.LogInformation("Pending migrations: {Count} (next: {Next})", pendingMigrations.Count, pendingMigrations.FirstOrDefault() ?? "none");

            if (pendingMigrations.Count > 0)
            {
                // The backup runs before MigrateAsync so the copy holds the pre-migration schema.
                // Its result is discarded and its errors are already logged, so a failed backup or
                // integrity check does not stop migration.
                _ = await BackupDatabaseAsync(db, GlobalValues.DbFilePath).ConfigureAwait(false);
                // Runs after the backup, so the count includes any file just written that matches
                // the prune pattern.
                PruneOldBackupDatabases();

                await db.Database.MigrateAsync().ConfigureAwait(false);

                // The post-migration list is derived rather than re-queried: applied A,B plus
                // pending C gives A,B,C, with current C.
                var appliedMigrations = appliedBeforeMigrations.Concat(pendingMigrations).ToList();
                SentrySdk.SetTag("db.migration.current", appliedMigrations.LastOrDefault() ?? "none");
                _logger.LogInformation("Applied migrations after migrate: {Count} (current: {Current})", appliedMigrations.Count, appliedMigrations.LastOrDefault() ?? "none");
            }

            // The older app's database is expected at the sibling folder BelrirelGTO_Storage next to
            // StorageDirectory. Its import runs on every startup where that file exists, including
            // after the migrate step.
            if (File.Exists(Path.Combine(Path.Combine(GlobalValues.StorageDirectory, "..", "BelrirelGTO_Storage"), "belrirel_database.db")))
            {
                try
                {
                    // await using disposes the older-schema context when this try block ends,
                    // before seeding starts.
                    await using var v2Db = await _v2DbContextFactory.CreateDbContextAsync().ConfigureAwait(false);
                    // Receives both contexts. Passing CancellationToken.None means this step
                    // cannot be cancelled from here.
                    await V2DbMigrator.Migrate(v2Db, db, CancellationToken.None).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Import failures are logged and swallowed, so seeding still runs and
                    // UpdateDatabase can still return Success.
                    _logger.LogError(ex, "An exception occured while migrating from v2 database");
                }
            }

            // Seeding is called on every run but writes only when no RecalcConfiguration exists
            // yet.
            await SeedDatabase(db).ConfigureAwait(false);

            return Result<BelrirelError>.Success();
        }
        catch (SqliteException ex)
        {
            if (db != null)
            {
                // Closing the context's connection and clearing every pool releases open handles
                // on the database file, which the archive step needs before it can move the file.
                await db.Database.CloseConnectionAsync().ConfigureAwait(false);
                SqliteConnection.ClearAllPools();
            }

            if (ex.SqliteErrorCode == 11) // SQLITE_CORRUPT
            {
                _logger.LogError(ex, "Corrupt local database file detected");
                var archiveSuccessful = ArchiveCorruptDatabase(GlobalValues.DbFilePath);

                // Both outcomes are errors. Only the message differs, depending on whether the
                // rename succeeded.
                return archiveSuccessful
                    ? new BelrirelError("Corrupt local database file was archived and a new one will be created at next launch", innerException: ex)
                    : new BelrirelError($"Corrupt local database file at '{GlobalValues.DbFilePath}' could not be archived and must be manually moved or deleted", innerException: ex);
            }

            // Other SQLite codes, such as SQLITE_BUSY or SQLITE_FULL, get a message chosen by
            // GetUserFriendlyMessage, while the log keeps the full exception.
            var message = GetUserFriendlyMessage(ex);
            _logger.LogCritical(ex, "A Sqlite exception occured while updating the database");
            return new BelrirelError(message, innerException: ex);
        }
        catch (IOException ex)
        {
            // IO and other exceptions get fixed messages. The SqliteException handler has to come
            // before the general Exception handler, since the first matching catch wins.
            _logger.LogCritical(ex, "An IO exception occured while updating the database");
            return new BelrirelError("An IO exception occured while updating the database", innerException: ex);
        }
        catch (Exception ex)
        {
            _logger.LogCritical(ex, "A system exception occured while updating the database");
            return new BelrirelError("A system exception occured while updating the database", innerException: ex);
        }
        finally
        {
            if (db != null)
            {
                // Runs after every return above, including the error returns, so the context is
                // disposed on each path.
                await db.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Copies the live database to a sibling file named name_backup_yyyyMMdd_HHmmss.db through
    /// SQLite's online backup API, but only when the file exists and passes the integrity check. A
    /// missing file counts as success, since there is nothing to copy. An integrity failure returns
    /// that error without writing a copy, and any exception is logged and returned rather than
    /// thrown.
    /// </summary>
    private async Task<Result<BelrirelError>> BackupDatabaseAsync(DbContext db, string fullDbFilePath)
    {
        try
        {
            if (!File.Exists(fullDbFilePath))
            {
                return Result<BelrirelError>.Success();
            }

            var integrityCheckResult = await CheckDatabaseIntegrityAsync(db).ConfigureAwait(false);
            if (integrityCheckResult.IsError)
            {
                return integrityCheckResult;
            }

            // Reuses the context's own connection instead of opening a second one to the same
            // file.
            var connection = (SqliteConnection)db.Database.GetDbConnection();
            await connection.OpenAsync().ConfigureAwait(false);

            using (var command = connection.CreateCommand())
            {
                // A TRUNCATE checkpoint writes pages from the write-ahead log into the main file
                // and empties the log before the copy is taken.
                command.CommandText = "PRAGMA wal_checkpoint(TRUNCATE);";
                _ = await command.ExecuteNonQueryAsync().ConfigureAwait(false);
            }

            var filenameWithoutExtension = Path.GetFileNameWithoutExtension(fullDbFilePath);
            var directory = Path.GetDirectoryName(fullDbFilePath);
            // Local time, formatted so that the file names sort as strings in time order; the
            // descending sort in PruneOldBackupDatabases relies on this.
            var timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            var backupPath = Path.Combine(directory!, $"{filenameWithoutExtension}_backup_{timestamp}.db");

            var backupConnectionString = $"Data Source={backupPath}";
            // Opening a connection to a path that does not exist creates an empty database file
            // there, which BackupDatabase then fills. await using closes the connection when the
            // method returns.
            await using var backupConnection = new SqliteConnection(backupConnectionString);

            await backupConnection.OpenAsync().ConfigureAwait(false);
            connection.BackupDatabase(backupConnection);

            return Result<BelrirelError>.Success();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "An error occured while backing up the database");
            return new BelrirelError("An error occured while backing up the database", innerException: ex);
        }
    }

    private async Task<Result<BelrirelError>> CheckDatabaseIntegrityAsync(DbContext db)
    {
        string? integrityCheck = await GetPragmaAsync(db, PragmaKind.IntegrityCheck).ConfigureAwait(false);

        if (integrityCheck is null || !integrityCheck.Equals("ok", StringComparison.OrdinalIgnoreCase))
        {
            return new BelrirelError("Database is already corrupt");
        }

        return Result<BelrirelError>.Success();
    }

    /// <summary>
    /// Keeps the newest _maxBackupFiles backups in StorageDirectory. Descending string order puts
    /// the latest timestamps first, so Skip leaves only older files to delete. With exactly three
    /// files Skip yields nothing, and with fewer the method returns early. Exceptions from
    /// File.Delete are not caught here and reach UpdateDatabase's handlers.
    /// </summary>
    private void PruneOldBackupDatabases()
    {
        var filePaths = Directory.GetFiles(GlobalValues.StorageDirectory, "lucidpoker_backup_*.db");

        if (filePaths.Length < _maxBackupFiles)
        {
            return;
        }

        var outdatedFilePaths = filePaths.OrderByDescending(f => f).Skip(_maxBackupFiles).ToArray();

        foreach (var filePath in outdatedFilePaths)
        {
            File.Delete(filePath);
        }
    }

    /// <summary>
    /// Renames the file to name_corrupt_yyyyMMdd_HHmmss.db in the same folder. Returns true also
    /// when no file exists, since nothing is then left in the way of a new database, and false only
    /// when the move throws.
    /// </summary>
    private bool ArchiveCorruptDatabase(string fullDbFilePath)
    {
        try
        {
            if (File.Exists(fullDbFilePath))
            {
                var filenameWithoutExtension = Path.GetFileNameWithoutExtension(fullDbFilePath);
                var directory = Path.GetDirectoryName(fullDbFilePath);
                var timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                var corruptPath = Path.Combine(directory!, $"{filenameWithoutExtension}_corrupt_{timestamp}.db");

                File.Move(fullDbFilePath, corruptPath);
                _logger.LogInformation("Corrupt database file at '{FullDbFilePath}' moved to '{CorruptPath}'", fullDbFilePath, corruptPath);
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Corrupt database file could not be archived.");
            return false;
        }
    }

    /// <summary>
    /// Creates one RecalcConfiguration named Default with four template betting configurations when
    /// the table is empty. Any existing row, even one the user made, skips seeding entirely.
    /// </summary>
    private async Task SeedDatabase(LocalDbContext db)
    {
        var recalcConfigurationExists = await db.RecalcConfigurations.AnyAsync().ConfigureAwait(false);

        if (recalcConfigurationExists)
        {
            return;
        }

        // The four templates cover MinSpr–MaxSpr bands of 0–6, 7–10, 11–15 and 16–99999, which
        // follow each other without overlap.
        var bettingConfigurations = new List<UpiBettingConfiguration>(4)
        {
            new()
            {
                IsTemplate = true,
                Name = "<6 SPR",
                MaxSpr = 6,
                MinSpr = 0,
                AddAllinIfLessThanPercentOfPot = 500.0f,
                AllinThresholdCurrentStack = 55.0f,
                AllinThresholdStartingStack = 67.0f,
                BettingCapFlop = 5,
                BettingCapTurn = 5,
                BettingCapRiver = 5,
                IpFlopBetSizes = ["20", "50", "130"],
                IpFlopRaiseSizes = ["1.7m", "2.5m"],
                IpAddAllinFlop = true,
                IpTurnBetSizes = ["20", "50", "130"],
                IpTurnRaiseSizes = ["1.7m", "2.5m"],
                IpAddAllinRiver = true,
                IpRiverBetSizes = ["20", "50", "130"],
                IpRiverRaiseSizes = ["1.7m", "2.5m"],
                IpAddAllinTurn = true,
                OopFlopBetSizes = ["20", "50", "130"],
                OopFlopRaiseSizes = ["1.7m", "2.5m"],
                OopAddAllinFlop = true,
                OopTurnBetSizes = ["20", "50", "130"],
                OopTurnDonkSizes = ["25"],
                OopTurnRaiseSizes = ["1.7m", "2.5m"],
                OopAddAllinTurn = true,
                OopRiverBetSizes = ["20", "50", "130"],
                OopRiverDonkSizes = ["25"],
                OopRiverRaiseSizes = ["1.7m", "2.5m"],
                OopAddAllinRiver = true,
            },
            new()
            {
                IsTemplate = true,
                Name = "7-10 SPR",
                MaxSpr = 10,
                MinSpr = 7,
                AddAllinIfLessThanPercentOfPot = 500.0f,
                AllinThresholdCurrentStack = 55.0f,
                AllinThresholdStartingStack = 67.0f,
                BettingCapFlop = 5,
                BettingCapTurn = 5,
                BettingCapRiver = 5,
                IpFlopBetSizes = ["33", "66", "130"],
                IpFlopRaiseSizes = ["2.2m", "3.3m"],
                IpAddAllinFlop = true,
                IpTurnBetSizes = ["33", "66", "130"],
                IpTurnRaiseSizes = ["2.2m", "3.3m"],
                IpAddAllinRiver = true,
                IpRiverBetSizes = ["33", "66", "130"],
                IpRiverRaiseSizes = ["2.2m", "3.3m"],
                IpAddAllinTurn = true,
                OopFlopBetSizes = ["33", "66", "130"],
                OopFlopRaiseSizes = ["2.2m", "3.3m"],
                OopAddAllinFlop = true,
                OopTurnBetSizes = ["33", "66", "130"],
                OopTurnDonkSizes = ["33"],
                OopTurnRaiseSizes = ["2.2m", "3.3m"],
                OopAddAllinTurn = true,
                OopRiverBetSizes = ["66", "250"],
                OopRiverDonkSizes = ["33"],
                OopRiverRaiseSizes = ["2.2m", "3.3m"],
                OopAddAllinRiver = true,
            },
            new()
            {
                IsTemplate = true,
                Name = "11-15 SPR",
                MaxSpr = 15,
                MinSpr = 11,
                AddAllinIfLessThanPercentOfPot = 500.0f,
                AllinThresholdCurrentStack = 55.0f,
                AllinThresholdStartingStack = 67.0f,
                BettingCapFlop = 5,
                BettingCapTurn = 5,
                BettingCapRiver = 5,
                IpFlopBetSizes = ["33", "66", "130"],
                IpFlopRaiseSizes = ["2.5m", "4m"],
                IpAddAllinFlop = true,
                IpTurnBetSizes = ["40", "80", "150"],
                IpTurnRaiseSizes = ["2.5m", "4m"],
                IpAddAllinRiver = true,
                IpRiverBetSizes = ["40", "80", "150"],
                IpRiverRaiseSizes = ["2.5m", "4m"],
                IpAddAllinTurn = true,
                OopFlopBetSizes = ["33", "66", "130"],
                OopFlopRaiseSizes = ["2.5m", "4m"],
                OopAddAllinFlop = true,
                OopTurnBetSizes = ["40", "80", "150"],
                OopTurnDonkSizes = ["40"],
                OopTurnRaiseSizes = ["2.5m", "4m"],
                OopAddAllinTurn = true,
                OopRiverBetSizes = ["40", "80", "150"],
                OopRiverDonkSizes = ["40"],
                OopRiverRaiseSizes = ["2.5m", "4m"],
                OopAddAllinRiver = true,
            },
            new()
            {
                IsTemplate = true,
                Name = ">16 SPR",
                MaxSpr = 99999,
                MinSpr = 16,
                AddAllinIfLessThanPercentOfPot = 500.0f,
                AllinThresholdCurrentStack = 55.0f,
                AllinThresholdStartingStack = 67.0f,
                BettingCapFlop = 5,
                BettingCapTurn = 5,
                BettingCapRiver = 5,
                IpFlopBetSizes = ["33", "66", "120"],
                IpFlopRaiseSizes = ["2.5m", "4m"],
                IpAddAllinFlop = true,
                IpTurnBetSizes = ["40", "80", "150"],
                IpTurnRaiseSizes = ["2.5m", "4m"],
                IpAddAllinRiver = true,
                IpRiverBetSizes = ["40", "80", "150"],
                IpRiverRaiseSizes = ["2.5m", "4m"],
                IpAddAllinTurn = true,
                OopFlopBetSizes = ["33", "66", "120"],
                OopFlopRaiseSizes = ["2.5m", "4m"],
                OopAddAllinFlop = true,
                OopTurnBetSizes = ["40", "80", "150"],
                OopTurnDonkSizes = ["40"],
                OopTurnRaiseSizes = ["2.5m", "4m"],
                OopAddAllinTurn = true,
                OopRiverBetSizes = ["40", "80", "300"],
                OopRiverDonkSizes = ["40"],
                OopRiverRaiseSizes = ["2.5m", "4m"],
                OopAddAllinRiver = true,
            },
        };

        // Attaching the list to the parent lets a single SaveChangesAsync insert the configuration
        // and its four betting configurations together.
        var recalcConfiguration = new RecalcConfiguration
        {
            Name = "Default",
            BettingConfigurations = bettingConfigurations,
        };

        _ = db.RecalcConfigurations.Add(recalcConfiguration);
        _ = await db.SaveChangesAsync().ConfigureAwait(false);
    }

    private async Task<string?> GetPragmaAsync(DbContext db, PragmaKind kind)
    {
        string pragmaCommand;

        pragmaCommand = kind switch
        {
            PragmaKind.JournalMode => "journal_mode",
            PragmaKind.Synchronous => "synchronous",
            PragmaKind.ForeignKeys => "foreign_keys",
            PragmaKind.CacheSize => "cache_size",
            PragmaKind.PageSize => "page_size",
            PragmaKind.IntegrityCheck => "integrity_check",
            _ => throw new NotSupportedException($"Pragma kind '{kind}' is not supported"),
        };

        var connection = (SqliteConnection)db.Database.GetDbConnection();
        await connection.OpenAsync().ConfigureAwait(false);

        await using var command = connection.CreateCommand();
        command.CommandText = $"PRAGMA {pragmaCommand};";

        var result = await command.ExecuteScalarAsync().ConfigureAwait(false);

        return result?.ToString();
    }

    /// <summary>
    /// Maps the SQLite result code to a message for the user. Codes not listed fall through to the
    /// generic restart message.
    /// </summary>
    private static string GetUserFriendlyMessage(SqliteException ex) => ex.SqliteErrorCode switch
    {
        SQLitePCL.raw.SQLITE_CORRUPT =>
            "The database file is corrupted and cannot be opened. A backup may be restored if available.",

        SQLitePCL.raw.SQLITE_NOTADB =>
            "The file is not a valid database. It may have been corrupted or replaced.",

        SQLitePCL.raw.SQLITE_BUSY =>
            "The database is currently in use. Please try again in a moment.",

        SQLitePCL.raw.SQLITE_LOCKED =>
            "The database is temporarily locked. Please try again.",

        SQLitePCL.raw.SQLITE_FULL =>
            "The database operation failed because your disk is full. Please free up space and try again.",

        SQLitePCL.raw.SQLITE_CANTOPEN =>
            "The database file could not be opened. Please check that the application has permission to access its data folder.",

        SQLitePCL.raw.SQLITE_READONLY =>
            "The database is read-only. Please check file permissions or ensure the disk is not write-protected.",

        SQLitePCL.raw.SQLITE_IOERR =>
            "A disk error occurred while accessing the database. Please check your storage device.",

        SQLitePCL.raw.SQLITE_CONSTRAINT =>
            "The operation could not be completed due to a data conflict.",

        SQLitePCL.raw.SQLITE_MISMATCH =>
            "The operation failed due to incompatible data types.",

        _ =>
            "An unexpected database error occurred. Please restart the application."
    };

    private enum PragmaKind
    {
        JournalMode,
        Synchronous,
        ForeignKeys,
        CacheSize,
        PageSize,
        IntegrityCheck,
    }
}
