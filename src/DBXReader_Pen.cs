/*
 * Loads a folder's pen file into pens. It reads the layout DBXWriter_Pen writes: a column count
 * and a pen count, then for each pen its name, a block count, and each block's x, y and z as Int32
 * plus its cube ID as Int16.
 */
#region Using Statements
using System.IO;
using System.Collections.Generic;
#endregion

public class DBXReader_Pen
{
    public List<Pen> pens = new List<Pen>();
    #region Constructor Region
    public DBXReader_Pen(string pFolderPath)
    {
        // Any read failure, such as a missing file, is swallowed. pens then keeps only the pens
        // fully read before the failure, so a missing file leaves it empty.
        try
        {
            using FileStream fs = new FileStream(Path.Combine(pFolderPath, DBXWriter_Pen.penFileName), FileMode.Open, FileAccess.Read, FileShare.None, 20000000);
            BinaryReader binRd = new BinaryReader(fs);
            int numColumns = binRd.ReadInt32();

            
            int numPens = binRd.ReadInt32();
            for (int i = 0; i < numPens; i++)
            {
                // ReadString expects the length-prefixed string that BinaryWriter.Write(string)
                // produces.
                string name = binRd.ReadString();
                int numPenBlock = binRd.ReadInt32();

                List<Pen.PenBlockItem> penBlocks = new List<Pen.PenBlockItem>();
                for (int j = 0; j < numPenBlock; j++)
                {
                    int x = binRd.ReadInt32();
                    int y = binRd.ReadInt32();
                    int z = binRd.ReadInt32();
                    short cubeID = binRd.ReadInt16();

                    penBlocks.Add(new Pen.PenBlockItem(x, y, z, cubeID));
                }
                // Loaded pens are marked saveable, so writing them back keeps them.
                pens.Add(new Pen(name,penBlocks,true));
                
            }
            binRd.Close();
        }
        catch
        {

        }
    }

    #endregion
}
