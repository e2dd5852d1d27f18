/*
 * A load request that pairs a local file path with the SolverLoadInfo passed on to its
 * SolverLoadInput base.
 */
using System;
using Poker.Enums;
using Poker.Solvers.LucFiles;
using Poker.Solvers.Upi;

namespace Poker.Solvers.UniversalSolver
{
    public sealed record LocalUpiSolverLoadInput(string LocalFilePath, SolverLoadInfo LoadInfo) : SolverLoadInput(LoadInfo);
}
