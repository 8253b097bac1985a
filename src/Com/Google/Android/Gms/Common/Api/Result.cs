/*
 * Declares a contract for result objects that expose a Status through getStatus.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result {
		Status getStatus();
	}
}
