/*
 * Draws selected groups of an ObjModel's faces through display lists kept per cache key.
 * DrawAndCache creates a key's list on first use, capturing the faces found by group-name prefix,
 * and executes it on every call; DrawFaces emits those faces with material colours and per-vertex
 * normals.
 */
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace AlreTo
{
    /// <summary>
    /// Draws the faces of groups of an ObjModel with their normals and material colours. The faces
    /// of each cache key are compiled once into a display list.
    /// </summary>
    public class ObjModelDrawer
    {
        private ObjModel _model;
        private Dictionary<string, DisplayList> _displayLists = new Dictionary<string, DisplayList>();

        public ObjModelDrawer(ObjModel model)
        {
            _model = model;
        }

        public void DrawAndCache(string cacheKey, bool drawWithoutCaching, string groupNamePrefix, string groupNameExcludeFollowing = null)
        {
            DisplayList displayList;
            // Group prefixes are looked up only when a key is first seen; later calls with the
            // same key reuse the faces found then, whatever prefixes they pass.
            if (!_displayLists.TryGetValue(cacheKey, out displayList))
            {
                displayList = new DisplayList();
                List<Face> faces = _model.FindMatchingFaces(groupNamePrefix, groupNameExcludeFollowing);
                displayList.BuildDisplayList += () => DrawFaces(faces);
                _displayLists[cacheKey] = displayList;
            }
            displayList.DrawWithoutCaching = drawWithoutCaching;
            displayList.Execute();
        }

        private static void DrawFaces(List<Face> faces)
        {
            GL.PushAttrib(AttribMask.LightingBit | AttribMask.CurrentBit);
            GL.Enable(EnableCap.ColorMaterial);
            Material lastMaterial = null;
            foreach (Face face in faces)
            {
                // Materials are compared by reference and set only on a change; a face without a
                // material keeps the colour of the face before it.
                if (face.Material != null && face.Material != lastMaterial)
                {
                    Material m = face.Material;
                    GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Ambient, new float[] { (float)m.AmbientR, (float)m.AmbientG, (float)m.AmbientB, 1f });
                    GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, new float[] { (float)m.SpecularR, (float)m.SpecularG, (float)m.SpecularB, 1f });
                    // With ColorMaterial enabled, the diffuse colour is given as the current
                    // colour rather than through GL.Material.
                    GL.Color3(m.DiffuseR, m.DiffuseG, m.DiffuseB);
                    lastMaterial = m;
                }
                GL.Begin(PrimitiveType.Polygon);
                for (int i = 0; i < face.Vertices.Count; i++)
                {
                    // Normals are optional; a vertex without one reuses the last normal set.
                    if (i < face.Normals.Count)
                    {
                        NormalVector n = face.Normals[i];
                        GL.Normal3(n.X, n.Y, n.Z);
                    }
                    Vertex v = face.Vertices[i];
                    GL.Vertex3(v.X, v.Y, v.Z);
                }
                GL.End();
            }
            GL.PopAttrib();
        }
    }
}
