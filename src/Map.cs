/*
 * Builds a level when it starts, or when "Make map" is picked from the component's context menu.
 * It places floor tiles from a 14×14 grid of prefab indices and stacks wall blocks from a table of
 * positions. Floor tiles go under the "Floor" child and walls under the "Wall" child. All pieces
 * are centred on this object, rotated 180° about Y and marked static.
 */
using UnityEngine;

public class Map : MonoBehaviour {
	[SerializeField]
	public  GameObject[] floorPrefabs;
	[SerializeField]
	public  GameObject[] wallPrefabs;
	
	
	GameObject background;
	GameObject floor;
	GameObject wall;
	
	// floor tiles
	// 0 = grass dirt, 1 = pine dirt 1, 2 = pine dirt 2, 3 = pine dirt 5, 4 = pine dirt 6, 5 = tileToA+B+C, 6 = tile2ToA+B+C
	
	int [,] mapTiles = new int [14,14] { 
			{-1,-1,-1,-1,-1,-1,-1,-1, 2,-1 ,-1 ,-1 ,-1 ,-1},
			{-1,-1,-1,-1,-1,-1,-1, 5, 5, 6 ,-1 ,-1 ,-1 ,-1},
			{-1,-1,-1,-1,-1,-1, 2, 6, 5, 5 , 5 ,-1 ,-1 ,-1},
			{-1,-1,-1,-1,-1, 1, 2, 5, 0, 0 , 4 , 1 ,-1 ,-1},
			{-1,-1,-1,-1, 6, 5, 5, 5, 0, 1 , 3 , 4 , 3 ,-1},
			{-1,-1,-1, 1, 5, 5, 0, 1, 1, 2 , 2 , 2 , 4 , 3},
			{-1,-1, 3, 1, 1, 6, 3, 3, 2, 1 , 5 , 5 , 6 ,-1},
			{-1, 4, 3, 2, 0, 5, 3, 4, 4, 1 , 6 , 5 ,-1 ,-1},
			{ 3, 3, 4, 4, 1, 5, 5, 6, 0, 1 , 5 ,-1 ,-1 ,-1},
			{-1, 3, 4, 2, 1, 0, 1, 5, 0, 1 ,-1 ,-1 ,-1 ,-1},
			{-1,-1, 1, 1, 2, 0, 6, 5, 2,-1 ,-1 ,-1 ,-1 ,-1},
			{-1,-1,-1, 1, 2, 0, 5, 5,-1,-1 ,-1 ,-1 ,-1 ,-1},
			{-1,-1,-1,-1, 0, 5, 5,-1,-1,-1 ,-1 ,-1 ,-1 ,-1},
			{-1,-1,-1,-1,-1, 5,-1,-1,-1, -1 ,-1 ,-1 ,-1 ,-1}
		};
		
	/// <summary>
	/// Each row gives an x and z offset in single units from the grid corner, plus the number of
	/// blocks stacked upward at that spot.
	/// </summary>
	int [,] wallPositions = new int [20,3] {
		// x, z, width
			{ 17, 6, 2 },
			{ 17, 7, 1 },
			{ 17, 8, 1 },
			{ 17, 9, 2 },
			{ 18, 10, 2 },
			{ 19, 10, 1 },
			{ 20, 10, 1 },
			{ 21, 10, 2 },
			{ 12, 12, 2 },
			{ 13, 13, 1 },
			{ 14, 14, 1 },
			{ 15, 15, 2 },
			{ 6, 17, 2 },
			{ 7, 17, 1 },
			{ 8, 17, 1 },
			{ 9, 17, 2 },
			{ 10, 18, 2 },
			{ 10, 19, 1 },
			{ 10, 20, 1 },
			{ 10, 21, 2 }
		};
	
	[ContextMenu ("Make map")]
	void Start () {
		// The child objects "Background", "Floor" and "Wall" must exist, or Find returns null and
		// the .gameObject access throws.
		background = transform.Find("Background").gameObject;
		floor = transform.Find("Floor").gameObject;
		wall = transform.Find("Wall").gameObject;
		
		// Tiles are 2 units apart and the grid is centred on this object: the upper bound is 13,
		// so 13/2 × −2 = −13. Tiles therefore run from −13 to +13 on each axis.
		float startLocX = mapTiles.GetUpperBound(0)/2f * -2f;
		float startLocZ = mapTiles.GetUpperBound(1)/2f * -2f;
		
		GameObject go;
		
		float curLocZ = startLocZ;
		
		// The first index j steps along Z and the second index i steps along X.
		for (int j = 0; j <= mapTiles.GetUpperBound(0); j++) {
			float curLocX = startLocX;
			for (int i = 0; i <= mapTiles.GetUpperBound(1); i++) {
				// A value of −1 leaves the cell empty. Any other value indexes floorPrefabs, so
				// that array needs at least 7 entries for the largest value, 6.
				if (mapTiles[j,i] != -1) {
					go = Instantiate(floorPrefabs[mapTiles[j,i]], Vector3.zero, Quaternion.identity) as GameObject;
					go.transform.parent = floor.transform;
					go.transform.localPosition = new Vector3(curLocX,0,curLocZ);
					go.transform.localRotation = Quaternion.Euler(new Vector3 (0,180,0));
					go.isStatic = true;
				}
				
				curLocX+=2;
				
			}
			curLocZ+=2;
		}
		
		for (int i = 0; i <= wallPositions.GetUpperBound(0); i++) {
			float curLocY = 0;
			// The third column is a count of blocks, each one unit above the last, all built from
			// the first wall prefab.
			for (int j = 0; j < wallPositions[i,2]; j++) {
				go = Instantiate(wallPrefabs[0], Vector3.zero, Quaternion.identity) as GameObject;
				go.transform.parent = wall.transform;
				// Example: row {17, 6, 2} gives x = −13 + 17 − 0.5 = 3.5 and z = −13 + 6 − 0.5 =
				// −7.5, with blocks at y = 0 and y = 1.
				go.transform.localPosition = new Vector3(startLocX + wallPositions[i,0]-.5f,curLocY,startLocZ + wallPositions[i,1]-.5f);
				go.transform.localRotation = Quaternion.Euler(new Vector3 (0,180,0));
				go.isStatic = true;
				curLocY++;
			}
		}
	}
}
