using UnityEngine;

public class Water : MonoBehaviour {
	Renderer waterMat;
	
	public float yOffset;
	public float nextOffset = .5f;
	
	// Use this for initialization
	void Start () {
		waterMat = gameObject.GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
		 // Scrolls the y texture offset at nextOffset units per second. Repeat keeps it in [0,1).
		 float thisOffset = waterMat.material.mainTextureOffset.y;
        // The x offset is set to yOffset on every frame.
        waterMat.material.mainTextureOffset = new Vector2(yOffset, Mathf.Repeat(thisOffset - nextOffset * Time.deltaTime, 1));
	}
}
