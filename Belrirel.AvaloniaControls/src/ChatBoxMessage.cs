/*
 * Holds one chat entry as an observable model, with its flags, optional rating and concept URLs.
 * The toolkit's generator turns each marked underscore field into a public property that raises
 * change notifications. The constructor writes the fields directly, so no notifications fire while
 * it runs.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Core.Scoring;

namespace Belrirel.AvaloniaControls;

public partial class ChatBoxMessage : ObservableObject
{
    [ObservableProperty] private bool _isFromUser;

    [ObservableProperty] private bool _isTextMessage;

    [ObservableProperty]
    private string _text;

    /// <summary>
    /// The constructor never sets this field, so every message starts unhighlighted.
    /// </summary>
    [ObservableProperty] private bool _isHighlighted;

    [ObservableProperty] private bool _isNotification;

    [ObservableProperty] private bool _isHeader;

    [ObservableProperty] private DecisionRating? _rating;

    [ObservableProperty]
    private Dictionary<string, string> _conceptUrls;

    public ChatBoxMessage(
        string text,
        bool isFromUser,
        bool isTextMessage = true,
        bool isNotification = false,
        bool isHeader = false,
        DecisionRating? rating = null,
        Dictionary<string, string>? conceptUrls = null)
    {
        _isFromUser = isFromUser;
        _isTextMessage = isTextMessage;
        _text = text;
        _isNotification = isNotification;
        _isHeader = isHeader;
        _rating = rating;
        // A null argument becomes an empty dictionary, so ConceptUrls starts non-null.
        _conceptUrls = conceptUrls ?? [];
    }
}
