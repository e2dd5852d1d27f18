/*
 * A mobile chat widget whose visible state (preview text, author image, message count, expanded
 * content and expanded flag) lives in Avalonia styled properties that a parent or view model sets.
 * Two command properties let the owner decide what expanding and collapsing do. The avatar click
 * handler reads the expanded flag to choose between them. The handler never changes that flag
 * itself, so whoever runs the commands must update IsShowingExpandedChat, or every later click
 * picks the same command again.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Styling;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.Teltetec
{
    public partial class TeltetecMobileChatPresenter : UserControl
    {
        /// <summary>
        /// Defaults to false, so before anything sets it, an avatar click runs ExpandChatCommand.
        /// </summary>
        public static readonly StyledProperty<bool> IsShowingExpandedChatProperty =
            AvaloniaProperty.Register<TeltetecMobileChatPresenter, bool>(nameof(IsShowingExpandedChat));

        public static readonly StyledProperty<bool> ShowChatPreviewProperty =
            AvaloniaProperty.Register<TeltetecMobileChatPresenter, bool>(nameof(ShowChatPreview));

        /// <summary>
        /// The default is string.Empty rather than null, so the getter yields an empty preview
        /// until a value is assigned.
        /// </summary>
        public static readonly StyledProperty<string> ChatPreviewTextProperty =
            AvaloniaProperty.Register<TeltetecMobileChatPresenter, string>(nameof(ChatPreviewText), string.Empty);

        public static readonly StyledProperty<Bitmap?> AuthorImageProperty =
            AvaloniaProperty.Register<TeltetecMobileChatPresenter, Bitmap?>(nameof(AuthorImage));

        /// <summary>
        /// Unset, this reads 0; nothing here limits the value to non-negative counts.
        /// </summary>
        public static readonly StyledProperty<int> MessageCountProperty =
            AvaloniaProperty.Register<TeltetecMobileChatPresenter, int>(nameof(MessageCount));

        /// <summary>
        /// Holds a whole control, so the same instance can have only one visual parent at a time.
        /// </summary>
        public static readonly StyledProperty<Control?> ExpandedContentProperty =
            AvaloniaProperty.Register<TeltetecMobileChatPresenter, Control?>(nameof(ExpandedContent));

        /// <summary>
        /// Both commands are optional; when either is null, a click in that state does nothing.
        /// </summary>
        public static readonly StyledProperty<System.Windows.Input.ICommand?> ExpandChatCommandProperty =
            AvaloniaProperty.Register<TeltetecMobileChatPresenter, System.Windows.Input.ICommand?>(nameof(ExpandChatCommand));

        public static readonly StyledProperty<System.Windows.Input.ICommand?> CollapseChatCommandProperty =
            AvaloniaProperty.Register<TeltetecMobileChatPresenter, System.Windows.Input.ICommand?>(nameof(CollapseChatCommand));

        public TeltetecMobileChatPresenter()
        {
            // Loads the companion markup, which creates the child controls; it must run before the
            // control is shown.
            InitializeComponent();
        }

        /// <summary>
        /// Invokes the appropriate command based on the expanded-chat state.
        /// Wired to the Click event of the avatar button.
        /// </summary>
        private void OnAvatarButtonClick(object? sender, RoutedEventArgs e)
        {
            // For example, with IsShowingExpandedChat true this picks CollapseChatCommand, and
            // with it false it picks ExpandChatCommand.
            var command = IsShowingExpandedChat ? CollapseChatCommand : ExpandChatCommand;
            // Both calls pass null as the parameter, so a command that needs an argument should
            // report false here rather than fail.
            if (command is not null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        /// <summary>
        /// The wrappers go through GetValue and SetValue, so code, bindings and styles all share
        /// one stored value.
        /// </summary>
        public bool IsShowingExpandedChat
        {
            get => GetValue(IsShowingExpandedChatProperty);
            set => SetValue(IsShowingExpandedChatProperty, value);
        }

        public bool ShowChatPreview
        {
            get => GetValue(ShowChatPreviewProperty);
            set => SetValue(ShowChatPreviewProperty, value);
        }

        public string ChatPreviewText
        {
            get => GetValue(ChatPreviewTextProperty);
            set => SetValue(ChatPreviewTextProperty, value);
        }

        public Bitmap? AuthorImage
        {
            get => GetValue(AuthorImageProperty);
            set => SetValue(AuthorImageProperty, value);
        }

        public int MessageCount
        {
            get => GetValue(MessageCountProperty);
            set => SetValue(MessageCountProperty, value);
        }

        public Control? ExpandedContent
        {
            get => GetValue(ExpandedContentProperty);
            set => SetValue(ExpandedContentProperty, value);
        }

        public System.Windows.Input.ICommand? ExpandChatCommand
        {
            get => GetValue(ExpandChatCommandProperty);
            set => SetValue(ExpandChatCommandProperty, value);
        }

        public System.Windows.Input.ICommand? CollapseChatCommand
        {
            get => GetValue(CollapseChatCommandProperty);
            set => SetValue(CollapseChatCommandProperty, value);
        }
    }
}
