/*
 * Pairs a 3D position with an untyped figure object; both fields are private and never set.
 */
using System.Windows.Media.Media3D;


namespace Alravio
    {
    public class PlotPoint
        {        
        private Point3D pos;
        private object figure;

        public PlotPoint()
            {
            }
        }
    }
