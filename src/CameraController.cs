using UnityEngine;

/// <summary>
/// Sits on the scene's Camera and moves it: follows the target at an offset,
/// zooms out while the local player is dead, and adds short shakes and raises that settle back.
/// </summary>
public class CameraController : MonoBehaviour
{
	private static CameraController _instance;

	public static CameraController instance
	{
		get { return _instance; }
	}

	public Vector3 offset = new Vector3(0, 12, -7); // camera position relative to the target
	public float followSpeed = 10f;                 // share of the gap closed per second
	public float zoomOutFactor = 1.5f;              // offset scale while zoomed out

	private Transform _target;
	private Vector3 _basePosition;
	private Quaternion _baseRotation;
	private float _zoom = 1f;
	private float _zoomTarget = 1f;

	private float _shakeTime, _shakeDuration, _shakeIntensity, _shakeKick;
	private Vector3 _shakeDirection, _shakeRotationRange, _shakePositionRange;
	private float _raiseTime, _raiseDuration, _raiseAmount;

	void Awake()
	{
		_instance = this;
		_basePosition = transform.position;
		_baseRotation = transform.rotation;
	}

	public void SetTarget(Transform target)
	{
		_target = target;
		if (target != null)
			_basePosition = target.position + offset * _zoom;
	}

	public void ZoomOutCamera()
	{
		_zoomTarget = zoomOutFactor;
	}

	public void ZoomInCamera()
	{
		_zoomTarget = 1f;
	}

	public void ShakeCamera(float duration, float intensity)
	{
		ShakeCamera(duration, intensity, 0f, Vector3.zero, Vector3.one);
	}

	/// <summary>
	/// kick pushes the camera along direction's forward, fading out with the shake.
	/// </summary>
	public void ShakeCamera(float duration, float intensity, float kick, Quaternion direction)
	{
		ShakeCamera(duration, intensity, kick, Vector3.zero, Vector3.one);
		_shakeDirection = direction * Vector3.forward;
	}

	/// <summary>
	/// rotationRange (degrees) and positionRange scale the random offsets per axis; kick pushes
	/// the camera along its view.
	/// </summary>
	public void ShakeCamera(float duration, float intensity, float kick, Vector3 rotationRange, Vector3 positionRange)
	{
		_shakeTime = 0f;
		_shakeDuration = duration;
		_shakeIntensity = intensity;
		_shakeKick = kick;
		_shakeDirection = transform.forward;
		_shakeRotationRange = rotationRange;
		_shakePositionRange = positionRange;
	}

	/// <summary>
	/// Lifts the camera by amount and back down over duration.
	/// </summary>
	public void RaiseCamera(float duration, float amount)
	{
		_raiseTime = 0f;
		_raiseDuration = duration;
		_raiseAmount = amount;
	}

	void LateUpdate()
	{
		_zoom = Mathf.Lerp(_zoom, _zoomTarget, Mathf.Min(1f, 5f * Time.deltaTime));
		if (_target != null)
			_basePosition = Vector3.Lerp(_basePosition, _target.position + offset * _zoom, Mathf.Min(1f, followSpeed * Time.deltaTime));

		Vector3 position = _basePosition;
		Quaternion rotation = _baseRotation;
		if (_shakeTime < _shakeDuration)
		{
			float fade = 1f - _shakeTime / _shakeDuration;
			Vector3 r = RandomVector(_shakePositionRange) * _shakeIntensity * fade;
			position += r + _shakeDirection * _shakeKick * fade;
			rotation = rotation * Quaternion.Euler(RandomVector(_shakeRotationRange) * _shakeIntensity * fade);
			_shakeTime += Time.deltaTime;
		}
		if (_raiseTime < _raiseDuration)
		{
			position += Vector3.up * _raiseAmount * Mathf.Sin(_raiseTime / _raiseDuration * Mathf.PI);
			_raiseTime += Time.deltaTime;
		}
		transform.position = position;
		transform.rotation = rotation;
	}

	static Vector3 RandomVector(Vector3 range)
	{
		return new Vector3(Random.Range(-range.x, range.x), Random.Range(-range.y, range.y), Random.Range(-range.z, range.z));
	}
}
