/*
 * Writes pens to a folder's pen file in the layout DBXReader_Pen reads back. The constructor
 * creates or overwrites the file and writes the column header. Write then adds one count-prefixed
 * section of saveable pens, and Save flushes and closes the file, so the calls must come in that
 * order.
 */
#region Using Statements
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
#endregion

public class DBXWriter_Pen
{
    public const int ExpectedColumnCount = 7;
   
    public const string penFileName = "Pens.dbx";

    BinaryWriter m_binW;
    public DBXWriter_Pen(string pFolderPath)
    {
        this.m_binW = new BinaryWriter(File.Create(Path.Combine(pFolderPath, penFileName)));
        m_binW.Write(ExpectedColumnCount);
    }

    public void Save()
    {
        m_binW.Flush();
        m_binW.Dispose();
    }



    
    public void Write(List<Pen> pens)
    {
        // Saveable pens are counted in a first pass because their count must precede their
        // records. Unsaveable ones, which include every transformed copy, are left out of both
        // passes.
        int nbSavable=0;
        foreach(Pen pen in pens)
        {
            if(pen.saveable)
            {
                nbSavable++;
            }
        }

        m_binW.Write(nbSavable);
        foreach (Pen pen in pens)
        {
            if(pen.saveable)
            {
                m_binW.Write(pen.name);
                // The block count comes from the same list that is then written, so the count and
                // the records always match.
                m_binW.Write(pen.PenBlockItems().Count);
                foreach(Pen.PenBlockItem pbi  in pen.PenBlockItems())
                {
                    m_binW.Write(pbi.x);
                    m_binW.Write(pbi.y);
                    m_binW.Write(pbi.z);
                    // cubeID is a short, so this writes two bytes, matching the reader's
                    // ReadInt16.
                    m_binW.Write(pbi.cubeID);
                }
            }
            
        }
    }
}
