/*
 * Prepares the local SQLite store at startup, and can replace a non-production channel's store
 * with a copy of the production one. UpdateDatabase compares applied migrations with those known
 * to this build. When any are pending, it checks integrity, checkpoints and snapshots the file,
 * prunes old snapshots and migrates. It then imports the older app's file if one sits in a sibling
 * folder. Both public methods turn exceptions into BelrirelError results instead of throwing, and
 * SQLite connection pools are cleared before files are moved, deleted or replaced.
 */
namespace Belrirel.Ui.Shared.Setup;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Results;
using Belrirel.Ui.Data;
using Belrirel.Ui.Data.V2Migration;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Sentry;

/// <summary>
/// Brings the local store up to the schema this build expects at startup, then imports the older
/// app's data if its file is present. Failures come back as a BelrirelError rather than being thrown.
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
    /// Number of newest backup files that PruneOldBackupDatabases keeps; older matches are deleted.
    /// </summary>
    private readonly int _maxBackupFiles = 3;

    /// <summary>
    /// Returns Success even when the older-data import fails, because that failure is only logged.
    /// SQLite, IO and other exceptions become error results, and the context created here is
    /// disposed in the finally block on every path.
    /// </summary>
    public async Task<Result<BelrirelError>> UpdateDatabase()
    {
        LocalDbContext? v3DbContext = null!;
        try
        {
            v3DbContext = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);
            _logger.LogInformation("Local database file: {DbFilePath}", v3DbContext.Database.GetDbConnection().DataSource);
            // Applied migrations come from the database's history table, while GetMigrations lists
            // those compiled into this build, so the difference is exactly what MigrateAsync will
            // run.
            var appliedMigrations = (await v3DbContext.Database.GetAppliedMigrationsAsync().ConfigureAwait(false)).ToList();
            var pendingMigrations = v3DbContext.Database.GetMigrations().Except(appliedMigrations).ToList();

            // Tags later Sentry events with the schema version found before migrating, so an error
            // during migration reports the starting point.
            SetMigrationContext(appliedMigrations.LastOrDefault());

            _logger.LogInformation("Applied migrations: {Count} (current: {Current})", appliedMigrations.Count, appliedMigrations.LastOrDefault() ?? "none");
            _logger.LogInformation("Pending migrations: {Count} (next: {Next})", pendingMigrations.Count, pendingMigrations.FirstOrDefault() ?? "none");

            // Backup before applying migrations if there are pending ones
            if (pendingMigrations.Count > 0)
            {
                // The snapshot and pruning happen only when a migration is about to change the
                // file; with nothing pending the file is left as it is.
                await BackupDatabaseAsync(v3DbContext, GlobalValues.DbFilePath).ConfigureAwait(false);
                PruneOldBackupDatabases();

                await v3DbContext.Database.MigrateAsync().ConfigureAwait(false);
                // Computed rather than re-queried: applied plus pending, so its last entry is the
                // newest migration in this build. With 4 applied and 2 pending the count is 6 and
                // current is the second pending name.
                var appliedAfterMigrationVersion = appliedMigrations.Concat(pendingMigrations).ToList();
                SetMigrationContext(appliedAfterMigrationVersion.LastOrDefault());
                _logger.LogInformation("Applied migrations after migrate: {Count} (current: {Current})", appliedAfterMigrationVersion.Count, appliedAfterMigrationVersion.LastOrDefault() ?? "none");
            }

            // Looks in a BelrirelGTO_Storage folder beside the storage directory, not inside it.
            var v2DbPath = Path.Combine(GlobalValues.StorageDirectory, "..", "BelrirelGTO_Storage", "belrirel_database.db");
            if (File.Exists(v2DbPath))
            {
                // Import runs after migrating so the current schema exists to receive the rows.
                try
                {
                    // The older context is disposed at the end of this block, while v3DbContext
                    // stays open until the finally block.
                    await using var v2Context = await _v2DbContextFactory.CreateDbContextAsync().ConfigureAwait(false);
                    await V2DbMigrator.Migrate(v2Context, v3DbContext, CancellationToken.None).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "An exception occured while migrating from v2 database");
                }
            }

            return Result<BelrirelError>.Success();
        }
        catch (SqliteException sqlex)
        {
            // Closing the connection and clearing every pool releases the handles on the file so
            // ArchiveCorruptDatabase can move it.
            if (v3DbContext != null!)
            {
                await v3DbContext.Database.CloseConnectionAsync().ConfigureAwait(false);
                SqliteConnection.ClearAllPools();
            }

            // Error code 11 takes the archive path; every other SQLite code is mapped to a
            // readable message by GetUserFriendlyMessage.
            if (sqlex.SqliteErrorCode == 11)
            {
                _logger.LogError(sqlex, "Corrupt local database file detected");

                if (ArchiveCorruptDatabase(GlobalValues.DbFilePath))
                {
                    // Still returned as an error even when archiving worked, so the caller learns
                    // the data was set aside.
                    return new BelrirelError("Corrupt local database file was archived and a new one will be created at next launch", null, sqlex);
                }

                return new BelrirelError($"Corrupt local database file at '{GlobalValues.DbFilePath}' could not be archived and must be manually moved or deleted", null, sqlex);
            }

            var friendlyMessage = GetUserFriendlyMessage(sqlex);
            _logger.LogCritical(sqlex, "A Sqlite exception occured while updating the database");
            return new BelrirelError(friendlyMessage, null, sqlex);
        }
        catch (IOException ex)
        {
            _logger.LogCritical(ex, "An IO exception occured while updating the database");
            return new BelrirelError("An IO exception occured while updating the database", null, ex);
        }
        catch (Exception ex)
        {
            _logger.LogCritical(ex, "A system exception occured while updating the database");
            return new BelrirelError("A system exception occured while updating the database", null, ex);
        }
        finally
        {
            if (v3DbContext != null!)
                await v3DbContext.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Refuses when the audience is production, when source and target paths match ignoring case,
    /// or when the production file is missing. Otherwise it deletes the target and its WAL and
    /// shared-memory files, copies production over with SQLite's backup API, and migrates the copy.
    /// </summary>
    public async Task<Result<BelrirelError>> SeedFromProductionAsync()
    {
        if (ReleaseAudienceExtensions.IsProduction(GlobalValues.DbAudience))
        {
            return new BelrirelError("Seeding from production is only available on non-stable channels.", null, null);
        }

        var source = GlobalValues.ProdDbFilePath;
        var target = GlobalValues.DbFilePath;

        if (string.Equals(source, target, StringComparison.OrdinalIgnoreCase))
        {
            return new BelrirelError("The current channel already uses the production database.", null, null);
        }

        if (!File.Exists(source))
        {
            return new BelrirelError($"No production database was found at '{source}'.", null, null);
        }

        try
        {
            // Close any active connections so the existing files can be deleted.
            SqliteConnection.ClearAllPools();
            // The -wal and -shm side files go too, so a stale log is not applied to the freshly
            // copied file.
            DeleteDatabaseFiles(target);

            // Use the backup API to get a WAL-safe, consistent snapshot of prod.
            await using (var sourceConnection = new SqliteConnection($"Data Source={source}"))
            await using (var targetConnection = new SqliteConnection($"Data Source={target}"))
            {
                await sourceConnection.OpenAsync().ConfigureAwait(false);
                await targetConnection.OpenAsync().ConfigureAwait(false);

                sourceConnection.BackupDatabase(targetConnection);
            }

            // Drops the pooled connections used for the copy before the context opens its own.
            SqliteConnection.ClearAllPools();

            // Run any migrations needed to bring the production schema up to the
            // version this build expects.
            await using var dbContext = await _dbContextFactory.CreateDbContextAsync().ConfigureAwait(false);
            await dbContext.Database.MigrateAsync().ConfigureAwait(false);

            _logger.LogInformation("Seeded channel database '{Target}' from production '{Source}'", target, source);
            return Result<BelrirelError>.Success();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to seed channel database from production");
            return new BelrirelError("Failed to seed the database from production.", null, ex);
        }
    }

    /// <summary>
    /// The empty suffix selects the main file itself; companions that do not exist are skipped.
    /// </summary>
    private static void DeleteDatabaseFiles(string dbPath)
    {
        string?[] candidates = ["", "-wal", "-shm"];
        foreach (var candidate in candidates)
        {
            var path = dbPath + candidate;
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }

    /// <summary>
    /// Succeeds without doing anything when the file does not exist. An integrity failure returns
    /// an error before any copy is made, so a corrupt file is never snapshotted. For a file named
    /// local.db the copy is local_backup_&lt;yyyyMMdd_HHmmss&gt;.db in the same folder, using local
    /// time to the second.
    /// </summary>
    private async Task<Result<BelrirelError>> BackupDatabaseAsync(DbContext db, string fullDbFilePath)
    {
        try
        {
            if (!File.Exists(fullDbFilePath)) return Result<BelrirelError>.Success();

            var integrityCheckResult = await CheckDatabaseIntegrityAsync(db).ConfigureAwait(false);
            if (integrityCheckResult.IsError) return integrityCheckResult;

            var connection = (SqliteConnection)db.Database.GetDbConnection();
            await connection.OpenAsync().ConfigureAwait(false);

            // Checkpoint WAL before backup
            using (var command = connection.CreateCommand())
            {
                // TRUNCATE moves all WAL content into the main file and empties the log, so the
                // main file holds every committed change.
                command.CommandText = "PRAGMA wal_checkpoint(TRUNCATE);";
                await command.ExecuteNonQueryAsync().ConfigureAwait(false);
            }

            var fileName = Path.GetFileNameWithoutExtension(fullDbFilePath);
            var dir = Path.GetDirectoryName(fullDbFilePath)!;
            var timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            var backupPath = Path.Combine(dir, $"{fileName}_backup_{timestamp}.db");

            await using var backupConnection = new SqliteConnection($"Data Source={backupPath}");
            await backupConnection.OpenAsync().ConfigureAwait(false);

            // Backup API for a consistent snapshot
            connection.BackupDatabase(backupConnection);
            return Result<BelrirelError>.Success();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "An error occured while backing up the database");
            return new BelrirelError("An error occured while backing up the database", null, ex);
        }
    }

    /// <summary>
    /// integrity_check yields the single row ok when the file is sound and problem descriptions
    /// otherwise; a null or any other first value counts as corrupt.
    /// </summary>
    private async Task<Result<BelrirelError>> CheckDatabaseIntegrityAsync(DbContext db)
    {
        var integrity = await GetPragmaAsync(db, PragmaKind.IntegrityCheck).ConfigureAwait(false);
        if (integrity == null || !integrity.Equals("ok", StringComparison.OrdinalIgnoreCase))
        {
            return new BelrirelError("Database is already corrupt", null, null);
        }

        return Result<BelrirelError>.Success();
    }

    /// <summary>
    /// The fixed-width, year-first timestamp makes a descending name sort put the newest first.
    /// With five matches, the first three are kept and two are deleted; with fewer than three,
    /// nothing is done.
    /// </summary>
    private void PruneOldBackupDatabases()
    {
        var fileName = Path.GetFileNameWithoutExtension(GlobalValues.DbFilePath);
        var dir = GlobalValues.StorageDirectory;
        var files = Directory.GetFiles(dir, fileName + "_backup_*.db");

        if (files.Length < _maxBackupFiles) return;

        // Sort by timestamp descending and skip the N most recent, delete the rest
        foreach (var file in files.OrderByDescending(f => f).Skip(_maxBackupFiles).ToArray())
        {
            File.Delete(file);
        }
    }

    /// <summary>
    /// Renames the file to &lt;name&gt;_corrupt_&lt;timestamp&gt;.db in the same folder and returns
    /// true. A missing file also returns true, since nothing remains to move, and any exception
    /// returns false.
    /// </summary>
    private bool ArchiveCorruptDatabase(string fullDbFilePath)
    {
        try
        {
            if (File.Exists(fullDbFilePath))
            {
                var fileName = Path.GetFileNameWithoutExtension(fullDbFilePath);
                var dir = Path.GetDirectoryName(fullDbFilePath);
                var timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                var corruptPath = Path.Combine(dir!, $"{fileName}_corrupt_{timestamp}.db");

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
    /// Replaces the whole database context on the Sentry scope at each call, so only the latest
    /// value is reported; a null name becomes none.
    /// </summary>
    private static void SetMigrationContext(string? lastApplied)
    {
        SentrySdk.ConfigureScope(s =>
        {
            s.Contexts["database"] = new Dictionary<string, object>
            {
                ["last_applied_migration"] = lastApplied ?? "none"
            };
        });
    }

    private async Task<string?> GetPragmaAsync(DbContext db, PragmaKind kind)
    {
        string pragmaName = kind switch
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
        command.CommandText = $"PRAGMA {pragmaName};";
        var result = await command.ExecuteScalarAsync().ConfigureAwait(false);
        return result?.ToString();
    }

    /// <summary>
    /// Codes not listed fall through to a generic restart message.
    /// </summary>
    private static string GetUserFriendlyMessage(SqliteException ex)
    {
        return ex.SqliteErrorCode switch
        {
            SQLitePCL.raw.SQLITE_CORRUPT => "The database file is corrupted and cannot be opened. A backup may be restored if available.",
            SQLitePCL.raw.SQLITE_NOTADB => "The file is not a valid database. It may have been corrupted or replaced.",
            SQLitePCL.raw.SQLITE_BUSY => "The database is currently in use. Please try again in a moment.",
            SQLitePCL.raw.SQLITE_LOCKED => "The database is temporarily locked. Please try again.",
            SQLitePCL.raw.SQLITE_FULL => "The database operation failed because your disk is full. Please free up space and try again.",
            SQLitePCL.raw.SQLITE_CANTOPEN => "The database file could not be opened. Please check that the application has permission to access its data folder.",
            SQLitePCL.raw.SQLITE_READONLY => "The database is read-only. Please check file permissions or ensure the disk is not write-protected.",
            SQLitePCL.raw.SQLITE_IOERR => "A disk error occurred while accessing the database. Please check your storage device.",
            SQLitePCL.raw.SQLITE_CONSTRAINT => "The operation could not be completed due to a data conflict.",
            SQLitePCL.raw.SQLITE_MISMATCH => "The operation failed due to incompatible data types.",
            _ => "An unexpected database error occurred. Please restart the application.",
        };
    }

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
