/*
 * Holds a static table of ten level setups that InitSetup must fill before use; the entries are
 * null until then. Each call creates fresh objects, so raised-area lists are not duplicated. Every
 * entry gets the same start position, and only entry 6 gets raised areas. CreateGirlRaisedArea
 * puts the back corners on the given rectangle and the front corners sideSize inside it. For (350,
 * 900, 610, 1100, 1f, 20), back bottom-left is (350, 1100) and front bottom-left is (370, 1080).
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

public class LevelSetup
{
	public static LevelSetup[] Setup = new LevelSetup[10];

	public Vector2 startPos;

	public List<GirlRaisedArea> lstRaise = new List<GirlRaisedArea>();

	public static void InitSetup()
	{
		for (int i = 0; i < Setup.Length; i++)
		{
			Setup[i] = new LevelSetup();
		}
        Setup[0].startPos = new Vector2(-90, -11.01f);
        Setup[1].startPos = new Vector2(-90, -11.01f);
        Setup[2].startPos = new Vector2(-90, -11.01f);
        Setup[3].startPos = new Vector2(-90, -11.01f);
        Setup[4].startPos = new Vector2(-90, -11.01f);
        Setup[5].startPos = new Vector2(-90, -11.01f);
        Setup[6].startPos = new Vector2(-90, -11.01f);
        Setup[7].startPos = new Vector2(-90, -11.01f);
        Setup[8].startPos = new Vector2(-90, -11.01f);
        Setup[9].startPos = new Vector2(-90, -11.01f);


		Setup[6].lstRaise.Add(CreateGirlRaisedArea(520,  60, 1000,  640,  7f, 100));
		Setup[6].lstRaise.Add(CreateGirlRaisedArea(350, 900,  610, 1100,  1f,  20));
	}
	
	private static GirlRaisedArea CreateGirlRaisedArea(int minX, int minY, int maxX, int maxY, float sizeZ, int sideSize)
	{
		GirlRaisedArea gra = new GirlRaisedArea();
		gra.sizeZ = sizeZ;

		gra.texFront_coinBasGauche = new Vector2(minX + sideSize, maxY - sideSize);
		gra.texFront_coinGaucheHaut = new Vector2(minX + sideSize, minY + sideSize);
		gra.texFront_coinHautDroite = new Vector2(maxX - sideSize, minY + sideSize);
		gra.texFront_coinDroiteBas = new Vector2(maxX - sideSize, maxY - sideSize);

		gra.texBack_coinBasGauche = new Vector2(minX, maxY);
		gra.texBack_coinGaucheHaut = new Vector2(minX, minY);
		gra.texBack_coinHautDroite = new Vector2(maxX, minY);
		gra.texBack_coinDroiteBas = new Vector2(maxX, maxY);
		return gra;
	}

	public struct GirlRaisedArea
	{
		public float sizeZ;
		
		public Vector2 texFront_coinBasGauche;
		public Vector2 texFront_coinGaucheHaut;
		public Vector2 texFront_coinHautDroite;
		public Vector2 texFront_coinDroiteBas;

		public Vector2 texBack_coinBasGauche;
		public Vector2 texBack_coinGaucheHaut;
		public Vector2 texBack_coinHautDroite;
		public Vector2 texBack_coinDroiteBas;
	}
}
