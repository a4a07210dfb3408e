/*
 * Builds a fixed-size array of untextured, coloured cube vertices on the CPU and draws them all
 * with one DrawUserPrimitives call per effect pass. AddCube appends 36 vertices per cube until the
 * array sized in the constructor is full. Draw then sends nbCubes × 12 triangles. When the effect
 * is a BasicEffect, Draw switches it from texture to vertex colour for the call and afterwards
 * sets it back to textured drawing with cubeTexture bound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Des cubes de couleur (sans texture), dessinés en un seul appel : les bulles des zones de gaz.
/// </summary>
public class BatchCubeDrawManage_Colored
{
    /// <summary>
    /// 6 faces × 2 triangles × 3 vertices; there is no index buffer, so shared corners are
    /// repeated.
    /// </summary>
    const int VERTICES_PAR_CUBE = 36;

    private Texture2D cubeTexture;

    public VertexPositionColorNormal[] _vertices;
    /// <summary>
    /// Cubes written so far; cube n fills _vertices[n × 36] to _vertices[n × 36 + 35].
    /// </summary>
    public int nbCubes;

    // Les 6 faces : normale, puis deux axes du plan de la face.
    static readonly Vector3[,] FACES =
    {
        { Vector3.Backward, Vector3.Right, Vector3.Up },
        { Vector3.Forward, Vector3.Left, Vector3.Up },
        { Vector3.Right, Vector3.Forward, Vector3.Up },
        { Vector3.Left, Vector3.Backward, Vector3.Up },
        { Vector3.Up, Vector3.Right, Vector3.Forward },
        { Vector3.Down, Vector3.Right, Vector3.Backward },
    };

    public BatchCubeDrawManage_Colored(int count, Texture2D pCubeTexture)
    {
        this.cubeTexture = pCubeTexture;
        _vertices = new VertexPositionColorNormal[count * VERTICES_PAR_CUBE];
    }

    /// <summary>
    /// Ajoute un cube de taille size centré sur offset ; cid est le type du cube, la couleur le teinte.
    /// </summary>
    public void AddCube(Vector3 offset, Vector3 size, int cid, Color color)
    {
        // A full buffer drops the cube silently instead of growing; with count 0, every call
        // returns here.
        if (nbCubes * VERTICES_PAR_CUBE >= _vertices.Length)
            return;

        int idx = nbCubes * VERTICES_PAR_CUBE;
        Vector3 half = size * 0.5f;

        for (int f = 0; f < 6; f++)
        {
            Vector3 normal = FACES[f, 0];
            Vector3 u = FACES[f, 1] * half;
            Vector3 v = FACES[f, 2] * half;
            // Vector3 × Vector3 multiplies per component, so for size (2, 4, 2) half is (1, 2, 1)
            // and the Up face centre is offset + (0, 2, 0).
            Vector3 centre = offset + normal * half;

            // In every row of FACES, u × v equals the normal, so p0 to p3 go round each face the
            // same way seen from outside.
            Vector3 p0 = centre - u - v, p1 = centre + u - v, p2 = centre + u + v, p3 = centre - u + v;

            // The order p0, p2, p1 then p0, p3, p2 winds each triangle clockwise seen from
            // outside, which is the side XNA keeps under its default CullCounterClockwiseFace.
            _vertices[idx++] = new VertexPositionColorNormal(p0, color, normal);
            _vertices[idx++] = new VertexPositionColorNormal(p2, color, normal);
            _vertices[idx++] = new VertexPositionColorNormal(p1, color, normal);
            _vertices[idx++] = new VertexPositionColorNormal(p0, color, normal);
            _vertices[idx++] = new VertexPositionColorNormal(p3, color, normal);
            _vertices[idx++] = new VertexPositionColorNormal(p2, color, normal);
        }

        nbCubes++;
    }

    public void Draw(GraphicsDevice device, Effect cubeEffect, Matrix view, Matrix projection, Matrix world)
    {
        if (nbCubes == 0)
            return;

        IEffectMatrices matrices = cubeEffect as IEffectMatrices;
        if (matrices != null)
        {
            matrices.View = view;
            matrices.Projection = projection;
            matrices.World = world;
        }

        BasicEffect basic = cubeEffect as BasicEffect;
        bool textureEnabled = false;
        if (basic != null)
        {
            textureEnabled = basic.TextureEnabled;
            basic.TextureEnabled = false;
            basic.VertexColorEnabled = true;
        }

        foreach (EffectPass pass in cubeEffect.CurrentTechnique.Passes)
        {
            pass.Apply();
            device.DrawUserPrimitives(PrimitiveType.TriangleList, _vertices, 0, nbCubes * 12, VertexPositionColorNormal.VertexDeclaration);
        }

        // Vertex colour is switched off whatever it was before, while the texture flag gets back
        // its saved value.
        if (basic != null)
        {
            basic.VertexColorEnabled = false;
            basic.TextureEnabled = textureEnabled;
            basic.Texture = cubeTexture;
        }
    }
}
