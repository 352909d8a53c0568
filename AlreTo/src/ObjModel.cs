/*
 * Parses Wavefront-style .obj text into lists of vertices, normals, faces, lines and named face
 * groups. It loads the referenced .mtl materials either from a file beside the .obj or from
 * embedded assembly resources. Every constructor runs the parameterless one first, which puts a
 * placeholder at index 0 of Vertices and Normals so indices from the file can be used directly.
 * Reading is a single pass: a face takes the material from the latest usemtl, so the mtllib and
 * usemtl lines must come before the faces that use them. After loading, FindMatchingFaces selects
 * faces by group name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TalviRen;
using System.Reflection;

namespace AlreTo
{
    public class ObjModel
    {
        /// <summary>
        /// Holds every parsed face in file order, whatever its group.
        /// </summary>
        public List<Face> Faces;
        public List<Line> Lines;
        public List<Vertex> Vertices;
        public List<NormalVector> Normals;
        public Dictionary<string, Material> Materials;

        /// <summary>
        /// Keyed by the rewritten group name built at each "g" line. A face belongs to whichever
        /// group is open when its "f" line is read.
        /// </summary>
        public Dictionary<string, List<Face>> Groups;

        public ObjModel()
        {
            Vertices = new List<Vertex>();
            Vertices.Add(new Vertex(0, 0, 0)); // since faces are 1-indexed not 0-indexed

            Normals = new List<NormalVector>();
            Normals.Add(new NormalVector(0,0,0)); // since faces are 1-indexed not 0-indexed

            Faces = new List<Face>();
            
            Lines = new List<Line>();
            
            Materials = new Dictionary<string, Material>();

            Groups = new Dictionary<string, List<Face>>();
        }
        public ObjModel(string filePath)
            : this()
        {
          LoadObjFile(filePath);
        }

        /// <summary>
        /// With no directory to work from, mtllib names are looked up as manifest resources rather
        /// than files.
        /// </summary>
        public ObjModel(StreamReader reader)
            : this()
        {
            LoadObjFile(reader, null);
        }

        /// <summary>
        /// Stores the calling assembly in _resourceAssembly for the length of the constructor, so
        /// mtllib lookups search the same assembly as the .obj resource. The finally block clears
        /// it even when parsing throws.
        /// </summary>
        public static ObjModel FromResource(string resourceName)
        {
            string[] resources = Assembly.GetCallingAssembly().GetManifestResourceNames();
            using (Stream modelFileStream = Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName))
            {
                StreamReader reader = new StreamReader(modelFileStream);
                _resourceAssembly = Assembly.GetCallingAssembly();
                try
                {
                    return new ObjModel(reader);
                }
                finally
                {
                    _resourceAssembly = null;
                }
            }
        }
        
        private void LoadObjFile(string filePath)
        {
            // The .obj file's directory becomes the base for mtllib file names, so material files
            // resolve relative to the model rather than the working directory.
            string objFilePath = new FileInfo(filePath).DirectoryName;
            using (StreamReader reader = File.OpenText(filePath))
            {
                LoadObjFile(reader, objFilePath);
            }
        }

        private void LoadObjFile(StreamReader reader, string mtlPath)
        {
            // Faces before the first "g" line collect under "(nogroup)", which is stored even when
            // it is empty.
            List<Face> curGroup = new List<Face>();

            string curGroupName = "(nogroup)";
            while (true)
            {
                string line = reader.ReadLine();
                if (line == null)
                    break;
            
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    //ignore comments
                    continue;
                }

                // RemoveEmptyEntries allows runs of spaces between fields; tabs are not treated as
                // separators.
                string[] fields = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string cmd = fields[0];

                if (cmd == "v")
                {
                    // Three coordinates are required, and any fourth field is ignored.
                    if (fields.Length < 4)
                        throw new Exception("Not enough fields for Vertex");
                    double x = StringUtil.ParseDoubleStrict(fields[1]);
                    double y = StringUtil.ParseDoubleStrict(fields[2]);
                    double z = StringUtil.ParseDoubleStrict(fields[3]);

                    this.Vertices.Add(new Vertex(x, y, z));
                }
                else if (cmd == "vn")
                {
                    double nx = StringUtil.ParseDoubleStrict(fields[1]);
                    double ny = StringUtil.ParseDoubleStrict(fields[2]);
                    double nz = StringUtil.ParseDoubleStrict(fields[3]);
                    this.Normals.Add(new NormalVector(nx, ny, nz));
                }
                else if (cmd == "f")
                {
                    Face face = new Face();
                    for (int vertexCounter = 1; vertexCounter < fields.Length; vertexCounter++)
                    {
                        // A vertex reference has the form v, v/t, v/t/n or v//n. Field 0 is the
                        // vertex index, field 2 the normal index, and the texture index is
                        // ignored. For example, "3//7" splits to ["3","","7"] and adds Vertices[3]
                        // and Normals[7].
                        string[] faceFields = fields[vertexCounter].Split(new char[] { '/' });
                        int v = int.Parse(faceFields[0]);
                        // Indices are absolute positions in Vertices. An index beyond the vertices
                        // read so far throws ArgumentOutOfRangeException.
                        face.Vertices.Add(Vertices[v]);
                        // A face's Normals can be shorter than its Vertices, or empty, when
                        // references leave out the normal.
                        if (faceFields.Length > 2)
                        {
                            int n = int.Parse(faceFields[2]);
                            face.Normals.Add(Normals[n]);
                        }
                    }
                    // Stays null if no usemtl has appeared yet.
                    face.Material = _currentMaterial;
                    this.Faces.Add(face);
                    curGroup.Add(face);
                }
                else if (cmd == "usemtl")
                {
                    string materialName = fields[1];
                    // The name must already be defined by an earlier mtllib; an unknown name
                    // throws KeyNotFoundException.
                    _currentMaterial = Materials[materialName];
                }
                else if (cmd == "mtllib")
                {
                    string materialFilename = fields[1];

                    // An empty mtlPath means the stream constructor was used. The material file
                    // then comes from the manifest resources of the assembly set by FromResource,
                    // or otherwise of the one GetCallingAssembly reports.
                    if (string.IsNullOrEmpty(mtlPath))
                    {
                        using (Stream materialFileStream = (_resourceAssembly ?? Assembly.GetCallingAssembly()).GetManifestResourceStream(materialFilename))
                        {
                            if (materialFileStream == null)
                            {
                                throw new Exception("Error trying to load material file from embedded resource '" + materialFilename + "'");
                            }
                            StreamReader materialReader = new StreamReader(materialFileStream);                              
                            LoadMaterialFile(materialReader);
                        }
                    }
                    else
                    {
                        LoadMaterialFile(mtlPath, materialFilename);
                    }
                }
                else if (cmd == "g")
                {
                    // Stores the current group under its name. A later group with the same name
                    // replaces this list in Groups, although its faces remain in Faces.
                    Groups[curGroupName] = curGroup;
                    // Splits the whole line, keyword included, and reverses it, so "g wheel left"
                    // becomes "left wheel g". FindMatchingFaces matches against this form.
                    string[] tokens = line.Split(' ');
                    Array.Reverse(tokens);
                    curGroupName = String.Join(" ", tokens);
                    curGroup = new List<Face>();
                }
                else if (cmd == "l")
                {
                    // Only the first two indices are read; any further points of a polyline are
                    // ignored.
                    int v0 = int.Parse(fields[1]);
                    int v1 = int.Parse(fields[2]);
                    Line line3d = new Line();
                    line3d.StartVertex = Vertices[v0];
                    line3d.EndVertex = Vertices[v1];

                    Lines.Add(line3d);
                }
            }
            // Stores the group that is still open at the end of the file.
            Groups[curGroupName] = curGroup;
        }

        private void LoadMaterialFile(string directory, string filename)
        {
            string materialFilePath = Path.Combine(directory, filename);
            using (StreamReader reader = File.OpenText(materialFilePath))
            {
                LoadMaterialFile(reader);
            }        
        }
        
        private void LoadMaterialFile(StreamReader reader)
        {
            // The material under construction. It is added to Materials only when the next newmtl
            // line or the end of the file is reached.
            Material mat = null;
            while (true)
            {
                string line = reader.ReadLine();
                if (line == null)
                   break;

                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] fields = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string cmd = fields[0];
                // A repeated material name overwrites the earlier definition.
                if (cmd == "newmtl")
                {
                    if (mat != null)
                    {
                        Materials[mat.Name] = mat;
                    }
                    string materialName = fields[1];
                    mat = new Material(materialName);    
                }
                else if (cmd == "Ka")
                {
                    // Ka, Kd and Ks set colours on the material opened by the most recent newmtl,
                    // so each must come after one. Other statements are skipped.
                    mat.AmbientR = StringUtil.ParseDoubleStrict(fields[1]);
                    mat.AmbientG = StringUtil.ParseDoubleStrict(fields[2]);
                    mat.AmbientB = StringUtil.ParseDoubleStrict(fields[3]);
                }
                else if (cmd == "Kd")
                {
                    mat.DiffuseR = StringUtil.ParseDoubleStrict(fields[1]);
                    mat.DiffuseG = StringUtil.ParseDoubleStrict(fields[2]);
                    mat.DiffuseB = StringUtil.ParseDoubleStrict(fields[3]);
                }
                else if (cmd == "Ks")
                {
                    mat.SpecularR = StringUtil.ParseDoubleStrict(fields[1]);
                    mat.SpecularG = StringUtil.ParseDoubleStrict(fields[2]);
                    mat.SpecularB = StringUtil.ParseDoubleStrict(fields[3]);
                }
            }
            // Add the last one
            if (mat != null)
            {
                Materials[mat.Name] = mat;
            }           
        }

        public List<Face> FindMatchingFaces(string groupNamePrefix)
        {
            return FindMatchingFaces(groupNamePrefix, null);
        }

        /// <summary>
        /// Collects the faces of every group whose name begins with groupNamePrefix, leaving out
        /// groups whose remaining name starts with groupNameExcludeFollowing. With the reversed
        /// names, prefix "left" and exclude "wheel" keep "left door g" but drop "left wheel g",
        /// whose trimmed remainder is "wheel g".
        /// </summary>
        public List<Face> FindMatchingFaces(string groupNamePrefix, string groupNameExcludeFollowing)
        {
            List<Face> faces = new List<Face>();
            // Faces are appended in the dictionary's enumeration order. Each face was added to
            // only one group list, so it appears at most once.
            foreach (var kvp in Groups)
            {
                var thisGroupName = kvp.Key;
                var thisGroupFaces = kvp.Value;

                if (thisGroupName.StartsWith(groupNamePrefix))
                {
                    // Take the part of this name that follows the prefix.
                    var groupNameEnding = thisGroupName.Remove(0, groupNamePrefix.Length).Trim();

                    if (String.IsNullOrEmpty(groupNameExcludeFollowing) ||
                        !groupNameEnding.StartsWith(groupNameExcludeFollowing))
                    {
                        faces.AddRange(thisGroupFaces);
                    }
                }
            }
            return faces;
        }


        /// <summary>
        /// Set by usemtl and carried across groups until the next usemtl.
        /// </summary>
        private Material _currentMaterial;                 

        /// <summary>
        /// Per-thread, so FromResource calls running at the same time on different threads each see
        /// their own assembly.
        /// </summary>
        [ThreadStatic]
        private static Assembly _resourceAssembly;
    }

    /// <summary>
    /// Holds the two end vertices read from an "l" statement.
    /// </summary>
    public class Line
    {
        public Line()
	{
	}

        public Vertex StartVertex { get; set; }
        public Vertex EndVertex { get; set; }
    }

    public class Face
    {
        public Material Material;
        public List<Vertex> Vertices;
        public List<NormalVector> Normals;
        
        public Face()
        {
            Vertices = new List<Vertex>();
            Normals = new List<NormalVector>();
        }
    }
}
