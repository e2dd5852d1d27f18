using System;
using System.CodeDom.Compiler;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace Belrirel.AvaloniaControls;

public class RoutedWindow : Window
{
	[GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.2.1.0")]
	internal PullNavigator navigator;

	[GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.2.1.0")]
	internal DialogHostLayer hostLayer;

	public RouteContainer Router { get; }

	public RoutedWindow()
	{
		InitializeComponent();

		Router = navigator;
	}

	public Task NavigateTo(DirectRouteModel routeModel, NavigationPlacement placement, CancellationToken token = default)
	{
		return navigator.TryDirectNavigateTo(routeModel, placement, token);
	}

	protected override void OnUnloaded(RoutedEventArgs e)
	{
		base.OnUnloaded(e);

		try
		{
			(PresentationScope.GetScope(this) as IDisposable)?.Dispose();
		}
		catch (Exception ex)
		{
			ExceptionDispatchInfo.Throw(ex);
		}
	}

	#pragma warning disable AVALONIA1001

	[GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "12.2.1.0")]
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	public void InitializeComponent(bool loadXaml = true)
	{
		if (loadXaml) {
			AvaloniaXamlLoader.Load(this);
		}
		var nameScope = this.FindNameScope();
		navigator = nameScope?.Find<Belrirel.AvaloniaControls.PullNavigator>("navigator");
		hostLayer = nameScope?.Find<Belrirel.AvaloniaControls.DialogHostLayer>("hostLayer");
	}
	#pragma warning restore AVALONIA1001
}
