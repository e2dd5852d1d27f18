/*
 * Holds a hand index, card lists, action text and a float difference as generated properties that
 * notify on reassignment but not on in-place list edits.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;

namespace Belrirel.Ui.Desktop.ViewModels;

public partial class ReplayerSummary : ObservableObject
{
    [ObservableProperty]
    private int _handIndex;

    [ObservableProperty]
    private List<string> _holecards = [];

    [ObservableProperty]
    private List<string> _board = [];

    [ObservableProperty]
    private string _actions = "";

    [ObservableProperty]
    private float _evDiff;
}
