/*
 * Declares error codes, user genders and purchase states, with members numbered from zero in
 * declaration order.
 */
using UnityEngine;

namespace FuseMisc
{
	public enum FuseError
	{
		NONE,
		NOT_CONNECTED,
		REQUEST_FAILED,
		SERVER_ERROR,
		BAD_DATA,
		SESSION_FAILURE,
		INVALID_REQUEST,
		UNDEFINED
	}

	public enum Gender {
		UNKNOWN,
		MALE,
		FEMALE,
		UNDECIDED,
		WITHHELD
	}

	public enum IAPState { PURCHASED, CANCELED, REFUNDED }
}
