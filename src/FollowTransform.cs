/*
 * Each frame, copies the chosen world X, world Y and Z rotation of a followed transform onto this
 * object, with the positions optionally shifted by a collider's offset.
 */
using UnityEngine;


public class FollowTransform : MonoBehaviour
{
	public Transform m_tFollowTransform;
	public BoxCollider2D m_tFollowCollider;
	public bool m_bRotationZ;
	public bool m_bPositionX;
	public bool m_bPositionY;


	public Transform MyTransform
	{
		get;
		private set;
	}

	void Awake()
	{
		MyTransform = GetComponent<Transform>();
	}

	void Update()
	{
		if (m_tFollowTransform != null)
		{
			if (m_bPositionX)
			{
				Vector3 vecPosition = MyTransform.position;
				vecPosition.x = m_tFollowTransform.position.x;
				// The collider offset is added as raw world units, without the followed object's
				// scale or rotation.
				if (m_tFollowCollider != null)
				{
					vecPosition.x += m_tFollowCollider.offset.x;
				}
				MyTransform.position = vecPosition;
			}
			if (m_bPositionY)
			{
				Vector3 vecPosition = MyTransform.position;
				vecPosition.y = m_tFollowTransform.position.y;
				if (m_tFollowCollider != null)
				{
					vecPosition.y += m_tFollowCollider.offset.y;
				}
				MyTransform.position = vecPosition;
			}
			// Only Z is copied; the X and Y rotation stay as they are.
			if (m_bRotationZ)
			{
				Vector3 vecEulers = MyTransform.eulerAngles;
				vecEulers.z = m_tFollowTransform.eulerAngles.z;
				MyTransform.eulerAngles = vecEulers;
			}
		}
	}
}
