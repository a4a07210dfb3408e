/*
 * Packs the vertices of a list of precomputed cubes into one GPU vertex buffer with a matching
 * index buffer, then draws the whole set with one call per effect pass. The constructor does all
 * the work once: it counts vertices, copies each cube's vertex arrays into a single array in
 * Z-grouped order, uploads that array, and builds the indices. The draw methods only bind the
 * effect, texture and buffers and issue the draw, and nothing here rebuilds the buffers after
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Flappy_Wreckers.Drawable
{
    public class BatchCubeDrawManage_InGame
    {

        private Texture2D cubeTexture;

        public VertexPositionNormalTexture[] _vertices;
        
        public int startIndex;
        public int nbVertices;
        public int nbTriangles;

        public VertexBuffer vertexBuffer;
        public IndexBuffer indexBuffer;

        public BatchCubeDrawManage_InGame(List<OptimizedCube> pLst,Texture2D pCubeTexture)
        {
            this.cubeTexture = pCubeTexture;
            
            
            // Only the first 200000 cubes are used, and the same cap bounds the copy loops below
            // so that the array size matches what is copied.
            for (int i = 0; i < Math.Min(pLst.Count,200000);i++ ) 
            {
                // The array below is sized from the same per-cube counts that the copy loops
                // advance currIdx by.
                nbVertices += pLst[i].nbVerticesFront + pLst[i].nbVerticesOther;
                nbTriangles += pLst[i].nbTrianglesFront + pLst[i].nbTrianglesOther;
                
          
            }

            _vertices = new VertexPositionNormalTexture[nbVertices];

            // -999 means that no Z group has started yet. The list is walked from its last cube to
            // its first, grouping consecutive cubes by integer Z. Within a group, each cube's
            // other vertices are copied as they are met, and the group's front vertices are copied
            // only when the group ends. Example with Z values [2,2,5] at indices 0..2: other2,
            // front2, other1, other0, front1, front0.
            int currZ = -999;

            int startBlock = Math.Min(pLst.Count,200000)-1;
            int currIdx = 0;

            for (int i = Math.Min(pLst.Count, 200000) - 1; i >= 0; i--)
            {
                if (currZ == -999) currZ = (int)pLst[i].Position.Z;
                if (currZ != (int)pLst[i].Position.Z)
                {
                    // Z changed at index i, so the group that just ended spans startBlock down to
                    // i+1, and its front vertices go after all of its other vertices.
                    for (int j = startBlock; j > i; j-- )
                    {
                        if (pLst[j].nbVerticesFront > 0)
                        {
                            pLst[j]._verticesFront.CopyTo(_vertices, currIdx);
                            currIdx += pLst[j].nbVerticesFront;
                        }
                    }
                    currZ = (int)pLst[i].Position.Z;
                    startBlock = i;
                }

                if (pLst[i].nbVerticesOther > 0)
                {
                    pLst[i]._verticesOther.CopyTo(_vertices, currIdx);
                    currIdx += pLst[i].nbVerticesOther;
                }
            }

            // The last group (startBlock down to 0) has no later Z change to flush it, so it is
            // flushed here; this is skipped when the list was empty.
            if (currZ != -999)
            {
                for (int j = startBlock; j >= 0; j--)
                {
                    if (pLst[j].nbVerticesFront > 0)
                    {
                        pLst[j]._verticesFront.CopyTo(_vertices, currIdx);
                        currIdx += pLst[j].nbVerticesFront;
                    }
                }
            }

            vertexBuffer = new VertexBuffer(XNAGame.GameInst.GraphicsDevice, typeof(VertexPositionNormalTexture), _vertices.GetUpperBound(0) + 1, BufferUsage.None);
            vertexBuffer.SetData<VertexPositionNormalTexture>(_vertices);
            // The indices are simply 0..n-1, so each consecutive triple of copied vertices forms
            // one triangle.
            int[] indices = new int[_vertices.Length];
            for (int i = 0; i < indices.Length; i++) { indices[i] = i;}
            indexBuffer = new IndexBuffer(XNAGame.GameInst.GraphicsDevice, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData<int>(indices);
        }

        public void Draw(GraphicsDevice device, BasicEffect cubeEffect
            , Matrix view, Matrix projection)
        {
            // useWorld is false, so cubeEffect.World keeps whatever the caller set;
            // BulldozerRessource sets World before calling this.
            DrawCore(device, cubeEffect, view, projection, Matrix.Identity, false);
        }
        public void DrawWithWorldMatrix(GraphicsDevice device, BasicEffect cubeEffect
            , Matrix view, Matrix projection, Matrix world)
        {
            DrawCore(device, cubeEffect, view, projection, world, true);
        }
        private void DrawCore(GraphicsDevice device, BasicEffect cubeEffect
            , Matrix view, Matrix projection, Matrix world, bool useWorld)
        {
            cubeEffect.View = view;
            if (useWorld) cubeEffect.World = world;
            cubeEffect.Projection = projection;
            cubeEffect.Texture = cubeTexture;
            device.Indices = indexBuffer;
            XNAGame.GameInst.GraphicsDevice.SetVertexBuffer(vertexBuffer);

            for (int i = 0; i < cubeEffect.CurrentTechnique.Passes.Count; i++)
            {
                cubeEffect.CurrentTechnique.Passes[i].Apply();
       
                // The primitive count is the vertex count divided by three using integer division;
                // for example, 36 vertices give 12 triangles.
                XNAGame.GameInst.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList,0,0,_vertices.GetUpperBound(0) +1,0,(_vertices.GetUpperBound(0) + 1)/3);
            }
        }

        public void DrawExplode(GraphicsDevice device, BasicEffect cubeEffect
            , Matrix[] view, Matrix projection)
        {
            // Draws the full batch once per view matrix without touching World, so the same
            // geometry appears once for each entry of view.
            for (int i = 0; i < view.Length; i++)
            {
                cubeEffect.Projection = projection;
                cubeEffect.Texture = cubeTexture;
                device.Indices = indexBuffer;
                XNAGame.GameInst.GraphicsDevice.SetVertexBuffer(vertexBuffer);
                cubeEffect.View = view[i];
                
                for (int j = 0; j < cubeEffect.CurrentTechnique.Passes.Count; j++)
                {
                    cubeEffect.CurrentTechnique.Passes[j].Apply();
                    XNAGame.GameInst.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _vertices.GetUpperBound(0) + 1, 0, (_vertices.GetUpperBound(0) + 1) / 3);
                    
                }
            }
        }
    }
}
