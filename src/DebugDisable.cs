/*
 * Deactivates its object on each enable outside development builds.
 */
using UnityEngine;

public class DebugDisable : MonoBehaviour
{

	void OnEnable()
	{
		if (!Debug.isDebugBuild)
		{
			gameObject.SetActive(false);
		}
	}
}
