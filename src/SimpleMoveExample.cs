/*
 * Wanders the object between random targets within BoundingVolume of its start position. Each
 * frame it moves a fraction deltaTime × Speed of the remaining way, which is about 1/6 at 60 fps
 * with Speed 10.
 */
using UnityEngine;

public class SimpleMoveExample : MonoBehaviour
{
	public Vector3 BoundingVolume = new Vector3(3f, 1f, 3f);

	public float Speed = 10f;

	private Vector3 m_previous;

	private Vector3 m_target;

	private Vector3 m_originalPosition;

	private void Start()
	{
		m_originalPosition = base.transform.position;
		m_previous = base.transform.position;
		m_target = base.transform.position;
	}

	private void Update()
	{
		base.transform.position = Vector3.Slerp(m_previous, m_target, Time.deltaTime * Speed);
		m_previous = base.transform.position;
		if (Vector3.Distance(m_target, base.transform.position) < 0.1f)
		{
			// Picks a point 0.7–4 units away in a random direction, then clamps it to the box
			// (default ±3, ±1, ±3 around the start).
			m_target = base.transform.position + Random.onUnitSphere * Random.Range(0.7f, 4f);
			m_target.Set(Mathf.Clamp(m_target.x, m_originalPosition.x - BoundingVolume.x, m_originalPosition.x + BoundingVolume.x), Mathf.Clamp(m_target.y, m_originalPosition.y - BoundingVolume.y, m_originalPosition.y + BoundingVolume.y), Mathf.Clamp(m_target.z, m_originalPosition.z - BoundingVolume.z, m_originalPosition.z + BoundingVolume.z));
		}
	}
}
