using UnityEngine;

public class Water : MonoBehaviour {
	Renderer waterRenderer;
	
	public float yOffset;
	public float nextOffset = .5f;
	
	// Use this for initialization
	void Start () {
		waterRenderer = gameObject.GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
		 // Scrolls the y texture offset at nextOffset units per second. Repeat keeps it in [0,1).
		 float thisOffset = waterRenderer.material.mainTextureOffset.y;
        // The x offset is set to yOffset on every frame.
        waterRenderer.material.mainTextureOffset = new Vector2(yOffset, Mathf.Repeat(thisOffset - nextOffset * Time.deltaTime, 1));
	}
}
