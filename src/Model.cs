/*
 * Holds a list of cube blocks, each with integer coordinates and one CID per face, and computes
 * the model's x and y bounds once, in the constructor. CreateFlipY and CloneSansUnCube build new
 * lists and new models rather than changing this one, so each result gets its own bounds.
 */
#region Using Statements
using System.Collections.Generic;
#endregion

    /// <summary>
    /// Modèle en cubes lu dans Models.dbx : le jumeau de Pen, avec une face (CID) par côté.
    /// </summary>
    public class Model
    {
        List<ModelBlockItem> lst;
        public string name;
        public bool saveable;

        /// <summary>
        /// These are sentinels: an empty list leaves minX and minY at 9999999 and maxX and maxY at
        /// -999999.
        /// </summary>
        public int minX = 9999999;
        public int minY = 9999999;
        public int maxX = -999999;
        public int maxY = -999999;

        /// <summary>
        /// The bounds cover x and y only; z is never looked at.
        /// </summary>
        public Model(string name, List<ModelBlockItem> lst, bool saveable)
        {
            this.name = name;
            this.saveable = saveable;
            this.lst = lst;
            foreach (ModelBlockItem item in lst)
            {
                if (item.x < minX)
                {
                    minX = item.x;
                }
                if (item.y < minY)
                {
                    minY = item.y;
                }
                if (item.x > maxX)
                {
                    maxX = item.x;
                }
                if (item.y > maxY)
                {
                    maxY = item.y;
                }
            }
        }

        /// <summary>
        /// Mirrors y and swaps topCID with bottomCID, since the arguments follow the constructor
        /// order front, left, top, right, bottom. Blocks with y from 0 to 2 end up with y from -2
        /// to 0. The result is always unsaveable.
        /// </summary>
        public Model CreateFlipY()
        {
            List<ModelBlockItem> lstFlip = new List<ModelBlockItem>();
            foreach (ModelBlockItem item in this.lst)
            {
                lstFlip.Add(new ModelBlockItem(item.x, -item.y, item.z, item.frontCID, item.leftCID, item.bottomCID, item.rightCID, item.topCID));
            }
            return new Model(this.name, lstFlip, false);
        }

        /// <summary>
        /// Une copie du modèle, sans le cube en (x, y, z).
        /// </summary>
        public Model CloneSansUnCube(int x, int y, int z)
        {
            List<ModelBlockItem> lstClone = new List<ModelBlockItem>();
            foreach (ModelBlockItem item in this.lst)
            {
                // Every block at those coordinates is left out, duplicates included; with no
                // match, the clone keeps all the blocks.
                if (item.x != x || item.y != y || item.z != z)
                {
                    lstClone.Add(item);
                }
            }
            return new Model(this.name, lstClone, this.saveable);
        }

        /// <summary>
        /// Returns the model's own list, so adding or removing items through it does not update the
        /// bounds.
        /// </summary>
        public List<ModelBlockItem> ModelBlockItems()
        {
            return this.lst;
        }

        public struct ModelBlockItem
        {
            public int x;
            public int y;
            public int z;
            public short frontCID;
            public short leftCID;
            public short topCID;
            public short rightCID;
            public short bottomCID;
            public ModelBlockItem(int x, int y, int z, short frontCID, short leftCID, short topCID, short rightCID, short bottomCID)
            {
                this.x = x;
                this.y = y;
                this.z = z;
                this.frontCID = frontCID;
                this.leftCID = leftCID;
                this.topCID = topCID;
                this.rightCID = rightCID;
                this.bottomCID = bottomCID;
            }
        }
    }
