using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Ui.Shared.UserConfiguration.Options;

namespace Belrirel.AvaloniaControls;

public partial class BetSizingSlotModel : ObservableObject
{
    public int Index { get; init; }

    [ObservableProperty] private string _value = "";
    [ObservableProperty] private SizeSuffix _suffix;
    [ObservableProperty] private bool _isEnabled = true;

    /// <summary>
    /// Optional mapping from visual (SuffixSelector) index to actual SizeSuffix.
    /// When set, VisualSuffixIndex translates between them.
    /// </summary>
    private IReadOnlyList<SizeSuffix>? _suffixMapping;

    public void SetSuffixMapping(IReadOnlyList<SizeSuffix>? mapping)
    {
        _suffixMapping = mapping;
        // The visual position depends on the mapping, so bindings must re-read it.
        OnPropertyChanged(nameof(VisualSuffixIndex));
    }

    /// <summary>
    /// The integer index matching SuffixSelector's selectedIndex convention.
    /// Reads: returns the visual position of Suffix (mapped or direct).
    /// Writes: converts back to the actual SizeSuffix enum value and updates the display text.
    /// </summary>
    public int VisualSuffixIndex
    {
        get
        {
            if (_suffixMapping == null)
                return (int)Suffix;
            for (int i = 0; i < _suffixMapping.Count; i++)
                if (_suffixMapping[i] == Suffix)
                    return i;
            // A Suffix absent from the mapping reads as position 0.
            return 0;
        }
        set
        {
            // An index outside the mapping, or any index without a mapping, is cast straight to
            // SizeSuffix.
            if (_suffixMapping != null && value >= 0 && value < _suffixMapping.Count)
                Suffix = _suffixMapping[value];
            else
                Suffix = (SizeSuffix)value;
            // Raised even when Suffix is unchanged, so the selector re-reads its position;
            // OnSuffixChanged raises this only while a mapping is set.
            OnPropertyChanged(nameof(VisualSuffixIndex));
        }
    }

    public string DisplayValue => Suffix.FormatForDisplay(Value);

    // Re-fire display when suffix changes
    partial void OnSuffixChanged(SizeSuffix value)
    {
        OnPropertyChanged(nameof(DisplayValue));
        if (_suffixMapping != null)
            OnPropertyChanged(nameof(VisualSuffixIndex));
    }

    partial void OnValueChanged(string value)
        => OnPropertyChanged(nameof(DisplayValue));
}
