/*
 * A chat panel control that lists messages in a scroll viewer and keeps the newest one in view.
 * When Messages is set to an ObservableCollection, a static class handler subscribes to its change
 * events. Each change whose final item is a text message updates LastMessage and posts a scroll to
 * the UI thread. Viewport changes of the scroll viewer trigger the same scroll. In
 * last-message-only mode the scroll goes to the top instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using Belrirel.Core.Scoring;

namespace Belrirel.AvaloniaControls;

public partial class ChatBox : UserControl
{
    public static readonly StyledProperty<IEnumerable<ChatBoxMessage>> MessagesProperty =
        AvaloniaProperty.Register<ChatBox, IEnumerable<ChatBoxMessage>>(nameof(Messages), defaultBindingMode: BindingMode.OneWay);

    public static readonly StyledProperty<ChatBoxMessage> LastMessageProperty =
        AvaloniaProperty.Register<ChatBox, ChatBoxMessage>(nameof(LastMessage));

    public static readonly StyledProperty<bool> IsShowingHeaderProperty =
        AvaloniaProperty.Register<ChatBox, bool>(nameof(IsShowingHeader), defaultValue: true);

    /// <summary>
    /// Binds two-way by default, so a binding source also receives changes made on the control.
    /// </summary>
    public static readonly StyledProperty<bool> IsOnlyShowingLastMessageProperty =
        AvaloniaProperty.Register<ChatBox, bool>(nameof(IsOnlyShowingLastMessage), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<Bitmap?> AuthorImageProperty =
        AvaloniaProperty.Register<ChatBox, Bitmap?>(nameof(AuthorImage));

    public static readonly StyledProperty<string?> AuthorNameProperty =
        AvaloniaProperty.Register<ChatBox, string?>(nameof(AuthorName));

    public static readonly StyledProperty<string?> AuthorPitchProperty =
        AvaloniaProperty.Register<ChatBox, string?>(nameof(AuthorPitch));

    public static readonly StyledProperty<ICommand> OpenConceptUrlCommandProperty =
        AvaloniaProperty.Register<ChatBox, ICommand>(nameof(OpenConceptUrlCommand));

    public ChatBox()
    {
        // Starting with an empty array spares the handlers from a null list until a binding
        // arrives; SetCurrentValue lets a later binding or style still replace it.
        SetCurrentValue(MessagesProperty, Array.Empty<ChatBoxMessage>());

        InitializeComponent();

        // Hooked after InitializeComponent because the named scroll viewer is only assigned once
        // the XAML has loaded.
        PART_ScrollViewer.EffectiveViewportChanged += PART_ScrollViewerOnEffectiveViewportChanged;

        if (Design.IsDesignMode)
        {
            // The design-time sample is a plain array, so the class handler attaches no change
            // subscription to it.
            Messages =
            [
                new ChatBoxMessage("Hand #1", isFromUser: false, isHeader: true),
                new ChatBoxMessage("What would you do here?", isFromUser: false),
                new ChatBoxMessage("I would play the 5 of hearts.", isFromUser: true),
                new ChatBoxMessage("That's a good play.", isFromUser: false)
            ];
        }
    }

    static ChatBox()
    {
        // Moves the subscription from the old collection to the new one so a replaced list stops
        // driving this control; any other IEnumerable is never watched for changes.
        MessagesProperty.Changed.AddClassHandler<ChatBox>((s, e) =>
        {
            if (e.OldValue is ObservableCollection<ChatBoxMessage> oldValue)
            {
                oldValue.CollectionChanged -= s.Messages_CollectionChanged;
            }
            if (e.NewValue is ObservableCollection<ChatBoxMessage> newValue)
            {
                newValue.CollectionChanged += s.Messages_CollectionChanged;
            }
        });
    }

    private void PART_ScrollViewerOnEffectiveViewportChanged(object? sender, EffectiveViewportChangedEventArgs e)
    {
        ScrollToLastMessage();
    }

    private void Messages_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        var lastTextMessage = Messages.LastOrDefault();
        // Only a text message as the very last item counts; if a non-text item is appended after a
        // text one, LastMessage keeps the earlier text message and no scroll is posted.
        if (lastTextMessage is null || lastTextMessage.IsTextMessage == false)
            return;

        SetCurrentValue(LastMessageProperty, lastTextMessage);

        if (PART_ScrollViewer is not null)
        {
            // Posted rather than called directly, so the scroll runs later on the UI thread, after
            // the items control has had a chance to create the container for the new item.
            Dispatcher.UIThread.Post(ScrollToLastMessage);
        }
    }

    private void ScrollToLastMessage()
    {
        if (IsOnlyShowingLastMessage)
        {
            // In this mode the view is held at the top rather than following the list's end.
            PART_ScrollViewer.ScrollToHome();
            return;
        }

        // Count walks the whole sequence on every call; with fewer than two messages nothing is
        // scrolled.
        var messageCount = Messages.Count();
        // scroll to last message, there is at minimum 2 messages in the list
        if (messageCount >= 2)
        {
            // With 5 messages the container at index 4 is brought into view; if that item has no
            // realized container yet, the call does nothing.
            var container = MessageItemsControl.ContainerFromIndex(messageCount - 1);
            container?.BringIntoView();
        }
    }

    public IEnumerable<ChatBoxMessage> Messages
    {
        get => GetValue(MessagesProperty);
        set => SetValue(MessagesProperty, value);
    }

    public ChatBoxMessage LastMessage
    {
        get => GetValue(LastMessageProperty);
        set => SetValue(LastMessageProperty, value);
    }

    public bool IsShowingHeader
    {
        get => GetValue(IsShowingHeaderProperty);
        set => SetValue(IsShowingHeaderProperty, value);
    }

    public bool IsOnlyShowingLastMessage
    {
        get => GetValue(IsOnlyShowingLastMessageProperty);
        set => SetValue(IsOnlyShowingLastMessageProperty, value);
    }

    public Bitmap? AuthorImage
    {
        get => GetValue(AuthorImageProperty);
        set => SetValue(AuthorImageProperty, value);
    }

    public string? AuthorName
    {
        get => GetValue(AuthorNameProperty);
        set => SetValue(AuthorNameProperty, value);
    }

    public string? AuthorPitch
    {
        get => GetValue(AuthorPitchProperty);
        set => SetValue(AuthorPitchProperty, value);
    }

    public ICommand OpenConceptUrlCommand
    {
        get => GetValue(OpenConceptUrlCommandProperty);
        set => SetValue(OpenConceptUrlCommandProperty, value);
    }
}
