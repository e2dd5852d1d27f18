/*
 * Delegates that give a turn report action its colour, chosen per bet index, and its label.
 */
using Avalonia.Media;
using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;

namespace Belrirel.Ui.Features.SimBrowser.TurnReport;

public delegate Color TurnActionColor(TurnReportAction action, int betIndex);

public delegate string TurnActionLabel(TurnReportAction action);
