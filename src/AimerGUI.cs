using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The local player's ground aimers. Each Show call places, turns and sizes one aimer object from
/// its arguments and fills its Image by the cooldown share (1 = ready). Hidden while the player is
/// dead (DeactivateAimers / ActivateAimers).
/// </summary>
public class AimerGUI : MonoBehaviour
{
	private static AimerGUI _instance;

	public static AimerGUI instance
	{
		get { return _instance; }
	}

	public GameObject circleAimer;       // unit-radius disc, scaled by radius
	public GameObject lineAimer;         // pivot at its base, length along local z
	public GameObject coneAimer;         // pivot at its apex, length along local z
	public GameObject movementIndicator; // tinted in the player's colour

	private bool _active = true;

	void Awake()
	{
		_instance = this;
		HideAllAimers();
	}

	// The circle sits at the aimed point: origin + aim * range.
	public void CircleAimer(Vector3 origin, float aimX, float aimY, float range, float radius, float cooldownShare)
	{
		Show(circleAimer, origin + new Vector3(aimX, 0, aimY) * range, aimX, aimY, new Vector3(radius, 1, radius), cooldownShare);
	}

	public void LineAimer(Vector3 origin, float aimX, float aimY, float range, float width, float cooldownShare)
	{
		Show(lineAimer, origin, aimX, aimY, new Vector3(width, 1, range), cooldownShare);
	}

	// angle is the cone's full opening in degrees.
	public void ConeAimer(Vector3 origin, float aimX, float aimY, float range, float angle, float cooldownShare)
	{
		float width = 2f * range * Mathf.Sin(angle / 2f * Mathf.Deg2Rad);
		Show(coneAimer, origin, aimX, aimY, new Vector3(width, 1, range), cooldownShare);
	}

	void Show(GameObject aimer, Vector3 position, float aimX, float aimY, Vector3 scale, float cooldownShare)
	{
		if (!_active)
			return;
		aimer.SetActive(true);
		aimer.transform.position = position;
		if (aimX != 0 || aimY != 0)
			aimer.transform.rotation = Quaternion.LookRotation(new Vector3(aimX, 0, aimY));
		aimer.transform.localScale = scale;
		aimer.GetComponent<Image>().fillAmount = cooldownShare;
	}

	public void HideAllAimers()
	{
		circleAimer.SetActive(false);
		lineAimer.SetActive(false);
		coneAimer.SetActive(false);
	}

	public void DeactivateAimers()
	{
		_active = false;
		HideAllAimers();
		movementIndicator.SetActive(false);
	}

	public void ActivateAimers()
	{
		_active = true;
		movementIndicator.SetActive(true);
	}

	public void SetMovementIndicatorColor(Color color)
	{
		movementIndicator.GetComponent<SpriteRenderer>().color = color;
	}
}
