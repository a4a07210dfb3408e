/*
 * Represents a brush shape as a list of integer block offsets, each with a cube ID, plus the
 * bounding box of those offsets, computed once in the constructor. The transform methods copy the
 * offsets into new pens marked unsaveable. CreatePenPreview turns the shape into a block matrix
 * centred on the origin for display. Static factories build fixed round shapes or recolour a pen
 * taken from the editor data. DBXWriter_Pen stores a pen only when saveable is set, which the
 * loader does and every derived pen does not.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
#endregion


    public class Pen
    {
        public const int MIN_CUBEID = 2;
        public const int MAX_CUBEID = 199;

        /// <summary>
        /// The list passed to the constructor is kept as is, not copied, and PenBlockItems hands
        /// out this same list.
        /// </summary>
        List<PenBlockItem> lst;
        public string name;
        public bool saveable;

        /// <summary>
        /// Sentinel bounds that the constructor's scan narrows. With an empty list they stay as
        /// they are, which gives a negative block size.
        /// </summary>
        public int minX = 9999999;
        public int minY = 9999999;
        public int minZ = 9999999;
        public int maxX = -999999;
        public int maxY = -999999;
        public int maxZ = -999999;

        /// <summary>
        /// Bounds are computed only here, so items later added through PenBlockItems do not update
        /// them.
        /// </summary>
        public Pen(string name,List<PenBlockItem> lst,bool saveable)
        {
            this.name = name;
            this.saveable = saveable;
            this.lst = lst;
            foreach (PenBlockItem item in lst)
            {
                if (item.x < minX)
                {
                    minX = item.x;
                }
                if (item.y < minY)
                {
                    minY = item.y;
                }
                if (item.z < minZ)
                {
                    minZ = item.z;
                }
                if (item.x > maxX)
                {
                    maxX = item.x;
                }
                if (item.y > maxY)
                {
                    maxY = item.y;
                }
                if (item.z > maxZ)
                {
                    maxZ = item.z;
                }
            }
        }


        /// <summary>
        /// Builds a dense grid the size of the bounding box and marks every cell empty with cube ID
        /// -1. Each block's cell, found by subtracting the minimums, then gets the five given face
        /// IDs; the items' own cube IDs are not used. The matrix is offset by minus half its size
        /// to centre the shape, so a width of 3 gives an X offset of -1.5. Shading is then
        /// refreshed over the whole grid, and the optimized cube list is rebuilt and returned.
        /// </summary>
        public List<OptimizedCube> CreatePenPreview(short frontCID,short leftCID,short topCID,short rightCID,short bottomCID)
        {
            Vector3 size = calculateBlockSize();
            CubeInfo[,,] tabCubeId = new CubeInfo[(int)size.X, (int)size.Y, (int)size.Z];
            for (int i = 0; i < size.X; i++)
            {
                for (int j = 0; j < size.Y; j++)
                {
                    for (int k = 0; k < size.Z; k++)
                    {
                        tabCubeId[i, j, k] = new CubeInfo((short)-1);
                    }
                }
            }
            foreach (Pen.PenBlockItem penBlockItem in lst)
            {

                // Duplicate offsets land in the same cell, so they appear only once in the
                // preview.
                tabCubeId[penBlockItem.x - minX, penBlockItem.y - minY, penBlockItem.z - minZ] = new CubeInfo(frontCID, leftCID, topCID, rightCID, bottomCID);
            }

            BlockMatrix blockMatrix = new BlockMatrix(tabCubeId, false, OptimizedCube.SETUPTYPE_GAMECUBE, BlockMatrix.FLAG_NORMAL);
            blockMatrix.setOffSet(-size.X / 2.0f, -size.Y / 2.0f, -size.Z / 2.0f);
          
            blockMatrix.refreshOmbrage(0, 0, 0, tabCubeId.GetUpperBound(0), tabCubeId.GetUpperBound(1), tabCubeId.GetUpperBound(2));
            blockMatrix.RefreshLstOptimizedCube();
            return blockMatrix.lst;
            
        }
        /// <summary>
        /// Centre of the occupied cells, treating each offset as a unit cell starting at its
        /// integer coordinate. For example, minX = -1 and maxX = 1 give -1 + 3 × 0.5 = 0.5.
        /// </summary>
        public Vector3 calculateBlockCenter()
        {
            return new Vector3(minX +(1+ maxX - minX) * 0.5f, minY + (1 + maxY - minY) * 0.5f, minZ + (1 + maxZ - minZ) * 0.5f);
        }
        /// <summary>
        /// Cell count per axis with both ends included, so offsets from -1 to 1 give 3.
        /// </summary>
        public Vector3 calculateBlockSize()
        {
            return new Vector3((1 + maxX - minX) , (1 + maxY - minY) , (1 + maxZ - minZ));
        }
        /// <summary>
        /// Replaces each block with a 2 × 2 × 2 group at doubled coordinates plus 0 or 1 on each
        /// axis, so the list grows eightfold and neighbouring groups tile without gaps or overlap.
        /// For example, x = -1 maps to -2 and -1, and x = 1 maps to 2 and 3.
        /// </summary>
        public Pen CreateDoubleSize()
        {
            List<PenBlockItem> lstScaled = new List<PenBlockItem>();
            foreach (PenBlockItem item in this.lst)
            {
                lstScaled.Add(new PenBlockItem(item.x * 2, item.y * 2, item.z * 2, item.cubeID));
                lstScaled.Add(new PenBlockItem(item.x * 2, item.y * 2, 1 + item.z * 2, item.cubeID));
                lstScaled.Add(new PenBlockItem(item.x * 2, 1 + item.y * 2, item.z * 2, item.cubeID));
                lstScaled.Add(new PenBlockItem(item.x * 2, 1 + item.y * 2, 1 + item.z * 2, item.cubeID));
                lstScaled.Add(new PenBlockItem(1 + item.x * 2, item.y * 2, item.z * 2, item.cubeID));
                lstScaled.Add(new PenBlockItem(1 + item.x * 2, item.y * 2, 1 + item.z * 2, item.cubeID));
                lstScaled.Add(new PenBlockItem(1 + item.x * 2, 1 + item.y * 2, item.z * 2, item.cubeID));
                lstScaled.Add(new PenBlockItem(1 + item.x * 2, 1 + item.y * 2, 1 + item.z * 2, item.cubeID));
            }
            return new Pen(this.name, lstScaled, false);
        }
        /// <summary>
        /// Swaps y and z of each offset. The copy keeps the name, is unsaveable, and gets fresh
        /// bounds from the constructor.
        /// </summary>
        public Pen CreateRotateX()
        {
            List<PenBlockItem> lstRotated = new List<PenBlockItem>();
            foreach (PenBlockItem item in this.lst)
            {
                lstRotated.Add(new PenBlockItem(item.x, item.z, item.y, item.cubeID));
            }
            return new Pen(this.name, lstRotated,false);
        }
        /// <summary>
        /// Swaps x and z of each offset, giving an unsaveable copy.
        /// </summary>
        public Pen CreateRotateY()
        {
            List<PenBlockItem> lstRotated = new List<PenBlockItem>();
            foreach (PenBlockItem item in this.lst)
            {
                lstRotated.Add(new PenBlockItem(item.z, item.y, item.x, item.cubeID));
            }
            return new Pen(this.name, lstRotated, false);
        }
        /// <summary>
        /// Swaps x and y of each offset, giving an unsaveable copy.
        /// </summary>
        public Pen CreateRotateZ()
        {
            List<PenBlockItem> lstRotated = new List<PenBlockItem>();
            foreach (PenBlockItem item in this.lst)
            {
                lstRotated.Add(new PenBlockItem(item.y, item.x, item.z, item.cubeID));
            }
            return new Pen(this.name, lstRotated, false);
        }

        /// <summary>
        /// Negates x of each offset, mirroring the shape about x = 0, so bounds of 0 to 3 become -3
        /// to 0.
        /// </summary>
        public Pen CreateFlipX()
        {
            List<PenBlockItem> lstFlip = new List<PenBlockItem>();
            foreach (PenBlockItem item in this.lst)
            {
                lstFlip.Add(new PenBlockItem(-item.x, item.y, item.z, item.cubeID));
            }
            return new Pen(this.name, lstFlip, false);
        }
        /// <summary>
        /// Negates y of each offset, giving an unsaveable mirrored copy.
        /// </summary>
        public Pen CreateFlipY()
        {
            List<PenBlockItem> lstFlip = new List<PenBlockItem>();
            foreach (PenBlockItem item in this.lst)
            {
                lstFlip.Add(new PenBlockItem(item.x, -item.y, item.z, item.cubeID));
            }
            return new Pen(this.name, lstFlip, false);
        }
        /// <summary>
        /// Negates z of each offset, giving an unsaveable mirrored copy.
        /// </summary>
        public Pen CreateFlipZ()
        {
            List<PenBlockItem> lstFlip = new List<PenBlockItem>();
            foreach (PenBlockItem item in this.lst)
            {
                lstFlip.Add(new PenBlockItem(item.x, item.y, -item.z, item.cubeID));
            }
            return new Pen(this.name, lstFlip, false);
        }
        /// <summary>
        /// Returns the pen's own list, not a copy.
        /// </summary>
        public List<PenBlockItem> PenBlockItems()
        {
            return this.lst;
        }
        /// <summary>
        /// One block of a pen: an integer offset and a cube ID. It is a struct, so reading it from
        /// the list yields a copy.
        /// </summary>
        public struct PenBlockItem
        {
            public int x;
            public int y;
            public int z;
            public short cubeID;
            public PenBlockItem(int x,int y,int z,short cubeID)
            {
                this.x = x;
                this.y = y;
                this.z = z;
                this.cubeID = cubeID;
            }
        }

        /// <summary>
        /// Keeps every offset and gives every block the same cubeID.
        /// </summary>
        public Pen CreateWithCubeID(short cubeID)
        {
            List<PenBlockItem> lstWithNewCID = new List<PenBlockItem>();
            foreach (PenBlockItem item in this.PenBlockItems())
            {
                lstWithNewCID.Add(new PenBlockItem(item.x, item.y, item.z, cubeID));
            }

            return new Pen(this.name, lstWithNewCID, false);
        }
        /// <summary>
        /// An index inside the editor data's pen list returns a recoloured copy of that pen. Any
        /// other index, such as -1 or the list's count, falls back to a single block at the origin.
        /// </summary>
        public static Pen CreatePen(int penID, short cubeID)
        {
           
            if (penID >= 0 && penID < XNAGame.GameInst.editorData.Pens.Count)
            {
                return XNAGame.GameInst.editorData.Pens[penID].CreateWithCubeID(cubeID);
            }
            else
            {
                return Pen.Circle_1(cubeID);
            }
            
        }
        /// <summary>
        /// A single block at the origin.
        /// </summary>
        public static Pen Circle_1(short cubeID)
        {
            List<PenBlockItem> lst = new List<PenBlockItem>();

            lst.Add(new PenBlockItem(0, 0, 0, cubeID));

            return new Pen("cercle_1", lst, false);
        }

        /// <summary>
        /// The centre block plus its six face neighbours, seven blocks in all.
        /// </summary>
        public static Pen Circle_3(short cubeID)
        {
            List<PenBlockItem> lst = new List<PenBlockItem>();

            lst.Add(new PenBlockItem(0, 0, 0, cubeID));

            lst.Add(new PenBlockItem(1, 0, 0, cubeID));
            lst.Add(new PenBlockItem(-1, 0, 0, cubeID));

            lst.Add(new PenBlockItem(0, 1, 0, cubeID));
            lst.Add(new PenBlockItem(0, -1, 0, cubeID));


            lst.Add(new PenBlockItem(0, 0, 1, cubeID));
            lst.Add(new PenBlockItem(0, 0, -1, cubeID));
            
            return new Pen("cercle_3", lst, false);
        }

        /// <summary>
        /// Builds 80 blocks spanning -2 to 3 on each axis, symmetric about 0.5 on each axis. Layers
        /// y = -2 and y = 3 hold the 2 × 2 core at x and z from 0 to 1. Layers y = -1 and y = 2 are
        /// a 4 × 4 square less its corners, 12 cells each. Layers y = 0 and y = 1 are a 6 × 6
        /// square less three cells at each corner, 24 cells each.
        /// </summary>
        public static Pen Circle_6(short cubeID)
        {
            List<PenBlockItem> lst = new List<PenBlockItem>();


            //bas
            lst.Add(new PenBlockItem(0, -2, 0, cubeID));
            lst.Add(new PenBlockItem(1, -2, 0, cubeID));
            lst.Add(new PenBlockItem(0, -2, 1, cubeID));
            lst.Add(new PenBlockItem(1, -2, 1, cubeID));

            //haut
            lst.Add(new PenBlockItem(0, 3, 0, cubeID));
            lst.Add(new PenBlockItem(1, 3, 0, cubeID));
            lst.Add(new PenBlockItem(0, 3, 1, cubeID));
            lst.Add(new PenBlockItem(1, 3, 1, cubeID));


            //milieu

            //#1 axe Y
            lst.Add(new PenBlockItem(0, -1, 0, cubeID));
            lst.Add(new PenBlockItem(1, -1, 0, cubeID));
            lst.Add(new PenBlockItem(0, -1, 1, cubeID));
            lst.Add(new PenBlockItem(1, -1, 1, cubeID));

            //#2 axe Y
            lst.Add(new PenBlockItem(-1, -1, 0, cubeID));
            lst.Add(new PenBlockItem(-1, -1, 1, cubeID));

            //#3 axe Y
            lst.Add(new PenBlockItem(2, -1, 0, cubeID));
            lst.Add(new PenBlockItem(2, -1, 1, cubeID));

            //#4 axe Y
            lst.Add(new PenBlockItem(0, -1, -1, cubeID));
            lst.Add(new PenBlockItem(1, -1, -1, cubeID));

            //#5 axe Y
            lst.Add(new PenBlockItem(0, -1, 2, cubeID));
            lst.Add(new PenBlockItem(1, -1, 2, cubeID));

            //#6 axe Y
            lst.Add(new PenBlockItem(0, 2, 0, cubeID));
            lst.Add(new PenBlockItem(1, 2, 0, cubeID));
            lst.Add(new PenBlockItem(0, 2, 1, cubeID));
            lst.Add(new PenBlockItem(1, 2, 1, cubeID));

            //#7 axe Y
            lst.Add(new PenBlockItem(-1, 2, 0, cubeID));
            lst.Add(new PenBlockItem(-1, 2, 1, cubeID));

            //#8 axe Y
            lst.Add(new PenBlockItem(2, 2, 0, cubeID));
            lst.Add(new PenBlockItem(2, 2, 1, cubeID));

            //#9 axe Y
            lst.Add(new PenBlockItem(0, 2, -1, cubeID));
            lst.Add(new PenBlockItem(1, 2, -1, cubeID));

            //#10 axe Y
            lst.Add(new PenBlockItem(0, 2, 2, cubeID));
            lst.Add(new PenBlockItem(1, 2, 2, cubeID));

            //#1 axe Z
            lst.Add(new PenBlockItem(0, 0, 0, cubeID));
            lst.Add(new PenBlockItem(1, 0, 0, cubeID));
            lst.Add(new PenBlockItem(0, 0, 1, cubeID));
            lst.Add(new PenBlockItem(1, 0, 1, cubeID));

            //#2 axe Z
            lst.Add(new PenBlockItem(-1, 0, 0, cubeID));
            lst.Add(new PenBlockItem(-1, 0, 1, cubeID));

            //#3 axe Z
            lst.Add(new PenBlockItem(2, 0, 0, cubeID));
            lst.Add(new PenBlockItem(2, 0, 1, cubeID));

            //#4 axe Z
            lst.Add(new PenBlockItem(0, 0, -1, cubeID));
            lst.Add(new PenBlockItem(1, 0, -1, cubeID));

            //#5 axe Z
            lst.Add(new PenBlockItem(0, 0, 2, cubeID));
            lst.Add(new PenBlockItem(1, 0, 2, cubeID));

            //#6 axe Z
            lst.Add(new PenBlockItem(0, 0, -2, cubeID));
            lst.Add(new PenBlockItem(1, 0, -2, cubeID));

            //#7 axe Z
            lst.Add(new PenBlockItem(0, 0, 3, cubeID));
            lst.Add(new PenBlockItem(1, 0, 3, cubeID));

            //#8 axe Z
            lst.Add(new PenBlockItem(-2, 0, 0, cubeID));
            lst.Add(new PenBlockItem(3, 0, 0, cubeID));
            lst.Add(new PenBlockItem(-2, 0, 1, cubeID));
            lst.Add(new PenBlockItem(3, 0, 1, cubeID));

            //#9 axe Z
            lst.Add(new PenBlockItem(-1, 0, -1, cubeID));
            lst.Add(new PenBlockItem(-1, 0, 2, cubeID));

            //#10 axe Z
            lst.Add(new PenBlockItem(2, 0, -1, cubeID));
            lst.Add(new PenBlockItem(2, 0, 2, cubeID));

            //couche Y=1
            lst.Add(new PenBlockItem(0, 1, 0, cubeID));
            lst.Add(new PenBlockItem(1, 1, 0, cubeID));
            lst.Add(new PenBlockItem(0, 1, 1, cubeID));
            lst.Add(new PenBlockItem(1, 1, 1, cubeID));

            lst.Add(new PenBlockItem(-1, 1, 0, cubeID));
            lst.Add(new PenBlockItem(-1, 1, 1, cubeID));

            lst.Add(new PenBlockItem(2, 1, 0, cubeID));
            lst.Add(new PenBlockItem(2, 1, 1, cubeID));

            lst.Add(new PenBlockItem(0, 1, -1, cubeID));
            lst.Add(new PenBlockItem(1, 1, -1, cubeID));

            lst.Add(new PenBlockItem(0, 1, 2, cubeID));
            lst.Add(new PenBlockItem(1, 1, 2, cubeID));

            lst.Add(new PenBlockItem(0, 1, -2, cubeID));
            lst.Add(new PenBlockItem(1, 1, -2, cubeID));

            lst.Add(new PenBlockItem(0, 1, 3, cubeID));
            lst.Add(new PenBlockItem(1, 1, 3, cubeID));

            lst.Add(new PenBlockItem(-2, 1, 0, cubeID));
            lst.Add(new PenBlockItem(3, 1, 0, cubeID));
            lst.Add(new PenBlockItem(-2, 1, 1, cubeID));
            lst.Add(new PenBlockItem(3, 1, 1, cubeID));

            lst.Add(new PenBlockItem(-1, 1, -1, cubeID));
            lst.Add(new PenBlockItem(-1, 1, 2, cubeID));

            lst.Add(new PenBlockItem(2, 1, -1, cubeID));
            lst.Add(new PenBlockItem(2, 1, 2, cubeID));
            
            return new Pen("cercle_6", lst, false);
        }

        /// <summary>
        /// Grows Circle_6 by one cell in every direction. Each block marks its full 3 × 3 × 3
        /// neighbourhood in a boolean grid, so overlapping marks merge. Every marked cell is then
        /// emitted in x, y, z order, shifted back to pen coordinates. The 6-wide shape becomes 8
        /// wide, from -3 to 4.
        /// </summary>
        public static Pen Circle_8(short cubeID)
        {
            List<PenBlockItem> lst = new List<PenBlockItem>();

            Pen c6 = Circle_6(cubeID);
            // Each dimension is the Circle_6 width plus 2, so a width of 6 gives 8 cells, indices
            // 0 to 7.
            bool[,,] mat = new bool[3 + c6.maxX - c6.minX, 3 + c6.maxY - c6.minY, 3 + c6.maxZ - c6.minZ];
            // Shift that puts each minimum at index 1, leaving index 0 for the -1 neighbour. For
            // example, minX = -2 gives decalX = 3.
            int decalX = -c6.minX + 1;
            int decalY = -c6.minY + 1;
            int decalZ = -c6.minZ + 1;
            
            foreach (PenBlockItem pb in c6.PenBlockItems())
            {
                for(int i=-1;i<=1;i++)
                {
                    for(int j=-1;j<=1;j++)
                    {
                        for (int k = -1; k <= 1; k++)
                        {
                            mat[pb.x+decalX+i,pb.y+decalY+j,pb.z+decalZ+k]=true;
                        }
                    }
                }
            }
            for (int i = 0; i <= mat.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= mat.GetUpperBound(1); j++)
                {
                    for (int k = 0; k <= mat.GetUpperBound(2); k++)
                    {
                        if (mat[i, j, k])
                        {
                            lst.Add(new PenBlockItem(i-decalX,j-decalY,k-decalZ,cubeID));
                        }
                    
                    }
                }
            }
            return new Pen("cercle_8", lst, false);
        }
        /// <summary>
        /// Same dilation as Circle_8 but with a 5 × 5 × 5 neighbourhood and two cells of padding
        /// per side. The 6-wide shape becomes 10 wide, from -4 to 5.
        /// </summary>
        public static Pen Circle_10(short cubeID)
        {
            List<PenBlockItem> lst = new List<PenBlockItem>();

            Pen c6 = Circle_6(cubeID);
            // Each dimension is the width plus 4, and the shift puts each minimum at index 2. For
            // example, minX = -2 gives decalX = 4 and a dimension of 10.
            bool[, ,] mat = new bool[5 + c6.maxX - c6.minX, 5 + c6.maxY - c6.minY, 5 + c6.maxZ - c6.minZ];
            int decalX = -c6.minX + 2;
            int decalY = -c6.minY + 2;
            int decalZ = -c6.minZ + 2;
            
            foreach (PenBlockItem pb in c6.PenBlockItems())
            {
                for (int i = -2; i <= 2; i++)
                {
                    for (int j = -2; j <= 2; j++)
                    {
                        for (int k = -2; k <= 2; k++)
                        {
                            mat[pb.x + decalX + i, pb.y + decalY + j, pb.z + decalZ + k] = true;
                        }
                    }
                }
            }
            for (int i = 0; i <= mat.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= mat.GetUpperBound(1); j++)
                {
                    for (int k = 0; k <= mat.GetUpperBound(2); k++)
                    {
                        if (mat[i, j, k])
                        {
                            lst.Add(new PenBlockItem(i - decalX, j - decalY, k - decalZ, cubeID));
                        }
                    }
                }
            }
            return new Pen("cercle_10", lst, false);
        }
    }
