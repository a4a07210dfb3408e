/*
 * Loads saved models from a binary file in the given folder. The file holds a version number and a
 * model count, then each model's name and block count, and for each block three int coordinates
 * and five short face IDs, in the order DBXWriter_Model writes them. Any exception, including a
 * missing file, is swallowed, which leaves models with whatever was added before the failure.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class DBXReader_Model {

	public List<Model> models = new List<Model>();

	public DBXReader_Model(string pFolderPath) {
		try{
			using (BinaryReader br = new BinaryReader(File.OpenRead(pFolderPath + DBXWriter_Model.ModelFileName))) {
				int version = br.ReadInt32();
				int ModelCount = br.ReadInt32();

				for (int i = 0; i < ModelCount; i++) {
					string name = br.ReadString();
					int ModelBlocksCount = br.ReadInt32();
					List<Model.ModelBlockItem> items = new List<Model.ModelBlockItem>();
					for (int j = 0; j < ModelBlocksCount; j++) {
						int x = br.ReadInt32();
						int y = br.ReadInt32();
						int z = br.ReadInt32();
						short frontCID = br.ReadInt16();
						short leftCID = br.ReadInt16();
						short topCID = br.ReadInt16();
						short rightCID = br.ReadInt16();
						short bottomCID = br.ReadInt16();

						// Files whose header is 11 store face IDs in the older numbering and are
						// remapped here. The writer stamps 12, so its files pass through
						// unchanged.
						if (version == 11) {
							frontCID = convertCID(frontCID);
							leftCID = convertCID(leftCID);
							topCID = convertCID(topCID);
							rightCID = convertCID(rightCID);
							bottomCID = convertCID(bottomCID);
						}

						items.Add(new Model.ModelBlockItem(x, y, z, frontCID, leftCID, topCID, rightCID, bottomCID));
					}
					models.Add(new Model(name, items, true));
				}
			}
		} catch (Exception) {
			//if can't find or error while reading, ignore
		}
	}

	/// <summary>
	/// Splits the old ID into blocks of 50 and a band within the block; for example, 123 gives
	/// block 2 and band 23, so the result is 223. Bands 27 and up map onto the special offset
	/// instead. A negative ID such as -1 stays -1, because the C# remainder keeps the sign (block
	/// 0, band -1).
	/// </summary>
	public short convertCID(short cidBefore) {
		int block = (cidBefore - cidBefore % 50) / 50;
		int band = cidBefore % 50;
		short cidAfter;
		if (band >= 27) {
			cidAfter = (short)(band + modConst.IDXSPECIALOFFSET);
		} else {
			cidAfter = (short)(band + block * 100);
		}
		return cidAfter;
	}
}
