/*
 * Concatenates the vertices of up to 200,000 cubes into one client-side array in list order, with
 * front vertices then other vertices for each cube. The array is drawn straight from memory with
 * DrawUserPrimitives, split into fixed-size batches for each effect pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

    public class BatchCubeDrawManager_NoSort
    {
        List<OptimizedCube> lst;
        public VertexPositionNormalTexture[]  _vertices;
        public int nbVertices;
        int nbTriangles;

        public Texture2D cubeTexture;

        public BatchCubeDrawManager_NoSort(List<OptimizedCube> pLst, Texture2D pCubeTexture)
        {
            lst = pLst;
            cubeTexture = pCubeTexture;

            int i;
            for(i = 0; i < Math.Min(lst.Count,200000); i++)
            {
                nbVertices += lst[i].nbVerticesFront + lst[i].nbVerticesOther;
                nbTriangles += lst[i].nbTrianglesFront + lst[i].nbTrianglesOther;
            }

            _vertices = new VertexPositionNormalTexture[nbVertices];

            int arrayCount = 0;

            // arrayCount advances by each cube's declared counts, matching the totals summed above
            // that size the array.
            for (i = 0; i < Math.Min(lst.Count, 200000); i++)
            {
                lst[i]._verticesFront.CopyTo(_vertices, arrayCount);
                arrayCount += lst[i].nbVerticesFront;

                lst[i]._verticesOther.CopyTo(_vertices, arrayCount);
                arrayCount += lst[i].nbVerticesOther;
            }
        }



        public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
        {
            cubeEffect.View = view;
            cubeEffect.Projection = projection; 
            cubeEffect.Texture = cubeTexture ;
            for (int i = 0; i < cubeEffect.CurrentTechnique.Passes.Count; i++)
            {
                cubeEffect.CurrentTechnique.Passes[i].Apply();

                int j = 0;
                const int NB_TRIANGLES_PER_BATCH = 4000;
                // Each full batch is 4,000 triangles (12,000 vertices). With 30,000 vertices the
                // loop draws at 0 and 12,000, then stops at 24,000 because 29,999 - 24,000 is not
                // above 12,000, and the block below draws the remaining 2,000 triangles.
                for (; _vertices.GetUpperBound(0) - j > (NB_TRIANGLES_PER_BATCH * 3); j += (NB_TRIANGLES_PER_BATCH * 3))
                {
                    device.DrawUserPrimitives(PrimitiveType.TriangleList, _vertices, j, NB_TRIANGLES_PER_BATCH);
                }

                // The remainder branch also covers arrays of 12,000 vertices or fewer, which never
                // enter the loop; an empty array gives 0 triangles and draws nothing.
                if (((_vertices.GetUpperBound(0) + 1) - j) / 3 > 0)
                {
                    device.DrawUserPrimitives(PrimitiveType.TriangleList, _vertices, j, ((_vertices.GetUpperBound(0) + 1) - j) / 3);
                }
            }
        }
    }
