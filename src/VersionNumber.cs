/*
 * Exposes a version string through a scene singleton and splits it on dots into numeric parts.
 * Awake stores the instance, so Instance stays null until one has woken, and the last one to wake
 * replaces any earlier one.
 */
using UnityEngine;

public class VersionNumber : MonoBehaviour
{
	public string m_sVersionNumber = "1.0.0.0";

	private char [] m_sSeparator = new char[]{ '.' };

	private void Awake()
	{
		VersionNumber.Instance = this;
	}

	public static VersionNumber Instance
	{
		get;
		private set;
	}

	public string VersionNumer
	{
		get
		{
			return( m_sVersionNumber );
		}
	}

	private bool IsVersion( string i_sVersionNumber )
	{
		if( string.Compare( m_sVersionNumber , i_sVersionNumber ) == 0 )
		{
			return( true );
		}

		return( false );
	}

	/// <summary>
	/// Returns 0 when the part is missing or is not an integer. Empty pieces are dropped, so for
	/// "1..x", part 1 is "x" and gives 0, and part 2 is missing and also gives 0.
	/// </summary>
	private int GetVersion( int i_iNumber )
	{
		string [] sPieces = m_sVersionNumber.Split( m_sSeparator , System.StringSplitOptions.RemoveEmptyEntries );

		if( sPieces.Length > i_iNumber )
		{
			int iValue = 0;

			if( int.TryParse( sPieces[ i_iNumber ] , out iValue ) == true )
			{
				return( iValue );
			}
		}

		return( 0 );
	}

	public int MajorVersion()
	{
		return( GetVersion( 0 ) );
	}

	public int MinorVersion()
	{
		return( GetVersion( 1 ) );
	}

	public int PatchVersion()
	{
		return( GetVersion( 2 ) );
	}

	public int BuildVersion()
	{
		return( GetVersion( 3 ) );
	}
}
