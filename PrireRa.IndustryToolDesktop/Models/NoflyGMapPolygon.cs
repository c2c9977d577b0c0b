/*
 * Draws a no-fly area polygon on the GMap WPF control with a fixed look: after the base class
 * rebuilds its shape, the shape gets a thin white outline, a green fill and 0.8 opacity.
 */
namespace PrireRa.IndustryToolDesktop.Models
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows;
    using System.Windows.Controls;

    using GMap.NET.WindowsPresentation;
    using GMap.NET;


    //禁飞区
    public class NoflyGMapPolygon : GMapPolygon
    {
        public NoflyGMapPolygon(IEnumerable<PointLatLng> points)
            : base(points)
        {
                          
        }


        public override void RegenerateShape(GMapControl map)
        {

            // The base call comes first because it produces the Shape that the lines below style.
            base.RegenerateShape(map);
            
            if (map != null)
            {
                var shape = Shape as Shape;
                // With a null map, or a shape that is not a WPF Shape, the base styling is left
                // unchanged.
                if (shape != null)
                {
                    shape.StrokeThickness = 1;
                    shape.Stroke = Brushes.White;
                    shape.Fill = Brushes.Green;
                    shape.Opacity = .8;
                }
            }
        }

       


    
    }
}
