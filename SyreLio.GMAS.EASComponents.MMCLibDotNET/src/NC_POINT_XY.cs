namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// NC Point
    /// </summary>
    public struct NC_POINT_XY
    {
        /// <summary>
        /// X point
        /// </summary>
        public double x;
        /// <summary>
        /// Y point
        /// </summary>
        public double y;

        /// <summary>
        /// Ctor with x,y params
        /// </summary>
        public NC_POINT_XY(double x, double y)
        {
            // The copy constructor chains here, so both constructors set x and y the same way.
            this.x = x;
            this.y = y;
        }
        /// <summary>
        /// Copy Ctor
        /// </summary>
        public NC_POINT_XY(NC_POINT_XY p)
            : this(p.x, p.y) {}
    }
}
