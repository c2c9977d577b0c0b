#pragma warning disable EF1001 // SqliteRelationalConnection is EF Core's internal API: see SqliteConnectionWithoutAsyncShims
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Sqlite.Storage.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using PrireRa.CommercialServices.Models;
using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.CommericalServices.SQLiteDataAccess.EntityFramework
{
    using Copter = PrireRa.CommercialServices.Models.Copter;

    /// <summary>
    /// 本地SQLite数据库：无人机、航线、收藏点、机型参数、飞行记录
    /// </summary>
    public class ApplicationDbContext : DbContext
    {
        /// <summary>
        /// 数据库文件，默认在程序目录下
        /// </summary>
        public static string DataSource { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DorreVia.db");

        public DbSet<Copter> Copter { get; set; }

        public DbSet<FlightPlan> FlightPlan { get; set; }

        public DbSet<Waypoint> Waypoint { get; set; }

        public DbSet<DroneParm> DroneParm { get; set; }

        public DbSet<Record> Record { get; set; }

        public void EnsureCreated()
        {
            Database.EnsureCreated();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite($"Data Source={DataSource}")
                .ReplaceService<ISqliteRelationalConnection, SqliteConnectionWithoutAsyncShims>();
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // 飞行指令以FlightActionsStorage保存
            modelBuilder.Entity<FlightPlan>().Ignore(x => x.FlightActions);
            // SQLite compares no DateTimeOffset: the record time is kept as a comparable number, so records are found by time
            modelBuilder.Entity<Record>().Property(x => x.RecordTime).HasConversion(new DateTimeOffsetToBinaryConverter());
        }

        /// <summary>
        /// Microsoft.Data.Sqlite runs its async calls synchronously anyway. Beginning and closing synchronously keeps
        /// EF Core 3.1 off its DbConnection.BeginTransactionAsync/CloseAsync shims, which fail under Mono (its
        /// System.Data returns the framework's ValueTask, the shim expects System.Threading.Tasks.Extensions').
        /// </summary>
        private class SqliteConnectionWithoutAsyncShims : SqliteRelationalConnection
        {
            public SqliteConnectionWithoutAsyncShims(RelationalConnectionDependencies dependencies, IRawSqlCommandBuilder rawSqlCommandBuilder)
                : base(dependencies, rawSqlCommandBuilder)
            {
            }

            public override Task<IDbContextTransaction> BeginTransactionAsync(CancellationToken cancellationToken = default)
                => Task.FromResult(BeginTransaction());

            public override Task<IDbContextTransaction> BeginTransactionAsync(IsolationLevel isolationLevel, CancellationToken cancellationToken = default)
                => Task.FromResult(BeginTransaction(isolationLevel));

            public override Task<bool> CloseAsync()
                => Task.FromResult(Close());
        }
    }
}
