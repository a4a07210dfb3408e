/*
 * Writes models to the binary file the reader loads. The constructor creates the file and stamps
 * the header, Write adds the models, and Save flushes and closes, so the calls must come in that
 * order.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class DBXWriter_Model {

	public const int ExpectedColumnCount = 12;
	public const string ModelFileName = "Models.dbx";
	BinaryWriter m_binW;

	public DBXWriter_Model(string pFolderPath) {
		m_binW = new BinaryWriter(File.Create(Path.Combine(pFolderPath, ModelFileName)));
		m_binW.Write(ExpectedColumnCount);
	}

	public void Save() {
		m_binW.Flush();
		m_binW.Dispose();
	}

	public void Write(List<Model> Models) {
		// The count of saveable models precedes their records, so it is found in a first pass.
		int cpt = 0;
		foreach (Model mod in Models) {
			if (mod.saveable) {
				cpt++;
			}
		}
		m_binW.Write(cpt);
		foreach (Model mod in Models) {
			if (mod.saveable) {
				m_binW.Write(mod.name);
				m_binW.Write(mod.ModelBlockItems().Count);
				foreach (Model.ModelBlockItem modI in mod.ModelBlockItems()) {
					m_binW.Write(modI.x);
					m_binW.Write(modI.y);
					m_binW.Write(modI.z);

					m_binW.Write(modI.frontCID);
					m_binW.Write(modI.leftCID);
					m_binW.Write(modI.topCID);
					m_binW.Write(modI.rightCID);
					m_binW.Write(modI.bottomCID);
				}
			}
		}
	}
}
