using UnityEngine;
using UnityEngine.Networking;
namespace EldaFen
{
	/// <summary>
	/// An unset ServerType field defaults to SoldeRix, the zero value.
	/// </summary>
	public enum ServerType
	{
		SoldeRix,
		Email
	}

	public enum JM_HttpType
	{
		GET,
		POST,
		PUT,
		DELETE
	}
}
