using UnityEngine;
using System.Collections;

public class SnowBallMelting : MonoBehaviour {
    private void OnEnable() {
        // Starting the coroutine by name on every enable restarts the melt from its fixed start
        // position each time the object is shown again.
        StartCoroutine("Melt");
    }
    private IEnumerator Melt() {
        //Startpositionen i den upp och nedåtgående snowballen ska hamna på när den laddas upp
        transform.localPosition = new Vector3(0.093f, -0.09f, 0.04f);
        float xStart = transform.localPosition.x;
        float yStart = transform.localPosition.y;
        float zStart = transform.localPosition.z;
        // 160 fixed steps of 0.002 move the ball 0.318 along local z, so z ends near -0.278.
        for (var i = 0; i < 160; i++) {
            // Skeva och långsamma rörelsen
            transform.localPosition = new Vector3(xStart, yStart, zStart - i*0.002f);
            yield return new WaitForFixedUpdate();
        }
    }
}
