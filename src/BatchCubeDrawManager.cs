/*
 * Flattens a list of cube meshes into one vertex array when it is built, then draws that array
 * with a BasicEffect in fixed-size batches. The constructor walks the list from its end and groups
 * cubes by the integer part of their Z position. In each group it writes every cube's other-face
 * vertices first and the group's front-face vertices after them, so front faces come last within
 * each Z slice. Only the first 200000 cubes are used. Draw and DrawWithWorldMatrix share DrawCore
 * and differ only in whether the effect's World matrix is replaced.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;


public class BatchCubeDrawManager
{
    private List<OptimizedCube> lst;
    public VertexPositionNormalTexture[] _vertices;
    public int nbVertices = 0;
    private int nbTriangles = 0;

    public Texture2D cubeTexture;

    public BatchCubeDrawManager(List<OptimizedCube> pLst, Texture2D pCubeTexture)
    {
        lst = pLst;
        cubeTexture = pCubeTexture;


        // The count must use the same 200000 limit as the copy loops below, or the copies would
        // overrun the array or leave slots unfilled.
        for (int i = 0; i < System.Math.Min(lst.Count, 200000); ++i)
        {
            nbVertices += lst[i].nbVerticesFront + lst[i].nbVerticesOther;
            nbTriangles += lst[i].nbTrianglesFront + lst[i].nbTrianglesOther;

        }
        _vertices = new VertexPositionNormalTexture[nbVertices];

        // -999 marks that no Z group has started yet; zStart is the highest list index of the
        // current group.
        int z = -999;
        int zStart = System.Math.Min(lst.Count, 200000) - 1;
        int cpt = 0;
        for (int i = System.Math.Min(lst.Count, 200000) - 1; i >= 0; --i)
        {
            if (z == -999)
                z = (int)lst[i].Position.Z;
            if ((int)lst[i].Position.Z != z)
            {
                // Z changed: flush the front vertices of the finished group, which spans indices
                // zStart down to i + 1.
                for (int j = zStart; j > i; --j)
                {
                    if (lst[j].nbVerticesFront > 0)
                    {
                        lst[j]._verticesFront.CopyTo(_vertices, cpt);
                        cpt += lst[j].nbVerticesFront;
                    }
                }
                z = (int)lst[i].Position.Z;
                zStart = i;

            }
            if (lst[i].nbVerticesOther > 0)
            {
                lst[i]._verticesOther.CopyTo(_vertices, cpt);
                cpt += lst[i].nbVerticesOther;
            }
        }
        // Flush the front vertices of the last group, which ends at index 0; skipped when the list
        // is empty.
        if (z != -999)
        {
            for (int i = zStart; i >= 0; --i)
            {
                if (lst[i].nbVerticesFront > 0)
                {
                    lst[i]._verticesFront.CopyTo(_vertices, cpt);
                    cpt += lst[i].nbVerticesFront;
                }
            }

        }
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        // World is left as the caller set it on the effect.
        DrawCore(device, cubeEffect, view, projection, Matrix.Identity, false);

    }
    public void DrawWithWorldMatrix(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection, Matrix world)
    {
        DrawCore(device, cubeEffect, view, projection, world, true);
    }

    private void DrawCore(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection, Matrix world, bool useWorld)
    {
        cubeEffect.View = view;
        if (useWorld)
        {
            cubeEffect.World = world;

        }
        cubeEffect.Projection = projection;
        cubeEffect.Texture = cubeTexture;

        for (int i = 0; i < cubeEffect.CurrentTechnique.Passes.Count; ++i)
        {
            cubeEffect.CurrentTechnique.Passes[i].Apply();
            int j = 0;
            // Batches hold 4000 triangles (12000 vertices). With 30000 vertices, batches start at
            // 0 and 12000, the loop stops at j = 24000, and the tail draws (30000 - 24000) / 3 =
            // 2000 triangles; an empty array has upper bound -1 and draws nothing.
            for (; _vertices.GetUpperBound(0) - j > 3000 * 4;
                j = j + (3000 * 4))
            {
                device.DrawUserPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, _vertices, j, 4000);
            }
            if (((_vertices.GetUpperBound(0) + 1) - j) / 3 > 0)
            {
                device.DrawUserPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, _vertices, j, ((_vertices.GetUpperBound(0) + 1) - j) / 3);
            }
        }
    }


}
