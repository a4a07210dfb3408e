/*
 * Reads and writes a level as a binary grid of cells, each holding five face IDs. The format is an
 * Int32 header value, three Int32 dimensions, then five Int16 values per cell, with x outermost
 * and z innermost. The reader and writer must keep that order in step. The reader also remaps
 * large face IDs while loading, and convertCID remaps IDs from a numbering with fifty IDs per
 * theme.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Flappy_Wreckers.Drawable
{
    public class DBXReader_Level
    {
        public CubeInfo[,,] blockMatrix;

           
        public short convertCID(short cidBefore)
        {
            // Splits an ID into a theme (ID / 50) and an effect (ID % 50). Effects 27 and above go
            // to the special range whatever the theme; lower ones become theme * 100 + effect.
            // Examples: 73 gives theme 1, effect 23, result 123; 137 gives effect 37, result
            // IDXSPECIALOFFSET + 37.
            int themeOffset = (cidBefore - cidBefore % 50) / 50;
            int effectNum = cidBefore % 50;
            short cidAfter;
            if (effectNum >= 27) { cidAfter = (short)(effectNum + modConst.IDXSPECIALOFFSET);}
            else {cidAfter = (short)(effectNum + themeOffset * 100); }

            return cidAfter;
        }

        public DBXReader_Level(String pFolderPath, String levelFileName)
        {
            // Folder and file name are joined by plain concatenation, so pFolderPath must end with
            // a separator. Disposing the reader also closes the file stream.
            try
            {
                using System.IO.BinaryReader binR = new System.IO.BinaryReader(System.IO.File.OpenRead(pFolderPath + levelFileName));
                int numInfo = binR.ReadInt32();
                int totX = binR.ReadInt32();
                int totY = binR.ReadInt32();
                int totZ = binR.ReadInt32();

                blockMatrix = new CubeInfo[totX, totY, totZ];

                for (int x = 0; x < totX; x++)
                {
                    for (int y = 0; y < totY; y++)
                    {
                        for (int z = 0; z < totZ; z++)
                        {
                            blockMatrix[x, y, z].frontCID = binR.ReadInt16();
                            blockMatrix[x, y, z].leftCID = binR.ReadInt16();
                            blockMatrix[x, y, z].topCID = binR.ReadInt16();
                            blockMatrix[x, y, z].rightCID = binR.ReadInt16();
                            blockMatrix[x, y, z].bottomCID = binR.ReadInt16();


                            // An ID above 4800 keeps only its last two digits, added to
                            // IDXSPECIALOFFSET; for example, 4827 becomes IDXSPECIALOFFSET + 27.
                            if (blockMatrix[x, y, z].frontCID > 4800) { blockMatrix[x, y, z].frontCID = (short)(modConst.IDXSPECIALOFFSET + (blockMatrix[x, y, z].frontCID % 100)); }
                            if (blockMatrix[x, y, z].leftCID > 4800) { blockMatrix[x, y, z].leftCID = (short)(modConst.IDXSPECIALOFFSET + (blockMatrix[x, y, z].leftCID % 100)); }
                            if (blockMatrix[x, y, z].topCID > 4800) { blockMatrix[x, y, z].topCID = (short)(modConst.IDXSPECIALOFFSET + (blockMatrix[x, y, z].topCID % 100)); }
                            if (blockMatrix[x, y, z].rightCID > 4800) { blockMatrix[x, y, z].rightCID = (short)(modConst.IDXSPECIALOFFSET + (blockMatrix[x, y, z].rightCID % 100)); }
                            if (blockMatrix[x, y, z].bottomCID > 4800) { blockMatrix[x, y, z].bottomCID = (short)(modConst.IDXSPECIALOFFSET + (blockMatrix[x, y, z].bottomCID % 100)); }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a missing file or a file cut short, is rethrown as an
                // IOException naming the path, with the cause kept as the inner exception.
                throw new System.IO.IOException("Niveau illisible : " + pFolderPath + levelFileName, e);
            }
        }

    }

    public class DBXWriter_Level
    {
        public const int ExpectedColumnCount = 6;

        private System.IO.BinaryWriter m_binW;
   
        public DBXWriter_Level(String pFolderPath, String levelFileName)
        {
            // Creates or overwrites the file and writes the header value at once. The caller must
            // then call Write and finally Save, which flushes and closes the file.
            m_binW = new System.IO.BinaryWriter(System.IO.File.Create(System.IO.Path.Combine(pFolderPath, levelFileName)));

            m_binW.Write(ExpectedColumnCount);
        }
        public void Save()
        {
            m_binW.Flush();
            m_binW.Dispose();
        }
        public void Write(CubeInfo[,,] blockMatrix)
        {
            // Dimensions are stored as counts (upper bound + 1), which is what the reader expects.
            m_binW.Write(blockMatrix.GetUpperBound(0) + 1);
            m_binW.Write(blockMatrix.GetUpperBound(1) + 1);
            m_binW.Write(blockMatrix.GetUpperBound(2) + 1);
            for (int x = 0; x <= blockMatrix.GetUpperBound(0); x++)
            {
                for (int y = 0; y <= blockMatrix.GetUpperBound(1); y++)
                {
                    for (int z = 0; z <= blockMatrix.GetUpperBound(2); z++)
                    {
                        m_binW.Write(blockMatrix[x, y, z].frontCID);
                        m_binW.Write(blockMatrix[x, y, z].leftCID);
                        m_binW.Write(blockMatrix[x, y, z].topCID);
                        m_binW.Write(blockMatrix[x, y, z].rightCID);
                        m_binW.Write(blockMatrix[x, y, z].bottomCID);
                    }
                }
            }
        }
    }
}
