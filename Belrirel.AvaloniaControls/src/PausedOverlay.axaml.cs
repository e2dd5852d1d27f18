/*
 * A paused-play overlay control that exposes a title, message, hands played, score and two
 * commands as styled properties for binding. Changing IsOverlayVisible drives its behaviour: each
 * change plays a sound, then fades the background and card in or out together. The two Border
 * parts are looked up by name once, in the constructor. The sound player is resolved whenever the
 * control is attached to the visual tree. If either Border is missing, the fades are skipped but
 * the sounds still play.
 */
using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.AvaloniaControls.Utilities;

namespace Belrirel.AvaloniaControls;

public partial class PausedOverlay : UserControl
{
  public static readonly StyledProperty<string> TitleProperty =
    AvaloniaProperty.Register<PausedOverlay, string>(nameof(Title), "You’re sitting out");

  public static readonly StyledProperty<string> MessageProperty =
    AvaloniaProperty.Register<PausedOverlay, string>(nameof(Message), "Play is paused until you sit back in.");

  public static readonly StyledProperty<int> HandsPlayedProperty =
    AvaloniaProperty.Register<PausedOverlay, int>(nameof(HandsPlayed));

  public static readonly StyledProperty<float?> ScoreProperty =
    AvaloniaProperty.Register<PausedOverlay, float?>(nameof(Score));

  public static readonly StyledProperty<System.Windows.Input.ICommand?> SitBackInCommandProperty =
    AvaloniaProperty.Register<PausedOverlay, System.Windows.Input.ICommand?>(nameof(SitBackInCommand));

  public static readonly StyledProperty<System.Windows.Input.ICommand?> EndSessionCommandProperty =
    AvaloniaProperty.Register<PausedOverlay, System.Windows.Input.ICommand?>(nameof(EndSessionCommand));

  /// <summary>
  /// The default is false, so no change fires at construction and no sound plays until the value is
  /// first set to true.
  /// </summary>
  public static readonly StyledProperty<bool> IsOverlayVisibleProperty =
    AvaloniaProperty.Register<PausedOverlay, bool>(nameof(IsOverlayVisible), false);

  /// <summary>
  /// Stays null when there is no scope or no registered player; every use is null-conditional, so
  /// sound is then simply skipped.
  /// </summary>
  private ISoundPlayer? _soundPlayer;

  private Border? _overlayBackground;
  private Border? _pausedCard;

  public PausedOverlay()
  {
    InitializeComponent();
    _overlayBackground = this.FindControl<Border>("OverlayBackground");
    _pausedCard = this.FindControl<Border>("PausedCard");
  }

  protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
  {
    base.OnAttachedToVisualTree(e);
    // Resolved here rather than in the constructor because the scope is looked up from this
    // control; each re-attach resolves it again.
    _soundPlayer = PresentationScope.GetScope(this)?.GetOptionalService<ISoundPlayer>();
  }

  /// <summary>
  /// Because this is async void, the property system does not wait for the fades, so a new toggle
  /// can start before the previous animations end.
  /// </summary>
  protected async override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
  {
    base.OnPropertyChanged(change);

    if (change.Property == IsOverlayVisibleProperty)
    {
      // Any other new value, including false, takes the hide branch.
      if (change.NewValue is bool visible && visible)
      {
        _soundPlayer?.PlaySound(Sound.LightsOff);
        await ShowOverlay();
      }
      else
      {
        _soundPlayer?.PlaySound(Sound.LightsOn);
        await HideOverlay();
      }
    }
  }

  private async Task ShowOverlay()
  {
    if (_overlayBackground != null && _pausedCard != null)
    {
      // Hit testing is enabled before fading in, so the card takes input while it appears.
      _pausedCard.IsHitTestVisible = true;

      // Animate entrance
      var fadeIn1 = AnimationFactory.FadeIn(TimeSpan.FromMilliseconds(500), new CubicEaseOut()).RunAsync(_overlayBackground);
      // The card runs 100 ms longer than the backdrop (600 vs 500 ms), so it finishes appearing
      // just after it.
      var fadeIn2 = AnimationFactory.FadeIn(TimeSpan.FromMilliseconds(600), new CubicEaseOut()).RunAsync(_pausedCard);

      // Both fades run concurrently, and this completes when the longer 600 ms one ends.
      await Task.WhenAll([fadeIn1, fadeIn2]);
    }
  }

  private async Task HideOverlay()
  {
    if (_overlayBackground is not null && _pausedCard is not null)
    {
      var fadeOut1 = AnimationFactory.FadeOut(TimeSpan.FromMilliseconds(500), new CubicEaseIn()).RunAsync(_overlayBackground);
      var fadeOut2 = AnimationFactory.FadeOut(TimeSpan.FromMilliseconds(500), new CubicEaseIn()).RunAsync(_pausedCard);

      await Task.WhenAll([fadeOut1, fadeOut2]);

      // Reached only after both 500 ms fade-outs finish, so the card still takes input while it
      // fades away.
      _pausedCard.IsHitTestVisible = false;
    }
  }

  public string Title
  {
    get => GetValue(TitleProperty);
    set => SetValue(TitleProperty, value);
  }

  public string Message
  {
    get => GetValue(MessageProperty);
    set => SetValue(MessageProperty, value);
  }

  public int HandsPlayed
  {
    get => GetValue(HandsPlayedProperty);
    set => SetValue(HandsPlayedProperty, value);
  }

  /// <summary>
  /// Nullable so a score can be absent, whereas HandsPlayed always has a value and defaults to 0.
  /// </summary>
  public float? Score
  {
    get => GetValue(ScoreProperty);
    set => SetValue(ScoreProperty, value);
  }

  public System.Windows.Input.ICommand? SitBackInCommand
  {
    get => GetValue(SitBackInCommandProperty);
    set => SetValue(SitBackInCommandProperty, value);
  }

  public System.Windows.Input.ICommand? EndSessionCommand
  {
    get => GetValue(EndSessionCommandProperty);
    set => SetValue(EndSessionCommandProperty, value);
  }

  public bool IsOverlayVisible
  {
    get => GetValue(IsOverlayVisibleProperty);
    set => SetValue(IsOverlayVisibleProperty, value);
  }
}
