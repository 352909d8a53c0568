using System.Drawing;
using TalviRen.Astro;

namespace TalviRen
{
    /// <summary>
    /// Describes a star
    /// </summary>
    public class Star
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Star"/> class.
        /// </summary>
        /// <param name="position">Position of this star.</param>
        /// <param name="magnitude">Brightness of this star, as Vmag magnitude.</param>
        public Star(RaDec position, double magnitude)
        {
            // Every star starts with the "no name" placeholder and white colour, so callers only
            // need to set Name and Color when they know better.
            this.Name = "no name";
            this.Position = position;
            this.Magnitude = magnitude;
            this.Color = Color.White;
        }

        /// <summary>
        /// Gets or sets the name of this star. Can be "no name" or "unknown" or "" or something.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public RaDec Position { get; set; }

        /// <summary>
        /// Gets or sets the magnitude.
        /// </summary>
        /// <value>
        /// The magnitude.
        /// </value>
        public double Magnitude { get; set; }

        /// <summary>
        /// Colour used when the star is drawn; it defaults to white in the constructor and no check
        /// is made on the value.
        /// </summary>
        public Color Color { get; set; }
    }
}
