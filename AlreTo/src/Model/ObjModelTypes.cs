/*
 * Plain data holders for a parsed OBJ model: vertex positions, vertex normals and material
 * colours, each value writable through its setter.
 */
namespace AlreTo
{
    /// <summary>A vertex of an OBJ model.</summary>
    public class Vertex
    {
        public Vertex(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    /// <summary>A vertex normal of an OBJ model.</summary>
    public class NormalVector
    {
        public NormalVector(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    /// <summary>A material of an MTL file: its ambient, diffuse and specular colours.</summary>
    public class Material
    {
        public Material(string name)
        {
            Name = name;
            // Ambient 0.2 and diffuse 0.8 match OpenGL's default material colours, so a material
            // given no colours draws like GL's default material; specular stays at 0 unless set.
            AmbientR = AmbientG = AmbientB = 0.2;
            DiffuseR = DiffuseG = DiffuseB = 0.8;
        }

        public string Name { get; private set; }

        public double AmbientR { get; set; }
        public double AmbientG { get; set; }
        public double AmbientB { get; set; }

        public double DiffuseR { get; set; }
        public double DiffuseG { get; set; }
        public double DiffuseB { get; set; }

        public double SpecularR { get; set; }
        public double SpecularG { get; set; }
        public double SpecularB { get; set; }
    }
}
