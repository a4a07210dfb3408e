using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;

/// <summary>
/// Copies the vertices of up to 200000 cubes into one static vertex buffer with a matching index
/// buffer.
/// </summary>
public class BatchCubeDrawManage_InGame_Mirrored {
	List<OptimizedCube> lst;
	public VertexPositionNormalTexture[] _vertices;
	public int nbVertices = 0;
	public int nbTriangles = 0;
	Texture2D cubeTexture;
	public int startIndex;
	public VertexBuffer vertexBuffer;
	public IndexBuffer indexBuffer;

	public BatchCubeDrawManage_InGame_Mirrored(List<OptimizedCube> pLst, Texture2D pCubeTexture) {
		lst = pLst;
		cubeTexture = pCubeTexture;
		// Only the first 200000 cubes count; later ones are never copied or drawn.
		for (int i = 0; i < System.Math.Min(lst.Count, 200000); i++) {
			nbVertices += lst[i].nbVerticesFront + lst[i].nbVerticesOther;
			nbTriangles += lst[i].nbTrianglesFront + lst[i].nbTrianglesOther;
		}
		_vertices = new VertexPositionNormalTexture[nbVertices];

		// -999 means no layer seen yet. Walking from the last cube down, each cube's other
		// vertices are written at once, while a z layer's front vertices wait until the layer
		// ends, so each layer's fronts follow its other faces. Cubes of one (int)Z must be
		// contiguous in lst.
		int zPosOld = -999;
		int idxStart = System.Math.Min(lst.Count, 200000) - 1;
		int nbVer = 0;
		for (int i = System.Math.Min(lst.Count, 200000) - 1; i >= 0; i--) {
			if (zPosOld == -999)
				zPosOld = (int)lst[i].Position.Z;
			if ((int)lst[i].Position.Z != zPosOld) {
				// The layer just finished runs from idxStart down to i + 1.
				for (int k = idxStart; k > i; k--) {
					if (lst[k].nbVerticesFront > 0) {
						lst[k]._verticesFront.CopyTo(_vertices, nbVer);
						nbVer += lst[k].nbVerticesFront;
					}
				}
				zPosOld = (int)lst[i].Position.Z;
				idxStart = i;
			}

			if (lst[i].nbVerticesOther > 0) {
				lst[i]._verticesOther.CopyTo(_vertices, nbVer);
				nbVer += lst[i].nbVerticesOther;
			}
		}
		// Writes the fronts of the last layer; skipped for an empty list.
		if (zPosOld != -999) {
			for (int k = idxStart; k >= 0; k--) {
				if (lst[k].nbVerticesFront > 0) {
					lst[k]._verticesFront.CopyTo(_vertices, nbVer);
					nbVer += lst[k].nbVerticesFront;
				}
			}
		}


		//Instantiate a VertexBuffer. The first parameter is the type of the vertex, then the length, and then buffer usage.
		vertexBuffer = new VertexBuffer(XNAGame.GameInst.GraphicsDevice, 
			typeof(VertexPositionNormalTexture), 
			_vertices.GetUpperBound(0) + 1,
			BufferUsage.None);
		//Set the data on the VertexBuffer, which in this case is just the array of vertices.
		vertexBuffer.SetData(_vertices);

		//Set up the IndexBuffer. It is created similar to the VertexBuffer, but the type is integer (because it is just a list of indices--integers).
		int[] indices = new int[_vertices.Length];
		// Identity indices: index i names vertex i.
		for (int i = 0; i < indices.Length; ++i) {
			indices[i] = i;
		}
		// 32-bit indices, since 16-bit ones cannot address more than 65536 vertices.
		indexBuffer = new IndexBuffer(XNAGame.GameInst.GraphicsDevice, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
		indexBuffer.SetData(indices);
	}

	public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection) {
		cubeEffect.View = view;
		cubeEffect.Projection = projection;
		cubeEffect.Texture = cubeTexture;

		//Indicate the buffers to use.
		device.Indices = indexBuffer;
		XNAGame.GameInst.GraphicsDevice.SetVertexBuffer(vertexBuffer);

		for (int j = 0; j < cubeEffect.CurrentTechnique.Passes.Count; j++) {
			cubeEffect.CurrentTechnique.Passes[j].Apply();
			// Triangle count is vertex count / 3, so every three vertices must form one triangle.
			XNAGame.GameInst.GraphicsDevice.DrawIndexedPrimitives(Microsoft.Xna.Framework.Graphics.PrimitiveType.TriangleList, 0, 0,
				_vertices.GetUpperBound(0) + 1, 0, (_vertices.GetUpperBound(0) + 1) / 3);
		}
	}
}
