/*
 * Packs the vertices of up to 200,000 cubes into one GPU vertex buffer, grouped by the truncated Z
 * of each cube's position, and draws them with one indexed call per effect pass. The constructor
 * first sums both vertex counts to size the array. It then walks the list backwards, copying each
 * cube's non-front vertices at once and holding its front vertices until its Z run ends, so every
 * run lays down non-front faces before front faces. An identity index buffer mirrors the vertex
 * array, and Draw binds both buffers and issues the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

    public class BatchCubeDrawManage_InGame32
    {
        List<OptimizedCube32> lst;
        public VertexPositionNormalTexture[] _vertices;
        public int nbVertices;
        public int nbTriangles;

        Texture2D cubeTexture;

        public int startIndex;
        public VertexBuffer vertexBuffer;
        public IndexBuffer indexBuffer;

        public BatchCubeDrawManage_InGame32(List<OptimizedCube32> pLst, Texture2D pCubeTexture)
        {
            lst = pLst;
            cubeTexture = pCubeTexture;

            int i;
            // Entries past index 199,999 are ignored here and in every loop below, so the array
            // size and the copies stay consistent.
            for (i = 0; i < Math.Min(lst.Count, 200000); i++)
            {
                nbVertices += lst[i].nbVerticesFront + lst[i].nbVerticesOther;
                nbTriangles += lst[i].nbTrianglesFront + lst[i].nbTrianglesOther;
            }

            _vertices = new VertexPositionNormalTexture[nbVertices];

            int arrayCount = 0;

            // -999 marks that no group has started yet; the first iteration replaces it with the
            // last cube's Z. A group is a run of consecutive entries with the same truncated Z, so
            // equal Z values separated by another value form separate groups.
            int lastZ = -999;
            int lastZStartIndex = Math.Min(lst.Count, 200000) - 1;

            int j;
            for (j = Math.Min(lst.Count, 200000) - 1; j >= 0; j--)
            {
                if (lastZ == -999)
                {
                    lastZ = (int)lst[j].Position.Z; 
                }

                // Example with Z values [0,0,1,1] at indexes 0 to 3: the pass copies Other3 and
                // Other2, then on reaching index 1 flushes Front3 and Front2, then copies Other1
                // and Other0, and the block after the loop adds Front1 and Front0.
                if ((int)lst[j].Position.Z != lastZ)
                {
                    //Delimit end of the current Z group

                    int k;
                    // k > j keeps the entry that triggered the change out of this flush, since it
                    // belongs to the new group.
                    for (k = lastZStartIndex; k > j; k--)
                    {
                        if (lst[k].nbVerticesFront > 0)
                        {
                            lst[k]._verticesFront.CopyTo(_vertices, arrayCount);
                            arrayCount += lst[k].nbVerticesFront;
                        }
                    }

                    //Start new Z group
                    lastZ = (int)lst[j].Position.Z;
                    lastZStartIndex = j;
                }

                if (lst[j].nbVerticesOther > 0)
                {
                    lst[j]._verticesOther.CopyTo(_vertices, arrayCount);
                    arrayCount += lst[j].nbVerticesOther;
                }
            }

            // The last group never meets a Z change inside the loop, so its front vertices are
            // flushed here; the block is skipped when the list is empty.
            if (lastZ != -999)
            {
                int m;
                for (m = lastZStartIndex; m >= 0; m--)
                {
                    if (lst[m].nbVerticesFront > 0)
                    {
                        lst[m]._verticesFront.CopyTo(_vertices, arrayCount);
                        arrayCount += lst[m].nbVerticesFront;
                    }
                }
            }

            vertexBuffer = new VertexBuffer(XNAGame.GameInst.GraphicsDevice, typeof(VertexPositionNormalTexture), _vertices.GetUpperBound(0) + 1, BufferUsage.None);
            vertexBuffer.SetData(_vertices);

            // Indices are simply 0 to n-1, so the indexed draw reads vertices in array order as
            // independent triangles.
            int[] indices = new int[_vertices.Length];
            for (int k = 0; k < indices.Length; k++)
                indices[k] = k;

            // Create and populate an index buffer.
            indexBuffer = new IndexBuffer(XNAGame.GameInst.GraphicsDevice, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData(indices);

        }

        public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
        {
            cubeEffect.View = view;
            cubeEffect.Projection = projection;
            cubeEffect.Texture = cubeTexture;
            device.Indices = indexBuffer;
            XNAGame.GameInst.GraphicsDevice.SetVertexBuffer(vertexBuffer);

            for (int i = 0; i < cubeEffect.CurrentTechnique.Passes.Count; i++)
            {
                cubeEffect.CurrentTechnique.Passes[i].Apply();

                // The primitive count is vertex count / 3; for example, 3,600 vertices give 1,200
                // triangles, and any 1 or 2 leftover vertices are not drawn. World is left as the
                // caller set it on the effect.
                XNAGame.GameInst.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _vertices.GetUpperBound(0) + 1, 0, (_vertices.GetUpperBound(0) + 1) / 3);
            }
        }
    }
