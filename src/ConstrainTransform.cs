/*
 * Pins the chosen transform components (Z rotation, X position, Y position) to a value saved at
 * start and reapplies it every frame. For each component the mode picks the frame: Parent adds the
 * saved local value to the parent's current world value, Local rewrites the local value, World
 * rewrites the world value, and None leaves the component alone. The setters change a mode at
 * runtime and re-save the value from where the object is now.
 */
using UnityEngine;


public class ConstrainTransform : MonoBehaviour
{
	public enum EConstrainType
	{
		Parent = 0, Local, World, None
	}


	public EConstrainType m_eRotationZ;
	public EConstrainType m_ePositionX;
	public EConstrainType m_ePositionY;
	float m_fRotationZ;
	float m_fPositionX;
	float m_fPositionY;


	public Transform MyTransform
	{
		get;
		private set;
	}

	void Awake()
	{
		MyTransform = GetComponent<Transform>();
	}

	void Start()
	{
		SaveRotationZ();
		SavePositionX();
		SavePositionY();
	}

	/// <summary>
	/// LateUpdate runs after every Update, so the constraint overrides whatever movement this
	/// object or its parent received this frame.
	/// </summary>
	void LateUpdate()
	{
		switch (m_eRotationZ)
		{
		case EConstrainType.Parent:
		{
			// Example: a parent at 30 degrees world Z with a saved local 15 gives a world Z of 45;
			// the parent lookup needs this object to have a parent.
			Vector3 vecParentEuler = MyTransform.eulerAngles;
			vecParentEuler.z = MyTransform.parent.eulerAngles.z;
			vecParentEuler.z += m_fRotationZ;
			MyTransform.eulerAngles = vecParentEuler;
			break;
		}
		case EConstrainType.Local:
		{
			Vector3 vecRotationZ = MyTransform.localEulerAngles;
			vecRotationZ.z = m_fRotationZ;
			MyTransform.localEulerAngles = vecRotationZ;
			break;
		}
		case EConstrainType.World:
		{
			Vector3 vecRotationZ = MyTransform.eulerAngles;
			vecRotationZ.z = m_fRotationZ;
			MyTransform.eulerAngles = vecRotationZ;
			break;
		}
		}
		switch (m_ePositionX)
		{
		case EConstrainType.Parent:
		{
			// Only the world X is written, so Y and Z keep this frame's values; the Y switch below
			// rereads the position and sees this X.
			Vector3 vecPositionX = MyTransform.position;
			vecPositionX.x = MyTransform.parent.position.x;
			vecPositionX.x += m_fPositionX;
			MyTransform.position = vecPositionX;
			break;
		}
		case EConstrainType.Local:
		{
			Vector3 vecPositionX = MyTransform.localPosition;
			vecPositionX.x = m_fPositionX;
			MyTransform.localPosition = vecPositionX;
			break;
		}
		case EConstrainType.World:
		{
			Vector3 vecPositionX = MyTransform.position;
			vecPositionX.x = m_fPositionX;
			MyTransform.position = vecPositionX;
			break;
		}
		}
		switch (m_ePositionY)
		{
		case EConstrainType.Parent:
		{
			Vector3 vecPositionY = MyTransform.position;
			vecPositionY.y = MyTransform.parent.position.y;
			vecPositionY.y += m_fPositionY;
			MyTransform.position = vecPositionY;
			break;
		}
		case EConstrainType.Local:
		{
			Vector3 vecPositionY = MyTransform.localPosition;
			vecPositionY.y = m_fPositionY;
			MyTransform.localPosition = vecPositionY;
			break;
		}
		case EConstrainType.World:
		{
			Vector3 vecPositionY = MyTransform.position;
			vecPositionY.y = m_fPositionY;
			MyTransform.position = vecPositionY;
			break;
		}
		}
	}

	/// <summary>
	/// Parent and Local both store the local value because Parent later adds it to the parent's
	/// world value; None stores nothing and keeps the old value.
	/// </summary>
	void SaveRotationZ()
	{
		switch (m_eRotationZ)
		{
		case EConstrainType.Parent:
		{
			m_fRotationZ = MyTransform.localEulerAngles.z;
			break;
		}
		case EConstrainType.Local:
		{
			m_fRotationZ = MyTransform.localEulerAngles.z;
			break;
		}
		case EConstrainType.World:
		{
			m_fRotationZ = MyTransform.eulerAngles.z;
			break;
		}
		}
	}

	void SavePositionX()
	{
		switch (m_ePositionX)
		{
		case EConstrainType.Parent:
		{
			m_fPositionX = MyTransform.localPosition.x;
			break;
		}
		case EConstrainType.Local:
		{
			m_fPositionX = MyTransform.localPosition.x;
			break;
		}
		case EConstrainType.World:
		{
			m_fPositionX = MyTransform.position.x;
			break;
		}
		}
	}

	void SavePositionY()
	{
		switch (m_ePositionY)
		{
		case EConstrainType.Parent:
		{
			m_fPositionY = MyTransform.localPosition.y;
			break;
		}
		case EConstrainType.Local:
		{
			m_fPositionY = MyTransform.localPosition.y;
			break;
		}
		case EConstrainType.World:
		{
			m_fPositionY = MyTransform.position.y;
			break;
		}
		}
	}
	
	/// <summary>
	/// Saving straight after the mode switch makes the new mode start from the current pose rather
	/// than a value saved for another frame.
	/// </summary>
	public void SetRotationZ(EConstrainType i_eType)
	{
		m_eRotationZ = i_eType;
		SaveRotationZ();
	}
	
	public void SetPositionX(EConstrainType i_eType)
	{
		m_ePositionX = i_eType;
		SavePositionX();
	}

	public void SetPositionY(EConstrainType i_eType)
	{
		m_ePositionY = i_eType;
		SavePositionY();
	}
}
