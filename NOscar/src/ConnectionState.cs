namespace Cynovo.NOscar
{
/// <summary>
/// Members are numbered in lifecycle order, from Connecting (0) to Dead (4).
/// </summary>
public enum ConnectionState : int {
	/// <summary>
	/// Connection is opening and not ready to send data.
	/// </summary>
	Connecting = 0,
	/// <summary>
	/// Connection is open and not ready to be used.
	/// </summary>
	Connected = 1,
	/// <summary>
	/// Connection is negotiating protocol...
	/// </summary>
	Negotiating = 2,
	/// <summary>
	/// Connection is open and ready to be used.
	/// </summary>
	Active = 3,
	/// <summary>
	/// Connection is closed and mustn't be used.
	/// </summary>
	Dead = 4
}
}
