using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Belrirel.Ui.Data;

#nullable disable

namespace Belrirel.Ui.Data.Migrations
{
    [DbContext(typeof(LocalDbContext))]
    [Migration("20250708212151_Remove1AppendedToForeignKeys")]
    partial class Remove1AppendedToForeignKeys
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "9.0.5");

            modelBuilder.Entity("Belrirel.Core.Drills.Models.DrillConfiguration", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreatedOn")
                        .HasColumnType("TEXT");

                    b.Property<int>("EndPoint")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ForcedNodeId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int?>("HeroPosition")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsForcingRecalcRivers")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsForcingRecalcTurns")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<Guid>("PokerSimId")
                        .HasColumnType("TEXT");

                    b.PrimitiveCollection<string>("PreflopHands")
                        .HasColumnType("TEXT");

                    b.Property<int>("PreflopOrPostflop")
                        .HasColumnType("INTEGER");

                    b.Property<Guid?>("RecalcConfigurationId")
                        .HasColumnType("TEXT");

                    b.Property<Guid>("SimLibraryId")
                        .HasColumnType("TEXT");

                    b.Property<int>("SimStorageLocation")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("UpdatedOn")
                        .HasColumnType("TEXT");

                    b.Property<int?>("VillainPosition")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("DrillConfigs", (string)null);
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<float>("AntePercent")
                        .HasColumnType("REAL");

                    b.Property<Guid?>("PreflopSimInfoId")
                        .HasColumnType("TEXT");

                    b.Property<float>("Rake")
                        .HasColumnType("REAL");

                    b.Property<float>("RakeCap")
                        .HasColumnType("REAL");

                    b.Property<string>("RakeName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("SimLibraryId")
                        .HasColumnType("TEXT");

                    b.PrimitiveCollection<string>("StartingStacksInBb")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("StorageLocation")
                        .HasColumnType("INTEGER");

                    b.Property<int>("StraddleType")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TableSize")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("PreflopSimInfoId")
                        .IsUnique();

                    b.HasIndex("SimLibraryId");

                    b.ToTable("PokerSims", (string)null);
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PostflopSimInfo", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<float>("Ante")
                        .HasColumnType("REAL");

                    b.Property<float>("BigBlind")
                        .HasColumnType("REAL");

                    b.Property<int>("FileType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Path")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("PokerSimId")
                        .HasColumnType("TEXT");

                    b.Property<int>("Position1")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Position2")
                        .HasColumnType("INTEGER");

                    b.Property<string>("PreflopLine")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<float>("RakeCap")
                        .HasColumnType("REAL");

                    b.Property<float>("RakePercent")
                        .HasColumnType("REAL");

                    b.Property<int>("SaveType")
                        .HasColumnType("INTEGER");

                    b.Property<float>("SmallBlind")
                        .HasColumnType("REAL");

                    b.PrimitiveCollection<string>("StartingStacksInBb")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("StorageLocation")
                        .HasColumnType("INTEGER");

                    b.Property<int>("StraddleType")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TableSize")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("PokerSimId");

                    b.ToTable("PostflopSimInfos", (string)null);
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PreflopSimInfo", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<float>("Ante")
                        .HasColumnType("REAL");

                    b.Property<float>("BigBlind")
                        .HasColumnType("REAL");

                    b.Property<int>("FileType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Path")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<float>("RakeCap")
                        .HasColumnType("REAL");

                    b.Property<float>("RakePercent")
                        .HasColumnType("REAL");

                    b.Property<int>("SaveType")
                        .HasColumnType("INTEGER");

                    b.Property<float>("SmallBlind")
                        .HasColumnType("REAL");

                    b.PrimitiveCollection<string>("StartingStacksInBb")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("StorageLocation")
                        .HasColumnType("INTEGER");

                    b.Property<int>("StraddleType")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TableSize")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("PreflopSimInfos", (string)null);
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.SimLibrary", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<float>("AntePercent")
                        .HasColumnType("REAL");

                    b.Property<string>("Description")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("GameFormatName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int?>("HeroPosition")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ImageUrl")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("PostflopSizeConfigName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("PreflopSizeConfigName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<float>("Rake")
                        .HasColumnType("REAL");

                    b.Property<float>("RakeCap")
                        .HasColumnType("REAL");

                    b.Property<string>("RakeName")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("StorageLocation")
                        .HasColumnType("INTEGER");

                    b.Property<int>("StraddleType")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TableSize")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("SimLibraries", (string)null);
                });

            modelBuilder.Entity("Belrirel.Core.Solving.RecalcConfiguration", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<float>("SizeMergingThreshold")
                        .HasColumnType("REAL");

                    b.HasKey("Id");

                    b.ToTable("RecalcConfigurations", (string)null);
                });

            modelBuilder.Entity("Belrirel.Core.Drills.Models.DrillConfiguration", b =>
                {
                    b.OwnsOne("Belrirel.Core.Shared.Models.FlopFilter", "FlopFilter", b1 =>
                        {
                            b1.Property<Guid>("DrillConfigurationId")
                                .HasColumnType("TEXT");

                            b1.Property<bool>("IncludeMonotone")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IncludePaired")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IncludeRainbow")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IncludeTrips")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IncludeTwoTone")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IncludeUnpaired")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("LowCard")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.Property<int>("MaxMidLowDistance")
                                .HasColumnType("INTEGER");

                            b1.Property<int>("MaxTopMidDistance")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("MidCard")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.Property<string>("Name")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.Property<string>("TopCard")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.HasKey("DrillConfigurationId");

                            b1.ToTable("DrillConfigs");

                            b1.ToJson("FlopFilter");

                            b1.WithOwner()
                                .HasForeignKey("DrillConfigurationId");
                        });

                    b.OwnsOne("Belrirel.Core.Solving.BelrirelSolverOptions", "SolverOptions", b1 =>
                        {
                            b1.Property<Guid>("DrillConfigurationId")
                                .HasColumnType("TEXT");

                            b1.Property<float>("AccuracyRiver")
                                .HasColumnType("REAL");

                            b1.Property<float>("AccuracyTurn")
                                .HasColumnType("REAL");

                            b1.Property<int>("GoSecondsRiver")
                                .HasColumnType("INTEGER");

                            b1.Property<int>("GoSecondsTurn")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("JesolverExePath")
                                .HasColumnType("TEXT");

                            b1.Property<string>("PioSolverExePath")
                                .HasColumnType("TEXT");

                            b1.Property<Guid?>("RecalcConfigurationId")
                                .HasColumnType("TEXT");

                            b1.Property<int>("Threads")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("UseRecalcOnRiver")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("UseRecalcOnTurn")
                                .HasColumnType("INTEGER");

                            b1.HasKey("DrillConfigurationId");

                            b1.ToTable("DrillConfigs");

                            b1.ToJson("SolverOptions");

                            b1.WithOwner()
                                .HasForeignKey("DrillConfigurationId");
                        });

                    b.Navigation("FlopFilter")
                        .IsRequired();

                    b.Navigation("SolverOptions")
                        .IsRequired();
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
                {
                    b.HasOne("Belrirel.Core.Sims.Models.PreflopSimInfo", "PreflopSimInfo")
                        .WithOne()
                        .HasForeignKey("Belrirel.Core.Sims.Models.PokerSim", "PreflopSimInfoId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("Belrirel.Core.Sims.Models.SimLibrary", null)
                        .WithMany("PokerSims")
                        .HasForeignKey("SimLibraryId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("PreflopSimInfo");
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PostflopSimInfo", b =>
                {
                    b.HasOne("Belrirel.Core.Sims.Models.PokerSim", null)
                        .WithMany("PostflopSimInfos")
                        .HasForeignKey("PokerSimId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Belrirel.Core.Solving.RecalcConfiguration", b =>
                {
                    b.OwnsMany("Belrirel.Core.Solving.UpiBettingConfiguration", "BettingConfigurations", b1 =>
                        {
                            b1.Property<Guid>("RecalcConfigurationId")
                                .HasColumnType("TEXT");

                            b1.Property<int>("__synthesizedOrdinal")
                                .ValueGeneratedOnAddOrUpdate()
                                .HasColumnType("INTEGER");

                            b1.Property<float>("AddAllinIfLessThanPercentOfPot")
                                .HasColumnType("REAL");

                            b1.Property<float>("AllinThresholdCurrentStack")
                                .HasColumnType("REAL");

                            b1.Property<float>("AllinThresholdStartingStack")
                                .HasColumnType("REAL");

                            b1.Property<int>("BettingCapFlop")
                                .HasColumnType("INTEGER");

                            b1.Property<int>("BettingCapRiver")
                                .HasColumnType("INTEGER");

                            b1.Property<int>("BettingCapTurn")
                                .HasColumnType("INTEGER");

                            b1.Property<DateTime>("CreatedOn")
                                .HasColumnType("TEXT");

                            b1.Property<Guid>("Id")
                                .HasColumnType("TEXT");

                            b1.Property<bool>("IpAddAllinFlop")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IpAddAllinRiver")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IpAddAllinTurn")
                                .HasColumnType("INTEGER");

                            b1.PrimitiveCollection<string>("IpFlopBetSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.PrimitiveCollection<string>("IpFlopRaiseSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.PrimitiveCollection<string>("IpRiverBetSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.PrimitiveCollection<string>("IpRiverRaiseSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.PrimitiveCollection<string>("IpTurnBetSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.PrimitiveCollection<string>("IpTurnRaiseSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.Property<bool>("IsTemplate")
                                .HasColumnType("INTEGER");

                            b1.Property<int>("MaxSpr")
                                .HasColumnType("INTEGER");

                            b1.Property<int>("MinSpr")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("Name")
                                .HasColumnType("TEXT");

                            b1.Property<bool>("OopAddAllinFlop")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("OopAddAllinRiver")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("OopAddAllinTurn")
                                .HasColumnType("INTEGER");

                            b1.PrimitiveCollection<string>("OopFlopBetSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.PrimitiveCollection<string>("OopFlopRaiseSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.PrimitiveCollection<string>("OopRiverBetSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.PrimitiveCollection<string>("OopRiverDonkSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.PrimitiveCollection<string>("OopRiverRaiseSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.PrimitiveCollection<string>("OopTurnBetSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.PrimitiveCollection<string>("OopTurnDonkSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.PrimitiveCollection<string>("OopTurnRaiseSizes")
                                .IsRequired()
                                .HasColumnType("TEXT");

                            b1.Property<DateTime>("UpdatedOn")
                                .HasColumnType("TEXT");

                            b1.HasKey("RecalcConfigurationId", "__synthesizedOrdinal");

                            b1.ToTable("RecalcConfigurations");

                            b1.ToJson("BettingConfigurations");

                            b1.WithOwner()
                                .HasForeignKey("RecalcConfigurationId");
                        });

                    b.Navigation("BettingConfigurations");
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.PokerSim", b =>
                {
                    b.Navigation("PostflopSimInfos");
                });

            modelBuilder.Entity("Belrirel.Core.Sims.Models.SimLibrary", b =>
                {
                    b.Navigation("PokerSims");
                });
#pragma warning restore 612, 618
        }
    }
}
