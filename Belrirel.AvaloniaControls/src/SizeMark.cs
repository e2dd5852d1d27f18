namespace Belrirel.AvaloniaControls;

/// <summary>Which size list a text belongs to.</summary>
public enum SizeListKind
{
    Bet,
    Raise,
    Donk
}

/// <summary>A kind of size a size list may hold, named by the mark typed after its amount.</summary>
public sealed record SizeMark(string Mark, string Name, string Meaning, string Unit)
{
    public bool IsAllIn => Mark == SizeListText.AllInToken;
}

/// <summary>One size in a size field's text, with where it starts and ends.</summary>
public readonly record struct FieldSize(int Start, int End, string Text);

/// <summary>A size field's text after an edit, with where the caret goes.</summary>
public readonly record struct SizeListEdit(string Text, int Caret);
