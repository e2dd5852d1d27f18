/*
 * Builds a default Separator control, runs it through an empty initialization pass, and returns it
 * as a plain object.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Markup.Xaml;
using Avalonia.Controls;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Metadata;
using Avalonia.Styling;
using Avalonia.Media;
using Avalonia.Animation;
using Avalonia.Layout;
using Avalonia.Media.Transformation;
using Avalonia.Media.Immutable;
using Avalonia.Controls.Primitives;
using Avalonia.Data.Converters;
using Avalonia.Data;

namespace Belrirel.AvaloniaTheme
{
	public partial class DesignTheme : Styles
	{
		private partial class d
		{
			public static object Build_202(IServiceProvider? sp)
			{
				// The BeginInit and EndInit calls come with nothing set between them, so EndInit
				// completes initialization of a Separator left at its defaults.
				var separator = new Separator();
				((ISupportInitialize)separator).BeginInit();
				((ISupportInitialize)separator).EndInit();
				// Callers must cast the object result to use it as a control.
				return separator;
			}
		}
	}
}
