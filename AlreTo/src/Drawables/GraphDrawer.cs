/*
 * Keeps a list of function surfaces and draws them all with one shared draw mode. AddFunction
 * copies the drawer's current X and Y ranges into each new plottable. Draw copies DrawMode into
 * every function plottable just before drawing it. As a result, a mode change applies on the next
 * frame, while a range change affects only functions added afterwards.
 */
namespace AlreTo.Drawables
{
    using AlreTo;
    using System;
    using System.Collections.Generic;

    public class GraphDrawer : IDrawable3d
    {
        private List<IPlottable> _plottables = new List<IPlottable>();

        public GraphDrawer()
        {
            // With the default -50 to 50 ranges, each function is sampled at 101 × 101 points
            // spaced one unit apart.
            this.XMin = -50.0;
            this.XMax = 50.0;
            this.YMin = -50.0;
            this.YMax = 50.0;
        }

        public void AddFunction(Func<double, double, double> func)
        {
            FuncPlottable item = new FuncPlottable {
                Function = func,
                Color = System.Drawing.Color.Yellow,
                XMin = this.XMin,
                XMax = this.XMax,
                YMin = this.YMin,
                YMax = this.YMax
            };
            this._plottables.Add(item);
        }

        public void Draw()
        {
            foreach (IPlottable plottable in this._plottables)
            {
                FuncPlottable plottable2 = plottable as FuncPlottable;
                if (plottable2 != null)
                {
                    plottable2.DrawMode = this.DrawMode;
                }
                plottable.Draw();
            }
        }

        public DrawMode DrawMode { get; set; }

        public double XMin { get; set; }

        public double XMax { get; set; }

        public double YMin { get; set; }

        public double YMax { get; set; }
    }
}
