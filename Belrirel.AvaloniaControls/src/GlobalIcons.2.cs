/*
 * Exposes five SVG icons embedded in this assembly as IImage values, each loaded through a resm
 * resource URI that names the asset path and the assembly. Every property is expression-bodied, so
 * each read builds a new SvgImage and loads its SvgSource again, and callers never share an
 * instance.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Svg.Skia;

namespace Belrirel.AvaloniaControls
{
    public static class GlobalIcons
    {
        public static IImage Check => new SvgImage
        {
            Source = SvgSource.Load("resm:Belrirel.AvaloniaControls.Assets.Icons.check2.svg?assembly=Belrirel.AvaloniaControls"),
        };
        
        public static IImage Close => new SvgImage
        {
            Source = SvgSource.Load("resm:Belrirel.AvaloniaControls.Assets.Icons.close.svg?assembly=Belrirel.AvaloniaControls"),
        };
        
        public static IImage Refresh => new SvgImage
        {
            Source = SvgSource.Load("resm:Belrirel.AvaloniaControls.Assets.Icons.refresh.svg?assembly=Belrirel.AvaloniaControls"),
        };
        
        public static IImage CloseRound => new SvgImage
        {
            Source = SvgSource.Load("resm:Belrirel.AvaloniaControls.Assets.Icons.closeround.svg?assembly=Belrirel.AvaloniaControls"),
        };
        
        /// <summary>
        /// CheckRound is the icon that the calendar day button template casts to Geometry for its
        /// PART_Check path.
        /// </summary>
        public static IImage CheckRound => new SvgImage
        {
            Source = SvgSource.Load("resm:Belrirel.AvaloniaControls.Assets.Icons.checkround.svg?assembly=Belrirel.AvaloniaControls"),
        };
    }
}
