/*
 * Wraps one public Point3D; the parameterless constructor starts it at the origin (0,0,0).
 */
using System.Windows.Media.Media3D;


namespace Alravio
    {
    public class PlotPoint3D
        {
        public Point3D point;
        public PlotPoint3D()
            {
            point = new Point3D();
            }
        public PlotPoint3D(Point3D p)
            {
            point = p;
            }
        }
    }
